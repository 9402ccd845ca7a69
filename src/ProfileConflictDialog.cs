/*
 * Lists every conflicting profile in the session as a card. Picking one opens the confirm dialog,
 * whose callback closes this list. Background taps and the Esc key are ignored, so that callback
 * is the only way this dialog closes.
 */
using UnityEngine;

using System.Linq;

using comms;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

public class ProfileConflictDialog : BaseDialog {
    [SerializeField] private ProfileConflictProfile ConflictPrefab;
    [SerializeField] private SAUIGrid ConflictsGrid;


    public static bool ShouldShowConflicts () {
        var conflicts = Session.Instance.ProfileConflicts;
        var myClide = Session.Instance.Profile.Clide;

        return conflicts != null &&
            conflicts.Count > 1 &&
            conflicts.Any (c => c.clide == myClide); // Only perform conflict resolve if this player is a member of the conflict
    }

    public static void Show () {
        var prefab = ResourceLoader.Instance.Load (Config.Shared.uiConfig.profileConflictDialog);
        var popup = RootUI.AddDialogPrefab<ProfileConflictDialog> (prefab);

        popup.SetupConflicts ();
    }

    void SetupConflicts () {
        // Each card's click handler captures its own conflict, so the confirm dialog gets the
        // account that was tapped.
        ConflictsGrid.Populate (ConflictPrefab, Session.Instance.ProfileConflicts, delegate (ProfileConflictProfile ui, com.torvinex.rpc.userservice.LoginConflict conflict) {
            ui.Setup (conflict);

            ui.Button.ResetOnClick (delegate (ButtonSymbol sym) {
                ProfileConflictConfirmDialog.Show (conflict, () => Close ());
            });
        });
    }

    /// <summary>
    /// Left empty so the list stays open until an account is confirmed.
    /// </summary>
    public override void CloseFromBackground ()
    {
    }

    public override void CloseFromEscKey ()
    {
    }
}
