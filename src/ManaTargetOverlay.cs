/*
 * Shows a "+mana" label over a building that stores mana, only before a battle starts or in the
 * editor. CreateIfRequired rejects storages below the minimum and castles. Without an editor it
 * also rejects worlds whose battle is missing or already started, and otherwise it loads the
 * prefab and calls Init. Init tracks the entity, writes the building template's mana into the
 * label, and subscribes to the battle's stage changes or, with no battle, to the editor's info
 * toggle. A stage change away from NotStarted destroys the overlay, and the toggle shows or hides
 * it. OnDestroy removes the handler picked by the same battle-first test.
 */
using Fabric;
using System;
using UnityEngine;
using com.torvinex.wolf.config;

public class ManaTargetOverlay : WorldTrackingUI
{
    [SerializeField]
    private GameObject overlay;

    public UILabel AmountLabel;

    private void Init(ManaStorage manaStorage)
    {
        var entity = manaStorage.Entity;
        Track(manaStorage.Entity);

        var entityBuilding = entity.Building;
        var templateAsBuilding = (entityBuilding != null) ? entityBuilding.TemplateAsBuilding : null;
        if (templateAsBuilding != null)
        {
            // A template mana of 50 shows "+50"; with no building template the label keeps its
            // prefab text.
            AmountLabel.text = "+" + templateAsBuilding.mana;
        }

        var world = entity.World;
        var battle = world.BattleDirector;
        var editor = world.Editor;
        if (battle != null)
        {
            battle.StageChanged += HandleBattleStageChanged;
            // Applied once at once, so an overlay made after the battle has started destroys
            // itself.
            HandleBattleStageChanged(battle.Stage);
        }
        else if (editor != null)
        {
            editor.ShowEditModeInfoChanged += HandleShowEditModeInfoChanged;
            HandleShowEditModeInfoChanged(editor.ShowEditModeInfo);
        }
        else
        {
            // With neither a battle nor an editor, the overlay object stays hidden.
            GameObjectUtils.SetActiveIfExists(overlay, false);
        }
    }

    void HandleBattleStageChanged(BattleDirectorStage stg)
    {
        if (stg != BattleDirectorStage.NotStarted)
        {
            Destroy(gameObject);
        }
    }

    void HandleShowEditModeInfoChanged(bool obj)
    {
        GameObjectUtils.SetActiveIfExists(overlay, obj);
    }

    void OnDestroy()
    {
        // Unsubscribing needs the tracked entity to reach the world.
        if (TrackingEntity != null)
        {
            var world = TrackingEntity.World;
            var battle = world.BattleDirector;
            var editor = world.Editor;
            if (battle != null)
            {
                battle.StageChanged -= HandleBattleStageChanged;
            }
            else if (editor != null)
            {
                editor.ShowEditModeInfoChanged -= HandleShowEditModeInfoChanged;
            }
        }
    }


    public static ManaTargetOverlay CreateIfRequired(ManaStorage manaStorage)
    {

        if (manaStorage.StoredMana < GameFeatures.Instance.Hud_MinimumManaForScoutView)
        {
            return null;
        }

        if (manaStorage.Entity != null &&
            manaStorage.Entity.TemplateAsBuilding.GetBuildingType() == BuildingType.Castle) // Don't render overlay for Castle
        {
            return null;
        }

        TileWorld world = manaStorage.World;

        var battle = world.BattleDirector;
        var editor = world.Editor;
        // With an editor present the overlay is made whatever the battle state; without one it
        // needs a battle still in NotStarted.
        if (editor == null)
        {
            if (battle == null || battle.Stage != BattleDirectorStage.NotStarted)
            {
                return null;
            }
        }

        UnityAsset M = Config.UIConfig.manaTargetOverlayUI;

        UnityEngine.Object UISourceCast = ResourceLoader.Instance.Load(M);
        if (UISourceCast)
        {
            var ManaView = WorldView.Current.AddOverlayUiPrefab<ManaTargetOverlay>(UISourceCast);
            if (ManaView != null)
            {
                ManaView.Init(manaStorage);
            }
            return ManaView;
        }
        return null;
    }
}
