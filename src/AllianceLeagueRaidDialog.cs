/*
 * Raid dialog for the session's war contest stage. On Start it configures the map, score summary,
 * league info, leaderboard and countdown, then works out whether the player completed, failed or
 * is still in progress and toggles the matching object groups. Battle and scout buttons are wired
 * only when the stage is a WarStageInProgress, and each click sets a flag before it starts the
 * action. Close reports that flag through OnClosedDialog; OnEnable clears it and closes the dialog
 * when the player has no alliance.
 */
using System;
using UnityEngine;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class AllianceLeagueRaidDialog : BaseDialog
{
	[SerializeField] private AllianceLeagueRaidMap map;
	[SerializeField] private AllianceRaidScoreSummary scoreSummary;
	[SerializeField] private AllianceLeagueInfoPanel infoPanel;
	[SerializeField] private WarPlayersLeaderboardPanel leaderboard;
	[SerializeField] private Countdown countdown;

	[SerializeField] private UILabel playerPointsEarnedThisRaid;
	[SerializeField] private UILabel playerAttemptsLeftTotalThisRaid;

	[SerializeField] private UISprite[] greyScaleOnLoss;

	[SerializeField] private ButtonSymbol scoutButton;
	[SerializeField] private GameObject endedDetails;	
	[SerializeField] private UILabel congratulationsMessage;

	[SerializeField]
	[Header("Can battle/Require stones - either or")]
	private ButtonSymbol battleButton;

	[SerializeField] private ButtonSymbol battleRequireStonesButton;

	[SerializeField]
	[Header("Raid states - one of these")]
	private GameObject[] raidIncomplete;

	[SerializeField] private GameObject[] raidComplete;
	[SerializeField] private GameObject[] raidFailed;

	/// <summary>
	/// Called on Close with whether a battle or scout action was started from this dialog.
	/// </summary>
	public Action<bool> OnClosedDialog;
	private bool didSceneChangeAction;
	
	protected override void Start()
	{
		base.Start();

		Session session = Session.Instance;

		Setup(session.Contests.War, session.Profile);
	}

	private void Setup(WarContestStage warStage, UserProfile profile)
	{
		string clide = profile.Clide;
		Alliance myAlliance = profile.Alliance;

		if (map)
		{
			map.Setup(warStage, myAlliance.Id, clide);
		}

		if (scoreSummary)
		{
			scoreSummary.Setup(warStage);
			scoreSummary.gameObject.SetActive(true);
		}

		if (infoPanel)
		{
			infoPanel.Setup();
		}

		if (leaderboard)
		{
			leaderboard.Setup(myAlliance, warStage);
		}

		LeagueLevelConfig leagueLevelConfig = myAlliance.Info.GetLeagueLevelConfig();

		// Battling is free when the featureFlags object exists and battleStones is off; otherwise
		// the player must afford the level's battle cost. Exactly one of the two battle buttons is
		// shown.
		bool canBattle = ((Config.Shared.featureFlags != null && !Config.Shared.featureFlags.battleStones) || profile.Resources.CanAfford(leagueLevelConfig == null ? null : leagueLevelConfig.battleCost));
		GameObjectUtils.SetActiveIfExists(battleButton, canBattle);
		GameObjectUtils.SetActiveIfExists(battleRequireStonesButton, !canBattle);

		WarPlayerProgressTO playerProgress = warStage.FindPlayerProgress();
		WarProgressItemTO allianceProgress = warStage.GetProgressOfPlayerAlliance();

		bool raidIsInProgress = warStage.IsInProgress();
		// Completed means the player's wins are at least the node count in their alliance's
		// progress; e.g. 5 wins against 5 nodes.
		bool playerCompleted = (playerProgress != null && allianceProgress != null && playerProgress.wins >= allianceProgress.nodes.Length);

		// Failed means the raid is no longer in progress and the player did not complete, or the
		// player's strikes have reached the cap even while the raid runs.
		bool playerFailed = (!raidIsInProgress && !playerCompleted) || (playerProgress != null && playerProgress.strikes >= warStage.GetStrikeCap());

		// check globally - not just for the player - if one alliance wins, then raid is over. Really rely on server ending the raid for us.
		bool endedByRivalAllianceForfeit = false;
		Alliance rivalAlliance = warStage.GetRivalAlliance();

		if (rivalAlliance != null)
		{
			WarProgressItemTO rivalAllianceProgress = warStage.GetProgressOfAlliance(rivalAlliance.Id);

			if (rivalAllianceProgress != null)
			{
				endedByRivalAllianceForfeit = rivalAllianceProgress.forfeited;
			}
		}

		if (playerPointsEarnedThisRaid != null)
		{
			playerPointsEarnedThisRaid.text = (playerProgress == null) ? 0.ToString() : StringUtils.AddCommasToNumber(playerProgress.points);
		}

		if (playerAttemptsLeftTotalThisRaid != null)
		{
			// Starts from the wins and adds, for each progress node, the strike cap minus that
			// node's attempts; e.g. 2 wins, cap 3, and nodes with 1 and 3 attempts give 2 + 2 + 0
			// = 4.
			int attemptsLeft = (playerProgress == null) ? 0 : playerProgress.progress.Aggregate(playerProgress.wins, (total, node) => total + warStage.GetStrikeCap() - node.attempts);
			playerAttemptsLeftTotalThisRaid.text = StringUtils.AddCommasToNumber(attemptsLeft);
		}

		// The in-progress group shows only while the raid runs and the player has neither failed
		// nor completed.
		GameObjectUtils.SetAllActive(raidIsInProgress && !playerFailed && !playerCompleted, raidIncomplete);
		GameObjectUtils.SetAllActive(playerFailed, raidFailed);
		GameObjectUtils.SetAllActive(playerCompleted, raidComplete);

		// End details show on failure, or on completion unless the rival alliance forfeited.
		GameObjectUtils.SetActiveIfExists(endedDetails, playerFailed || (playerCompleted && !endedByRivalAllianceForfeit));

		if (countdown)
		{
			GameObjectUtils.SetActiveIfExists(countdown, warStage.HasExpireTime);

			if (warStage.HasExpireTime)
			{
				countdown.SetTargetTime(warStage.ExpireTime);
			}
		}

		var warStageInProgress = warStage as WarStageInProgress;

		if (warStageInProgress != null)
		{
			battleButton.ResetOnClick(sym =>
				{
					didSceneChangeAction = true;
					warStageInProgress.StartBattle();
				});

			battleRequireStonesButton.ResetOnClick(sym =>
				{
					// The battle starts only when Requirements.Act reports success for the battle
					// cost.
					Requirements.Act(leagueLevelConfig.battleCost, result =>
						{
							if (result.Success)
							{
								didSceneChangeAction = true;
								warStageInProgress.StartBattle();
							}
						});
				});

			if (scoutButton != null)
			{
				scoutButton.ResetOnClick(sym =>
					{
						didSceneChangeAction = true;
						warStageInProgress.VisitNextBattleNode();
					});
			}
		}

		if (greyScaleOnLoss != null)
		{
			foreach (var graySprite in greyScaleOnLoss)
			{
				if (playerFailed)
				{
					UIUtils.Grayscale(graySprite);
				}
				else
				{
					UIUtils.UnsetGrayscale(graySprite);
				}
			}
		}

		if (congratulationsMessage != null)
		{
			congratulationsMessage.text = Lang.Tran(endedByRivalAllianceForfeit ? "allianceleagueraiddialog-wonforfeit" : "allianceleagueraiddialog-woncongrats");
		}
	}

	private void OnEnable()
	{
		// Cleared on each enable so an action from an earlier showing is not reported on the next
		// close.
		didSceneChangeAction = false;

		// Because sometimes this dialog can be displayed when we're not inside an alliance (due to results dialog having big delay).
		if (Session.Instance.MyAlliance == null)
		{
			Close();
		}
	}

	public override void Close()
	{
		base.Close();
		if (OnClosedDialog != null)
		{
			// Runs after base.Close, so the listener receives the flag as it stood when the dialog
			// closed.
			OnClosedDialog(didSceneChangeAction);
		}
	}
}
