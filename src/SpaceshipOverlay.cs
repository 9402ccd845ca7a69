/*
 * Drives a HUD button pinned to a configured point in the world view that opens the team screen
 * when clicked. Start hooks the world editor so the button hides in edit mode and adds a click
 * handler to the first child box collider; OnDestroy unhooks the editor event. OnEnable gives the
 * rooster badge a formula counting troops ready to upgrade, and each LateUpdate reprojects and
 * rescales the button to follow the camera.
 */
using System.Collections.Generic;

using Holoville.HOTween;

using UnityEngine;

using com.torvinex.wolf.config;

public class SpaceshipOverlay : MonoBehaviour
{
	public RoosterSymbol Rooster;

	WorldEditor wEditor;

	void Start()
	{
		TileWorld world = TileWorld.Primary;
		if (world != null && world.Editor != null)
		{
			wEditor = world.Editor;
			wEditor.EditModeChanged += HandleEditModeChanged;
			// Called once directly so the starting state matches the current edit mode instead of
			// waiting for the first change.
			HandleEditModeChanged(wEditor.EditMode);
		}
		BoxCollider box = GetComponentInChildren<BoxCollider>();
		if (box)
		{
			ButtonSymbolMessage sym = box.gameObject.AddComponent<ButtonSymbolMessage>();
			sym.OnClickAction = HandleClicked;
		}
	}

    void OnEnable()
    {
        if (Rooster != null)
        {
            Rooster.SetRoosterFormula(RoosterFormula);
        }
    }

    /// <summary>
    /// Counts troops that are unlocked, have a next level on their upgrade path and whose effective
    /// XP meets that level's requirement; a missing profile or troop list gives 0.
    /// </summary>
    private int RoosterFormula()
    {
        UserProfile profile = Session.Instance.Profile;
        if (profile != null)
        {
            PlayerTroops troops = profile.Troops;
            if (troops != null)
            {
                int numUpgradable = 0;

                List<com.torvinex.wolf.model.TroopLevelTO> playerTroops = troops.GetTroopLevels();
                foreach (com.torvinex.wolf.model.TroopLevelTO troop in playerTroops)
                {
                    TroopTemplate template = Config.Shared.GetTroopById(troop.troopId);
                    if (template != null)
                    {
                        TroopUpgradePath upgradePath = template.troopUpgradePath;
                        if (upgradePath != null)
                        {
                            if (!TroopUtils.IsLocked(troop))
                            {
                                TroopTemplate upgradeTemplate = TroopUtils.GetTroopLevel(upgradePath, template.level + 1);
                                if (upgradeTemplate != null)
                                {
                                    if (TroopUtils.GetEffectiveXp(troop) >= upgradeTemplate.xpRequired)
                                    {
                                        numUpgradable++;
                                    }
                                }
                            }
                        }
                    }
                }
                return numUpgradable;
            }
        }
        return 0;
    }

	Vector3 GetPosition()
	{
		Vector2f pos = Config.Shared.uiConfig.canvasHudConfig.spaceshipButton;
		// The configured 2D point becomes model x and y with a fixed 5 on the third axis before
		// conversion to view space.
		return TileViewUtils.ModelToView(new Vector3 (pos.x, pos.y, 5));
	}

	void LateUpdate()
	{
		UpdateTrack();
	}

	void UpdateTrack()
	{
		if (WorldView.Current)
		{
			transform.position = TileViewUtils.UIPositionFromWorldView(GetPosition(), transform);
			// Scale shrinks as the camera rises: at a camera height of 40 the scale is 0.5.
			transform.localScale = Vector3.one * (20 / WorldView.Current.Camera.CameraHeight);
		}
	}

	void HandleEditModeChanged(bool editMode)
	{
		// The Unity null check skips the call if this component has been destroyed.
		if(this)
		{
			gameObject.SetActive(!editMode);
		}
	}

	protected virtual void OnDestroy()
	{
		if (wEditor != null)
		{
			wEditor.EditModeChanged -= HandleEditModeChanged;
		}
	}

    public void HandleClicked()
    {
        Session.Instance.Scenes.GoToTeamScreen();
    }
}
