/*
 * Confirms the choice of one conflicting login account. It shows a single card, and clicking it
 * clears the session's conflict list and re-authenticates with that login type in a coroutine. The
 * app restarts if the chosen account is not the current one, then the dialog closes and the
 * callback runs.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class ProfileConflictConfirmDialog : BaseDialog {
    [SerializeField] private ProfileConflictProfile ConflictPrefab;
    [SerializeField] private SAUIGrid ConflictsGrid;

    
    public static bool ShouldShowConflicts () {
        var conflicts = Session.Instance.ProfileConflicts;
        var myClide = Session.Instance.Profile.Clide;

        // Needs a non-null list with more than one entry.
        return conflicts != null &&
            conflicts.Count > 1 &&
            conflicts.Any (c => c.clide == myClide); // Only perform conflict resolve if this player is a member of the conflict
    }

    public static void Show (com.torvinex.rpc.userservice.LoginConflict conflict, Action onConfirm) {
        var prefab = ResourceLoader.Instance.Load (Config.Shared.uiConfig.profileConflictConfirmDialog);
        var popup = RootUI.AddDialogPrefab<ProfileConflictConfirmDialog> (prefab);

        popup.Setup (conflict, onConfirm);
    }

    void Setup (com.torvinex.rpc.userservice.LoginConflict conflict, Action onConfirm) {
        // A one-element list is passed, so the grid holds exactly one card.
        ConflictsGrid.Populate (ConflictPrefab, new List<com.torvinex.rpc.userservice.LoginConflict> () { conflict }, delegate (ProfileConflictProfile ui, com.torvinex.rpc.userservice.LoginConflict c) {
            ui.Setup (c);

            ui.Button.ResetOnClick (delegate (ButtonSymbol sym) {
                // Clearing the list first makes ShouldShowConflicts return false from here on.
                Session.Instance.ProfileConflicts = null;
                var isRestartNeeded = Session.Instance.Profile.Clide != conflict.clide;
                // The coroutine runs on the session, not on this dialog, which it closes partway
                // through.
                Session.Instance.StartCoroutine (ResolveLoginConflict (isRestartNeeded, conflict.type, onConfirm));
            });
        });
    }
    
    protected IEnumerator ResolveLoginConflict (bool restart, com.torvinex.rpc.userservice.LoginBy resolveConflictBy, Action onConfirm) {
        // Set login profile to use
        DeviceSettings.AuthLoginBy = resolveConflictBy;

        // Authenticate
        var transition = Transition.Show (TransitionType.QuickLoad);

        var net = Session.Instance.Network;
        // Polls once per frame while authenticating. Any other status, success or failure, moves
        // on.
        net.Auth ();
        while (net.Status == comms.WolfNetwork.WolfNetworkStatus.Authenticating) yield return null;

        transition.Release ();

        // The restart happens before Close and before the callback.
        if (restart) {
            App.Instance.Restart ();
        }

        Close ();
        if (onConfirm != null) onConfirm ();

        yield return null;
    }
}
