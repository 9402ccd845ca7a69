/*
 * Applies an alliance league change carried by a notification. When it arrives live, it passes the
 * change to contests and, if the player has an alliance, copies the new league level and progress
 * into the alliance info. When it arrives during sync, it only passes the change to contests.
 */
using com.torvinex.wolf.commands;

public class AllianceLeagueChangeNotification : NotificationBase
{
	AllianceLeagueChangeTO changeTo;

	public override void PopulateFromTo(NotificationTO notificationTo)
	{
		base.PopulateFromTo(notificationTo);
		// Both OnAdded handlers read changeTo, so they depend on this having run first.
		changeTo = notificationTo.allianceLeagueChange;
	}

	protected override void OnAddedLive()
	{
		base.OnAddedLive();

		this.Profile.Contests.ProcessLeagueChangeNotification(this.changeTo);
		if (this.Profile.Alliance != null)
		{
			this.Profile.Alliance.Info.LeagueLevel = changeTo.newLeague;
			this.Profile.Alliance.Info.LeagueLevelProgress = changeTo.newLeagueProgress;
		}
	}

	protected override void OnAddedAtSync()
	{
		base.OnAddedAtSync();

		this.Profile.Contests.ProcessLeagueChangeNotification(this.changeTo);
	}
}
