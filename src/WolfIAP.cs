using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using JsonFx.Json;
using OnePF;
using UnityEngine;

public static class WolfIAP
{
    public static event Action<string> PurchaseConsumed;
    private const string PREF_HAS_MADE_IAP_BEFORE = "HasMadeIAPBefore";
    private static bool alreadyInitialised = false;
    private static bool billingSupported = false;
    private static Transition.Lock transitionLock;
    private static DateTime lastStartPurcahseTime; // used to prevent a few IAPs being sent to the server by mistake
    private static com.torvinex.wolf.config.InAppPurchaseBundle purchaseInProgress = null;

    public static Dictionary<string, SkuDetails> Prices = new Dictionary<string, SkuDetails>();

    public static void OnConsume(string skuId)
    {
        Logger.InfoCh("iap",  "OnConsume", skuId);
        // The null check covers the case of no subscribers.
        if (PurchaseConsumed != null)
        {
            PurchaseConsumed(skuId);
        }
    }

    public static void Initialise()
    {
        com.torvinex.wolf.config.InAppPurchaseSku[] inAppPurchaseSkus = Config.Shared.inAppPurchaseSkus;

        // If no SKU resolves to a Google Play id, this returns before anything is set up.
        // alreadyInitialised and billingSupported stay false, so StartPurchaseTask shows the
        // not-supported dialog.
        if (inAppPurchaseSkus.All(sku => string.IsNullOrEmpty(ConfigUtils.Resolve(sku.googlePlaySku))))
        {
            Logger.InfoCh("iap", "Not initializing IAP, no SKUs for this platform");
            return;
        }

        Logger.InfoCh("iap", "Initialize", alreadyInitialised);
        // Store event handlers are added only on the first real initialise. Repeating the += lines
        // would run each callback once per call.
        if (!alreadyInitialised)
        {
            alreadyInitialised = true;

            // Create the OpenIABEventManager.
            AppUtils.GetOrCreateStaticGameObject<OpenIABEventManager>("OpenIABEventManager");

            // initialise SKUs using Shared.inAppPurchaseSkus
            foreach (com.torvinex.wolf.config.InAppPurchaseSku inAppPurchaseSku in Config.Shared.inAppPurchaseSkus)
            {
                string googlePlaySku = ConfigUtils.Resolve(inAppPurchaseSku.googlePlaySku);
                
                if (!string.IsNullOrEmpty(googlePlaySku))
                {
                    Logger.InfoCh("iap", "Map SKU", googlePlaySku);
                    // The store is mapped from our id to the Google Play id, so every OpenIAB call
                    // here uses our id.
                    OpenIAB.mapSku(inAppPurchaseSku.id, OpenIAB_Android.STORE_GOOGLE, googlePlaySku);
                }
            }

            // Transaction and purchase events
            OpenIABEventManager.billingSupportedEvent += OnBillingSupportedEvent;
            OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupportedEvent;
            OpenIABEventManager.queryInventorySucceededEvent += OnQueryInventorySucceededEvent;
            OpenIABEventManager.queryInventoryFailedEvent += OnQueryInventoryFailedEvent;
            OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceededEvent;
            OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailedEvent;
            OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumeSucceededEvent;
            OpenIABEventManager.consumePurchaseFailedEvent += OnConsumeFailedEvent;
            OpenIABEventManager.restoreFailedEvent += OnRestoreFailedEvent;
            OpenIABEventManager.transactionRestoredEvent += OnTransactionRestoredEvent;
            OpenIABEventManager.restoreSucceededEvent += OnRestoreSucceededEvent;

            Options options = new Options
            {
                storeKeys = new Dictionary<string, string> {
                    { OpenIAB_Android.STORE_GOOGLE,"YOUR_GOOGLE_PLAY_PUBLIC_KEY"},
                }
            };

            // Initial configuration.
            OpenIAB.init(options);

            // This starts off a series of checks on OnBillingSupportedEvent, OnBillingNotSupportedEvent, OnQueryInventorySucceededEvent and OnQueryInventoryFailedEvent
            // That will eventually result in the inventory being queried in OnBillingSupportedEvent
        }
        else
        {
            // Later calls only refresh the inventory, and only once billing has been confirmed.
            if (billingSupported)
            { // we've already been initialsed previously, but can re-update the inventory, for example after we did some takes that should have generated IAPs
                QueryInventory();
            }
        }
    }

