/*
 * Draws a floating info panel for one selected troop slot. Setup fills name, level, power, class
 * icon and stars from a troop template and notes when the troop will be ready again. Track
 * attaches the panel to a 3D troop container. LateUpdate refreshes the ready countdown and moves
 * the panel over that container every frame. The screen position is the tracked world position
 * plus a vertical offset that depends on the total slot count and on alternating slots.
 */
using com.torvinex.wolf;
using com.torvinex.wolf.config;
using System;
using UnityEngine;

public class BattleSelectedTroopOverlay : MonoBehaviour
{
	[SerializeField] private GameObject outerContainer;
	[SerializeField] private UILabel nameLabel;
	[SerializeField] private UILabel levelLabel;
	[SerializeField] private UILabel powerLabel;
	[SerializeField] private TroopStarComponent stars;
	[SerializeField] private UISprite classIcon;
	[SerializeField] private UILabel readyTimeLabel;
	[SerializeField] private GameObject switchedOffForReadyTime;

	/// <summary>
	/// Absolute server time at which the troop can be used again. It is null when there is no wait
	/// or the wait has run out.
	/// </summary>
	private DateTime? readyTime;

	private Transform TrackingTransform;
	private int index;
	private int totalSlots;
    private UIRoot root;
    private float heightOffset;

	public void Setup(TroopTemplate troopTemplate, int slotIndex, int totalSlots)
	{
		index = slotIndex;
		this.totalSlots = totalSlots;

        UIRoot[] roots = NGUITools.FindActive<UIRoot>();
        root = roots[0];
        // On a root whose active height is at or below its minimum height, every layout is lowered
        // by 0.25.
        heightOffset = (root != null && root.activeHeight <= root.minimumHeight) ? -0.25f : 0;

        // A null template hides the whole panel, leaving an empty slot.
        if (troopTemplate != null)
		{
			if (outerContainer != null) { outerContainer.gameObject.SetActive(true); }

			if (nameLabel != null)
			{
				nameLabel.text = Lang.Tran(EntityTemplateCommonUtils.GetName(troopTemplate));
			}

			if (levelLabel != null)
			{
				levelLabel.text = Lang.Tran("level-n-short", "Level", troopTemplate.level.ToString(), "Lv [Level]");
			}

			int techLevel = Session.Instance.Profile.Troops.GetTechniqueLevelForTemplate(troopTemplate);
			if (powerLabel != null)
			{
				powerLabel.text = Lang.Tran("power-n-short", "Power", TroopUtils.GetTroopPower(troopTemplate, techLevel).ToString(), "Pwr [Power]");
			}

			if (classIcon != null)
			{
				ResourceLoader.Instance.LoadInto(classIcon, TroopUtils.GetTroopClass(troopTemplate).icon);
			}

			if (stars != null)
			{
				stars.SetTroop(troopTemplate);
			}

			if (readyTimeLabel != null)
			{
				GameObjectUtils.SetActiveIfExists(readyTimeLabel, false);
				GameObjectUtils.SetActiveIfExists(switchedOffForReadyTime, true);
				readyTimeLabel.text = string.Empty;
				readyTime = null;

				// This applies only when return times are enabled and the troop is still away. The
				// remaining time is added to the current server time, so LateUpdate counts down
				// against that fixed moment.
				if (TroopReturnTimeUtil.IsReturnTimeEnabled() && !TroopReturnTimeUtil.CanTroopBeUsed(troopTemplate.troopUpgradePath))
				{
					readyTime = ServerTime.Instance.GetCurrentTime() + TroopReturnTimeUtil.TimeRemainingForTroop(troopTemplate.troopUpgradePath);
					GameObjectUtils.SetActiveIfExists(readyTimeLabel, true);
					GameObjectUtils.SetActiveIfExists(switchedOffForReadyTime, false);
				}
			}
		}
		else
		{
			if (outerContainer != null) { outerContainer.gameObject.SetActive(false); }
		}
	}

	public void Track(Troop3DContainer troop3dContainer)
	{
		TrackingTransform = troop3dContainer.transform;
	}

	/// <summary>
	/// Each frame starts from the no-countdown state and shows the countdown again only while time
	/// remains. When the time reaches zero, readyTime is cleared so later frames stay in that
	/// state.
	/// </summary>
	void LateUpdate()
	{
		GameObjectUtils.SetActiveIfExists(readyTimeLabel, false);
		GameObjectUtils.SetActiveIfExists(switchedOffForReadyTime, true);

		if (readyTimeLabel != null)
		{
			if (readyTime.HasValue)
			{
				TimeSpan remainingTime = readyTime.Value - ServerTime.Instance.GetCurrentTime();
				if (remainingTime > TimeSpan.Zero)
				{
					readyTimeLabel.text = DateUtils.CreateFriendlyTimeSpanString(remainingTime);
					GameObjectUtils.SetActiveIfExists(readyTimeLabel, true);
					GameObjectUtils.SetActiveIfExists(switchedOffForReadyTime, false);
				}
				else
				{
					readyTime = null;
					readyTimeLabel.text = string.Empty;
					GameObjectUtils.SetActiveIfExists(readyTimeLabel, false);
					GameObjectUtils.SetActiveIfExists(switchedOffForReadyTime, true);
				}
			}
		}

		if (TrackingTransform != null)
		{
			transform.position = OverlayPosition();
		}
		else
		{
			// With no tracked transform, including one whose object has been destroyed, the
			// overlay destroys itself. Track must therefore be called before the overlay's first
			// LateUpdate.
			GameObject.Destroy(gameObject);
		}
    }

    /// <summary>
    /// Picks a base height and an alternate-slot step for each formation size. Unlisted sizes,
    /// including 0 and anything above 8, use the 8-slot layout. The 3-slot and 6-slot layouts pass
    /// the raw index, while the others pass index + 1, which flips which slots get the extra step.
    /// </summary>
    private Vector3 OverlayPosition()
    {
        switch (totalSlots)
        {
            case 1:
            case 2:
                {
                    return PositionWithOffset(index + 1, 0.45f + heightOffset, 0.08f);
                }
            case 3:
                {
                    return PositionWithOffset(index, 0.35f + heightOffset, 0.15f);
                }
            case 4:
                {
                    return PositionWithOffset(index + 1, 0.375f + heightOffset, 0.08f);
                }
            case 5:
                {
                    return PositionWithOffset(index + 1, 0.275f + heightOffset, 0.08f);
                }
            case 6:
                {
                    return PositionWithOffset(index, 0.10f + heightOffset, 0.10f);
                }
            case 7:
                {
                    return PositionWithOffset(index + 1, 0.05f + heightOffset, 0.05f);
                }
            default:
            case 8:
                {
                    return PositionWithOffset(index + 1, -0.05f + heightOffset, 0.18f);
                }
        }
    }

    /// <summary>
    /// Converts the tracked world position to UI space relative to this transform. It adds the
    /// extra step when slotOffset is even, then adds the base offset, then flattens z. Example with
    /// 4 slots and no height offset: index 1 gives slotOffset 2, so y rises by 0.08 + 0.375 =
    /// 0.455, while index 0 gives slotOffset 1 and y rises by 0.375 only.
    /// </summary>
    private Vector3 PositionWithOffset(int slotOffset, float offset, float oddIndexVerticalOffset = 0.18f)
    {
        Vector3 result = TileViewUtils.UIPositionFromView(Camera.main, TrackingTransform.position, transform);

        if (slotOffset % 2 == 0)
        {
            result.y += oddIndexVerticalOffset;
        }

        result.y += offset;
        result.z = 0;

        return result;
    }
}
