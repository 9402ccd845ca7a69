/*
 * Holds a personal tournament's standings as an array ordered by rank and keeps it sorted as
 * server data arrives. Full states replace the whole array, while single participant updates patch
 * or append one entry, re-sort and announce the change. Lookups by player clide, the leaderboard
 * dialog and the analytics fields all read this array, and the analytics rank is the array
 * position plus one. Of the writes shown, UpdateState and UpdatePlayerProgress re-sort, but
 * TransitionLiveFrom does not.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

public class PersonalTournamentStage : ContestStageBase {
    /// <summary>
    /// Null until a state carrying ptProgress arrives; after sorting, index 0 is the leader.
    /// </summary>
    public PTProgressItemTO[] Progresses;

    public PersonalTournamentStage() : base() {
    }

    public override ContestType ContestType {
        get {
            return ContestType.PersonalTournament;
        }
    }

    public PersonalTournamentConfig Confg {
        get {
            return ContestTemplate == null ? null : (ContestTemplate.contestConfig as PersonalTournamentConfig);
        }
    }

    public override void TransitionLiveFrom(ContestStageBase previousStage, ContestTO state = null) {
        // A state without ptProgress leaves the previous array in place.
        if ((state != null) && (state.ptProgress != null)) {
            Progresses = state.ptProgress.ptProgressItems;
        }
        base.TransitionLiveFrom(previousStage, state);
    }

    public override void UpdateState(ContestTO state) {
        if ((state != null) && (state.ptProgress != null)) {
            Progresses = state.ptProgress.ptProgressItems;
        }
        // Sorted before the base handling runs, whether or not the array was replaced.
        SortProgresses();
        base.UpdateState(state);
    }

    public void SortProgresses() {
        if (Progresses == null) {
            return;
        }
        // Higher points rank first, then more fightsRemaining, then fewer secondsToAchieveScore.
        // Example: A and B both have 50 points, A has 2 fights left and B has 3, so B ranks above
        // A. Array.Sort is not stable, so entries equal on all three keys may swap places.
        Array.Sort(Progresses, (PTProgressItemTO x, PTProgressItemTO y) => {
            if (x.points != y.points) {
                return y.points - x.points;
            }
            if (y.fightsRemaining != x.fightsRemaining) {
                return y.fightsRemaining - x.fightsRemaining;
            }
            return x.secondsToAchieveScore - y.secondsToAchieveScore;
        });
    }

    public PTProgressItemTO FindPlayerProgress(string clide) {
        if (Progresses == null) {
            return null;
        }
        // Entries with no player or profile are skipped, and the first entry whose clide matches
        // is returned.
        return ArrayUtils.Find(Progresses, p => ((p.player != null) && (p.player.profile != null) && (p.player.profile.clide == clide)));
    }

    public void UpdatePlayerProgress(ContestParticipantUpdateTO updateTo) {
        // With no standings held yet, the update is dropped, even for a player who is not listed.
        if (Progresses == null) {
            return;
        }
        var playerProgress = FindPlayerProgress(updateTo.participantId);
        // An unlisted player is appended only when the update carries the player and the config
        // exists. The starting fightsRemaining from fightsForScoring is overwritten just below by
        // the update's value.
        if ((playerProgress == null) && (updateTo.ptProgress.player != null) && (Confg != null)) {
            playerProgress = new PTProgressItemTO
            {
                fightsRemaining = Confg.fightsForScoring,
                player = updateTo.ptProgress.player,
                points = updateTo.ptProgress.points
            };
            ArrayUtils.AddToArray(ref Progresses, playerProgress);
        }

        // The three scoring fields are copied from the update, then the array is re-sorted so
        // ranks stay correct before listeners are told.
        if (playerProgress != null) {
            playerProgress.points = updateTo.ptProgress.points;
            playerProgress.fightsRemaining = updateTo.ptProgress.fightsRemaining;
            playerProgress.secondsToAchieveScore = updateTo.ptProgress.secondsToAchieveScore;
            SortProgresses();

            AnnounceChanged();
        }
    }

    public override void ShowLeaderboard() {
        var prefab = ResourceLoader.Instance.Load(Confg.leaderboardDialog);
        if (prefab) {
            var leaderBoarDialog = RootUI.AddDialogPrefab<PersonalTLeaderboardDialog>(prefab);
            if (leaderBoarDialog) {
                leaderBoarDialog.Tournament = this;
            }
        }
    }

    public override void PopulateAnalyticFields(Dictionary<string, string> dict) {
        base.PopulateAnalyticFields(dict);

        if ((dict != null) && (Progresses != null)) {
            // The rank is the sorted position plus one, so index 0 reports "1". The total player
            // count is written even when the session player is not listed.
            var playerProgress = FindPlayerProgress(Session.Instance.Profile.Clide);
            if (playerProgress != null) {
                dict["pv_contest_score"] = playerProgress.points.ToString();
                var idx = ArrayUtils.IndexOf(Progresses, playerProgress);
                dict["pv_contest_rank"] = (idx + 1).ToString();
            }
            dict["pv_contest_total_player"] = Progresses.Length.ToString();

            dict["pv_league_level"] = profile.Info.LeagueLevel.ToString();
        }
    }

    public virtual bool CanSendChat() {
        // Chat is allowed only on the in-progress or post personal tournament stages, and only
        // once the contest has a non-empty Id.
        return ((this is PersonalTournamentInProgress) || (this is PersonalTournamentPost)) && !string.IsNullOrEmpty(Id);
    }

    protected override void ExecuteStartContestCommand(ContestTemplate contest) {
        comms.StartPersonalTournamentCommand.StartCoroutine(contest);
    }
}
