/*
 * Elite mode is modelled as stage objects that share EliteModeStage. The none stage offers joining
 * once PVP honour first crosses the configured threshold. The in-progress stage tracks the current
 * round and the best-streak stat, and the post stage shows a cooldown. Server contest state
 * reaches a stage through UpdateState, StateEnteredPreSync or TransitionLiveFrom. When the round
 * rises, or a stage takes over from an in-progress stage, the stage enqueues a reconcile command
 * and queues a won or lost dialog chosen by its own type. Each stage also supplies the enabled
 * flag, label and click action of a contextual button.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

/// <summary>
/// Elite mode in progress: current player is partcipating in Elite Mode
/// </summary>
public class EliteModeInProgress : EliteModeStage {
	#region View

	public override void UpdateState(ContestTO state) {
		base.UpdateState(state);

		if (state.eliteProgress != null) {
			bool roundUpdated = false;

			// An unset round of 0 is excluded, so entering the first round never counts as a round won;
			// only a move to a higher round from round 1 or more does.
			if (this.CurrentRound >= 1 && this.CurrentRound < state.eliteProgress.currentRound) {
				roundUpdated = true;
			}

			// This assignment must come after the comparison above, because that comparison needs
			// the previous round.
			this.CurrentRound = state.eliteProgress.currentRound;
			// Keeps elite-best-streak as a running maximum: a saved 4 and a new round of 5 store
			// 5, while a new round of 3 leaves 4.
			if (this.CurrentRound > profile.Stats.GetStat("elite-best-streak")) {
				profile.Stats.SetStat("elite-best-streak", this.CurrentRound);
			}

			if (roundUpdated) {
				// The same stage is passed as both the previous and the current stage, because the
				// round advanced without a stage change.
				comms.ReconcileEliteStageCommand.CreateAndEnqueue(this, this);

				// show round won dialog
				this.QueueFinishedPreviousStageDialog();
			}
		}
	}

	/// <summary>
	/// Replays a state that arrived before syncing. UpdateState sets CurrentRound first, then the
	/// round-won dialog is queued (skipped below round 1), then the begun dialog.
	/// </summary>
	public override void StateEnteredPreSync(ContestTO pastState) {
		base.StateEnteredPreSync(pastState);

		if (pastState != null && pastState.eliteProgress != null) {
			this.UpdateState(pastState);
			this.QueueFinishedPreviousStageDialog();

			this.QueueBegunDialog();
		}
	}

	/// <summary>
	/// After a live switch from another in-progress stage, the old stage is reconciled against this
	/// one and the round-won dialog is queued. The begun dialog is queued whenever the new state
	/// carries elite progress.
	/// </summary>
	public override void TransitionLiveFrom(ContestStageBase previousStage, ContestTO state) {
		base.TransitionLiveFrom(previousStage, state);
		if (previousStage is EliteModeInProgress) {
			comms.ReconcileEliteStageCommand.CreateAndEnqueue(previousStage as EliteModeInProgress, this);
			this.QueueFinishedPreviousStageDialog();
		}
		if (state != null && state.eliteProgress != null) {
			this.QueueBegunDialog();
		}
	}

	/// <summary>
	/// Does nothing without a configured begun-dialog asset. The expiry check runs inside the
	/// queued delegate, so it uses the server time at the moment the queue runs it.
	/// </summary>
	void QueueBegunDialog() {
		if (this.EliteConfg == null || this.EliteConfg.stageBegunDialog == null)
			return;

		Session.Instance.Queues.QueueNonBattle(delegate() {
			// during progress for new round, could have been time travelled to session with elite mode expired
			if (this.HasExpireTime && this.ExpireTime > ServerTime.Instance.GetCurrentTime()) {
				var dialogPrefab = ResourceLoader.Instance.Load(this.EliteConfg.stageBegunDialog);
				if (dialogPrefab) {
					var go = RootUI.AddDialogPrefab(dialogPrefab);
					var dialog = go.GetComponent<EliteModeBegunDialog>();
					if (dialog) {
						dialog.Populate(this);
					}
				}
			}
		});
	}
	#endregion

	public override bool ShouldCapHonor() {
		return false;
	}

	public override bool ContextualButtonEnabled() {
		return true;
	}
	public override string GetContextualButtonText() {
		return Lang.Tran("elite-battle", "BATTLE");
	}
	/// <summary>
	/// Battles are started from the world map, so the button closes every open dialog before
	/// switching scene.
	/// </summary>
	public override void ContextualButtonClicked() {
		RootUI.Instance.CloseAllDialogs();
		Session.Instance.Scenes.GoToWorldMap();
	}
}

/// <summary>
/// Stage to handle showing the elite mode join dialog for players with honour between post and qualifier stage
/// </summary>
public class EliteModeNone : EliteModeStage {
	/// <summary>
	/// Contest most recently sent a start request from this stage; CanStartContest refuses it.
	/// </summary>
	ContestTemplate lastSignedUpContest;

	/// <summary>
	/// The invitation shows only on the battle whose honour carried the player across the
	/// threshold. With a threshold of 1000, holding 1020 after earning 50 means 970 before, so the
	/// dialog is queued; holding 1100 after earning 50 does not queue it. Only setups that advance
	/// the PVP battle stage and have rewards count, and the reward set is picked by whether the
	/// user won.
	/// </summary>
	public override void OnBattleFinished(TileWorld world) {
		base.OnBattleFinished(world);

		// if honour from PVP battle was earned in world map and reaches the threshold show join dialog
		var pvpSetup = world.Setup as PVPWorldSetup;
		if (pvpSetup == null || !pvpSetup.AdvancePvpBattleStage)
			return;
		var director = world.FindComponent<BattleDirector>();
		if (director == null || pvpSetup.Rewards == null)
			return;
		var earnedRewards = director.UserWon ? pvpSetup.Rewards.WinningResources : pvpSetup.Rewards.LosingResources;
		if (earnedRewards == null)
			return;
		var honourEarned = earnedRewards.Get(ResourceType.Honour);
		var currentHonour = this.profile.Resources.Get(ResourceType.Honour);
		var honourThreshold = Config.Globals.eliteModeHonourThreshold;
		if (currentHonour >= honourThreshold) {
			if (this.ShouldCapHonor()) {
				this.profile.Resources.Set(ResourceType.Honour, (int)honourThreshold);
			}
			if (currentHonour - honourEarned < honourThreshold) {
				this.ShowJoinEliteDialog();
			}
		}
	}

	/// <summary>
	/// The contest lookup runs inside the queued delegate, so it uses the contests available when
	/// the queue runs. Nothing is shown if the config is not elite mode or has no invitation
	/// dialog.
	/// </summary>
	void ShowJoinEliteDialog() {
		Session.Instance.Queues.QueueNonBattle(delegate() {
			var contest = this.FindAvailableContest();
			if (contest != null && contest.contestConfig is EliteModeConfig) {
				var prefab = ((EliteModeConfig)contest.contestConfig).invitationDialog;
				if (prefab != null) {
					var dialogPrefab = ResourceLoader.Instance.Load(prefab);
					if (dialogPrefab) {
						RootUI.AddDialogPrefab(dialogPrefab);
					}
				}
			}
		});
	}

	/// <summary>
	/// True only while an available contest exists that was not already sent a start request from
	/// this stage, so repeated taps do not sign up for the same contest twice.
	/// </summary>
	public override bool CanStartContest() {
		var contest = this.FindAvailableContest();
		return contest != null &&
			this.lastSignedUpContest != contest;
	}

	protected override void OnContestStartSent(ContestTemplate contest) {
		this.lastSignedUpContest = contest;
	}

	public override bool ContextualButtonEnabled() {
		return this.CanStartContest();
	}
	public override string GetContextualButtonText() {
		return Lang.Tran("elite-join", "JOIN");
	}
	/// <summary>
	/// Acts through the session's current elite-mode stage, not this instance. Dialogs are closed
	/// only when starting is no longer possible after the call.
	/// </summary>
	public override void ContextualButtonClicked() {
		var stageBase = Session.Instance.Contests.EliteMode;
		if (stageBase.CanStartContest()) {
			stageBase.StartContest();
			if (!stageBase.CanStartContest()) {
				RootUI.Instance.CloseAllDialogs();
			}
		}
	}
}

/// <summary>
/// Elite mode post stage: to show the cool down state for elite mode
/// </summary>
public class EliteModePost : EliteModeStage {
	#region View

	/// <summary>
	/// Only copies the round, so the lost-round dialog can report it; the streak stat is not
	/// touched here.
	/// </summary>
	public override void UpdateState(ContestTO state) {
		base.UpdateState(state);

		if (state != null && state.eliteProgress != null) {
			this.CurrentRound = state.eliteProgress.currentRound;
		}
	}

	/// <summary>
	/// Arriving from an in-progress stage means the run ended. The old stage is reconciled, and
	/// because this stage is EliteModePost the lost-stage dialog is queued.
	/// </summary>
	public override void TransitionLiveFrom(ContestStageBase previousStage, ContestTO state) {
		base.TransitionLiveFrom(previousStage, state);
		if (previousStage is EliteModeInProgress) {
			comms.ReconcileEliteStageCommand.CreateAndEnqueue(previousStage as EliteModeInProgress, this);
			this.QueueFinishedPreviousStageDialog();
		}
	}

	public override void StateEnteredPreSync(ContestTO pastState) {
		base.StateEnteredPreSync(pastState);

		if (pastState != null && pastState.eliteProgress != null) {
			this.UpdateState(pastState);
			this.QueueFinishedPreviousStageDialog();
		}
	}
	#endregion

	public override bool ContextualButtonEnabled() {
		return false;
	}
	/// <summary>
	/// The label counts down the time until this stage expires, inserted into the translated text
	/// through the timespan variable.
	/// </summary>
	public override string GetContextualButtonText() {
		var key = "elite-cooldown";
		Dictionary<string, string> vars = new Dictionary<string, string>();
		vars.Add("timespan", DateUtils.CreateFriendlyTimeSpanString(this.GetTimeToExpire(), string.Empty, false));
		return Lang.Tran(key, vars, "Cooldown [timespan]");
	}
}


/// <summary>
/// Elite mode stage: base class for EliteModePost and EliteModeInProgress
/// </summary>
public class EliteModeStage : ContestStageBase {
	/// <summary>
	/// Round the player has reached; 0 means unset, and round dialogs are skipped below 1.
	/// </summary>
	public int CurrentRound;

	public override ContestType ContestType {
		get {
			return ContestType.EliteMode;
		}
	}

	/// <summary>
	/// Null when there is no template or its config is not elite mode.
	/// </summary>
	public EliteModeConfig EliteConfg {
		get {
			return this.ContestTemplate != null ? this.ContestTemplate.contestConfig as EliteModeConfig : null;
		}
	}
	public virtual bool ShouldCapHonor() {
		return false;
	}

	/// <summary>
	/// Combines the saved stat with the live round, so the streak reads correctly even before the
	/// stat has been written.
	/// </summary>
	public int BestStreak {
		get {
			return Math.Max(
				(int)profile.Stats.GetStat("elite-best-streak"),
				this.CurrentRound);
		}
	}


	#region View
	/// <summary>
	/// The dialog is chosen by the stage's runtime type: the post stage shows the lost dialog, the
	/// in-progress stage the won dialog, and any other type nothing. If an elite mode dialog is
	/// already on screen the new dialog is added at once; otherwise it waits in the non-battle
	/// queue.
	/// </summary>
	protected void QueueFinishedPreviousStageDialog() {
		if (this.CurrentRound < 1 || this.EliteConfg == null) {
			return;
		}

		Action action = () => {
			if (this is EliteModePost) {
				var prefab = ResourceLoader.Instance.Load(this.EliteConfg.lostStageDialog) as GameObject;
				if (prefab) {
					var go = RootUI.AddDialogPrefab(prefab);
					var dialog = go.GetComponent<EliteModeLostStageDialog>();
					if (dialog) {
						dialog.Populate(this);
					}
				}
			} else if (this is EliteModeInProgress) {
				var prefab = ResourceLoader.Instance.Load(this.EliteConfg.wonStageDialog) as GameObject;
				if (prefab) {
					var go = RootUI.AddDialogPrefab(prefab);
					var dialog = go.GetComponent<EliteModeWonStageDialog>();
					if (dialog) {
						dialog.Populate(this);
					}
				}
			}
		};

		if (RootUI.Instance.GetCurrentDialog() is EliteModeDialog) {
			action();
		} else {
			Session.Instance.Queues.QueueNonBattle(action);
		}
	}
	#endregion

	/// <summary>
	/// Subtracts the stage's postHonourAdjust from the global threshold: a threshold of 1000 with
	/// an adjust of 200 gives 800. Without a stage template the full threshold is returned.
	/// </summary>
	public int GetRequiredHonor() {
		var honourThreshold = (int)Config.Globals.eliteModeHonourThreshold;
		if (this.StageTemplate != null) {
			honourThreshold -= this.StageTemplate.postHonourAdjust;
		}
		return honourThreshold;
	}

	/// <summary>
	/// Maps a round to the in-progress stage at the same position among the template's in-progress
	/// stages, clamping high rounds to the last one. With three such stages, round 2 gives the
	/// second and round 7 the third; with none it returns null.
	/// </summary>
	public ContestStage GetContestStageFromRound(int round) {
		var inProgressStages = ArrayUtils.FindAll(this.ContestTemplate.stages,
			s => s.type == ContestStageType.ContestStageInProgress);
		if (inProgressStages.Length > 0) {
			return inProgressStages[Mathf.Min(round, inProgressStages.Length)-1];
		}
		return null;
	}

	/// <summary>
	/// Default contextual button for this base class: disabled, with no label and no click action.
	/// </summary>
	public virtual bool ContextualButtonEnabled() {
		return false;
	}
	public virtual string GetContextualButtonText() {
		return null;
	}
	public virtual void ContextualButtonClicked() {
	}

	protected override void ExecuteStartContestCommand(ContestTemplate contest) {
		comms.StartEliteModeCommand.StartCoroutine(contest);
	}
}
