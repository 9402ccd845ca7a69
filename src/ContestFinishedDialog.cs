/*
 * Shows the result of a finished contest: its title, the player's finishing place, a victory or
 * defeat heading and the currency rewards earned. Each public entry point works out a zero-based
 * position and whether the minimum score was reached, then passes both to the shared Setup. Setup
 * also stores the contest so the leaderboard button can open it later.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class ContestFinishedDialog : BaseDialog {

    [SerializeField] UILabel contestTitle;
    [SerializeField] UILabel victorOrLostTitle;
    [SerializeField] UILabel positionLabel;
    [SerializeField] List<ResourceAmountSymbol> resourceBars;
    [SerializeField] GameObject earnedHolder;

    ContestStageBase contest;

    public void SetupPersonalTournament (PersonalTournamentStage tournament) {
        var progress = tournament.FindPlayerProgress (Session.Instance.Profile.Clide);
        if (progress == null) {
            var playerTO = Session.Instance.Profile.PopulateToTO ();
            progress = new com.torvinex.wolf.model.PTProgressItemTO ();
            progress.player = playerTO;
        }

        // A progress item built above is not in the array, so the player is placed just after the
        // last entry: with 10 entries, index becomes 10 and is shown as position 11.
        var index = ArrayUtils.IndexOf (tournament.Progresses, progress);
        if (index < 0) index = tournament.Progresses.Length;
        bool canWin = progress.points >= tournament.ContestTemplate.minScoreRequired;
        Setup (tournament, index, canWin);
    }

    public void SetupKingdomLeague (KingdomLeagueStage league) {
        // Without an alliance the index stays -1 and canWin is false, because progress is null
        // too.
        int index = -1;
        if (Session.Instance.MyAlliance != null) {
            index = league.GetPositionIndex (Session.Instance.MyAlliance.Id);
        }
        var progress = Session.Instance.MyAlliance != null ? league.FindProgress (Session.Instance.MyAlliance.Id) : null;
        bool canWin = progress != null && (progress.points >= league.ContestTemplate.minScoreRequired);
        Setup (league, index, canWin);

    }
    void Setup (ContestStageBase contest, int positionIndex, bool canWin) {
        this.contest = contest;
        
        

        PopulateUtil.Populate (contestTitle, Lang.Tran (contest.ContestTemplate.name));
        // positionIndex is zero-based, so index 0 is shown as the first place.
        PopulateUtil.Populate (positionLabel, StringUtils.AddOrdinalLoc (positionIndex + 1));

        var rewards = contest.GetRewardsForPosition (positionIndex);
        var curRewards = new BaseReward[0];
        if (canWin) {
            // Only currency rewards are kept. When canWin is false, curRewards stays empty, so the
            // heading reads defeated and every bar is hidden.
            curRewards = System.Array.FindAll (rewards, r => r is CurrencyReward);
        }


        // First place with a qualifying score gets the epic heading. Other places need at least
        // one currency reward for a plain victory.
        if (canWin && positionIndex == 0) {
            PopulateUtil.Tran (victorOrLostTitle, "pt-end-epic-victory", "EPIC VICTORY!");
        } else if (canWin && curRewards.Length > 0) {
            PopulateUtil.Tran (victorOrLostTitle, "pt-end-victory", "VICTORY!");
        } else {
            PopulateUtil.Tran (victorOrLostTitle, "pt-end-failed", "DEFEATED");
        }

        bool didEarn = false;
        // Bars and rewards are walked in step, so bar n shows reward n and later bars are hidden.
        // Null bars are skipped without using up a reward.
        var enumerator = curRewards.GetEnumerator ();
        foreach (var bar in resourceBars) {
            if (!bar) continue;

            if (enumerator.MoveNext () && enumerator.Current is CurrencyReward) {
                didEarn = true;
                bar.SetCost (((CurrencyReward)enumerator.Current).resource);

            } else {
                bar.gameObject.SetActive (false);
            }
        }
        // The earned section shows only if at least one bar received a reward.
        GameObjectUtils.SetActiveIfExists (earnedHolder, didEarn);
    }
    public void LeaderboardClicked () {
        if (contest != null) {
            contest.ShowLeaderboard ();
        }
    }
}
