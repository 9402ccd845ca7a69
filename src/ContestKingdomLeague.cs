/*
 * Kingdom league stages share KingdomLeagueStage, which holds the server's league progress: ranked
 * alliance rows and round-by-round fixture lists. New state or per-participant updates arrive
 * through SetData or UpdateProgress. ProcessData then sorts fixtures by round, sorts standings by
 * wins, raid points and time, and derives DayIndex. On entry, the none stage gates sign-up, the
 * waiting stage posts to alliance chat and shows the main dialog once, and the post stage shows
 * results. The in-progress stage nudges each new round and reports battles. ShowMainDialog picks a
 * dialog by stage type and nudges the server when none can be shown.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class KingdomLeagueInProgress : KingdomLeagueStage {
	/// <summary>
	/// Starts below any DayIndex, which is never negative, so the first call sends a nudge for day
	/// 0.
	/// </summary>
	private int lastNudgedRound = -1;

	#region ContestStageBase

	override protected void StateEnteredLive(ContestTO state = null) {
		base.StateEnteredLive(state);
		this.SendAnalytic("contest.start");
	}

	public override void StateEnteredPreSync(ContestTO pastState) {
		base.StateEnteredPreSync(pastState);
		this.SendAnalytic("contest.start");
	}
	#endregion

	#region Kingdom League

	/// <summary>
	/// Sends at most one nudge per DayIndex: when DayIndex moves from 1 to 2 one nudge is enqueued,
	/// and later calls at 2 do nothing.
	/// </summary>
	public override void TryNudgeForNextRound() {
		// Always nudge for the fixture being displayed
		if (this.lastNudgedRound < this.DayIndex) {
			this.lastNudgedRound = this.DayIndex;
			Logger.InfoCh("contests", "Nudging kingdom league round: "
				+ this.ContestTemplate.id + "@" + this.StageTemplate.id + ": "
				+ this.Id + " round: " + this.DayIndex);
			comms.NudgeContestCommand.CreateAndEnqueue(this.Id, this.ContestTemplate, this.StageTemplate);
		}
	}

	/// <summary>
	/// The base handler is not called. Only battles tied to a contest node are reported, with the
	/// battle id as the transaction id.
	/// </summary>
	public override void OnBattleFinished(TileWorld world) {
		var pvpSetup = world.Setup as PVPWorldSetup;
		if (pvpSetup == null || String.IsNullOrEmpty(pvpSetup.ContestNodeId))
			return;

		Logger.DebugCh("contests", "OnBattleFinished during kingdom league in progress stage " + pvpSetup.ContestNodeId);

		Dictionary<string, string> additional = new Dictionary<string, string>();
		additional["transaction_id"] = pvpSetup.battleId;
		this.SendAnalytic("contest.state.change", additional);
	}

	/// <summary>
	/// Overwrites the league id set by the base class with this stage's own Id.
	/// </summary>
	public override void PopulateAnalyticFields(Dictionary<string, string> dict) {
		base.PopulateAnalyticFields(dict);
		if (dict != null) {
			dict["pv_league_id"] = this.Id;
		}
	}
	#endregion
}

public class KingdomLeagueNone : KingdomLeagueStage {
	private ContestTemplate lastSignedUpContest;
	#region Kingdom League

	/// <summary>
	/// Sign-up needs an alliance, no alliance war that is waiting, active or in its post stage, and
	/// an available contest that was not already sent a start request from this stage.
	/// </summary>
	public override bool CanStartContest() {
		if (Session.Instance.MyAlliance == null) {
			return false;
		}
		if (this.contests.War.IsWaitingActiveOrPost()) {
			return false;
		}
		var contest = this.FindAvailableContest();
		return contest != null && this.lastSignedUpContest != contest;
	}

	protected override void OnContestStartSent(ContestTemplate contest) {
		this.lastSignedUpContest = contest;
	}
	#endregion
}

public class KingdomLeaguePost : KingdomLeagueStage {
	#region ContestStageBase

	/// <summary>
	/// Final progress is loaded before the result dialog is queued, so the dialog can read the
	/// standings.
	/// </summary>
	override protected void StateEnteredLive(ContestTO state = null) {
		base.StateEnteredLive(state);
		this.SetData(state.klProgress);
		this.Display();
		this.SendAnalytic("contest.end");
	}

	public override void StateEnteredPreSync(ContestTO pastState) {
		base.StateEnteredPreSync(pastState);
		this.SetData(pastState.klProgress);
		this.SendAnalytic("contest.end");
		this.Display();
	}

	/// <summary>
	/// Reports a one-based rank: index 0 in the sorted standings becomes rank 1. The rank is left
	/// out when the alliance is not listed.
	/// </summary>
	public override void PopulateAnalyticFields(Dictionary<string, string> dict) {
		base.PopulateAnalyticFields(dict);
		if (dict != null) {
			int index = this.GetPositionIndex(Session.Instance.MyAlliance.Id);
			if (index != -1) {
				dict["pv_contest_rank"] = (index + 1).ToString();
			}
			dict["pv_league_id"] = this.Id;
		}
	}
	#endregion

	#region Kingdom League
	/// <summary>
	/// Nudges once, and only when there is no expiry time or that time has passed.
	/// </summary>
	protected override bool ShouldNudge() {
		return !HaveNudged && (!HasExpireTime || ServerTime.Instance.GetCurrentTime() >= ExpireTime);
	}

	void Display() {
		Session.Instance.Queues.QueueCanvas(ShowDialog);
	}

	/// <summary>
	/// Skips the dialog, leaving UserHaveSeen unset, unless the user's alliance is in the standings
	/// and war progress exists. The stage's own notification dialog is preferred, with the general
	/// contest-finished dialog as fallback. Either result component found on the dialog is set up.
	/// </summary>
	void ShowDialog(CanvasHud canvas) {
		if (profile.Alliance == null || FindProgress(profile.Alliance.Id) == null) return;
		if (Session.Instance.Contests.War.FindPlayerProgress() == null) return; // League map depends on information in War data to draw user/rivals names, tied to ally id
		UserHaveSeen = true;

		UnityEngine.Object prefab = null;
		prefab = ResourceLoader.Instance.LoadWithFallback(config => this.StageTemplate.notificationDialog);
		if (!prefab) {
			prefab = ResourceLoader.Instance.LoadWithFallback(config => config.uiConfig.contestFinishedDialog);
		}

		if (prefab) {
			var dialog = RootUI.AddDialogPrefab<SABaseDialog>(prefab);
			var finishedDialog = dialog.GetComponent<ContestFinishedDialog>();
			if (finishedDialog) {
				finishedDialog.SetupKingdomLeague(this);
			}
			var alllianceLeagueResultDialog = dialog.GetComponent<AllianceLeagueResultDialog>();
			if (alllianceLeagueResultDialog) {
				alllianceLeagueResultDialog.Setup(this);
			}
		}
	}
	#endregion
}

public class KingdomLeagueStage : ContestStageBase {
	/// <summary>
	/// Latest league progress; while it is null, Progresses and Fixtures are null too.
	/// </summary>
	private KLProgressTO data;

	public override ContestType ContestType {
		get {
			return ContestType.KingdomLeague;
		}
	}

	public KingdomLeagueConfig KLConifg {
		get {
			return this.ContestTemplate != null ? this.ContestTemplate.contestConfig as KingdomLeagueConfig : null;
		}
	}

	/// <summary>
	/// Zero-based day derived from the fixtures' current round in ProcessData.
	/// </summary>
	public int DayIndex { get; protected set; }

	/// <summary>
	/// The data is stored and processed before the base update runs.
	/// </summary>
	public override void UpdateState(ContestTO state) {
		SetData(state.klProgress);
		base.UpdateState(state);
	}		

	public KLProgressItemTO[] Progresses {
		get { return this.data == null || this.data.klProgressItems == null ? null : this.data.klProgressItems; }
	}

	public FixtureListTO[] Fixtures {
		get { return this.data == null || this.data.fixtures == null ? null : this.data.fixtures.fixtureList; }
	}

	/// <summary>
	/// The number of fixture lists is taken as the number of rounds; 0 without data.
	/// </summary>
	public int TotalRounds {
		get { return this.Fixtures == null ? 0 : this.Fixtures.Length; }
	}

	protected void SetData(KLProgressTO data) {
		this.data = data;
		this.ProcessData();
	}

	/// <summary>
	/// Copies the participant's new scores into its existing row. Its raid points are then written
	/// to its side of the first matching fixture in round DayIndex + 1, so DayIndex 2 updates round
	/// 3. Afterwards the standings are re-sorted and listeners are told. Without data the update is
	/// dropped; an unknown participant only logs a warning.
	/// </summary>
	public void UpdateProgress(ContestParticipantUpdateTO updateTo) {
		KLProgressItemTO klProgress = updateTo.klProgress;
		Logger.InfoCh("contests", "KingdomLeague.UpdateProgress: " + updateTo.participantId + " currentRaidPoints="
			+ klProgress.currentRaidPoints);
		if (data == null) {
			return;
		}
		var progresses = this.Progresses;
		var progress = progresses == null ? null :
			ArrayUtils.Find(progresses, p => p.alliance.id == updateTo.participantId);
		if (progress != null) {
			progress.currentRaidPoints = klProgress.currentRaidPoints;
			progress.matchesPlayed = klProgress.matchesPlayed;
			progress.points = klProgress.points;
			progress.secondsToAchieveScore = klProgress.secondsToAchieveScore;
			progress.totalRaidPoints = klProgress.totalRaidPoints;
			progress.wins = klProgress.wins;

			int currentRound = this.DayIndex + 1;
			var fixtures = this.Fixtures;
			if (fixtures != null) {
				foreach(var fixtureList in fixtures) {
					if (fixtureList.round == currentRound) {
						// for comparing and updating current allies fixture score
						foreach(var fixture in fixtureList.fixtures) {
							if (fixture.participantId1 == updateTo.participantId) {
								fixture.score1 = klProgress.currentRaidPoints;
								break;
							} else if (fixture.participantId2 == updateTo.participantId) {
								fixture.score2 = klProgress.currentRaidPoints;
								break;
							}
						}
						break;
					}
				}
			}

			ProcessData();
			AnnounceChanged();
		} else {
			Logger.Warn("KingdomLeague update progress, could not find participantId " + updateTo.participantId);
		}
	}

	/// <summary>
	/// Sorts fixture lists by ascending round. Standings are sorted by more wins first, then more
	/// total raid points, then fewer seconds to reach the score. DayIndex is the current round
	/// minus one, floored at 0: round 3 gives 2, and round 0 or missing fixtures give 0. Both
	/// arrays are sorted in place.
	/// </summary>
	private void ProcessData() {
		if (Fixtures != null) {
			Array.Sort<FixtureListTO>(Fixtures, delegate(FixtureListTO a, FixtureListTO b) {
				return a.round - b.round;
			});
		}
		if (Progresses != null) {
			Array.Sort<KLProgressItemTO>(Progresses, delegate(KLProgressItemTO x, KLProgressItemTO y) {
				if (x.wins != y.wins) {
					return y.wins - x.wins;
				} else if (y.totalRaidPoints != x.totalRaidPoints) {
					return y.totalRaidPoints - x.totalRaidPoints;
				} else {
					return x.secondsToAchieveScore - y.secondsToAchieveScore;
				}
			});
		}
		if (this.data != null && this.data.fixtures != null) {
			this.DayIndex = Mathf.Max(0, this.data.fixtures.currentRound - 1);
		} else {
			this.DayIndex = 0;
		}
	}

	public KLProgressItemTO FindProgress(string allianceId) {
		var progresses = this.Progresses;
		return progresses == null ? null :
			ArrayUtils.Find(progresses, p => p.alliance.id == allianceId);
	}

	/// <summary>
	/// Each fixture day spans the sum of the war config's stage durations, so day n starts n spans
	/// after StartTime. Stages of 3600 and 7200 seconds put day 2 at StartTime plus 21600 seconds.
	/// Without a war config every day starts at StartTime.
	/// </summary>
	public DateTime GetStartDateForFixtureDay(int dayIndex) {
		int totalTime = 0;
		if (this.KLConifg != null && this.KLConifg.allianceWarConfig != null) {
			var warConfig = this.KLConifg.allianceWarConfig;
			foreach (var stage in warConfig.stages) {
				totalTime += ConfigUtils.Resolve(stage.envDurationSeconds);
			}
		}
		return StartTime.AddSeconds(totalTime * dayIndex);
	}

	/// <summary>
	/// Returns the zero-based place in the sorted standings, or -1 when there are no standings or
	/// the alliance is absent.
	/// </summary>
	public int GetPositionIndex(string allianceId) {
		int position = -1;
		if (Progresses != null) {
			var progress = this.FindProgress(allianceId);
			if (progress != null) {
				position = ArrayUtils.IndexOf(this.Progresses, progress);
			}
		}
		return position;
	}

	/// <summary>
	/// Evaluates the available contest's enrollment requirements against the session context. On
	/// failure, the predicate's short message comes back through failureReason.
	/// </summary>
	public bool CheckCanEnroll(out string failureReason) {
		failureReason = null;
		var context = Session.Instance.RequirementContext;
		var template = this.FindAvailableContest();
		var predicate = BasePredicate.Create(template.enrollRequirements);
		if (!predicate.Evaluate(context)) {
			failureReason = predicate.GetShortMessage(context);
			return false;
		}

		return true;
	}

	/// <summary>
	/// Chat is possible only in the in-progress or post stage, with a contest id and displayWarChat
	/// set.
	/// </summary>
	public virtual bool CanSendChat() {
		return ((this is KingdomLeagueInProgress || this is KingdomLeaguePost) &&
				(!String.IsNullOrEmpty(this.Id)) && displayWarChat);
	}

	/// <summary>
	/// Does nothing here; the in-progress stage overrides it to nudge.
	/// </summary>
	public virtual void TryNudgeForNextRound() {
	}

	public override void ShowLeaderboard() {
		ShowMainDialog();
	}

	/// <summary>
	/// Changing alliance clears the profile's stored kingdom league contest.
	/// </summary>
	public override void OnUserAllianceChange(Alliance alliance) {
		base.OnUserAllianceChange(alliance);
		Logger.InfoCh("contests", "Alliance changed reseting kingdom league");
		this.profile.Contests.ClearContest(ContestType);
	}

	public override void PopulateAnalyticFields(Dictionary<string, string> dict) {
		base.PopulateAnalyticFields(dict);
		if (dict != null && this.profile.Alliance != null) {
			dict["pv_league_level"] = this.profile.Alliance.Info.LeagueLevel.ToString();
			if (this.profile != null &&
			    this.profile.Contests != null &&
			    this.profile.Contests.KingdomLeague != null) {
				dict["pv_league_id"] = this.profile.Contests.KingdomLeague.Id;
			}
		}
	}

	/// <summary>
	/// Tries the forfeit dialog first, then the not-enrolled dialog, then a dialog chosen by stage
	/// type. A none or finished stage shows the war-disabled message and returns null when that
	/// flag is set; otherwise it uses the inactive dialog if a contest is available. An in-progress
	/// stage defers to the war's main dialog when the profile has a war contest. A loaded dialog
	/// with a ContestStageDialog is set up with this stage. If no dialog resulted, a nudge is
	/// enqueued for this contest and stage.
	/// </summary>
	public override GameObject ShowMainDialog() {
		GameObject dialogGO = null;
		System.Func<GameConfig, UnityAsset> assetGetter = null;

		if (this.Forfeit()) {
			dialogGO = this.TryShowDialog(this.ContestTemplate.forfeitDialog);
		} else if (this.ShowNotEnrolledDialog()) {
			dialogGO = this.TryShowDialog(this.ContestTemplate.unavailableNotEnrolledDialog);
		}
		if (dialogGO == null) {
			if (this.StageTemplate == null ||
				this.StageTemplate.type == ContestStageType.ContestStageNone ||
				this.StageTemplate.type == ContestStageType.ContestStageFinished) {
				// Check if there is an active template that can be loaded, then it's just waiting until next date,
				// similar to war else show unavailable date
				if (ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.DisableWar)) {
					BasicDialog.Show (Lang.Tran("alliance-war-disabled", "Alliance wars are not currently available"), null);
					return null;
				}

				var contestTemplate = this.FindAvailableContest();
				if (contestTemplate != null) {
					assetGetter = config => {
						return config.uiConfig.kingdomLeagueInactiveDialog;
					};
				}
			} else if (this.StageTemplate.type == ContestStageType.ContestStageWaiting) {
				assetGetter = config => {
					return config.uiConfig.kingdomLeagueWaitingDialog;
				};
			} else if (this.StageTemplate.type == ContestStageType.ContestStageInProgress) {
				if (this.profile.Contests.War != null) {
					// Player must depart from KL to join war
					dialogGO = this.profile.Contests.War.ShowMainDialog();
				} else {
					assetGetter = config => {
						return config.uiConfig.kingdomLeagueInprogressDialog;
					};
				}
			} else if (this.StageTemplate.type == ContestStageType.ContestStagePost) {
				assetGetter = config => {
					return config.uiConfig.kingdomLeaguePostDialog;
				};
			}
		}
		if (dialogGO == null) {
			if (assetGetter != null) {
				var asset = ResourceLoader.Instance.LoadWithFallback(assetGetter);
				if (asset) {
					dialogGO = RootUI.AddDialogPrefab(asset);
				}
			}
			if (dialogGO != null) {
				var dialog = dialogGO.GetComponent<ContestStageDialog>();
				if (dialog) {
					dialog.Setup(this);
				}
			}
		}
		if (dialogGO == null) {
			comms.NudgeContestCommand.CreateAndEnqueue(this.Id, this.ContestTemplate, this.StageTemplate);
		}
		return dialogGO;
	}

	protected override void ExecuteStartContestCommand(ContestTemplate contest) {
		comms.StartKingdomLeagueCommand.StartCoroutine(contest);
	}
	
	/// <summary>
	/// Returns 1 or 0 rather than a bool: 1 only while the league is in progress and not yet seen.
	/// </summary>
	public bool IsKingdomLeagueActive() {
		return this is KingdomLeagueInProgress;
	}
	public int IsKingdomLeagueActiveAndUnseen() {
		if (!this.UserHaveSeen && this.IsKingdomLeagueActive()) {
			return 1;
		} else {
			return 0;
		}
	}
}

public class KingdomLeagueWaiting : KingdomLeagueStage {
	#region ContestStageBase

	/// <summary>
	/// The dialog is queued for the next non-battle moment. When a state is given, chat also gets a
	/// waiting notice stamped with the stage start time.
	/// </summary>
	override protected void StateEnteredLive(ContestTO state = null) {
		base.StateEnteredLive(state);
		Session.Instance.Queues.QueueNonBattle(this.ShowDialog);
		if (state != null) {
			this.AddToChat(state);
		}
	}

	/// <summary>
	/// Unlike live entry, no dialog is queued here; only the chat notice is added.
	/// </summary>
	public override void StateEnteredPreSync(ContestTO pastState) {
		base.StateEnteredPreSync(pastState);
		this.AddToChat(pastState);
	}
	#endregion

	void AddToChat(ContestTO state) {
		ChatNotification.AddToAllianceChat(Lang.Tran("chat-" + this.GetLangKey() + "-waiting"), DateUtils.UnixTimeStampToDateTime(state.stageStartTime), false, string.Empty);
	}

	/// <summary>
	/// Shown only once: skipped if this stage or the session's current kingdom league stage has
	/// already been seen.
	/// </summary>
	void ShowDialog() {
		if (!this.UserHaveSeen && !this.contests.KingdomLeague.UserHaveSeen) {
			this.UserHaveSeen = true;
			this.ShowMainDialog();
		}
	}
}