    public static com.torvinex.wolf.commands.StoreType GetStoreType()
    {
        return com.torvinex.wolf.commands.StoreType.GOOGLE_PLAY;
    }

    /// <summary>
    /// This runs when the billing check completes, and again whenever OpenIAB raises the event.
    /// </summary>
    static void OnBillingSupportedEvent()
    {
        Logger.DebugCh("iap", "Billing supported event");

        billingSupported = true;

        // This is called when the in app libray has worked out the billing is supported
        // Start out by querying the inventory, which will happen in the callback OnQueryInventorySucceededEvent
        QueryInventory();
    }

    private static void QueryInventory()
    {
        com.torvinex.wolf.config.InAppPurchaseSku[] inAppPurchaseSkus = Config.Shared.inAppPurchaseSkus;

        // This uses the same filter as the mapping loop: only ids with a resolved Google Play SKU
        // are queried.
        string[] skus = inAppPurchaseSkus.Where((skuConfig) => {
            string googlePlaySku = ConfigUtils.Resolve(skuConfig.googlePlaySku);
            return !string.IsNullOrEmpty(googlePlaySku);
        }).Select(skuConfig => skuConfig.id).ToArray();

        Logger.InfoCh("iap", "Querying inventory of IAPs: ", string.Join(", ", skus));

        OpenIAB.queryInventory(skus);
    }

    static void OnBillingNotSupportedEvent(string errorMessage)
    {
        billingSupported = false;

        Logger.WarnCh("iap", "Got OnBillingNotSupportedEvent ", errorMessage);
    }

    static void OnQueryInventorySucceededEvent(Inventory inventory)
    {
        Logger.InfoCh("iap", "Got OnQueryInventorySucceededEvent ", inventory);

        //Consume inventory, make sure nothing is leftover. This is a fallback to make sure we don't have to manually use the debug tools on IAB to recover records when a user has 2 records that he can't use (the main reason for selling consumables)
        List<Purchase> allPurchases = inventory.GetAllPurchases();

        // Every purchase the store still reports is sent to the server on each successful query.
        // This includes purchases left over from a failed or skipped consume.
        foreach (Purchase purchase in allPurchases)
        {
            Consume(purchase);
        }

        // Now process the details we want from the inventory
        // First up is the price - this should definitely be updated now to whatever was retrieved from the store
        // We put all the items into the prices dictionary
        foreach (com.torvinex.wolf.config.InAppPurchaseSku inAppPurchaseSku in Config.Shared.inAppPurchaseSkus)
        {
            bool hasDetails = inventory.HasDetails(inAppPurchaseSku.id);
            Logger.InfoCh("iap", "SKU " + inAppPurchaseSku.id + " " + hasDetails);
            if (hasDetails)
            {
                // NOTE OpenIAB uses 'SKU' as a name for the id it knows the product by ('Stock Keeping Unit' by eCommerce standard norms) this is the same as our id so we can use skuDetails.Sku to look up our products in the dictionary
                SkuDetails skuDetails = inventory.GetSkuDetails(inAppPurchaseSku.id);
                Logger.InfoCh("iap", "SKU ", inAppPurchaseSku.id, " price=", skuDetails.Price, "from", skuDetails);
                // Entries are overwritten on each successful query. This method never removes
                // them, so an id without details keeps its earlier entry.
                Prices[inAppPurchaseSku.id] = skuDetails;
            }
        }
    }

    static void OnQueryInventoryFailedEvent(string errorMessage)
    {
        Logger.WarnCh("iap", "Got OnQueryInventoryFailedEvent ", errorMessage);
    }

    // This gets sent to both Google and the Server on IAP purchase
    public static string GetDeveloperPayload(this com.torvinex.wolf.config.InAppPurchaseBundle bundle)
    {
        return Session.Instance.Profile.Clide;
    }

