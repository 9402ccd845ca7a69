/*
 * Lists a points event's leaderboard tiers with their rewards, and shows the top reward. When the
 * event has a leaderboard, SetEvent stores it and sets up the top reward. It waits for the
 * player's alliance leaderboard entry before filling the table, because tier highlighting depends
 * on that entry's rank. The table is virtual: each tier gives one header cell plus one cell per
 * reward, and HandleTablePopulate maps a flat cell index back to a tier and position.
 */
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.model;
using UnityEngine;

public class PointsEventRankRewardsPanel : PointsEventPanel
{
	[SerializeField] private SAPooledUITable table;
	[SerializeField] private PointsEventTierLeaderboardHeader tierHeaderPrefab;
	[SerializeField] private RewardInfo rewardPrefab;
	[SerializeField] private RewardInfo topReward;
	[SerializeField] private UIScalingSprite topRewardImage;
	
	private PointsEventLeaderboard leaderboard;
	private MyAllianceLeaderboardEntryTO myEntry;

	public override void SetEvent(PointsEvent pointsEvent)
	{
		base.SetEvent(pointsEvent);

		if (pointsEvent != null && LiveConfigUtils.HasLeaderboard(pointsEvent))
		{
			leaderboard = pointsEvent.leaderboard;

			SetupTopReward();

			Session.Instance.Profile.EventPoints.EnsureMyAllianceLeaderboardEntry(
				(myEntry) =>
				{
					this.myEntry = myEntry;
					// Filled inside the callback so myEntry is set before AreWeInThisTier reads
					// it. Tiers with 2 and 3 rewards give 3 + 4 = 7 cells.
					table.Populate(HandleTablePopulate, leaderboard.tiers.Sum(t => 1 + t.rewards.Length));
				});
		}
	}

	private void SetupTopReward()
	{
		if (topReward)
		{
			EventReward reward = FindTopReward();
			if (reward != null)
			{
				topReward.Setup(reward.reward, 1);
			}
		}

		if (topRewardImage && leaderboard.topPrizeImage != null)
		{
			var image = leaderboard.topPrizeImage;
			ResourceLoader.Instance.LoadUrlOrAssetInto(topRewardImage, image.url, image.sprite, image.bounds);
		}
	}

	/// <summary>
	/// Returns the first reward, in tier then listed order, that resolves in config and has a
	/// non-null reward.
	/// </summary>
	private EventReward FindTopReward()
	{
		foreach (PointsEventLeaderboardTier tier in leaderboard.tiers)
		{
			foreach (string rewardId in tier.rewards)
			{
				EventReward reward = Config.Shared.GetEventRewardById(rewardId);
				if (reward != null && reward.reward != null)
				{
					return reward;
				}
			}
		}

		return null;
	}

	private bool AreWeInThisTier(PointsEventLeaderboardTier tier)
	{
		// A tier without a rank range matches when there is no entry; otherwise the entry's rank
		// must fall within the range, ends included.
		return (myEntry == null && tier.ranks == null) || (myEntry != null && tier.ranks != null && IntRangeExt.InRangeInclusive(tier.ranks, myEntry.rank));
	}

	private GameObject HandleTablePopulate(SAPooledUITable table, int cellIndex)
	{
		// Each tier's cells are subtracted in turn: index 0 is the header, then its rewards. With
		// tiers of 2 and 3 rewards, index 4 becomes 3 after tier 0's header and 1 after its
		// rewards; in tier 1 it becomes 0 after the header, so it is tier 1's first reward.
		for (int tierIndex = 0; tierIndex < leaderboard.tiers.Length; tierIndex++)
		{
			PointsEventLeaderboardTier tier = leaderboard.tiers[tierIndex];
			if (cellIndex == 0)
			{
				var cell = table.GetPooledInstance(tierHeaderPrefab);
				cell.Populate(tier, tierIndex, AreWeInThisTier(tier));
				return cell.gameObject;
			}
			cellIndex--;
			if (cellIndex < tier.rewards.Length)
			{
				string rewardId = tier.rewards[cellIndex];
				EventReward rewardConfig = Config.Shared.GetEventRewardById(rewardId);
				if (rewardConfig != null)
				{
					var cell = table.GetPooledInstance(rewardPrefab);
					cell.Setup(rewardConfig.reward, 1);
					return cell.gameObject;
				}
				else
				{
					cellIndex++;
					Logger.WarnCh("liveevent", "Skip missing reward " + rewardId + " for tier " + tierIndex);
					// A reward id missing from config yields no cell for that slot and a warning.
					return null;
				}
			}
			cellIndex -= tier.rewards.Length;
		}

		return null;
	}
}
