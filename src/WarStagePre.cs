/*
 * Handles the war's preparation stage. It posts a preparation message to alliance chat and, if the
 * stage has not expired, queues the main war dialog to open outside battles. Live entry with a
 * null state does neither, while synced entry always runs both steps.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;
using UnityEngine;

public class WarStagePre : WarContestStage
{
    public WarStagePre() : base()
    {
    }

    protected override void StateEnteredLive(ContestTO state = null)
    {
        base.StateEnteredLive(state);
        if(state!=null)
        {
            Display(state);
        }
    }

    public override void StateEnteredPreSync(ContestTO pastState)
    {
        base.StateEnteredPreSync(pastState);
        Display(pastState);
    }

    void Display(ContestTO state)
    {
        if(!IsStageExpired(state))
        {
            Session.Instance.Queues.QueueNonBattle(ShowDialog);
        }
        ChatNotification.AddToAllianceChat(Lang.Tran("chat-" + GetLangKey() + "-prep"), DateUtils.UnixTimeStampToDateTime(state.stageStartTime));
    }

void ShowDialog()
    {
        // The dialog opens once per stage and is skipped if this stage or the war contest is
        // already marked as seen.
        if(!this.UserHaveSeen && !contests.War.UserHaveSeen)
        {
            this.UserHaveSeen = true;
            ShowMainDialog();
        }
    }
}
