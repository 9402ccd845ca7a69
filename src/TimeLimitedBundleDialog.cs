/*
 * Shows a purchasable bundle offer as a dialog, built from either a time-limited bundle or a
 * timeline step bundle. The static Show methods load a prefab, add it through RootUI, set the
 * traffic source and call the matching Setup overload. Setup clears the other source's fields,
 * fills the labels, countdown and item grid, and wires the buy button. Setup sends a view event
 * and Close sends a close event, with ids added by AddTrackingParameters. While open, the dialog
 * listens for consumed purchases and closes itself on a match or when a feature flag says any
 * purchase closes it.
 */
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.model;
using UnityEngine;

public class TimeLimitedBundleDialog : BaseDialog
{
    /// <summary>
    /// General Helper to call into our UI.
    /// </summary>
    public static void ShowInProgress(TimeLimitedBundle bundle, string trafficSource)
    {
        // Nothing is shown while IAPs are disabled by config.
        if (!ConfigUtils.Resolve(Config.Shared.feature.disableIAPs))
        {
            var asset = ResourceLoader.Instance.LoadWithFallback(config => config.uiConfig.timeLimitedBundleDialog) as GameObject;
            if (asset != null)
            {
                var dialog = RootUI.AddDialogPrefab<TimeLimitedBundleDialog>(asset);
                dialog.trafficSource = trafficSource;
                dialog.Setup(bundle);
            }
        }
    }

    // This one is to be used with a Timeline Offer
    public static void ShowInProgress(UserTimeline timeline, InAppPurchaseTimelineStepBundle step, string trafficSource)
    {
        if (ConfigUtils.Resolve(Config.Shared.feature.disableIAPs))
        {
            return;
        }

        // Shown only while the timeline step is in progress and has a bundle. The step's own
        // dialog prefab is preferred, with the shared time-limited bundle dialog as fallback.
        if (timeline != null && timeline.StepStatus == TimelineStatusTO.Status.InProgress && timeline.Bundle != null)
        {
            GameObject asset = ResourceLoader.Instance.Load(step.inProgressDialog) as GameObject;
            if (asset == null)
            {
                asset = ResourceLoader.Instance.LoadWithFallback(config => config.uiConfig.timeLimitedBundleDialog) as GameObject;
            }
            if (asset != null)
            {
                var dialog = RootUI.AddDialogPrefab<TimeLimitedBundleDialog>(asset);
                dialog.trafficSource = trafficSource;
                dialog.Setup(timeline, step.bundle);
            }
        }
    }

    /// <summary>
    /// The debug entry points skip the IAP-disabled check and set allowPurchases to false, so the
    /// buy button only closes the dialog.
    /// </summary>
    public static void ShowInProgressDebug(TimeLimitedBundle bundle, string trafficSource)
    {
        var asset = ResourceLoader.Instance.Load(Config.UIConfig.timeLimitedBundleDialog) as GameObject;
        if (asset != null)
        {
            var dialog = RootUI.AddDialogPrefab<TimeLimitedBundleDialog>(asset);
            dialog.trafficSource = trafficSource;
            dialog.allowPurchases = false;
            dialog.Setup(bundle);
        }
    }

    public static void ShowInProgressDebug(UserTimeline timeline, UnityAsset dialogPrefab, InAppPurchaseBundle bundle, string trafficSource)
    {
        var asset = ResourceLoader.Instance.Load(dialogPrefab) as GameObject;
        if (asset != null)
        {
            var dialog = RootUI.AddDialogPrefab<TimeLimitedBundleDialog>(asset);
			dialog.trafficSource = trafficSource;
            dialog.allowPurchases = false;
            dialog.Setup(timeline, bundle);
        }
    }

    /// <summary>
    /// Returns false; this class sends its own view and close events from Setup and Close.
    /// </summary>
    protected override bool TrackEventsAutomatically { get { return false; } }


	protected override string GetTrackingAppFunnelPage ()
	{
		return "bundle_fullscreen";
	}

    // Class Implementation External Code Tries not to touch these.
    bool allowPurchases = true;

    /// <summary>
    /// Each Setup overload sets one source: timeLimitedBundle, or bundle together with
    /// userTimeline.
    /// </summary>
    TimeLimitedBundle timeLimitedBundle;
    InAppPurchaseBundle bundle;
    UserTimeline userTimeline;

