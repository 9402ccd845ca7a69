/*
 * Shows the start of an elite mode day. Populate fills the day number, required and current
 * honour, the platinum reward and the honour adjustment once, and keeps the stage. Update then
 * refreshes the remaining time every frame.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class EliteModeBegunDialog : BaseDialog {

    [SerializeField] UILabel dayLabel;
    [SerializeField] UILabel timeLeftLabel;
    
    [SerializeField] UILabel honorNeededLabel;
    [SerializeField] UILabel honorNowLabel;
    [SerializeField] UILabel honorDiffLabel;
    [SerializeField] UILabel resourceWin;

    EliteModeInProgress eliteStage;

    public void Populate (EliteModeInProgress eliteStage) {
        this.eliteStage = eliteStage;

        PopulateUtil.Populate (dayLabel, Lang.Tran ("elite-day-begun", new Dictionary<string, string> { { "day", eliteStage.CurrentRound.ToString () } }, "Day [day] Begins"));
        PopulateUtil.Populate (honorNeededLabel, eliteStage.GetRequiredHonor ());

        PopulateUtil.Populate (honorNowLabel, Session.Instance.Profile.Resources.Get (ResourceType.Honour));
        // Picks the first currency reward paid in platinum among the stage's success rewards. The
        // label is left blank when there is none.
        var reward = ArrayUtils.Find (eliteStage.StageTemplate.stageSuccessfulRewards, delegate (BaseReward r) {
                return r is CurrencyReward && ((CurrencyReward)r).resource.type == ResourceType.Platinum;
            });
        if (reward != null) {
            var dico = new Dictionary<string, string> ();
            var currencyReward = reward as CurrencyReward;
            dico.Add ("Amount", currencyReward.resource.amount.ToString ());
            // The reward's own message is the translation key, with [Amount] filled from the
            // reward amount.
            var rewardStr = Lang.Tran (reward.message, dico, "[Amount]x rings");
            PopulateUtil.Populate (resourceWin, rewardStr);
        } else {
            PopulateUtil.Populate (resourceWin, string.Empty);
        }
       
        PopulateUtil.Populate (honorDiffLabel, eliteStage.StageTemplate.postHonourAdjust);

    }

    protected override void Update () {
        base.Update ();
        if (eliteStage != null) {
            // The raw remaining time is written first. While time is left it is replaced below by
            // friendly text, and after expiry the raw value stays.
            PopulateUtil.Populate (timeLeftLabel, eliteStage.GetTimeToExpire ());
            var time = eliteStage.GetTimeToExpire ();
            if (time.TotalSeconds > 0.0) {
                PopulateUtil.Populate (timeLeftLabel, Lang.Tran ("elite-time-remain", new Dictionary<string, string> { { "time", DateUtils.CreateFriendlyTimeSpanString (time) } }, "[time] REMAINS"));
            }

        }
    }
}
