/*
 * Passes a contest state change to the player's contests according to when it arrives: at sync it
 * goes to StateEnteredPreSync, live it goes to UpdateState marked as live, and historic
 * notifications change nothing.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

public class ContestStateChangeNotification : NotificationBase {
    private ContestTO state;

    public ContestStateChangeNotification() {
    }

    public override void PopulateFromTo(NotificationTO notificationTo) {
        base.PopulateFromTo(notificationTo);
        state = notificationTo.contestStateChange;
    }

    public override void OnAdded(NotificationPeriod period) {
        base.OnAdded(period);
    }

    protected override void OnAddedAtSync() {
        base.OnAddedAtSync();

        Profile.Contests.StateEnteredPreSync(state);
    }

    protected override void OnAddedLive() {
        base.OnAddedLive();

        Profile.Contests.UpdateState(state, ContestStateUpdatePeriod.Live);
    }
}
