/*
 * Loads live-config images into UI sprites through ResourceLoader, choosing between a visual's
 * portrait and icon images, and formats number ranges for display. The loaders return the loading
 * coroutine, or null when there is nothing to load. It also answers questions about points events:
 * whether the totaliser is maxed for a given score, and whether a leaderboard has any reward that
 * resolves in the shared config.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;

public static class LiveConfigUtils
{
	/// <summary>
	/// Prefers the portrait image and falls back to the icon; LoadIcon uses the opposite order.
	/// </summary>
	public static Coroutine LoadImage(this ResourceVisual visual, UISprite sprite)
	{
		Coroutine result = null;
		if (visual != null)
		{
			LiveImage liveImage = visual.portraitImage ?? visual.iconImage;
			if (liveImage != null)
			{
				result = liveImage.LoadImage(sprite);
			}
		}
		return result;
	}

	public static Coroutine LoadIcon(this ResourceVisual visual, UISprite sprite)
	{
		Coroutine result = null;
		if (visual != null)
		{
			LiveImage liveImage = visual.iconImage ?? visual.portraitImage;
			if (liveImage != null)
			{
				result = liveImage.LoadImage(sprite);
			}
		}
		return result;
	}

	public static Coroutine LoadImage(this LiveImage liveImage, UISprite sprite)
	{
		Coroutine result = null;

		if (liveImage != null)
		{
			// Scaling sprites also get the image bounds through their own overload.
			if (sprite is UIScalingSprite)
			{
				result = ResourceLoader.Instance.LoadUrlOrAssetInto((UIScalingSprite) sprite, liveImage.url, liveImage.sprite, liveImage.bounds);
			}
			else
			{
				result = ResourceLoader.Instance.LoadUrlOrAssetInto(sprite, liveImage.url, liveImage.sprite);
			}
		}
		return result;
	}

	/// <summary>
	/// An image counts as valid when it has a non-empty url or a non-empty sprite name.
	/// </summary>
	public static bool IsValid(this LiveImage liveImage)
	{
		return liveImage != null && (!string.IsNullOrEmpty(liveImage.url) || !string.IsNullOrEmpty(liveImage.sprite));
	}

	/// <summary>
	/// A single value such as 5..5 gives "5". A range of 1000..2000 gives "1,000 - 2,000" with the
	/// default template.
	/// </summary>
	public static string GetTranslation(this IntRange range)
	{
		if (range.min == range.max)
		{
			return StringUtils.AddCommasToNumber(range.min);
		}

		const string kRangeTranKey = "leaderboard-position-range";
		var replacements = new Dictionary<string, string>();
		replacements.Add("Min", StringUtils.AddCommasToNumber(range.min));
		replacements.Add("Max", StringUtils.AddCommasToNumber(range.max));
		return Lang.Tran(kRangeTranKey, replacements, "[Min] - [Max]");
	}
	
	/// <summary>
	/// Returns the first element of the rewards array, or null when the event or its array is null
	/// or empty.
	/// </summary>
	public static TotaliserReward GetHighestTotaliserReward(this PointsEvent pointsEvent)
	{
		TotaliserReward result = null;
		if (pointsEvent != null && pointsEvent.totaliserRewards != null)
		{
			if (pointsEvent.totaliserRewards.Length > 0)
			{
				result = pointsEvent.totaliserRewards[0];
			}
		}
		return result;
	}
	
	/// <summary>
	/// A run-through count of -1 always counts as maxed. Otherwise, with 500 points required and 3
	/// run-throughs, 1500 or more points is maxed. With no totaliser reward, the result is false.
	/// </summary>
	public static bool IsTotaliserMaxedWithPoints(PointsEvent pointsEvent, int eventPoints)
	{
		if (pointsEvent != null)
		{
			// Eternal totalising events
			if (pointsEvent.maxEventRunThroughs == -1)
			{
				return true;
			}
			
			TotaliserReward highestTotaliserReward = pointsEvent.GetHighestTotaliserReward();
			if (highestTotaliserReward != null
			    && eventPoints >= highestTotaliserReward.eventPointsRequired * pointsEvent.maxEventRunThroughs)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True only if some tier has at least one reward id that the shared config resolves.
	/// </summary>
	public static bool HasLeaderboard(this PointsEvent pointsEvent)
	{
		return pointsEvent != null
			&& pointsEvent.leaderboard != null
			&& pointsEvent.leaderboard.tiers != null
			&& pointsEvent.leaderboard.tiers.Any(tier => tier.rewards != null
				&& tier.rewards.Any(rewardId => Config.Shared.GetEventRewardById(rewardId) != null));
	}
}
