/*
 * Handles the war's waiting stage. Entering it posts a waiting message to alliance chat, and live
 * entry also queues the main dialog to open outside battles, even when no state is given. The
 * dialog opens at most once, guarded by the seen flags of this stage and of the war contest.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;
using UnityEngine;

public class WarStageWaiting : WarContestStage
{
    public WarStageWaiting() : base()
    {
    }

    protected override void StateEnteredLive(ContestTO state = null)
    {
        base.StateEnteredLive(state);
        Session.Instance.Queues.QueueNonBattle(ShowDialog);
        if(state!=null)
        {
            AddToChat(state);
        }
    }

    public override void StateEnteredPreSync(ContestTO pastState)
    {
        base.StateEnteredPreSync(pastState);
        // Synced entry only posts to chat; it queues no dialog.
        AddToChat(pastState);
    }

    void AddToChat(ContestTO state)
    {
        ChatNotification.AddToAllianceChat(Lang.Tran("chat-" + GetLangKey() + "-waiting"), DateUtils.UnixTimeStampToDateTime(state.stageStartTime));
    }

    void ShowDialog()
    {
        if(!this.UserHaveSeen && !contests.War.UserHaveSeen)
        {
            this.UserHaveSeen = true;
            ShowMainDialog();
        }
    }
}
