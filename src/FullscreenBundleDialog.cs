/*
 * Shows an in-app purchase bundle as a full-screen dialog and closes it once a purchase is
 * consumed. The static entry points build the dialog from a prefab, set the traffic source and
 * timeline id, and then call Setup. Setup places the bundle's merged items into fixed slots and a
 * grid, starts a countdown, wires the buy button and sends a view event. Tracking is sent by hand:
 * Setup sends the view event and Close sends the close event, and AddTrackingParameters adds the
 * bundle, traffic source and timeline id to them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;
using raksha;

public class FullscreenBundleDialog : BaseDialog
{
    /// <summary>
    /// The bundle being shown, assigned in Setup; HandlePurchaseConsumed compares its sku_id, and
    /// it stays null until Setup runs.
    /// </summary>
    InAppPurchaseBundle bundle;

    [SerializeField]
    private PortraitPanelSymbol portrait;

    [SerializeField]
    private BundleItem[] staticItems;

    [SerializeField]
    private SAPooledUITable Grid;
    [SerializeField]
    private BundleItem itemPrefab;

    [SerializeField]
    private GameObject countdownContainer;

    [SerializeField]
    private Countdown countdown;

    [SerializeField]
    private UILabel skuName;

    [SerializeField]
    private UILabel bundleName;
    [SerializeField]
    private UILabel tipText;
    [SerializeField]
    private UILabel dividerText;

    [SerializeField]
    private ButtonSymbol BuyButton;

    [SerializeField]
    private UILabel calloutText;

    private string trafficSource;
    private string timelineId;

    /// <summary>
    /// When false, the buy button only closes the dialog instead of starting a purchase; only
    /// ShowInProgressDebug clears it.
    /// </summary>
    private bool allowPurchases = true;

    /// <summary>
    /// Returns false so that Setup and Close emit this dialog's view and close events themselves.
    /// </summary>
    protected override bool TrackEventsAutomatically
    {
        get { return false; }
    }

    public static void ShowInProgress(UserTimeline timeline, InAppPurchaseTimelineStepBundle step, string timelineId, string trafficSource)
    {
        // Nothing is shown at all while IAPs are disabled by config.
        if (!ConfigUtils.Resolve(Config.Shared.feature.disableIAPs))
        {
            // Dialog prefab override.
            if (step.inProgressDialog != null)
            {
                // A step with its own dialog prefab gets this dialog; if the prefab fails to load,
                // nothing is shown and there is no fallback.
                GameObject prefab = ResourceLoader.Instance.Load(step.inProgressDialog) as GameObject;
                if (prefab != null)
                {
                    FullscreenBundleDialog dialog = RootUI.AddDialogPrefab<FullscreenBundleDialog>(prefab);
                    // These fields are set before Setup so that the buy handler and the tracking
                    // parameters can read them later.
                    dialog.trafficSource = trafficSource;
                    dialog.timelineId = timelineId;
                    dialog.Setup(timeline, step.bundle);
                }
            }
            else if (timeline != null && timeline.StepStatus == TimelineStatusTO.Status.InProgress && timeline.Bundle != null)
            {
                // Without a prefab override, the time-limited dialog is used, but only for an
                // in-progress timeline that has a bundle.
                TimeLimitedBundleDialog.ShowInProgress(timeline, timeline.StepTemplate as InAppPurchaseTimelineStepBundle, trafficSource);
            }
        }
    }

    public static void ShowInProgressDebug(UserTimeline timeline, UnityAsset dialogPrefab, InAppPurchaseBundle bundle, string timelineId, string trafficSource)
    {
        GameObject prefab = ResourceLoader.Instance.Load(dialogPrefab) as GameObject;
        if (prefab != null)
        {
            FullscreenBundleDialog dialog = RootUI.AddDialogPrefab<FullscreenBundleDialog>(prefab);
            dialog.trafficSource = trafficSource;
            dialog.timelineId = timelineId;
            // Purchases are disabled so the bundle can be previewed without buying.
            dialog.allowPurchases = false;
            dialog.Setup(timeline, bundle);
        }
    }

    protected override string GetTrackingAppFunnelPage()
    {
        return "bundle_fullscreen";
    }

    private void Awake()
    {
        // Subscribes to a static event; the matching unsubscribe in OnDestroy keeps the event from
        // calling a destroyed dialog.
        WolfIAP.PurchaseConsumed += HandlePurchaseConsumed;
    }

    private void OnDestroy()
    {
        WolfIAP.PurchaseConsumed -= HandlePurchaseConsumed;
    }

    /// <summary>
    /// Under the feature flag, any consumed purchase closes the dialog; otherwise only a purchase
    /// of this bundle's sku closes it, and any other purchase is only logged.
    /// </summary>
    private void HandlePurchaseConsumed(String skuId)
    {
        if (ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.AnyPurchaseClosesBundleDialog))
        {
            Logger.InfoCh("iap", "HandlePurchaseConsumed Closing dialog for " + skuId + " because AnyPurchaseClosesBundleDialog");
            Close();
        }
        else if (bundle != null && bundle.sku_id == skuId)
        {
            Logger.InfoCh("iap", "HandlePurchaseConsumed Closing dialog sku_id=" + skuId + " bundle " + (bundle != null ? " sku_id=" + bundle.sku_id : " null"));
            Close();
        }
        else
        {
            Logger.WarnCh("iap", "HandlePurchaseConsumed sku_id=" + skuId + " bundle " + (bundle != null ? " sku_id=" + bundle.sku_id : " null"));
        }
    }

    /// <summary>
    /// One distinct bundle item together with how many adjacent copies were merged into it;
    /// quantity defaults to 1.
    /// </summary>
    internal class ItemCounts
    {
        internal InAppPurchaseBundleItem item;
        internal int quantity = 1;
    }

    private void Setup(UserTimeline timeline, InAppPurchaseBundle bundle)
    {
        var analyticsParams = new Dictionary<string, string>();

        var distinctItems = MakeDistinctItems(bundle);
        int index = 0;
        // Fixed slots are filled first, and the loop stops at whichever list is shorter; index
        // then says how many items went into slots.
        for (index = 0; index < staticItems.Length && index < distinctItems.Count; index++)
        {
            if (staticItems[index] != null && distinctItems[index] != null)
            {
                staticItems[index].Setup(distinctItems[index].item, distinctItems[index].quantity);
            }
        }
        if (Grid != null && index < distinctItems.Count)
        {
            // The grid gets whatever the slots could not hold: with 3 slots and 5 distinct items,
            // index ends at 3 and the grid shows items 3 and 4.
            var gridItems = distinctItems.GetRange(index, distinctItems.Count - index);
            Grid.KeepInvisible = true;
            Grid.GenerateAllCellsFromStart = true;
            Grid.Populate<ItemCounts>((table, item, cellIndex) =>
                {
                    BundleItem bundleItem = table.GetPooledInstance<BundleItem>(itemPrefab);
                    bundleItem.Setup(item.item, item.quantity);
                    return bundleItem.gameObject;
                }, gridItems);
            Grid.Refresh(true);
        }

        portrait.SetTemplateForDialog(bundle, null);

        if (countdownContainer)
        {
            // The countdown is shown only when the timeline has a next event.
            countdownContainer.SetActive(timeline != null && timeline.NextEvent != null);
        }

        if (countdown && timeline != null && timeline.NextEvent != null)
        {
            countdown.SetTargetTime((DateTime)timeline.NextEvent);
            // The dialog closes itself when the countdown reaches the timeline's next event.
            countdown.OnFinished += Close;
        }
        // Stored here so HandlePurchaseConsumed and AddTrackingParameters can see the bundle from
        // now on.
        this.bundle = bundle;

        if (bundle != null)
        {
            Dialog.Title = Lang.Tran(bundle.bundleName);
            PopulateUtil.Activate(bundleName, Lang.Tran(bundle.bundleName));
            PopulateUtil.Activate(tipText, Lang.Tran(bundle.tipText));
            PopulateUtil.Activate(dividerText, Lang.Tran(bundle.dividerText));
            PopulateUtil.Activate(calloutText, Lang.Tran(bundle.calloutText));
            if (bundle.sku != null)
            {
                PopulateUtil.Activate(skuName, Lang.Tran(bundle.sku.name));
                if (BuyButton != null)
                {
                    // ResetOnClick takes the place of any earlier handler. The purchase coroutine
                    // runs on Session rather than on this dialog, so it is not tied to the
                    // dialog's lifetime.
                    BuyButton.ResetOnClick((sym) => {
                        if (allowPurchases)
                        {
                            Session.Instance.StartCoroutine(WolfIAP.StartPurchaseTask(bundle, timeline, null, trafficSource));
                        }
                        else
                        {
                            Close();
                        }
                    });
					BuyButton.SetText(WolfIAP.GetPriceStr(bundle.sku));
                }
            }
            analyticsParams["iap_bundle"] = bundle.id;
        }

        if (timeline != null)
        {
            analyticsParams["iap_timeline"] = timeline.Template.id;
            Analytics.AddBundleParameters(analyticsParams, timeline.Template, timeline.StepTemplate);
        }

        // The view event is sent once per Setup; it carries the bundle id and timeline parameters
        // when those exist.
        Analytics.TrackEvent("bundle.view", analyticsParams);
    }

    protected override void AddTrackingParameters(Dictionary<string, string> parameters)
    {
        base.AddTrackingParameters(parameters);
        // Each parameter is added only when its value is present, so events sent before Setup
        // carry just the base parameters.
        if (bundle != null)
        {
            parameters["iap_bundle"] = bundle.id;
        }
        if (!string.IsNullOrEmpty(trafficSource))
        {
            parameters["ig_traffic_source"] = trafficSource;            
        }
        if (!String.IsNullOrEmpty(timelineId))
        {
            parameters["iap_timeline"] = timelineId;
        }
    }

    public override void Close()
    {
        base.Close();
        // Every close sends the close event by hand, because automatic tracking is turned off.
        TrackCloseEvent();
    }

    /// <summary>
    /// Merges runs of consecutive items whose JSON serializations match. Chest rewards count their
    /// own quantity and other items count 1. For example, [A chest ×2, A chest ×2, B, A chest ×2]
    /// becomes [A:4, B:1, A:2]; only adjacent duplicates merge.
    /// </summary>
    private static List<ItemCounts> MakeDistinctItems(InAppPurchaseBundle bundle)
    {
        List<ItemCounts> distinctItems = new List<ItemCounts>();
        String lastItem = null;
        foreach (InAppPurchaseBundleItem item in bundle.items)
        {
            int quantity = 1;
            if (item.reward != null && item.reward is ChestReward)
            {
                quantity = ((ChestReward)item.reward).quantity;
            }
            String key = RakshaJson.Serialize(item);
            if (key == lastItem)
            {
                // Don't check to make sure this is an accumulatable type. We only currently support reward chests, and we extract the quantity above.
                distinctItems.Last().quantity += quantity;
            }
            else
            {
                distinctItems.Add(new ItemCounts { item = item, quantity = quantity });
            }
            // Only the previous item's key is remembered, which is why items that repeat but are
            // not adjacent stay separate entries.
            lastItem = key;
        }
        return distinctItems;
    }
}
