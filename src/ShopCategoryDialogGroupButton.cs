/*
 * Drives one purchase button inside a shop entry. Setup stores the item, routes the cost button's
 * click to OnButtonClick with that item, and fills in costs, requirement display and button text.
 * For items the config marks as scheduled, it listens for purchases and runs a cooldown check from
 * Update while the component is active. The last purchase time is cached until a matching purchase
 * clears it. The result is exposed through IsAvailable, which the owning shop entry reads, and
 * OnDestroy removes the purchase listener.
 */
using UnityEngine;
using System;
using com.torvinex.wolf.config;
using System.Collections.Generic;
using System.Linq;

public class ShopCategoryDialogGroupButton : MonoBehaviour
{
    /// <summary>
    /// Set true by Setup and recomputed by ProcessScheduledItem; it is false only while a scheduled
    /// item's cooldown has not elapsed and a requirement symbol is there to show it.
    /// </summary>
    public bool IsAvailable {
        get; private set;
    }

    public MultiCostButton CostButton;

    public System.Action<ShopCategoryItem> OnButtonClick;

    private ShopCategoryItem containedItem;

    /// <summary>
    /// Unix timestamp of the item's last purchase, read lazily from the profile; null means it must
    /// be read again, and OnPurchased resets it to force that.
    /// </summary>
    private long? scheduledItemLastPurchaseTime;

    public void Update()
    {
        if (IsScheduled())
        {
            ProcessScheduledItem();
        }
    }

    /// <summary>
    /// isGrouped only affects the label: a non-claim button then shows "Buy N" text.
    /// </summary>
    public void Setup(ShopCategoryItem item, bool isGrouped)
    {
        IsAvailable = true;
        containedItem = item;

        if (CostButton != null)
        {
            // Handler is installed on every Setup, and a click always reports whatever item
            // containedItem holds at click time.
            CostButton.ResetOnClick(OnClickFunc);

            RequirementSymbol symbol = CostButton.GetComponent<RequirementSymbol>();
            BasePredicate predicate;
            if (symbol != null && item.building != null)
            {
                // For buildings, the requirement predicate for the current profile is shown on the
                // button's requirement symbol when one is attached.
                predicate = Requirements.GetBuildingPredicate(item.building, Session.Instance.Profile, true);
                if (predicate != null)
                {
                    symbol.SetRequirements(predicate, true, true);
                }
            }

            List<Resource> lstCosts = new List<Resource>();
            MultiCostButton.ButtonUse buttonUse = MultiCostButton.ButtonUse.Regular;
            int amountToBuy = 1;

            // At most the first two building costs are shown; ElementAtOrDefault gives null past
            // the end, so one cost yields one entry and no costs yield an empty array.
            if (containedItem.building != null)
            {
                Resource a = containedItem.building.costs.ElementAtOrDefault(0);
                if (a != null)
                {
                    lstCosts.Add(a);
                }
                Resource b = containedItem.building.costs.ElementAtOrDefault(1);
                if (b != null)
                {
                    lstCosts.Add(b);
                }
            }
            else if (containedItem.chest != null)
            {
                // A chest listing several chest ids is bought as a set: three ids give amountToBuy
                // 3, shown as "Buy 3" when grouped.
                if (containedItem.chest.chestIds.Length > 1)
                {
                    amountToBuy = containedItem.chest.chestIds.Length;
                }

                Resource a = containedItem.chest.cost;
                if (a != null)
                {
                    // A premium cost of zero is treated as free: no cost is listed and the button
                    // switches to Claim mode.
                    if (a.type == ResourceType.Premium && a.amount == 0)
                    {
                        buttonUse = MultiCostButton.ButtonUse.Claim;
                    }
                    else
                    {
                        lstCosts.Add(a);
                    }
                }
            }

            CostButton.SetupCosts(lstCosts.ToArray(), buttonUse);

            if (buttonUse == MultiCostButton.ButtonUse.Claim)
            {
                CostButton.SetText(Lang.Tran("shop-button-claim", "Claim Now"));
            }
            else if (isGrouped)
            {
                CostButton.SetText(Lang.Tran("shop-button-buy-value", "number", amountToBuy.ToString(), "Buy [number]"));
            }
        }

        // Scheduled items listen for purchases so the cooldown restarts from the new purchase
        // time, then evaluate once now rather than waiting for Update.
        if (IsScheduled() && Session.Instance.Profile != null)
        {
            Session.Instance.Profile.ScheduledItems.OnScheduledItemPurchased += OnPurchased;
            ProcessScheduledItem();
        }
    }

    private void OnClickFunc(ButtonSymbol obj)
    {
        OnButtonClick.InvokeSafe(containedItem);
    }

    private void OnPurchased(string itemId)
    {
        // Purchases of other items are ignored; a match clears the cached time so
        // ProcessScheduledItem reloads it.
        if (containedItem != null && containedItem.itemId == itemId)
        {
            scheduledItemLastPurchaseTime = null;
            ProcessScheduledItem();
        }
    }

    public bool IsScheduled()
    {
        return containedItem != null && ConfigUtils.IsScheduled(containedItem);
    }

    private void ProcessScheduledItem()
    {
        // Lookup only when nothing is cached, so Update does not query the profile every frame.
        if (!scheduledItemLastPurchaseTime.HasValue && Session.Instance.Profile != null)
        {
            scheduledItemLastPurchaseTime = Session.Instance.Profile.ScheduledItems.GetLastPurchaseTimeForItem(containedItem.itemId);
        }

        bool isAvailable = true;
        if (scheduledItemLastPurchaseTime != null && CostButton != null)
        {
            RequirementSymbol symbol = CostButton.GetComponent<RequirementSymbol>();
            if (symbol != null)
            {
                // Example: cooldown 24 hours, last purchase 20.5 hours ago; 20.5 < 24, so delta =
                // 86400 − 73800 = 12600 seconds, shown as friendly remaining time.
                uint cooldownTime = containedItem.scheduledCoolDownInHours;

                TimeSpan timeDifference = ServerTime.Instance.GetCurrentTime() - DateUtils.UnixTimeStampToDateTime(scheduledItemLastPurchaseTime.Value);

                if (timeDifference.TotalHours < cooldownTime)
                {
                    int delta = ((int) cooldownTime * 3600) - (int)timeDifference.TotalSeconds;
                    string timeFriendlyText = DateUtils.CreateFriendlyTimeSpanString(delta, string.Empty);

                    isAvailable = false;
                    // A predicate carrying the localized countdown text is put on the symbol in
                    // place of real requirements.
                    symbol.SetRequirements(new FalseDummyPredicate(SALang.Tran("scheduled-chest-in-cooldown", new Dictionary<string, string>
                    {
                        {"time", timeFriendlyText.ToString() }
                    }, "Next Available in [time]")), true, true);
                }
                else
                {
                    symbol.ResetRequirements();
                }
            }
        }

        // Stays true when there is no cached time, no CostButton or no requirement symbol, so such
        // items count as available.
        IsAvailable = isAvailable;
    }

    /// <summary>
    /// Detaches from the profile event so it no longer calls into this destroyed button.
    /// </summary>
    private void OnDestroy()
    {
        if (Session.Instance.Profile != null)
        {
            Session.Instance.Profile.ScheduledItems.OnScheduledItemPurchased -= OnPurchased;
        }
    }
}
