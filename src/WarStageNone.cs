using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;
using UnityEngine;

public class WarStageNone : WarContestStage
{
    /// <summary>
    /// Remembers the last contest sent, so the same template cannot be started twice before the
    /// server answers.
    /// </summary>
    ContestTemplate lastSignedUpContest;

    public WarStageNone()
        : base()
    {
    }

    // Override this to pull ui asset from wherever you need
    public override UnityAsset GetUiPanelAsset()
    {
        // The stage's own config wins; otherwise the panel comes from the first available contest
        // whose config is an alliance war config.
        if(this.WarConfig!=null)
        {
            return WarConfig.declarePanel;
        }
        ContestTemplate contest = FindAvailableContest();
        if(contest!=null && contest.contestConfig is AllianceWarConfig)
        {
            return ((AllianceWarConfig)contest.contestConfig).declarePanel;
        }
        return null;
    }

    public override bool CanStartContest()
    {
        if(Session.Instance.MyAlliance==null)
        {
            return false; // Can't do war if your not in an alliance.
        }
        if(contests.KingdomLeague.IsWaitingActiveOrPost())
        {
            return false; // You can't create a war while in a league, so that it doesn't effect it's state
        }
        ContestTemplate contest = FindAvailableContest();
        // Reference comparison: a different template instance counts as new even if its data is
        // equal.
        return contest != null && (object)this.lastSignedUpContest!=(object)contest;
    }

    protected override void OnContestStartSent(ContestTemplate contest)
    {
        lastSignedUpContest = contest;
    }
}
