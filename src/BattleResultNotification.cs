/*
 * Records the defence battle from a battle result notification in the player's records. For live
 * notifications it also queues a toast naming the attacker.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using UnityEngine;

public class BattleResultNotification : NotificationBase {
    private BattleResultTO result;

    public BattleResultNotification() {
    }

    public override void PopulateFromTo(NotificationTO notificationTo) {
        base.PopulateFromTo(notificationTo);
        result = notificationTo.battleResult;
    }

    public override void OnAdded(NotificationPeriod period) {
        base.OnAdded(period);
        // Runs for historic and sync notifications too, so battles that arrive in those batches
        // are still recorded.
        Session.Instance.Profile.Records.AddDefenceBattle(result);

        if (period == NotificationPeriod.Live) {
            EnqueueToast();
        }
    }

    protected override void SetupToast(Toast toast) {
        if (toast.Labels) {
            toast.Labels.SetText(Lang.Tran("attacked.notification", "You were attacked!"), 0);
            toast.Labels.SetText2(result.attackerName);
        }
    }
}
