/*
 * Applies contest participant updates only when they arrive live: personal tournament progress and
 * kingdom league progress are each passed to the player's contests when the update carries them.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

public class ContestParticipantUpdateNotification : NotificationBase {
    private ContestParticipantUpdateTO updateTo;

    public ContestParticipantUpdateNotification() {
    }

    public override void PopulateFromTo(NotificationTO notificationTo) {
        base.PopulateFromTo(notificationTo);

        updateTo = notificationTo.contestParticipantUpdate;
    }

    protected override void OnAddedLive() {
        if (updateTo.ptProgress != null) {
            Profile.Contests.PersonalTournament.UpdatePlayerProgress(updateTo);
        }

        if (updateTo.klProgress != null) {
            Profile.Contests.KingdomLeague.UpdateProgress(updateTo);
        }
    }
}
