/*
 * Handles the war's finished stage. Entering it sends an end analytic and posts a finished
 * message, stamped with the stage start time, to alliance chat; the war map stays reachable. On
 * every state update it also nudges the kingdom league toward its next round while that league is
 * waiting, active or in its post phase.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;
using UnityEngine;

public class WarStagePost : WarContestStage
{
    public WarStagePost() : base()
    {
    }

    public override bool CanGoToWarMap()
    {
        return true;
    }

    // Update states
    public override void UpdateState(ContestTO state)
    {
        base.UpdateState(state);
        if(state != null)
        {
            if(contests.KingdomLeague.IsWaitingActiveOrPost())
            {
                contests.KingdomLeague.TryNudgeForNextRound();
            }
        }
    }

    protected override void StateEnteredLive(ContestTO state = null)
    {
        base.StateEnteredLive(state);
        SendAnalytic("contest.end");
        if(state!=null)
        {
            Display(state);
        }
    }

    public override void StateEnteredPreSync(ContestTO pastState)
    {
        base.StateEnteredPreSync(pastState);
        if(pastState!=null && pastState.warProgress!=null)
        {
            // On sync, the past state's progress items replace the stored progress, so the stage
            // shows the finished war's results.
            this.WarProgresses = pastState.warProgress.warProgressItems;
        }
        SendAnalytic("contest.end");
        // pastState must be non-null here, because Display reads its stage start time.
        Display(pastState);
    }

    protected override bool ShowNotEnrolledDialog()
    {
        return FindPlayerProgress(this.profile) == null;
    }

    void Display(ContestTO state)
    {
        ChatNotification.AddToAllianceChat(Lang.Tran("chat-" + GetLangKey() + "-finished"), DateUtils.UnixTimeStampToDateTime(state.stageStartTime));
    }
}
