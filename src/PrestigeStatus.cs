/*
 * While a points event is running, checks whether the player has prestiged and, if so, queues the
 * prestige dialog among non-battle prompts at standard priority.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using UnityEngine;

public static class PrestigeStatus {

	public static void CheckForPrestigeAndShow() {

		PointsEvent currentPointsEvent = Config.LiveHandle.GetCurrentRunningPointsEvent();
		if(currentPointsEvent != null && Session.HasProfile) {
			UserEventPoints userEventPoints = Session.Instance.Profile.EventPoints;
			if(userEventPoints != null) {
				if(userEventPoints.HasPrestiged) {
					Session.Instance.Queues.QueueNonBattle(() => ShowDialog(currentPointsEvent), null, SessionCallbackQueues.NonBattlePriority.Standard);
				}
				// Runs whether or not a dialog was queued, after HasPrestiged has been read.
				userEventPoints.UpdatePreviousPrestigePoints();
			}
		}
	}

	private static PrestigeDialog ShowDialog(PointsEvent currentPointsEvent) {
		GameObject prefab = (GameObject)ResourceLoader.Instance.LoadWithFallback((config) => config.uiConfig.prestigeDialog);
		PrestigeDialog dialog = RootUI.AddDialogPrefab(prefab).GetComponent<PrestigeDialog>();
		dialog.SetUp(currentPointsEvent);
		return dialog;
	}
}
