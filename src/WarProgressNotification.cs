/*
 * Stores the war contest payload from a notification and, only for live notifications, passes it
 * to the profile's contests as a live state update.
 */
using UnityEngine;

using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

public class WarProgressNotification : NotificationBase {
	private ContestTO contestTo;

	public WarProgressNotification() {
	}

	public override void PopulateFromTo(NotificationTO notificationTo) {
		base.PopulateFromTo(notificationTo);

		this.contestTo = notificationTo.warProgress;
	}

	protected override void OnAddedLive() {
		base.OnAddedLive();

		Profile.Contests.UpdateState(this.contestTo, ContestStateUpdatePeriod.Live);
	}
}
