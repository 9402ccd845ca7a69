/// <summary>
/// The leaderboard of a personal tournament, shown from the tournament's own leaderboard prefab.
/// </summary>
public class PersonalTLeaderboardDialog : BaseDialog
{
	public PersonalTournamentStage Tournament { get; set; }
}
