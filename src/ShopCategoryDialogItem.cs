/*
 * Presents one shop entry built from a ShopCategoryGroupItem. Setup wires up to one
 * ShopCategoryDialogGroupButton child per grouped item. It then either fills the portrait from the
 * first item or shows faction-specific group text and image instead. The first item's kind
 * (building, resource bundle, chest, in-app bundle, in-app timeline or time-limited bundle) picks
 * both the portrait setup and the highlight key. Clicks from the portrait or any child button go
 * through DoClick, which dispatches to the matching HandlePurchase overload. Update keeps the
 * rooster indicator in step with scheduled child buttons. A finished countdown raises OnRefresh,
 * and that hook is removed on disable and destroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.model;
using comms;

public class ShopCategoryDialogItem : MonoBehaviour
{
	public PortraitPanelSymbol Portrait;
	public ResourceAmountSymbol FirstResourceAward;
    [SerializeField]
	private GameObject unavailableContainer;
    [SerializeField]
    private UILabel unavailableReasonLabel;
	[SerializeField]
	private UILabel numberBuiltLabel;
	public ActionHighlightUi Highlight;
	public GameObject CooldownOverlay;
	public GameObject CountdownOverlay;
	public GameObject CalloutContainer;
	public UILabel CalloutLabel;
	public RoosterSymbol Rooster;
	/// <summary>
	/// Background atlas captured on the first Setup; PopulatePortrait puts it back after clearing
	/// grayscale left from a previous item.
	/// </summary>
	private UIAtlas originalBackgroundAtlas;

	[SerializeField]
	private GameObject countdownContainer;

	[SerializeField]
	private UISprite background;

	[SerializeField]
	private Countdown countdownClock;

    /// <summary>
    /// First item of the group; it drives the portrait, highlight, IsScheduled and ShowInfo.
    /// </summary>
    private ShopCategoryItem containedItem;
	private BaseDialog parentDialog;

	/// <summary>
	/// Raised through RefreshParent when the time-limited bundle countdown finishes.
	/// </summary>
	public System.Action OnRefresh;

	[SerializeField]
	private BooleanSwitcher booleanSwitcher;

	[SerializeField]
	private GameObject numberContainer;

	[SerializeField]
	private UILabel numberRemaining;

    /// <summary>
    /// Matched to groupItem.items by index; buttons beyond the item count are hidden.
    /// </summary>
    [SerializeField]
    private ShopCategoryDialogGroupButton[] ItemButtons;

    [SerializeField]
    private GameObject genericObject;

    [SerializeField]
    private GameObject groupObject;

    [SerializeField]
    private UILabel titleGroupOverride;

    [SerializeField]
    private UILabel descriptionGroupOverride;

    [SerializeField]
    private UIScalingSprite imageGroupOverride;

    private void Awake()
	{
		// Falls back to a child highlight component when none is assigned.
		if (Highlight == null)
		{
			Highlight = GetComponentInChildren<ActionHighlightUi>();
		}
	}

	/// <summary>
	/// Unhooks the countdown callback whenever disabled, so a hidden entry does not trigger a
	/// parent refresh.
	/// </summary>
	private void OnDisable()
	{
		CleanCountdown();
	}

	private void PopulatePortrait()
	{
		// Leftover grayscale is cleared and the atlas restored first, because SetAvailable only
		// ever adds grayscale and this entry may be set up again.
		if (Portrait != null)
		{
			if (Portrait.ScalingSprite)
			{
				UIUtils.CleanGrayscale(Portrait.ScalingSprite);
			}

			if (background)
			{
				UIUtils.CleanGrayscale(background);
				background.atlas = originalBackgroundAtlas;
			}

			if (Portrait.ScalingSprite)
			{
				Portrait.ScalingSprite.Mode = containedItem.scaleToFit ? UIScalingSprite.ScalingMode.ScaleToFillAuto : UIScalingSprite.ScalingMode.ScaleToFit;
			}

			// The first non-null field decides the item kind, in this order; an item with none
			// only logs a config error.
			if (containedItem.building != null)
			{
				SetupBuilding(containedItem);
			}

			else if (containedItem.resourceBundle != null)
			{
				Portrait.SetTemplate(containedItem.resourceBundle);
				SetupBundle(containedItem.resourceBundle);
			}

			else if (containedItem.chest != null)
			{
				SetupBundle(containedItem.chest);
			}

			else if (containedItem.inAppPurchaseBundle != null)
			{
				SetupTimelineAndBundle(null, containedItem.inAppPurchaseBundle);
			}

			else if (containedItem.inAppPurchaseTimeline != null)
			{
				// Timeline items use the player's timeline state, so the shown bundle follows the
				// current step.
				UserTimeline timeline = Session.Instance.Profile.Timelines.GetTimelineById(containedItem.inAppPurchaseTimeline.id);
				SetupTimelineAndBundle(timeline, timeline.Bundle);
			}

			else if (!string.IsNullOrEmpty(containedItem.timeLimitedBundleId))
			{
				TimeLimitedBundle bundle = Config.LiveHandle.GetBundleById(containedItem.timeLimitedBundleId);
				SetupTimeLimitedBundle(bundle);
			}

			else
			{
				Logger.ErrorCh(LogChannels.Config, "Unknown shop item");
			}

			// Portrait clicks route into DoClick with containedItem.
			if (Portrait.Button != null)
				Portrait.Button.ResetOnClick(ButtonClicked);
		}
	}

	public void Setup(BaseDialog topDialog, ShopCategoryGroupItem groupItem)
	{
        this.parentDialog = topDialog;
        // The group's first item stands for the whole entry, so groupItem.items must be non-empty.
        containedItem = groupItem.items[0];

        // DoClick is removed before being re-added, so setting this entry up again does not double
        // the handler. Example: 2 items and 3 buttons set up buttons 0 and 1 in grouped mode and
        // hide button 2.
        for (int i = 0; i < ItemButtons.Length; i++)
        {
            if (ItemButtons[i] != null)
            {
                ItemButtons[i].OnButtonClick -= DoClick;

                if (i < groupItem.items.Length && groupItem.items[i] != null)
                {

                    ItemButtons[i].Setup(groupItem.items[i], groupItem.items.Length > 1);
                    ItemButtons[i].OnButtonClick += DoClick;
                }
                else
                {
                    ItemButtons[i].gameObject.SetActive(false);
                }
            }
        }

        // Captured only once, before any grayscale, so later setups restore the original.
        if (originalBackgroundAtlas == null && background != null)
		{
			originalBackgroundAtlas = background.atlas;
		}

		if (numberBuiltLabel)
		{
			numberBuiltLabel.text = string.Empty;
		}

		GameObjectUtils.SetActiveIfExists(numberContainer, false);
        // Faction override content replaces the generic portrait only when HasOverrideDetails
        // finds usable details; the two containers are toggled as a pair.
        bool hasOverrideDetails = HasOverrideDetails(groupItem);
        GameObjectUtils.SetActiveIfExists(genericObject, !hasOverrideDetails);
        GameObjectUtils.SetActiveIfExists(groupObject, hasOverrideDetails);

        // Rooster and unavailable panel start hidden; SetupBuilding and SetAvailable turn them on
        // for buildings.
        GameObjectUtils.SetActiveIfExists(Rooster, false);
		GameObjectUtils.SetActiveIfExists(unavailableContainer, false);

        if (!hasOverrideDetails)
        {
            PopulatePortrait();
        }
        else
        {
            PopulateGroupOverrides(groupItem);
        }

		// Same kind order as PopulatePortrait; timeline items fall back to the template id when
		// the timeline has no current bundle.
		if (Highlight != null)
		{
			if (containedItem.building != null)
			{
				Highlight.SetHighlightKey(containedItem.building.id);
			}
			else if (containedItem.resourceBundle != null)
			{
				Highlight.SetHighlightKey(containedItem.resourceBundle.id);
			}
			else if (containedItem.chest != null)
			{
				Highlight.SetHighlightKey(containedItem.chest.id);
			}
			else if (containedItem.inAppPurchaseBundle != null)
			{
				Highlight.SetHighlightKey(containedItem.inAppPurchaseBundle_id);
			}
			else if (containedItem.inAppPurchaseTimeline != null)
			{
				UserTimeline timeline = Session.Instance.Profile.Timelines.GetTimelineById(containedItem.inAppPurchaseTimeline.id);
				if (timeline.Bundle != null)
				{
					Highlight.SetHighlightKey(timeline.Bundle.id);
				}
				else
				{
					Highlight.SetHighlightKey(timeline.Template.id);
				}

			}
			else if (!string.IsNullOrEmpty(containedItem.timeLimitedBundleId))
			{
				Highlight.SetHighlightKey(containedItem.timeLimitedBundleId);
			}
			else
			{
				Logger.ErrorCh(LogChannels.Config, "Unknown shop item highlight");
			}
		}
	}

	/// <summary>
	/// Public entry without a ButtonSymbol, acting like a portrait click.
	/// </summary>
	public void OnButtonClick()
	{
		ButtonClicked(null);
	}

	private void ButtonClicked(ButtonSymbol obj)
	{
		DoClick(containedItem);
	}

    private void DoClick(ShopCategoryItem item)
    {
        // Clicks before Setup has supplied a dialog, or with no item, do nothing.
        if (item == null || parentDialog == null)
        {
            return;
        }

        // Here time-limited bundle ids are checked before in-app bundles and timelines, an order
        // unlike PopulatePortrait's.
        if (item.building != null)
        {
            HandlePurchase(parentDialog, item.building);
        }
        else if (item.resourceBundle != null)
        {
            HandlePurchase(parentDialog, item.resourceBundle);
        }
        else if (item.chest != null)
        {
            HandlePurchase(parentDialog, item.chest, item.itemId);
        }
        else if (!string.IsNullOrEmpty(item.timeLimitedBundleId))
        {
            // Uses the bundle the portrait was set up with. The dialog opens only while server
            // time is in [startTime, endTime) unless the debug flag forces it; with start 100 and
            // end 200, now = 200 is not running.
            if (Portrait.TimeLimitedBundle != null)
            {
                ulong now = (ulong)ServerTime.Instance.GetCurrentTimeLong();
                bool isRunning = now >= Portrait.TimeLimitedBundle.startTime && now < Portrait.TimeLimitedBundle.endTime;

                if (isRunning || LiveConfigHandle.DebugTimeLimitedBundles)
                {
                    TimeLimitedBundleDialog.ShowInProgress(Portrait.TimeLimitedBundle, "shop");
                }
            }
        }
        else if (item.inAppPurchaseBundle != null)
        {
            if (Portrait.InAppPurchaseBundle != null)
            {
                // Buys the bundle held by the portrait rather than item.inAppPurchaseBundle.
                HandlePurchase(parentDialog, Portrait.InAppPurchaseBundle);
            }
        }
        else if (item.inAppPurchaseTimeline != null)
        {
            UserTimeline timeline = Session.Instance.Profile.Timelines.GetTimelineById(item.inAppPurchaseTimeline.id);
            // Only a timeline whose step is in progress and has a bundle opens the dialog.
            if (timeline != null && timeline.StepStatus == TimelineStatusTO.Status.InProgress)
            {
                InAppPurchaseTimelineStepBundle bundle = timeline.StepTemplate as InAppPurchaseTimelineStepBundle;
                if (timeline.Bundle != null)
                {
                    TimeLimitedBundleDialog.ShowInProgress(timeline, bundle, "shop");
                }
            }
        }
        else
        {
            Logger.ErrorCh(LogChannels.Config, "Unknown shop item");
        }
    }

    private void SetupBuilding(ShopCategoryItem item)
	{
		GameObjectUtils.SetActiveIfExists(Rooster, true);

		UserProfile profile = Session.Instance.Profile;
		RequirementContext context = new RequirementContext(profile, item.building);
		Requirements.EvalResult result = Requirements.EvalBuilding(context);
		// With the SkipReqs device setting, an evaluation of a null predicate replaces the
		// building's real result.
		if (DeviceSettings.SkipReqs)
		{
			result = Requirements.Eval((BasePredicate)null);
		}

		// Cost-only failures still count as available: the portrait button stays enabled and the
		// rooster formula can return 1.
		bool isAvailable = result.Passed || result.IsCostRelatedRequirementOnly();

		SetAvailable(result);

	    bool showInfo = !isAvailable;
		Portrait.SetTemplate(item.building);

		if (numberBuiltLabel)
		{
            // Numerator is the count of buildings on the same upgrade path. Denominator is that
            // path's per-castle-level cap, read with ElementAtClamped at the current castle level.
            int numberBuilt = TileWorldUtils.CountBuildingsByUpgradePath(profile.World, item.building.buildingUpgradePath.id);
            int maxForLevel = item.building.buildingUpgradePath.maximumPerCastleLevel.ElementAtClamped(profile.CastleLevel);
			numberBuiltLabel.text = Lang.Tran("number-of-number",
				new Dictionary<string, string>()
					{
						{ "Numerator", numberBuilt.ToString() },
						{ "Denominator", maxForLevel.ToString() },
					});
		}

		if (Rooster != null)
		{
			// The formula captures isAvailable now and returns 0 when every cost is premium, which
			// also holds for a building with no costs, since All is true on an empty list.
			Rooster.SetRoosterFormula(delegate
			{
				if (item.building.costs.All(c => c.type == ResourceType.Premium))
				{
					return 0;
				}
				return isAvailable ? 1 : 0;
			});
		}
	}

	private void BlankDescription()
	{
		LabelSymbol detailsSymbol = Portrait.GetComponent<LabelSymbol>();
		if (detailsSymbol)
		{
			detailsSymbol.SetText2(string.Empty);
		}
	}

	private void SetupBundle(ResourceBundle resourceBundle)
	{
		LabelSymbol detailsSymbol = Portrait.GetComponent<LabelSymbol>();
		if (detailsSymbol)
		{
			detailsSymbol.SetText3(string.Empty);
			// Amount text appears only for positive amounts, while FirstResourceAward below is set
			// for any non-zero amount, negatives included.
			if (resourceBundle.absoluteAmount > 0)
			{
				detailsSymbol.SetText3(WolfLang.String(resourceBundle.type, resourceBundle.absoluteAmount));
			}
		}
		if (FirstResourceAward && resourceBundle.absoluteAmount != 0)
		{
			FirstResourceAward.SetType(resourceBundle.type);
			FirstResourceAward.SetAmount(resourceBundle.absoluteAmount);
		}
	}

	private void SetupBundle(ShopChestItem item)
	{
		Portrait.SetTemplate(item);
		LabelSymbol detailsSymbol = Portrait.GetComponent<LabelSymbol>();
		if (detailsSymbol)
		{
			detailsSymbol.SetText3(string.Empty);
		}
	}

	private void SetupTimelineAndBundle(UserTimeline timeline, InAppPurchaseBundle bundle)
	{
		if (countdownContainer)
		{
			// Countdown shows only when the timeline has a next event and its step is counting
			// down or in progress.
			bool showCountdown = timeline != null && timeline.NextEvent != null &&
				(timeline.StepStatus == TimelineStatusTO.Status.Countdown
				|| timeline.StepStatus == TimelineStatusTO.Status.InProgress);
			countdownContainer.SetActive(showCountdown);
			if (countdownClock)
			{
				if (showCountdown)
				{
					countdownClock.SetTargetTime(timeline.NextEvent.Value);
				}
			}
		}
		if (CooldownOverlay)
		{
			CooldownOverlay.SetActive(timeline != null && timeline.StepStatus == TimelineStatusTO.Status.Cooldown);
		}
		if (CountdownOverlay)
		{
			CountdownOverlay.SetActive(timeline != null && timeline.StepStatus == TimelineStatusTO.Status.Countdown);
		}

		bool bundleAvailable = bundle != null;
		// The whole entry hides itself when there is no bundle, as for a timeline whose current
		// step has none.
		gameObject.SetActive(bundleAvailable);
		if (bundleAvailable)
		{
			Portrait.SetTemplateForShop(bundle, null);
			string calloutText = Lang.Tran(bundle.calloutText);
			if (CalloutContainer)
			{
				CalloutContainer.SetActive(!string.IsNullOrEmpty(calloutText));
			}
			if (CalloutLabel)
			{
				CalloutLabel.Populate(calloutText);
			}
			if (FirstResourceAward)
			{
				// Only the first currency reward found in the bundle is shown.
				foreach (InAppPurchaseBundleItem item in bundle.items)
				{
					CurrencyReward currencyReward = item.reward as CurrencyReward;
					if (currencyReward != null)
					{
						FirstResourceAward.SetCost(currencyReward.resource);
						break;
					}
				}
			}
		}
	}

	private void SetupTimeLimitedBundle(TimeLimitedBundle timeLimitedBundle)
	{
		if (timeLimitedBundle != null)
		{
			if (countdownContainer)
			{
				countdownContainer.SetActive(true);
				if (countdownClock)
				{
					countdownClock.SetTargetTime(DateUtils.UnixTimeStampToDateTime((long)timeLimitedBundle.endTime));
					// When the bundle's end time is reached, RefreshParent raises OnRefresh;
					// CleanCountdown detaches it on disable and destroy.
					countdownClock.OnFinished += RefreshParent;
				}
			}

			InAppPurchaseBundle bundle = Config.Shared.GetInAppPurchaseBundleById(timeLimitedBundle.bundle);
			bool bundleAvailable = bundle != null;
			gameObject.SetActive(bundleAvailable);
			if (bundleAvailable)
			{
				Portrait.SetTemplateForShop(bundle, timeLimitedBundle);
				string calloutText = Lang.Tran(string.IsNullOrEmpty(timeLimitedBundle.hudTextOverride) ? bundle.calloutText : timeLimitedBundle.hudTextOverride);
				if (CalloutContainer)
				{
					CalloutContainer.SetActive(!string.IsNullOrEmpty(calloutText));
				}
				if (CalloutLabel)
				{
					CalloutLabel.Populate(calloutText);
				}
			}

			// Label shown only for a positive count; Setup hid numberContainer, so zero leaves it
			// hidden.
			int numberRemainingAmount = Config.LiveHandle.GetNumTimeLimitedBundlePurchasesRemaining(timeLimitedBundle, Config.Shared);
			if (numberRemainingAmount > 0 && numberRemaining != null)
			{
				numberRemaining.text = Lang.Tran("bundle-purchases-remaining", new Dictionary<string, string>() { { "remaining", numberRemainingAmount.ToString() } }, "[remaining] Purchases Remaining");
				GameObjectUtils.SetActiveIfExists(numberContainer, true);
			}
		}
	}

	private void SetAvailable(Requirements.EvalResult result)
	{
		// Grayscale and the reason text need a full pass, while the button stays enabled for
		// cost-only failures.
		bool available = result.Passed;

		if (Portrait.ScalingSprite && !available)
		{
			UIUtils.Grayscale(Portrait.ScalingSprite);
			if (background)
			{
				UIUtils.Grayscale(background);
			}
		}
		GameObjectUtils.SetActiveIfExists(unavailableContainer, !available);

		if (Portrait.Button != null)
			Portrait.Button.Enabled = result.Passed || result.IsCostRelatedRequirementOnly();

	    if (!available && unavailableReasonLabel)
	    {
            unavailableReasonLabel.Populate(result.GetShortMessage());
	    }
    }

	private static void HandlePurchase(BaseDialog topDialog, BuildingTemplate building)
	{
		TileWorld world = WorldView.Current.World;

		TrackEvent(building.id);
		// On success the building is placed at free space found around the ground point under the
		// screen centre. A negative coordinate means no room and shows a message. Inactive dialogs
		// are cleared for every non-cancelled result.
		Requirements.Act(building, result =>
			{
				if (result.Success)
				{
					Vector3 point = WorldView.Current.GetGroundPointFromScreenCenter();
					TilePosition pos = TileWorldUtils.FindFreeSpaceToFit(world, point, building);
					if (pos.x >= 0 && pos.y >= 0)
					{
						WorldEditor editor = world.Editor;
						editor.StartPlacement(building, pos);
						if (topDialog != null)
						{
							topDialog.Close();
						}
					}
					else
					{
						BasicDialog.Show(Lang.Tran("buy-building-no-space", "You do not have enough space to build this"), null);
					}
				}
				if (!result.Cancelled)
				{
					RootUI.Instance.DestroyAllInactiveDialogs();
				}
			});
	}

	private static void HandlePurchase(BaseDialog topDialog, ResourceBundle bundle)
	{
		Resource cost = bundle.GetSpendResource();

		TrackEvent(bundle.id);

		Resource purchase = bundle.GetPurchaseResource();

		// Storage is checked first; a full store shows a message and skips the cost check
		// entirely.
		if (!Session.Instance.Profile.Resources.CanAdd(purchase))
		{
			BasicDialog.Show(Lang.Tran("buy-res-no-space", "You do not have enough free storage space to make this purchase"), null);
		}
		else
		{
			string confirmMsg = Lang.Tran("purchase-confirm-text", new Dictionary<string, string>() { { "buying", WolfLang.String(purchase.type, purchase.amount) }, { "price", WolfLang.String(cost.type, cost.amount) } }, "Buy [buying] for [price]?");

			// After the cost passes, a yes/no confirmation enqueues the buy command only on yes;
			// no does nothing.
			Requirements.Act(cost, result =>
			{
				if (result.Success)
				{
					Dictionary<string, System.Action> options = new Dictionary<string, System.Action>();

					options.Add(Lang.Tran("yes"), () =>
						{
							BuyResourceCommand.CreateAndEnqueue(purchase, cost, null);
							if (topDialog != null)
							{
								topDialog.Close();
							}
							RootUI.Instance.DestroyAllInactiveDialogs();
						});
					options.Add(Lang.Tran("no"),
						() =>
						{
						});

					BasicDialog.Show(confirmMsg, options);
				}
			});
		}
	}

	private static void HandlePurchase(BaseDialog topDialog, ShopChestItem chest, string itemId)
	{
		TrackEvent(chest.id);
		ChestRequirementContext context = new ChestRequirementContext(chest);
		ResourcePredicate resourcePredicate = ResourcePredicate.Create(chest.cost);

		// Only the chest's cost is checked, in a chest context, before the purchase coroutine
		// starts.
		Requirements.Eval(resourcePredicate, context).Act(result =>
		{
			if (result.Success)
			{
                BuyChestCommand.StartCoroutine(chest, itemId);
			}
		});
	}

	private static void HandlePurchase(BaseDialog topDialog, InAppPurchaseBundle bundle)
	{
		TrackEvent(bundle.id);
		Session.Instance.StartCoroutine(WolfIAP.StartPurchaseTask(bundle, null, null, "shop"));
	}

	/// <summary>
	/// A bundle whose in-app bundle id is missing from config is ignored without tracking.
	/// </summary>
	private static void HandlePurchase(BaseDialog topDialog, TimeLimitedBundle bundle)
	{
		InAppPurchaseBundle iapBundle = Config.Shared.GetInAppPurchaseBundleById(bundle.bundle);
		if (iapBundle != null)
		{
			TrackEvent(bundle.id);
			Session.Instance.StartCoroutine(WolfIAP.StartPurchaseTask(iapBundle, null, bundle, "shop"));
		}
	}

	/// <summary>
	/// Each purchase path reports a page view named after the item id; id "gold1" gives
	/// "shop_button_gold1".
	/// </summary>
	private static void TrackEvent(string id)
	{
		var attr = new Dictionary<string, string>
		{
			{ "app_funnel_page", "shop_button_" + id }
		};

		Analytics.TrackEvent("app.view", attr);
	}

	/// <summary>
	/// Scheduling is judged from the first item only.
	/// </summary>
	public bool IsScheduled()
	{
		return containedItem != null && ConfigUtils.IsScheduled(containedItem);
	}

	public void Update()
	{
		// Rooster value is 1 when any scheduled child button is currently available; the formula
		// is replaced each frame with the fresh value.
		if (IsScheduled())
		{
			bool rooster = false;
			foreach (ShopCategoryDialogGroupButton itemButton in ItemButtons)
			{
                if (itemButton != null && itemButton.IsScheduled() && itemButton.IsAvailable)
                {
                    rooster = true;
                }
			}

			if (Rooster != null)
			{
				Rooster.gameObject.SetActive(true);
				Rooster.SetRoosterFormula(() => rooster ? 1 : 0);
			}
		}
	}

	private void OnDestroy()
	{
		CleanCountdown();
	}

	private void CleanCountdown()
	{
		if (countdownClock)
		{
			countdownClock.OnFinished -= RefreshParent;
		}
	}

	private void RefreshParent()
	{
		OnRefresh.InvokeSafe();
	}

	public void ShowInfo()
	{
		ShopChestItem chest = containedItem.chest;
		// Chests with promoted troop upgrade paths open the contents dialog; otherwise the
		// switcher flips, if present.
		if (chest != null && chest.clientChest != null && chest.clientChest.promotedTroopUpgradePaths != null && chest.clientChest.promotedTroopUpgradePaths.Length > 0)
		{
			CrystalContentsDialog.Show(containedItem.chest.clientChest);
		}
		else if (booleanSwitcher != null)
		{
			booleanSwitcher.ToggleSwitcher();
		}
	}

    private bool HasOverrideDetails(ShopCategoryGroupItem groupItem)
    {
        // Override needs at least two items, some faction details, and an entry for the player's
        // faction with both an image and a headline; a single-item group returns false whatever
        // its details.
        int minStageGate = groupItem.items.Length;

        if (minStageGate < 2)
        {
            return false;
        }

        if (groupItem.factionDetails.Length == 0)
        {
            return false;
        }

        FactionConfig currentFaction = Session.Instance.Profile.GetFactionConfig();

        foreach (ShopCategoryGroupFactionItem item in groupItem.factionDetails)
        {
            if (item.faction == currentFaction)
            {
                if (item.uiImage != null && !string.IsNullOrEmpty(item.headline))
                {
                    return true;
                }
            }
        }

        return false;
    }

    private void PopulateGroupOverrides(ShopCategoryGroupItem groupItem)
    {
        // Every entry matching the player's faction is applied, so with several matches the last
        // one wins; a null image clears the sprite name.
        FactionConfig currentFaction = Session.Instance.Profile.GetFactionConfig();

        foreach (ShopCategoryGroupFactionItem item in groupItem.factionDetails)
        {
            if (item.faction == currentFaction)
            {
                if(titleGroupOverride != null)
                {
                    titleGroupOverride.text = Lang.Tran(item.headline);
                }

                if(descriptionGroupOverride != null)
                {
                    descriptionGroupOverride.text = Lang.Tran(item.bodyText);
                }

                if (imageGroupOverride)
                {

                    if(item.uiImage != null)
                    {
                        imageGroupOverride.Mode = UIScalingSprite.ScalingMode.ScaleToFillAuto;
                        ResourceLoader.Instance.LoadInto(imageGroupOverride, item.uiImage);
                    }
                    else
                    {
                        imageGroupOverride.spriteName = null;
                    }
                }
            }
        }
    }
}