    public static string GetPriceStr(this com.torvinex.wolf.config.InAppPurchaseSku sku)
    {
        string priceStr = null;
        SkuDetails skuDetails;
        if (Prices.TryGetValue(sku.id, out skuDetails))
        {
            priceStr = skuDetails.Price;
        }

        if (string.IsNullOrEmpty(priceStr))
        { // fallback to showing the USD price
            // This falls back to the nominal USD value. For example, 499 cents becomes "$4.99". N2
            // uses the current culture's separators, so 199999 cents gives "$1,999.99" under an
            // en-US culture.
            priceStr = "$" + (sku.nominalUsdCentsValue / 100f).ToString("N2");
        }

        return priceStr;
    }

    public static IEnumerator StartPurchaseTask(com.torvinex.wolf.config.InAppPurchaseBundle bundle, UserTimeline timeline, 
                                                com.torvinex.wolf.liveconfig.TimeLimitedBundle timeLimitedBundle, string trafficSource)
    {
        // prevent a few calls to IAP being sent to the server due to bugs
        DateTime now = DateTime.Now;
        // Calls within 2 seconds of the last accepted call are dropped. The timestamp starts at
        // DateTime.MinValue, so the first call always passes. A dropped call does not move the
        // timestamp, so it does not extend the window.
        if ((now - lastStartPurcahseTime).TotalSeconds < 2)
        {
            Logger.Debug("StartPurchaseTask too soon since last call. CANCELLED.");
            yield break;
        }

        // This is stamped before the billing check, so a call turned away for unsupported billing
        // still starts a new 2-second window.
        lastStartPurcahseTime = now;

        if (!billingSupported)
        {
            BasicDialog.Show(Lang.Tran("iap-not-supported", "Sorry, in app purchases are not supported"), null);
            yield break;
        }

        Dictionary<string, string> parameters = new Dictionary<string, string>()
        { { "iap_bundle", bundle.id}, 
          { "iap_sku", bundle.sku_id}};

        if (timeline != null)
        {
            parameters["iap_timeline"] = timeline.Template.id;

            if (timeline.NextEvent.HasValue)
                parameters["ig_time_taken"] = (timeline.NextEvent.Value - ServerTime.Instance.GetCurrentTime()).TotalSeconds.ToString();

            Analytics.AddBundleParameters(parameters, timeline.Template, timeline.StepTemplate);
        }

        if (timeLimitedBundle != null)
        {
            Analytics.AddTimeLimitedBundleParameters(parameters, timeLimitedBundle);
        }

        if (!string.IsNullOrEmpty(trafficSource))
        {
            parameters["ig_traffic_source"] = trafficSource;
        }

        com.torvinex.wolf.config.InAppPurchaseSku sku = bundle.sku;
        if (sku != null)
        {
            parameters["iap_usd_cents"] = sku.nominalUsdCentsValue.ToString();
        }

        SkuDetails skuDetails;
        if (Prices.TryGetValue(bundle.sku_id, out skuDetails))
        {
            parameters["iap_local_paid"] = skuDetails.PriceValue;
            parameters["iap_local_currency"] = skuDetails.CurrencyCode;
        }
        else
        {
            // Missing store details only produce a log. The purchase still goes ahead without
            // local price fields.
            SafeErrorSkuDetails(bundle);
        }

        purchaseInProgress = bundle;

        // We need to tell the server to make a record that the purchase is incoming, so
        // Send a startPurchase event, wait until it's complete, and then start the purchase
        bool startPurchaseComplete = false;
        bool startPurchaseOK = false;
        // Exactly one of these callbacks sets startPurchaseComplete. The wait loop below polls
        // that flag, and the store purchase starts only if the OK callback ran.
        comms.StartPurchaseCommand.Request(bundle, timeLimitedBundle, 
            (resp) => { startPurchaseOK = true; startPurchaseComplete = true; }, 
            () => { startPurchaseOK = false; startPurchaseComplete = true;} );
        Analytics.TrackEvent("iap.buy", parameters);
        Analytics.TrackFBEvent("fb_mobile_initiated_checkout", null, sku.nominalUsdCentsValue / 100f);

        ShowTransition();
        
        // Force a flush now and wait a little bit to give startPurchase a chance to reach the server.
        Session.Instance.Network.FlushASAP();
        // A fixed quarter-second wait comes before polling, after the forced flush.
        yield return new WaitForSeconds(0.25f);
        while (!startPurchaseComplete)
        {
            yield return null;
        }


        // Without the server record, no store purchase is opened, so the overlay must be released
        // here.
        if (!startPurchaseOK)
        {
            HideTransition();
            Logger.InfoCh("iap", "Not continuing with purchase as StartPurchaseCommand wasn't happy");
            yield break;
        }

        // The profile's Clide is passed as the developer payload, so the store purchase carries
        // the same value the server sees.
        OpenIAB.purchaseProduct(bundle.sku.id, GetDeveloperPayload(bundle));

    }