    [SerializeField]
    private PortraitPanelSymbol  portrait;
    [SerializeField]
    private SAPooledUITable Grid;
    [SerializeField]
    private BundleItem itemPrefab;

    [SerializeField]
    private GameObject countdownContainer;
    [SerializeField]
    private Countdown countdown;

    [SerializeField]
    private UILabel       calloutText;
    [SerializeField]
    private UILabel       numberRemaining;
    [SerializeField]
    private UILabel       bundleDescription;

    [SerializeField]
    private ButtonSymbol   BuyButton;

    string trafficSource;

    void Awake()
    {
        // Subscribed for the dialog's whole life and removed in OnDestroy, so a purchase consumed
        // anywhere can close it.
        WolfIAP.PurchaseConsumed += HandlePurchaseConsumed;
    }

    void OnDestroy()
    {
        WolfIAP.PurchaseConsumed -= HandlePurchaseConsumed;
    }

    /// <summary>
    /// Checks in order: the feature flag closes on any purchase; then the time-limited bundle's sku
    /// id, resolved from config; then the timeline bundle's sku id. If none of these branches
    /// applies, it only logs a warning and stays open.
    /// </summary>
    void HandlePurchaseConsumed(string skuId)
    {
        if (ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.AnyPurchaseClosesBundleDialog))
        {
            Logger.InfoCh("iap", "HandlePurchaseConsumed Closing dialog for " + skuId + " because AnyPurchaseClosesBundleDialog");
            this.Close();
        }
        else if (this.timeLimitedBundle != null && this.timeLimitedBundle.bundle != null)
        {
            InAppPurchaseBundle iapBundle = Config.Shared.GetInAppPurchaseBundleById(this.timeLimitedBundle.bundle);
            Logger.InfoCh("iap", "HandlePurchaseConsumed Checking dialog sku_id=" + skuId + " timeLimitedBundle -> iapBundle.sku_id=" + iapBundle.sku_id);
            if (iapBundle.sku_id == skuId)
            {
                this.Close();
            }
        } else if (this.bundle != null && this.bundle.sku != null && this.bundle.sku_id == skuId)
        {
            Logger.InfoCh("iap", "HandlePurchaseConsumed Closing dialog sku_id=" + skuId + " bundle sku_id=" + this.bundle.sku_id);
            this.Close();
        } else
        {
            Logger.WarnCh("iap", "HandlePurchaseConsumed sku_id=" + skuId + " bundle " + (this.bundle != null ? " sku_id=" + this.bundle.sku_id : " null"));
        }

    }

    private void Setup(TimeLimitedBundle newBundle)
    {
        // Clears the timeline fields so that purchase matching and tracking parameters use only
        // the time-limited bundle.
        this.bundle = null;
        this.userTimeline = null;
        this.timeLimitedBundle = newBundle;

        Dictionary<string, string> eventParams = new Dictionary<string, string>();

        if (this.timeLimitedBundle != null && this.timeLimitedBundle.bundle != null)
        {
            InAppPurchaseBundle iapBundle = Config.Shared.GetInAppPurchaseBundleById(this.timeLimitedBundle.bundle);

            this.numberRemaining.SetActiveIfExists(false);
            int num_remaining = Config.LiveHandle.GetNumTimeLimitedBundlePurchasesRemaining(this.timeLimitedBundle, Config.Shared);

            // The remaining-purchases label is shown only for a positive count; zero or below
            // keeps it hidden.
            if (num_remaining > 0)
            {
                if (this.numberRemaining != null)
                {
                    this.numberRemaining.text = Lang.Tran("bundle-purchases-remaining", new Dictionary<string, string>() { {"remaining", num_remaining.ToString()} }, "[remaining] Purchases Remaining");
                    this.numberRemaining.gameObject.SetActive(true);
                }
            }
            else
            {
                this.numberRemaining.SetActiveIfExists(false);
            }

            if (iapBundle != null)
            {
                if (this.countdown != null)
                {
                    this.countdownContainer.SetActiveIfExists(true);
                    // The bundle's endTime is read as a Unix timestamp, and the dialog closes
                    // itself when the countdown finishes.
                    this.countdown.SetTargetTime(DateUtils.UnixTimeStampToDateTime((long)this.timeLimitedBundle.endTime));
                    bool shouldCloseDialogOnFinish = true;

                    if (shouldCloseDialogOnFinish)
                    {
                        this.countdown.OnFinished += this.Close;
                    }
                }
                
                // The title falls back in turn through the override, a translatable dialog title,
                // a translatable bundle name and the sku name, and is empty when none of these is
                // set.
                string nameSource = string.Empty;
                if (!string.IsNullOrEmpty(this.timeLimitedBundle.nameOverride))
                {
                    nameSource = this.timeLimitedBundle.nameOverride;
                }
                else if (string.IsNullOrEmpty(iapBundle.dialogTitle) == false && Lang.HasTran(iapBundle.dialogTitle))
                {
                    nameSource = iapBundle.dialogTitle;
                }
                else if (string.IsNullOrEmpty(iapBundle.bundleName) == false && Lang.HasTran(iapBundle.bundleName))
                {
                    nameSource = iapBundle.bundleName;
                }
                else if (iapBundle.sku != null)
                {
                    nameSource = iapBundle.sku.name;
                }

                this.Dialog.Title = Lang.Tran(nameSource);

                // The callout takes calloutText without a translation check, then a translatable
                // bundle name, then the sku name.
                string callout = string.Empty;
                if (string.IsNullOrEmpty(iapBundle.calloutText) == false)
                {
                    callout = iapBundle.calloutText;
                }
                else if (string.IsNullOrEmpty(iapBundle.bundleName) == false && Lang.HasTran(iapBundle.bundleName))
                {
                    callout = iapBundle.bundleName;
                }
                else if (iapBundle.sku != null)
                {
                    callout = iapBundle.sku.name;
                }
                
                this.calloutText.Activate(Lang.Tran(callout));

                // The description prefers the time-limited override over the bundle's info text,
                // and is empty when neither is set.
                string description = string.Empty;
                if (string.IsNullOrEmpty(this.timeLimitedBundle.infoDescriptionOverride) == false)
                {
                    description = this.timeLimitedBundle.infoDescriptionOverride;
                }
                else if (string.IsNullOrEmpty(iapBundle.infoDescription) == false)
                {
                    description = iapBundle.infoDescription;
                }

                this.bundleDescription.Activate(Lang.Tran(description));

                this.SetUpFromBundle(iapBundle);
            }

            // Bundle parameters are added only when a bundle id exists, but the view event below
            // is sent either way, possibly with no parameters.
            Analytics.AddTimeLimitedBundleParameters(eventParams, newBundle);
        }
        Analytics.TrackEvent("bundle.view", eventParams);
    }

    void Setup(UserTimeline timeline, InAppPurchaseBundle iapBundle)
    {
        // Clears the time-limited bundle so that purchase matching and tracking use the timeline
        // bundle.
        this.timeLimitedBundle = null;
        this.userTimeline = timeline;
        this.bundle = iapBundle;
        Dictionary<string, string> eventParams = new Dictionary<string, string>();

        this.numberRemaining.SetActiveIfExists(false);
		// The countdown shows only when the timeline has a next event; it targets that event's
		// time, and finishing closes the dialog.
		if (this.countdownContainer) this.countdownContainer.SetActive(timeline != null && timeline.NextEvent != null);

		if (this.countdown != null && timeline != null && timeline.NextEvent != null) {
			this.countdown.SetTargetTime (timeline.NextEvent.Value);
			this.countdown.OnFinished += this.Close;
		}

        if (this.bundle != null)
        {
            // Unlike the time-limited path, the title and callout use bundleName with no
            // translation check and no sku fallback.
            this.Dialog.Title = Lang.Tran(this.bundle.bundleName);

            if (!string.IsNullOrEmpty(this.bundle.calloutText))
            {
                this.calloutText.Activate(Lang.Tran(this.bundle.calloutText));
            }
            else
            {
                this.calloutText.Activate(Lang.Tran(this.bundle.bundleName));
            }

            this.bundleDescription.Activate(Lang.Tran(this.bundle.infoDescription));
            this.SetUpFromBundle(iapBundle);
            eventParams["iap_bundle"] = this.bundle.id;
        }
        if (timeline != null)
        {
            // Timeline parameters use the template id; with a null timeline, the view event
            // carries only the bundle id or nothing.
            eventParams["iap_timeline"] = timeline.Template.id;
            Analytics.AddBundleParameters(eventParams, timeline.Template, timeline.StepTemplate);
        }
        Analytics.TrackEvent("bundle.view", eventParams);
    }

	protected override void AddTrackingParameters(Dictionary<string, string> parameters) 
	{
		base.AddTrackingParameters (parameters);

        // If both sources were set, the timeline bundle's id would win for iap_bundle because it
        // is written second; each Setup overload clears the other source.
        if (this.timeLimitedBundle != null)
        {
            parameters["iap_bundle"] = this.timeLimitedBundle.bundle;
            parameters["iap_time_limited_bundle"] = this.timeLimitedBundle.id;
        }
        if (this.bundle != null)
        {
            parameters["iap_bundle"] = this.bundle.id;
        }
        if (this.userTimeline != null)
        {
            parameters["iap_timeline"] = this.userTimeline.Template.id;
        }
        if (!string.IsNullOrEmpty(this.trafficSource))
        {
            parameters["ig_traffic_source"] = trafficSource;
        }
	}

	public override void Close()
	{
		base.Close ();
		this.TrackCloseEvent ();
	}

    /// <summary>
    /// Pairs a bundle item with the quantity merged from consecutive identical entries; the
    /// quantity defaults to 1.
    /// </summary>
    internal class ItemCounts
    {
        internal InAppPurchaseBundleItem item;
        internal int quantity = 1;
    }

    private void SetUpFromBundle(InAppPurchaseBundle iapBundle)
    {
        // An empty bundle gives an empty list, and the grid is then left unpopulated.
        var distinctItems = MakeDistinctItems(iapBundle);

        int index = 0;
        if (this.Grid != null && index < distinctItems.Count)
        {
            // With index fixed at 0, this range is the whole list.
            var dismemberededList = distinctItems.GetRange(index, distinctItems.Count - index);
            Grid.KeepInvisible = true; // to avoid one frame of everything in top left
            Grid.GenerateAllCellsFromStart = true; // to generate all right away so have right size for right alignment
            this.Grid.Populate(
                (table, item, cellIndex) =>
                {
                    // Each cell is a pooled BundleItem set up with the item and its merged
                    // quantity.
                    BundleItem ui = table.GetPooledInstance<BundleItem>(this.itemPrefab);
                    ui.Setup(item.item, item.quantity);
                    return ui.gameObject;
                },
                dismemberededList
            );
            Grid.Refresh(true); // had to add this call so its updated right away
        }

        if (this.portrait != null)
        {
            this.portrait.SetTemplateForDialog(iapBundle, this.timeLimitedBundle);
        }

        if (iapBundle.sku != null && this.BuyButton != null)
        {
			this.BuyButton.ResetOnClick( (ButtonSymbol sym) => {
				if (allowPurchases) {
					// The purchase coroutine runs on the session object rather than on the dialog,
					// so it keeps running after the dialog closes and is destroyed.
					Session.Instance.StartCoroutine(WolfIAP.StartPurchaseTask(iapBundle, this.userTimeline, this.timeLimitedBundle, this.trafficSource));
				} else {
					Close();
				}
            });
			this.BuyButton.SetText(WolfIAP.GetPriceStr(iapBundle.sku), 0);
        }
    }
    
    /// <summary>
    /// This function adds in multiples of a single item if they are duplicated in succession (NOTE: Does not group non-successive pack items)
    /// </summary>
    private static List<ItemCounts> MakeDistinctItems(InAppPurchaseBundle bundle)
    {
        List<ItemCounts> newItems = new List<ItemCounts>(); // items minus the duplicates

        string previousItemSerialized = null;

        // Each item is compared with the one before it by its JSON serialization. For example,
        // chest A with quantity 2, chest A with quantity 2, item B, then chest A with quantity 2
        // gives A×4, B×1, A×2.
        foreach (InAppPurchaseBundleItem originalItem in bundle.items)
        {
            int quantity = 1;
            // Chest rewards add their own quantity; any other reward counts as 1.
            if (originalItem.reward != null && originalItem.reward is ChestReward)
            {
                quantity = ((ChestReward)originalItem.reward).quantity;
            }

            string currentItemSerialized = raksha.RakshaJson.Serialize(originalItem, null);
            if (currentItemSerialized == previousItemSerialized)
            {
                // same as last one, increment the count
                newItems.Last().quantity += quantity;
            }
            else
            {
                newItems.Add(new ItemCounts { item = originalItem, quantity = quantity });
            }

            previousItemSerialized = currentItemSerialized;
        }

        return newItems;
    }

}
