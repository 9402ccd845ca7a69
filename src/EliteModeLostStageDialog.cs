/*
 * Fills the failed-day dialog from a post-round elite mode stage: the day number, the service
 * days, the start date, and the honour adjustment of that round's contest stage.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class EliteModeLostStageDialog : BaseDialog {
    [SerializeField]    private UILabel dayLabel;
    [SerializeField]    private UILabel dateLabel;
    [SerializeField]    private UILabel shortDaysLabel;
    [SerializeField]    private UILabel honorDiffLabel;

    public void Populate(EliteModeStage postStage) {
        var round = postStage.CurrentRound;
        
        PopulateUtil.Populate(dayLabel, Lang.Tran("elite-day-failed", new Dictionary<string, string>() {{"day", round.ToString()}}, "Day [day] Failed"));
        PopulateUtil.Populate(shortDaysLabel, Lang.Tran("elite-days-service", new Dictionary<string, string>() {{"day", round.ToString()}}, "[day] Days Service"));
                
        // Reuses the won dialog's date formatting, so both dialogs show the start time as a local
        // long date.
        EliteModeWonStageDialog.PopulateDate(dateLabel, postStage.StartTime);
        
        // The honour label keeps its previous text when the round has no contest stage.
        ContestStage stage = postStage.GetContestStageFromRound(round);
        if (stage != null) {
            PopulateUtil.Populate(honorDiffLabel, stage.postHonourAdjust);            
        }
    }
}
