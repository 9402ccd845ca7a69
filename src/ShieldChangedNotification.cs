/*
 * Copies the shield expiry from a live shield change notification into the player's records; a
 * missing payload or an expiry of zero or below keeps the current value.
 */
using UnityEngine;

using com.torvinex.wolf.commands;

public class ShieldChangedNotification : NotificationBase {
	private ShieldChangeTO to;

	public ShieldChangedNotification() {
	}

	public override void PopulateFromTo(NotificationTO notificationTo) {
		base.PopulateFromTo(notificationTo);

		this.to = notificationTo.shieldChanged;
	}

	protected override void OnAddedLive() {
		base.OnAddedLive();

		if (to != null && to.shieldExpiry > 0) {
			Profile.Records.ShieldExpiryTime = DateUtils.UnixTimeStampToDateTime(to.shieldExpiry);
		}
	}
}