    private static void SafeErrorSkuDetails(com.torvinex.wolf.config.InAppPurchaseBundle bundle)
    {
        // place wrap this to prevent this breaking when the object isn't built correctly
        try
        {
            // Serializing Prices can throw. The catch below logs the same error without the dump.
            Logger.ErrorCh("iap",  73, "Non fatal error: Didn't get SKU details for " + bundle.sku_id + " in " + JsonWriter.Serialize(Prices));
        }
        catch (Exception)
        {
            Logger.ErrorCh("iap", 73, "Can not Serialize prizes data, we did not get SKU details");
        }
    }

    static void OnPurchaseSucceededEvent(Purchase purchase)
    {
        Logger.DebugCh("iap", "purchases succeeded event");
        // The overlay is released first so that the flag-driven throw below cannot leave the
        // loading transition on screen.
        HideTransition();

        if (purchaseInProgress == null)
        {
            Logger.WarnCh("iap",  40, "Got OnPurchaseSucceededEvent without purchase in progress!");
        }

        // This throw comes before Consume, so the purchase stays unconsumed in the store. The
        // consume loop after the next successful inventory query picks it up again.
        if (GameFeatures.Instance.IAP_ErrorBeforeServerConsumes)
        {
            throw new Exception("IAP - feature flag requested to simulate an error after purchase");
        }

        // Always consume the purchase at once - the game logic itself runs server side, and we don't store the purchase status on the client locally, so there little reason to not consume the purchase

        Consume(purchase);
    }

    static void OnPurchaseFailedEvent(int errorCode, string errorMessage)
    {
        HideTransition();
        // Cancels show no dialog and only log at info level.
        if (!OpenIABEventManager.IsPurchaseErrorCodeCancel(errorCode))
        { // only if the user didn't cancel
            BasicDialog.DialogData purchaseFailedDialog = new BasicDialog.DialogData("title-headline-2") {
                Title = Lang.Tran("iap-failed-title", "Sorry!"),
                Headline = Lang.Tran("iap-failed"),
                Body = Lang.Tran("iap-failed-body", "error", errorMessage, "Don't worry, you have not been charged!"),
            };

            BasicDialog.Show(purchaseFailedDialog);

            // Positive codes are logged as warnings. Zero or negative codes go to Logstash tagged
            // as IAP_PURCHASE_FAILED.
            if (errorCode > 0)
            {
                Logger.WarnCh("iap", "Got OnPurchaseFailedEvent ", errorCode, errorMessage);
            }
            else
            {
                LogstashLogger.Instance.SendMessageWithJBLog("Got OnPurchaseFailedEvent " + errorCode + " " + errorMessage, 
                                                             new Dictionary<string, string>() { {"errorCode", ((int)ErrorCodes.PurchaseFailed) .ToString()}});
            }
        }
        else
        {
            Logger.InfoCh("iap", "Got OnPurchaseFailedEven for a cancel");
        }
        
    }

    private static void Consume(Purchase purchase)
    {
        if (Session.HasProfile)
        {
            Logger.InfoCh("iap", "Consume NOW! ", JsonWriter.Serialize(purchase));
            comms.ConsumePurchaseCommand.CreateAndExecute(purchase);
        }
        else
        {
            // for some reason recieving this before the login screen has finished, is causing all iap to fail, so queue it for later
            Logger.InfoCh("iap", "Consume on battle queue, once we have profile ", JsonWriter.Serialize(purchase));
            // Without a profile, the consume is deferred to the canvas queue. It runs with a hud
            // once the session has logged in, not at once.
            Session.Instance.Queues.QueueCanvas(delegate (CanvasHud hud)
            { // wait for session, event if we're not in battle, otherwise we won't guarentee a 'login'
                comms.ConsumePurchaseCommand.CreateAndExecute(purchase);
            }, null, SessionCallbackQueues.CanvasPriority.Standard);
        }
    }

