/*
 * Shows the top of an event zone's points range as the max reward, or 0 when there is no event
 * zone or no range. It also swaps in the icon of the currently visible points event when that
 * event has a visual.
 */
using UnityEngine;

using com.torvinex.wolf.config;

public class BattleZonePointsEventReward  : BattleZoneReward
{
	public void SetResource(EventBattleZoneTemplate zoneConfig)
	{
		int amount = 0;

		if (zoneConfig != null && zoneConfig.pointsRange != null)
		{
			amount = zoneConfig.pointsRange.max;
		}

		SetResource(Lang.Tran("battlezone-max-reward-title","Max Reward"), amount);
		
		if (sprite != null)
		{

			var liveHandle = Config.LiveHandle;
			com.torvinex.wolf.liveconfig.PointsEvent pointsEvent = liveHandle.GetCurrentVisiblePointsEvent();
			
			if (pointsEvent != null && pointsEvent.pointsVisual != null)
				LiveConfigUtils.LoadIcon(pointsEvent.pointsVisual, sprite);

		}
	}
}
