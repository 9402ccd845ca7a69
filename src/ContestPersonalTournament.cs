/*
 * Personal tournament stages for a contest in progress and for no contest. The in-progress stage
 * reports the contest start on entry. After each stage-advancing PVP battle it spends one of the
 * player's remaining fights, records seconds since the start, re-sorts the standings and announces
 * the change. The none stage allows starting only for an available contest not already sent a
 * start request.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class PersonalTournamentInProgress : PersonalTournamentStage {
	#region ContestStageBase

	override protected void StateEnteredLive(ContestTO state = null) {
		base.StateEnteredLive(state);
		this.SendAnalytic("contest.start");
	}

	public override void StateEnteredPreSync(ContestTO pastState) {
		base.StateEnteredPreSync(pastState);
		this.SendAnalytic("contest.start");
	}

	/// <summary>
	/// Does nothing once fights remaining reach 0, so the count never goes negative. The analytic
	/// sequence is the number of fights used: with 5 scoring fights and 3 remaining after the
	/// decrement, it reports 2.
	/// </summary>
	public override void OnBattleFinished(TileWorld world) {
		base.OnBattleFinished(world);
		if (Progresses == null) {
			return;
		}
		var pvpSetup = world.Setup as PVPWorldSetup;
		if (pvpSetup == null || !pvpSetup.AdvancePvpBattleStage)
			return;

		Logger.Debug("OnBattleFinished during personal tournament stage.");
		UserProfile myProfile = Session.Instance.Profile;
		var director = world.FindComponent<BattleDirector>();
		if (director != null) {
			var progress = this.FindPlayerProgress(myProfile.Clide);
			if (progress != null && progress.fightsRemaining > 0) {
				progress.fightsRemaining--;
				progress.secondsToAchieveScore = (int)(ServerTime.Instance.GetCurrentTime() - StartTime).TotalSeconds;
				this.SortProgresses();

				// Update local stats
				Dictionary<string, string> additional = new Dictionary<string, string>();
				additional["transaction_id"] = pvpSetup.battleId;
				additional["pv_contest_sequence"] = (this.Confg.fightsForScoring - progress.fightsRemaining).ToString();
				this.SendAnalytic("contest.state.change", additional);

				// this may cause renderer to refresh user list
				this.AnnounceChanged();
			}
		}
	}
	#endregion
}

public class PersonalTournamentNone : PersonalTournamentStage {
	private ContestTemplate lastSignedUpContest;
	#region Personal Tournament

	public override bool CanStartContest() {
		var contest = this.FindAvailableContest();
		return contest != null && this.lastSignedUpContest != contest;
	}

	protected override void OnContestStartSent(ContestTemplate contest) {
		this.lastSignedUpContest = contest;
	}
	#endregion
}
