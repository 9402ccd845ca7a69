namespace com.torvinex.wolf.commands {
	/// <summary>
	/// Kind of notification, telling which payload of NotificationTO is set. Zero is unset.
	/// </summary>
	public enum NotificationType {
		Unknown = 0,
		BattleResult = 1,
		Chat = 2,
		Reward = 3,
		AllianceMembership = 4,
		AllianceInfoUpdated = 5,
		ProjectDonation = 6,
		ProjectStatus = 7,
		ContestStageChange = 8,
		ContestParticipantUpdate = 9,
		SystemMessage = 10,
		ShieldChanged = 11,
		AllianceLeagueChange = 12,
		WarProgress = 13,
		WarProgressUpdate = 14,
		PointsEventChanged = 15,
	}
}
