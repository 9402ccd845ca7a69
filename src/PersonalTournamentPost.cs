/*
 * Shows the finished-contest dialog for a personal tournament once it has ended, whether the stage
 * is entered live or rebuilt from a past state. Both entry paths send a "contest.end" analytic and
 * then queue the dialog on the non-battle queue at standard priority, so it appears when that
 * queue runs it rather than at once. The pre-sync path first copies and sorts the past standings.
 */
using com.torvinex.wolf.model;
using UnityEngine;

public class PersonalTournamentPost : PersonalTournamentStage {
    public PersonalTournamentPost() : base() {
    }

    protected override void StateEnteredLive(ContestTO state = null) {
        base.StateEnteredLive(state);
        SendAnalytic("contest.end", null);
        Display();
    }

    public override void StateEnteredPreSync(ContestTO pastState) {
        base.StateEnteredPreSync(pastState);
        // A missing past state or missing ptProgress keeps whatever standings were already held.
        if ((pastState != null) && (pastState.ptProgress != null)) {
            Progresses = pastState.ptProgress.ptProgressItems;
        }
        SortProgresses();
        SendAnalytic("contest.end", null);
        Display();
    }

    private void Display() {
        Session.Instance.Queues.QueueNonBattle(ShowDialog, null, SessionCallbackQueues.NonBattlePriority.Standard);
    }

    private void ShowDialog() {
        // Marked as seen before the dialog lookup, so the flag is set even when no dialog is
        // configured or the asset fails to load.
        UserHaveSeen = true;

        // The tournament config's own finishedDialog wins; the global UI dialog is used when Confg
        // or that field is null.
        var dialog = Confg?.finishedDialog ?? Config.UIConfig.contestFinishedDialog;
        if (dialog == null) {
            return;
        }
        var prefabOrAsset = ResourceLoader.Instance.Load(dialog);
        if (prefabOrAsset) {
            var ui = RootUI.AddDialogPrefab<ContestFinishedDialog>(prefabOrAsset);
            if (ui) {
                ui.SetupPersonalTournament(this);
            }
        }
    }
}
