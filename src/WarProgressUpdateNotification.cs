/*
 * Stores a player war progress payload and, when added live, applies it to the current war contest
 * stage; with no war stage on the profile the update is dropped.
 */
using UnityEngine;

using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

public class WarProgressUpdateNotification : NotificationBase {
	private WarPlayerProgressUpdateTO updateTo;

	public WarProgressUpdateNotification() {
	}

	public override void PopulateFromTo(NotificationTO notificationTo) {
		base.PopulateFromTo(notificationTo);

		this.updateTo = notificationTo.warProgressUpdate;
	}

	protected override void OnAddedLive() {
		base.OnAddedLive();

		WarContestStage war = Profile.Contests.War;
		if (war != null) {
			war.UpdatePlayerProgress(updateTo);
		}
	}
}
