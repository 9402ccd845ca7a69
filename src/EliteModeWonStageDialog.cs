/*
 * Fills the day-complete dialog from an elite mode stage: the completed day number, the start
 * date, and the honour adjustment and platinum winnings of that day's contest stage. PopulateDate
 * is shared with the lost-stage dialog.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using com.torvinex.wolf.config;
using UnityEngine;

public class EliteModeWonStageDialog : BaseDialog {
    [SerializeField]    private UILabel dayLabel;
    [SerializeField]    private UILabel dateLabel;
    [SerializeField]    private UILabel honorLabel;
    [SerializeField]    private UILabel honorDiffLabel;
    [SerializeField]    private UILabel resourceWin;

    public void Populate(EliteModeStage newStage) {
        // The completed day is the stage's round minus one, floored at 1; e.g. round 4 shows day
        // 3, and round 1 shows day 1.
        int round = Mathf.Max(1, newStage.CurrentRound - 1);

        PopulateUtil.Populate(dayLabel, Lang.Tran("elite-day-complete", new Dictionary<string, string>() {{"day", round.ToString()}}, "Day [day] Complete"));        
        PopulateDate(dateLabel, newStage.StartTime);
        
        var stage = newStage.GetContestStageFromRound(round);

        if (stage != null) {
            PopulateUtil.Populate(honorLabel, stage.postHonourAdjust);
            PopulateUtil.Populate(honorDiffLabel, stage.postHonourAdjust);
        }        
        
        // Winnings are the stage's first platinum currency reward, translated with its amount;
        // without one the label is blanked.
        var winning = stage == null ? null : ArrayUtils.Find(stage.stageSuccessfulRewards, reward => reward is CurrencyReward && ((CurrencyReward)reward).resource.type == ResourceType.Platinum);
        if (winning != null) {
            var parms = new Dictionary<string, string>();
            var currencyReward = (winning as CurrencyReward);
            parms.Add("Amount", currencyReward.resource.amount.ToString());
            var rings = Lang.Tran(winning.message, parms, "[Amount]x rings"); 
            PopulateUtil.Populate(resourceWin, rings);
        } else {
            PopulateUtil.Populate(resourceWin, string.Empty);
        }
    }

    public static void PopulateDate(UILabel lbl, DateTime time) {
        // Converts server time to local time and formats it with the long date pattern of the
        // current culture.
        var date = ServerTime.Instance.ServerToLocalTime(time);
        var dayString = date.ToString("D", CultureInfo.CurrentCulture);
        
        PopulateUtil.Populate(lbl, dayString);
    }
}
