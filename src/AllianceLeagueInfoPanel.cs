/*
 * Lists every configured league level in a pooled table, marks the alliance's current level and a
 * selected level, and shows the rank-1 rewards for the selected level. Setup sorts the shared
 * config array, checks the selection, fills one cell per level, then refreshes highlights and
 * rewards. Clicking a cell changes the selected level and reruns that refresh. The selection is
 * kept in a field, so it survives later Setup calls.
 */
using System;
using com.torvinex.wolf.config;
using UnityEngine;

public class AllianceLeagueInfoPanel : MonoBehaviour
{
	[SerializeField] private SAPooledUITable grid;
	[SerializeField] private AllianceLeagueInfo leagueInfoPrefab;
	[SerializeField] private RewardInfo[] selectedRewards;
	[SerializeField] private UIGrid rewardsGrid;
	[SerializeField] private UILabel rewardsTitle;

	/// <summary>
	/// -1 means nothing is selected; EnsureSelectedLevel replaces it with a valid level when the
	/// config has any.
	/// </summary>
	private int selectedLeagueLevel = -1;

	public void Setup()
	{
		LeagueLevelConfig[] leagueLevels = Config.Shared.leagueLevels;
		// Sorts the shared config array in place by ascending level, so leagueLevels[0] is the
		// lowest level, which serves as the fallback selection.
		Array.Sort(leagueLevels, (a, b) => a.level - b.level);
		EnsureSelectedLevel(leagueLevels);

		grid.Populate(leagueInfoPrefab, leagueLevels, (ui, leagueLevel) =>
			{
				SetupLeagueInfo(ui, leagueLevel);
			});

		HandleSelectedLeagueLevelChange();
	}

	private void EnsureSelectedLevel(LeagueLevelConfig[] leagueLevels)
	{
		Alliance myAlliance = null;

		if (Session.HasProfile)
		{
			myAlliance = Session.Instance.MyAlliance;
		}

		// Without a profile or alliance the current level is 0, which matches a cell only if some
		// config entry has level 0.
		int currentAllianceLevel = (myAlliance == null) ? 0 : myAlliance.Info.LeagueLevel;

		bool selectedLevelIsValid = ArrayUtils.Exists(leagueLevels, ll => ll.level == selectedLeagueLevel);

		if (!selectedLevelIsValid)
		{
			selectedLeagueLevel = currentAllianceLevel; // currentAllianceLevel could be an invalid new level, but we handle this below
		}

		// The fallback has three steps: keep a valid existing selection, else try the alliance's
		// level, else take the lowest level; e.g. with levels 1 to 5 and alliance level 7 the
		// selection becomes 1. With no levels it becomes -1.
		selectedLevelIsValid = ArrayUtils.Exists(leagueLevels, ll => ll.level == selectedLeagueLevel);

		if (!selectedLevelIsValid)
		{
			// selected level is invalid, default it to the first level
			selectedLeagueLevel = (leagueLevels == null || leagueLevels.Length <= 0) ? -1 : leagueLevels[0].level;
		}
	}

	private void SetupLeagueInfo(AllianceLeagueInfo ui, LeagueLevelConfig leagueLevel)
	{
		Alliance myAlliance = null;
		if (Session.HasProfile)
		{
			myAlliance = Session.Instance.MyAlliance;
		}

		int currentAllianceLevel = (myAlliance == null) ? 0 : myAlliance.Info.LeagueLevel;

		ui.Setup(
			leagueLevel.level,
			(myAlliance == null || currentAllianceLevel != leagueLevel.level) ? (int?)null : myAlliance.Info.LeagueLevelProgress);

		if (ui.SelectedSwitcher)
		{
			ui.SelectedSwitcher.SetSwitch(leagueLevel.level == selectedLeagueLevel);
		}

		if (ui.CurrentSwitcher)
		{
			ui.CurrentSwitcher.SetSwitch(leagueLevel.level == currentAllianceLevel);
		}

		var button = ui.GetComponent<ButtonSymbol>();
		
		if (button)
		{
			// The handler captures this cell's config, so a click selects the level the cell was
			// last set up with.
			button.ResetOnClick(sym =>
				{
					SetSelected(leagueLevel);
				});
		}
	}

	private void SetSelected(LeagueLevelConfig leagueLevel)
	{
		selectedLeagueLevel = leagueLevel.level;
		HandleSelectedLeagueLevelChange();
	}

	private void HandleSelectedLeagueLevelChange()
	{
		// Only visible cells are updated here; other cells get their highlight from
		// SetupLeagueInfo when they are filled.
		grid.VisibleCells.ForEach (cellObj =>
			{
				var ui = cellObj.GetComponent<AllianceLeagueInfo>();

				if (ui)
				{
					BooleanSwitcher selectedSwitcher = ui.SelectedSwitcher;

					if (selectedSwitcher)
					{
						selectedSwitcher.SetSwitch(ui.LeagueLevel == selectedLeagueLevel);
					}
				}
			});

		LeagueLevelConfig leagueLevelConfig = GetSelectedConfig();

		if (leagueLevelConfig != null)
		{
			var contest = leagueLevelConfig.contest;

			if (contest != null)
			{
				BaseReward[] rewards = null;

				if (contest != null)
				{
					// Rewards come from the contest stage whose type equals the level's
					// contestStageWithRewards; if none matches, rewards stays null and every
					// reward slot is hidden.
					var stage = ArrayUtils.Find(contest.stages, s => s.type == leagueLevelConfig.contestStageWithRewards);

					if (stage != null)
					{
						rewards = stage.stageSuccessfulRewards;

						// Keeps rewards whose rank range includes rank 1 and that are not alliance
						// rewards, that is, what the top-ranked player earns personally.
						rewards = ArrayUtils.FindAll(rewards, r => 
							r.minRank <= 1 && 1 <= r.maxRank && !RewardUtils.IsAllianceReward(r));
					}
				}

				for (int i = 0; i < selectedRewards.Length; i++)
				{
					RewardInfo rewardInfo = selectedRewards[i];

					if (rewardInfo)
					{
						// Slots map to the filtered rewards by index; e.g. 3 rewards in 4 slots
						// hides the fourth slot, and rewards beyond the slot count are not shown.
						BaseReward reward = (rewards == null || i >= rewards.Length) ? null : rewards[i];
						bool rewardExists = (reward != null);
						GameObjectUtils.SetActiveIfExists(rewardInfo, rewardExists);

						if (rewardExists)
						{
							rewardInfo.Setup(reward, 1);
						}
					}
				}

				// Repositions after slots are toggled so the grid lays out only the active ones.
				rewardsGrid.Reposition();
			}

			if (rewardsTitle)
			{
				string leagueName = Lang.TranWithoutDebug(leagueLevelConfig.name, null);

				// The translated league name is substituted for the LeagueName placeholder, with a
				// fallback text if the key has no translation.
				string title = Lang.Tran("league-name-rewards", "LeagueName", leagueName, "[LeagueName] Rewards");

				rewardsTitle.text = title;
			}
		}
	}

	private LeagueLevelConfig GetSelectedConfig()
	{
		return ArrayUtils.Find(Config.Shared.leagueLevels, ll => ll.level == selectedLeagueLevel);
	}
}
