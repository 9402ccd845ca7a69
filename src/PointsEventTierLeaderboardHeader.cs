/*
 * Titles one tier of a points-event leaderboard: "No Rank" without rank data, a single rank when
 * min equals max, otherwise a min to max range; it also shows either the my-tier or the other-tier
 * object. E.g. min 11 and max 50 reads "Ranks 11 - 50" in the fallback text.
 */
using com.torvinex.wolf.liveconfig;

using UnityEngine;

public class PointsEventTierLeaderboardHeader : MonoBehaviour {
	#region Public Properties
	
	public UILabel titleLabel;

    public GameObject myTier;

	public GameObject otherTier;

	#endregion

	public void Populate(PointsEventLeaderboardTier tierConfig, int tierIndex, bool isMyTier) {
		string title = null;
		if(tierConfig == null || tierConfig.ranks == null) {
            title = Lang.Tran("points-event-leaderboard-no-tier", "No Rank");
		} else if(tierConfig.ranks.max == tierConfig.ranks.min) {
			title = Lang.Tran("leaderboard-rank-title", 
                           "num", LiveConfigUtils.GetTranslation(tierConfig.ranks), "Rank [num]");
		} else {
            title = Lang.Tran("leaderboard-ranks-title", new System.Collections.Generic.Dictionary<string, string> {
			    { "min", StringUtils.AddCommasToNumber(tierConfig.ranks.min) },
			    { "max", StringUtils.AddCommasToNumber(tierConfig.ranks.max) },
			}, "Ranks [min] - [max]");
		}
		titleLabel.text = title;

		GameObjectUtils.SetActiveIfExists(myTier, isMyTier);
		GameObjectUtils.SetActiveIfExists(otherTier, !isMyTier);
	}
}