    private static com.torvinex.wolf.config.InAppPurchaseSku GetInAppPurchaseSkuById(string skuId)
    {
        com.torvinex.wolf.config.InAppPurchaseSku ret = Config.Shared.GetInAppPurchaseSkuById(skuId);

        // As a failsafe, try resolving using the googlePlaySku prop. In case we can't find the sku Config.
        if (ret == null)
        {
            // This matches the store's own id when our id is not found in config.
            ret = Config.Shared.inAppPurchaseSkus.FirstOrDefault((iapsku) => ConfigUtils.Resolve(iapsku.googlePlaySku) == skuId);
        }
        return ret;
    }

    // success, so do the equivalent of OnPurchaseSucceededEvent - comms server with purchase confirmation
    private static void consumePurchase(com.torvinex.wolf.commands.ConsumePurchaseResult consumePurchase)
    {
        UserProfile profile = Session.Instance.Profile;
        Logger.DebugCh("iap", "Profile is ", profile);
        Logger.DebugCh("iap", "consumePurchase", consumePurchase);
        // A null result or a non-OK result only logs a warning. No stats, analytics or flags are
        // touched.
        if (consumePurchase != null && consumePurchase.result == com.torvinex.wolf.commands.PurchaseResult.ACCEPTED)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>() { { "iap_sku", consumePurchase.sku } };

            com.torvinex.wolf.config.InAppPurchaseSku sku = GetInAppPurchaseSkuById(consumePurchase.sku);

            Logger.DebugCh("iap", "sku", sku);

            // usdCents stays 0 when the SKU is not found. The purchase is then reported with a
            // value of 0, and the first-payment check compares the total against 0.
            int usdCents = 0;
            if (sku != null)
            {
                parameters["iap_usd_cents"] = sku.nominalUsdCentsValue.ToString();
                usdCents = sku.nominalUsdCentsValue;

                profile.Stats.AddStat("iap-spend", usdCents);
                profile.Stats.AddStat("iap-count", 1);

                // This keeps the largest single purchase, not a running total.
                if (usdCents > profile.Stats.GetStat("best-iap-spend"))
                    profile.Stats.SetStat("best-iap-spend", usdCents);
                Logger.DebugCh("iap", "profile.Timelines", profile.Timelines);

                UserTimeline userTimeline = profile.Timelines.GetInProgressTimelineWithSKU(sku.id);
                Logger.DebugCh("iap", "userTimeline", userTimeline);
                if (userTimeline != null)
                {
                    Analytics.AddBundleParameters(parameters, userTimeline.Template, userTimeline.StepTemplate);
                    userTimeline.BumpUpdate(ServerTime.Instance.GetCurrentTimeLong());
                }

                // A time-limited bundle id that no longer resolves in live config is skipped
                // without a log.
                if (consumePurchase.timeLimitedBundleId != null)
                {
                    com.torvinex.wolf.liveconfig.TimeLimitedBundle bundle = Config.LiveHandle.GetBundleById(consumePurchase.timeLimitedBundleId);
                    if (bundle != null)
                    {
                        string statName = LiveConfigHandle.GetTimeLimitedBundleStatName(bundle);
                        Session.Instance.Profile.Stats.AddStat(statName, 1);
                        Analytics.AddTimeLimitedBundleParameters(parameters, bundle);
                    }
                }

                // set paid value after possibly bumping an iap time limited bundle. This means the payment that triggered
                // the time limited bundle won't count towards it's own iap_value :P
                SkuDetails skuDetails;
                if (Prices.TryGetValue(sku.id, out skuDetails))
                {
                    Logger.DebugCh("iap", "skuDetails", skuDetails);
                    parameters["iap_local_paid"] = skuDetails.PriceValue;
                    parameters["iap_local_currency"] = skuDetails.CurrencyCode;
                }
            }
            else
            {
                Logger.ErrorCh("iap",  41, "OnConsume sku not found", consumePurchase.sku);
            }

            if (!string.IsNullOrEmpty(consumePurchase.bundleId))
            {
                parameters["iap_bundle"] = consumePurchase.bundleId;
            }

            if (!string.IsNullOrEmpty(consumePurchase.transactionId))
            {
                parameters["iap_order_id"] = consumePurchase.transactionId;
            }

            Analytics.TrackEvent("iap.consume", parameters);
            Analytics.TrackFBPurchase(usdCents / 100f, parameters);

            Logger.DebugCh("iap", "profile.Stats", profile.Stats);
            // This is a first payment only when the running total equals this purchase and the
            // device has no earlier flag. For example, with no earlier spend, a 499-cent purchase
            // makes iap-spend 499, which equals 499, so it fires. A later 999-cent purchase makes
            // the total 1498, so it does not.
            if (profile.Stats.GetStat("iap-spend") == usdCents && PlayerPrefs.GetInt(PREF_HAS_MADE_IAP_BEFORE, 0) == 0)
            {
                Analytics.TrackFBEvent("FirstPayment", parameters);
            }
            // The flag is set after every OK consume, even one whose SKU was not found.
            PlayerPrefs.SetInt(PREF_HAS_MADE_IAP_BEFORE, 1);
            PlayerPrefs.Save();
        }
        else
        {
            Logger.WarnCh("iap", "consumePurchase on " + (consumePurchase == null? "null consume purchase" : " purchase with result " + consumePurchase.result));
        }
    }

    public static void OnConsumeFinished(com.torvinex.wolf.commands.RespConsumePurchase resp)
    {
        // Accepted purchases are recorded, with stats and analytics, before the overall result is
        // checked. A failed response can still carry consumed items.
        foreach (com.torvinex.wolf.commands.ConsumePurchaseResult consumedPurchase in resp.consumedPurchases)
        {
            consumePurchase(consumedPurchase);
        }

        if (resp.result != com.torvinex.wolf.commands.PurchaseResult.ACCEPTED)
        {
            BasicDialog.DialogData purchaseFailedDialog = new BasicDialog.DialogData("title-headline-2") {
                Title = Lang.Tran("iap-purchase-validation-failed-title", "Your Purchase"),
                Headline = Lang.Tran("iap-purchase-validation-failed-headline", "Sorry!"),
                Body = Lang.Tran("iap-purchase-validation-failed", "Purchase validation failed"),
                Buttons = new Dictionary<string, Action>()
                {
                    { Lang.Tran("button-continue", "Continue"), () =>  {App.Instance.Restart();}},
                }
            };

            BasicDialog.Show(purchaseFailedDialog);
            // The receipt is refreshed only when the server asks for a retry. The dialog is shown
            // in both cases, and its Continue button restarts the app.
            if (resp.retry)
            {
                OpenIAB.RefreshReceipt();
            }
            LogstashLogger.Instance.SendMessageWithJBLog("Purchase Validation Failed, result=" + resp.result + " retry=" + resp.retry + " showError=" + resp.showError,
                                                              new Dictionary<string, string>() { { "errorCode", ((int)ErrorCodes.PurchaseValidationFailed).ToString()} });
        }
    }

    static void OnConsumeSucceededEvent(Purchase purchase)
    {
        Logger.InfoCh("iap", "Got OnConsumeSucceededEvent ", JsonWriter.Serialize(purchase));
    }

    static void OnConsumeFailedEvent(string errorMessage)
    {
        Logger.WarnCh("iap", "Got OnConsumeFailedEvent ", errorMessage);
    }

    static void OnRestoreFailedEvent(string errorMessage)
    {
        Logger.ErrorCh("iap",  69, "Got OnRestoreFailedEvent ", errorMessage);
    }

    static void OnRestoreSucceededEvent()
    {
        Logger.DebugCh("iap", "Got OnRestoreSucceededEvent");
    }

    static void OnTransactionRestoredEvent(string payload)
    {
        Logger.DebugCh("iap", "Got OnTransactionRestoredEvent ", payload);
    }

    private static void ShowTransition()
    {
        // Any earlier lock is released first, so it is not lost when the field is overwritten.
        HideTransition();

        transitionLock = Transition.Show(TransitionType.QuickLoad);
    }

    private static void HideTransition()
    {
        // Clearing the field makes a second call a no-op.
        if (transitionLock != null)
        {
            transitionLock.Release();
            transitionLock = null;
        }
    }
}
