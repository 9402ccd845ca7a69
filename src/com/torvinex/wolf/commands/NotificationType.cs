namespace com.torvinex.wolf.commands
{
    /// <summary>
    /// Kind of a NotificationTO, naming which of its payloads is set. Zero is unset and never sent.
    /// </summary>
    public enum NotificationType
    {
        Unknown = 0,
        BattleResult = 1,
        Chat = 2,
        Reward = 3,
        AllianceMembership = 4,
        ProjectStatus = 5,
        ProjectDonation = 6,
        WarProgressUpdate = 7,
        ContestStageChange = 8,
        WarProgress = 9,
        AllianceInfoUpdated = 10,
        ContestParticipantUpdate = 11,
        AllianceLeagueChange = 12,
        SystemMessage = 13,
        ShieldChanged = 14,
        PointsEventChanged = 15,
    }
}
