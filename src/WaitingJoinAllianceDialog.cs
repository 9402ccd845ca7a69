/*
 * Shows the state of the player's pending request to join an alliance. Start chooses among three
 * cases: alliances still locked, no request in the Requested state, or a request waiting for
 * approval. The locked and waiting cases fill the labels through SetDialogData and toggle which
 * button object is shown. The middle case closes this dialog and opens the join dialog instead.
 * Cancelling enqueues a cancel command, clears the local request and also returns to the join
 * dialog.
 */
using com.torvinex.wolf.model;
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class WaitingJoinAllianceDialog : BaseDialog
{
    public UILabel descr;

    public UILabel findOtherAllianceButtonText;

    public UILabel notValidButtonText;

    public UILabel headline;

    public GameObject findOtherAlliance;

    public GameObject notValid;

    public void CancelWaitingClicked()
    {
        Close();
        comms.CancelAllianceJoinCommand.Enqueue();

        // The request is cleared locally right away, so a reopened waiting dialog takes the
        // find-other-alliances path without waiting for the server.
        Session.Instance.Profile.MembershipRequest = null;

        JoinAllianceDialog.Show();
    }

    public static WaitingJoinAllianceDialog Show()
    {
        var dialogPrefab = ResourceLoader.Instance.LoadWithFallback(config => config.uiConfig.waitingJoinAllianceDialog) as GameObject;
        WaitingJoinAllianceDialog dialog = RootUI.AddDialogPrefab<WaitingJoinAllianceDialog>(dialogPrefab);

        return dialog;
    }

    protected override void Start()
    {
        AllianceMembershipRequestTO joinRequest = Session.Instance.Profile.MembershipRequest;

        // The lock check comes first, so a waiting request is not shown while alliances are
        // locked.
        if (!AllianceUtils.AreAlliancesUnlocked())
        {
            notValid.SetActive(true);
            findOtherAlliance.SetActive(false);

            string locked = Lang.Tran("alliance-locked-headline");
            string title = Lang.Tran("waiting-for-approval-title", "Joining Kingdom");
            string descMessage = Lang.Tran("alliance-locked-dialog", "Alliance unlock at headquarters level 4");
            SetDialogData(locked, title, descMessage);

            if (notValidButtonText != null)
                notValidButtonText.text = Lang.Tran("alliance-locked-button");
        }
        else if (joinRequest == null || joinRequest.status != AllianceMembershipRequestTO.AllianceMembershipStatus.Requested)
        {
            // This covers both a missing request and any status other than Requested.
            FindOtherAlliances();
        }
        else
        {
            findOtherAlliance.SetActive(true);
            notValid.SetActive(false);

            var waiting = Lang.Tran("waiting-for-approval-headline", "Waiting");
            var title = Lang.Tran("waiting-for-approval-title", "Joining Kingdom");

            var strings = new Dictionary<string, string>() { { "ALLIANCENAME", joinRequest.allianceName } };
            string descMessage = Lang.Tran("waiting-for-approval", strings, "Waiting For [ALLIANCENAME] To Approve Request");
            SetDialogData(waiting, title, descMessage);

            if (findOtherAllianceButtonText != null)
                findOtherAllianceButtonText.text = Lang.Tran("waiting-for-approval-button", "Waiting For Approval");
        }
    }

    private void SetDialogData(string header, string title, string description)
    {
        if (headline != null)
            headline.text = header;

        Dialog.Title = title;
        Dialog.Desc = string.Empty;

        if (descr != null)
            descr.text = description;

        // The base Start runs here, after the headline, title and description are set.
        base.Start();
    }

    public void FindOtherAlliances()
    {
        Close();

        JoinAllianceDialog.Show();
    }
}
