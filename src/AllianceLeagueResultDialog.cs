using UnityEngine;

/// <summary>
/// The alliance league part of a finished kingdom league's dialog: the league the alliance ended
/// in.
/// </summary>
public class AllianceLeagueResultDialog : MonoBehaviour
{
	[SerializeField] private UILabel leagueLabel;

	public void Setup(KingdomLeagueStage league)
	{
		PopulateUtil.Populate(leagueLabel, Lang.Tran(league.ContestTemplate.name));
	}
}
