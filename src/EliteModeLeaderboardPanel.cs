/*
 * Switches between several elite mode leaderboards and keeps only the loader of the chosen type
 * active. A loading message shows until that loader has loaded. All loaders are hidden in Awake,
 * and the honour board is chosen in Start.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class EliteModeLeaderboardPanel : MonoBehaviour
{
	[SerializeField] List<PlayerLeaderboardLoader> leaderboards;
	[SerializeField] GameObject loadingMsg;

	private PlayerLeaderboardLoader currentLeaderboard;

	private void Awake()
	{
		// make all inactive. we don't know which are active in edit
		foreach (var leaderboard in leaderboards)
		{
			leaderboard.gameObject.SetActive(false);
		}
	}

	private void Start()
	{
		ShowHonorLeaderboard();
	}

	public void ShowHonorLeaderboard()
	{
		SetLeaderboard(LeaderboardType.EliteLeaderboard);
	}

	public void ShowStreakLeaderboard()
	{
		SetLeaderboard(LeaderboardType.EliteLeaderboardByStreak);
	}

	public void ShowAllTimeHonorLeaderboard()
	{
		SetLeaderboard(LeaderboardType.EliteLeaderboardAllTime);
	}

	public void ShowAllTimeStreakLeaderboard()
	{
		SetLeaderboard(LeaderboardType.EliteLeaderboardByStreakAllTime);
	}

	private void Update()
	{
		// The loading message stays up while no board is chosen, its list is null, or it has not
		// finished its first load.
		GameObjectUtils.SetActiveIfExists(loadingMsg, currentLeaderboard == null || currentLeaderboard.list == null || !currentLeaderboard.HasFirstLoad());
	}

	private void SetLeaderboard(LeaderboardType type)
	{
		// Choosing the type that is already active does nothing.
		if (currentLeaderboard && currentLeaderboard.Type == type) 
		{
			return;
		}

		if (currentLeaderboard)
		{
			currentLeaderboard.gameObject.SetActive(false);
		}

		// Takes the first loader of that type; if none matches, the previous board is hidden but
		// still stays current.
		foreach (var leaderboard in leaderboards)
		{
			if (leaderboard.Type == type)
			{
				currentLeaderboard = leaderboard;
				leaderboard.gameObject.SetActive(true);
				break;
			}
		}
	}
}
