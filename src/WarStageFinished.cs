/*
 * Handles a finished war: every update with a state nudges the kingdom league toward its next
 * round while that league is waiting, active or post. The not-enrolled dialog is shown only when
 * the player has no war progress entry.
 */
using com.torvinex.wolf.model;

public class WarStageFinished : WarStageNone {
    public WarStageFinished() : base() {
    }

    public override void UpdateState(ContestTO state) {
        base.UpdateState(state);
        if ((state != null) && contests.KingdomLeague.IsWaitingActiveOrPost()) {
            contests.KingdomLeague.TryNudgeForNextRound();
        }
    }

    protected override bool ShowNotEnrolledDialog() {
        return FindPlayerProgress(profile) == null;
    }
}
