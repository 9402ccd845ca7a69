namespace com.torvinex.wolf.commands {
	/// <summary>
	/// Why a player is reported.
	/// </summary>
	public enum ReportReason {
		Offensive_Name = 0,
		Offensive_Behaviour = 1,
		OffensiveAllianceName = 2,
	}
}
