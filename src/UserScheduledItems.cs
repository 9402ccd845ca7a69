/*
 * Tracks cooldowns for scheduled shop items. Claim times are kept in the profile's claimedItems
 * array, and each item's next available time is cached by id. PurchaseItem records a claim and
 * drops that item's cached time. GetNextAvailableTime recomputes and caches it on the next query.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;
using com.torvinex.wolf.commands;

public class UserScheduledItems : PlayerComponent
{
	public UserScheduledItems() { }

	/// <summary>
	/// Cache of computed availability times, cleared per item only by PurchaseItem.
	/// </summary>
	private Dictionary<string, DateTime> nextPurchasableById = new Dictionary<string, DateTime>();

	public event Action<string> OnScheduledItemPurchased;

	public void PurchaseItem(string itemId, long purchaseTime)
	{
		// Updates the existing claim record for the item, or appends a new one.
		var sesState = ArrayUtils.Find(Profile.profileExtraTo.claimedItems, (a) => a.itemId == itemId);
		if (sesState != null)
		{
			sesState.lastClaimTime = purchaseTime;
		}
		else
		{
			ArrayUtils.AddToArray(ref Profile.profileExtraTo.claimedItems, new ScheduledChestRewardClaimTO { itemId = itemId, lastClaimTime = purchaseTime });
		}

		// Drops the cached time so the next query uses the new claim.
		nextPurchasableById.Remove(itemId);
		if (OnScheduledItemPurchased != null)
		{
			OnScheduledItemPurchased(itemId);
		}

		// Reminders are invalidated so they reflect the new cooldown.
		Session.Instance.Reminders.Invalidate();
	}

	public long? GetLastPurchaseTimeForItem(string itemId)
	{
		long? lastClaimTime = null;
		var sesState = ArrayUtils.Find(Profile.profileExtraTo.claimedItems, (a) => a.itemId == itemId);
		if (sesState != null)
		{
			lastClaimTime = sesState.lastClaimTime;
		}
		return lastClaimTime;
	}

	public bool IsItemReady(ShopCategoryItem item)
	{
		var availableTime = GetNextAvailableTime(item);
		if (availableTime <= ServerTime.Instance.GetCurrentTime())
		{
			return true;
		}

		return false;
	}

	public DateTime GetNextAvailableTime(ShopCategoryItem item)
	{
		if (nextPurchasableById.ContainsKey(item.itemId))
		{
			return nextPurchasableById[item.itemId];
		}

		var availableTime = DateTime.MinValue;
		var lastClaim = GetLastPurchaseTimeForItem(item.itemId);
		if (lastClaim.HasValue)
		{
			// Availability is the last claim plus the item's cooldown; for example, a claim at T
			// with a 24-hour cooldown gives T + 24h.
			availableTime = DateUtils.UnixTimeStampToDateTime(lastClaim.Value).AddHours(item.scheduledCoolDownInHours);
		}
		else
		{
			// An item never claimed is available now; that time is cached, so it stays ready.
			availableTime = ServerTime.Instance.GetCurrentTime();
		}

		nextPurchasableById[item.itemId] = availableTime;
		return availableTime;
	}
}
