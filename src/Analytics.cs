/*
 * Collects game analytics and passes it to the SDK wrapper held in SDK and to the Facebook SDK.
 * Static entry points such as TrackEvent and StartSession reach one lazily created Analytics
 * component. Its DoTrackEvent merges standard player, economy and device parameters into each
 * event and routes purchase-like events to the purchase and IAP calls. It then sends the named
 * event and a throttled user-property update. SDK initialisation waits until the profile has a
 * non-empty Clide, after which a coroutine flushes queued events about every ten seconds, while
 * the attribution object is a static created only by AttributionInit.
 */
using System.Text;
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using JsonFx.Json;
using PromoCode;
using UnityEngine;

/// <summary>
/// Being a MonoBehaviour lets it receive Unity's pause, quit and destroy callbacks and run the send
/// coroutine, while the static methods let callers use it without holding a reference.
/// </summary>
public class Analytics : MonoBehaviour
{
    /// <summary>
    /// Cached component returned by GetInstance. Unity's overloaded null check makes a destroyed
    /// component compare equal to null, so GetInstance replaces it instead of returning a dead
    /// object.
    /// </summary>
    private static Analytics instance;

    private bool LOG_ANALYTICS = false;
    /// <summary>
    /// Seconds between flushes in SendLoop_Coroutine. The accumulated frame time is compared with a
    /// strict greater-than, so the flush happens on the first frame after the total passes 10, not
    /// exactly at 10.
    /// </summary>
    const int POSTING_INTERVAL_SECS = 10;
    // How often user properties can be sent (to not spam)
    const int USER_PROPS_INTERVAL_MINS = 5;

    // Lazily evaluated, could be null if app version test not available
    private static Attribution attribution;

    /// <summary>
    /// Wrapper over the analytics SDKs. All lifecycle, queueing, purchase, named-event and
    /// user-update calls of this component go through this one object.
    /// </summary>
    private AnalyticsSdks SDK = new AnalyticsSdks();
    /// <summary>
    /// Earliest local time at which the next user-property update may be sent. Starting at MinValue
    /// makes the very first SendUserProperties call send immediately.
    /// </summary>
    private DateTime nextUserPropsSendTime = DateTime.MinValue;

    private const string ANALYTICS_LOG_FILENAME = "analytics.log";

    /// <summary>
    /// Unity calls this when the application exits, so the SDKs can close their session.
    /// </summary>
    public void OnApplicationQuit()
    {
        SDK.ApplicationQuit();
    }

    /// <summary>
    /// Unity passes true when the app goes to the background and false when it comes back. Each
    /// case is forwarded to the SDK wrapper before the Facebook step below.
    /// </summary>
    public void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            SDK.ApplicationPaused();
        }
        else
        {
            SDK.ApplicationResumed();
        }

        // Facebook app activation is reported only on resume and only once the Facebook SDK has
        // finished initialising. Before that the call is skipped, not queued.
        if (!pauseStatus && Facebook.Unity.FB.IsInitialized)
            Facebook.Unity.FB.ActivateApp();
    }

    /// <summary>
    /// Destroying the component also ends the SDK session and stops the send loop, so no flush runs
    /// on a destroyed object.
    /// </summary>
    public void OnDestroy()
    {
        SDK.ApplicationQuit();
        StopAllCoroutines();
    }

    /// <summary>
    /// Lazily resolves the shared component. On first use, or after the cached one was destroyed,
    /// AppUtils fetches or creates it under the name "Analytics", and later calls reuse the cached
    /// reference.
    /// </summary>
    private static Analytics GetInstance()
    {
        if (instance == null)
        {
            instance = AppUtils.GetOrCreateStaticGameObject<Analytics>("Analytics");
        }
        return instance;
    }

    /// <summary>
    /// Shorthand for a one-parameter event. It builds a fresh dictionary, so DoTrackEvent can add
    /// the standard parameters to it without touching any caller data.
    /// </summary>
    public static void TrackEvent(string eventName, string key, string value)
    {
        Analytics.GetInstance().DoTrackEvent(eventName, new Dictionary<string, string>() { { key, value } });
    }

    /// <summary>
    /// DoTrackEvent fills the passed dictionary in place, so after the call it holds more keys than
    /// the caller put in. Reusing one dictionary for several events keeps the standard values from
    /// the first event, because AddStandardParams skips keys that are already present.
    /// </summary>
    public static void TrackEvent(string eventName, Dictionary<string, string> parameters = null)
    {
        if (parameters == null)
        {
            // A fresh dictionary is needed because DoTrackEvent writes the standard parameters
            // into it.
            parameters = new Dictionary<string, string>();
        }
            
        Analytics.GetInstance().DoTrackEvent(eventName, parameters);
    }

    /// <summary>
    /// Writes device facts with the indexer, so existing entries under these keys are replaced
    /// rather than raising an error. AddStandardParams does not include these, so they reach only
    /// the events whose callers add them, such as the app-start event.
    /// </summary>
    public static void AddDeviceParams(Dictionary<string, string> parameters)
    {
        parameters[Params.DVCE_TYPE] = WolfDevice.Model;
        parameters[Params.DVCE_PLATFORM] = GetPlatform();
        parameters[Params.DVCE_OS] = GetOS();
        parameters[Params.DVCE_LOCALE] = LocaleKeyMap.GetLocale();
        parameters[Params.DVCE_LANG] = Application.systemLanguage.ToString();
        parameters[Params.DVCE_ID1] = UniqueDevice.GetAdvertisingId();
        // Offset of local time from UTC in hours, as a double's string. For example, UTC+05:30
        // gives "5.5" and UTC-04:00 gives "-4". It reflects daylight saving at the moment of the
        // call.
        parameters[Params.DVCE_UTC_OFFSET] = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalHours.ToString();
        com.torvinex.wolf.config.DeviceProfileTemplate dp = WolfDevice.DeviceProfile;
        // The level-of-detail key is set only when WolfDevice has a device profile. Otherwise the
        // key is absent, not empty.
        if (dp != null) {
            parameters[Params.DVCE_LOD] = dp.id;
        }
    }

    /// <summary>
    /// Called at the start of a session. It initialises the SDKs if the profile allows, records an
    /// install time per app version, then sends the app-start event with version, hardware and
    /// device details, plus profile details when a profile exists.
    /// </summary>
    public static void StartSession()
    {
        // Initialisation runs first so the SDKs can be ready before the app-start event. If the
        // profile has no Clide yet, nothing is initialised, and the event below is still passed to
        // the SDK wrapper.
        Analytics.GetInstance().EnsureInit();

        // If first time running new version, record as install time
        string lastTrackedVersion = PlayerPrefs.GetString(Params.APP_VERSION);
        // PlayerPrefs returns an empty string for a missing key, so a first install and a run of
        // any other stored version both take this branch. The stored install time therefore marks
        // the first launch of the current hard-coded version, not the first install ever.
        if (lastTrackedVersion == null || lastTrackedVersion != "1.28.0.13061")
        {
            PlayerPrefs.SetString(Params.APP_VERSION, "1.28.0.13061");
            // Stored as the decimal string of the server time so AddStandardParams can attach it
            // unchanged to every event.
            PlayerPrefs.SetString(Params.APP_INSTALL_TS, string.Empty + ServerTime.Instance.GetCurrentTimeLong());
        }
        // The collection initialiser uses Add. The keys here are distinct, and the device, profile
        // and texture steps below add further keys to the same dictionary.
        Dictionary<string, string> initialParams = new Dictionary<string, string>()
        {
            { Params.APP_VERSION,         "1.28.0.13061"},
            { Params.IG_ITEM,             WolfDevice.AndroidDesignName},
            { Params.DVCE_SHADER_LEVEL,   UnityEngine.SystemInfo.graphicsShaderLevel.ToString() },
            { Params.DVCE_SYS_MEM,        UnityEngine.SystemInfo.systemMemorySize.ToString() },
            { Params.DVCE_GRAPHICS_MEM,   UnityEngine.SystemInfo.graphicsMemorySize.ToString() }
        };

        AddDeviceParams(initialParams);

        // Profile details exist only once a session with a profile is present. Without one, the
        // app-start event is sent without these keys.
        if (  Session.Exists
           && Session.HasProfile
           )
        {
            UserProfile profile = Session.Instance.Profile;

            // These use Add, so the keys must not already be present, and none of the keys set
            // above match them. AddStandardParams later tries to add the tutorial group again and
            // silently skips it, so the value set here is the one that gets sent.
            initialParams.Add(Params.PLAYER_TUTORIAL_GROUP,     profile.Info.TutorialGroup.ToString());
            initialParams.Add(Params.PLAYER_NAME,               profile.Name);
            // The alliance name is included only when the player belongs to an alliance.
            if (profile.Alliance != null)
            {
                initialParams.Add(Params.ALLIANCE_NAME,         profile.Alliance.Name);
            }
        }

        int maxTextureAvailable = WolfDevice.GetMaxTextureSize();
        // A non-positive size is treated as unknown, and the key is left out rather than sent as
        // zero.
        if (maxTextureAvailable > 0)
        {
            initialParams [Params.DVCE_MAX_TEXTURE] = maxTextureAvailable.ToString();
        }

        // Goes through DoTrackEvent, which appends the standard parameters, may report nothing if
        // analytics is disabled, and may also trigger a user-property update.
        TrackEvent(Events.APP_START, initialParams);

        // With false as the fallback, fingerprinting is sent only when the shared feature config
        // turns it on.
        if (ConfigUtils.Resolve(Config.Shared.feature.userFingerprinting, false))
        {
            UserFingerPrintingUtils.SendFingerPrint();
        }
    }

    /// <summary>
    /// Reads the operating-system description from Unity. Any exception yields "unknown", so this
    /// value cannot make AddDeviceParams throw.
    /// </summary>
    public static string GetOS()
    {
        try
        {
            return UnityEngine.SystemInfo.operatingSystem;
        }
        catch
        {
            return "unknown";
        }
    }

    /// <summary>
    /// Returns a fixed "android" for the platform key; it does not query the running device.
    /// </summary>
    private static string GetPlatform()
    {
        return "android";
    }

    /// <summary>
    /// Runs for as long as the component lives, one step per frame. Frame times are summed, and the
    /// interval is subtracted rather than the timer reset, so leftover time carries over. For
    /// example, 9.98 seconds stored plus a 0.05 second frame gives 10.03, a flush runs and 0.03
    /// remains.
    /// </summary>
    IEnumerator SendLoop_Coroutine()
    {
        float timer = 0;
        while (true)
        {
            timer += Time.deltaTime;
            if (timer > POSTING_INTERVAL_SECS)
            {
                timer -= POSTING_INTERVAL_SECS;
                SDK.SendQueuedEvents();
            }

            // Waits for the next frame. The loop ends only through StopAllCoroutines or
            // destruction of the object.
            yield return null;
        }
    }

    // Initialises SDKs if requirements are met.
    // Should stop initialising until player has a profile
    // Should be called from analytics track event and user settings update calls.
    public void EnsureInit()
    {
        // Requires the session profile's Clide to be non-empty. Until then, neither SDK
        // initialisation nor the send loop starts, and events are still passed to the SDK wrapper
        // by DoTrackEvent.
        if (!string.IsNullOrEmpty(Session.Instance.Profile.Clide))
        {
            SDK.Init(this);
            // Started by method name, which ties this string to the coroutine's name. Renaming
            // SendLoop_Coroutine requires changing this string as well.
            StartCoroutine("SendLoop_Coroutine");
            // Sends user properties straight after initialisation, subject to the five-minute
            // throttle in SendUserProperties.
            SendUserProperties();
        }
    }

    /// <summary>
    /// Adds shared context to an event or user-property dictionary: config version and install time
    /// always, then profile, economy and alliance values when a profile with a world exists, then
    /// device and attribution ids. Each value is read lazily inside trackParam, so a failure in one
    /// getter drops only that key.
    /// </summary>
    public void AddStandardParams(Dictionary<string, string> parameters)
    {
        // Evaluates a getter and adds its text under the given name. Null results are skipped. Any
        // exception is swallowed, including the one Add throws for a key already in the
        // dictionary, so a value the caller set first is kept and one broken getter does not stop
        // the rest.
        Action<string, Func<object>> trackParam = (paramName, f) =>
        {
            try
            {
                object val = f.Invoke();
                string strVal = null;
                if (val != null)
                {
                    strVal = val.ToString();
                }
                // Also skips values whose ToString returns null; an empty string is still added.
                if (strVal != null)
                {
                    parameters.Add(paramName, strVal);
                }
            }
            catch (Exception)
            {
            }
        };

        // Game version
        trackParam(Params.CMS_VERSION, () => Config.Shared.version);

        // App install date
        trackParam(Params.APP_INSTALL_TS, () => PlayerPrefs.GetString(Params.APP_INSTALL_TS));

        // Can be null before login. In that case only the version, install time, device ids and,
        // if present, the attribution id are added.
        UserProfile profile = Session.Instance.Profile;

        // Requires a world as well as a profile, because the castle level below reads
        // profile.World. The tutorial group and A/B entries are skipped along with everything else
        // when either is missing.
        if (profile != null && profile.World != null)
        {
            trackParam(Params.PLAYER_TUTORIAL_GROUP,    () => profile.Info.TutorialGroup.ToString());
            
            // This read sits outside trackParam, so it must succeed. An exception here propagates
            // out of AddStandardParams and out of DoTrackEvent, and the event is not sent.
            Globals globals = Config.GameHandle.Data.globals;
            trackParam(Params.PLAYER_AB_GROUP1, () => globals.abTestTrackerGroup1);
            trackParam(Params.PLAYER_AB_GROUP2, () => globals.abTestTrackerGroup2);
            trackParam(Params.PLAYER_AB_GROUP3, () => globals.abTestTrackerGroup3);
            trackParam(Params.PLAYER_AB_GROUP4, () => globals.abTestTrackerGroup4);
            trackParam(Params.PLAYER_AB_NAME1,  () => globals.abTestTrackerName1);
            trackParam(Params.PLAYER_AB_NAME2,  () => globals.abTestTrackerName2);
            trackParam(Params.PLAYER_AB_NAME3,  () => globals.abTestTrackerName3);
            trackParam(Params.PLAYER_AB_NAME4,  () => globals.abTestTrackerName4);

            // Honour
            trackParam(Params.PLAYER_HONOUR, () => profile.Resources.Get(ResourceType.Honour));

            trackParam(Params.IG_GOLD_BALANCE, () => profile.Resources.Get(ResourceType.Gold));
            trackParam(Params.IG_GOLD_CAP, () => profile.Resources.GetCap(ResourceType.Gold));
            
            trackParam(Params.IG_PREMIUM_BALANCE, () => profile.Resources.Get(ResourceType.Premium));
            trackParam(Params.IG_TOKEN_BALANCE, () => profile.Resources.Get(ResourceType.Stones));
            trackParam(Params.IG_PLATINUM_BALANCE, () => profile.Resources.Get(ResourceType.Platinum));
            trackParam(Params.IG_ONYX_BALANCE, () => profile.Resources.Get(ResourceType.Onyx));

            // The castle level comes from the world's defensive owner, which is why the world
            // check above guards this block.
            trackParam(Params.CASTLE_LEVEL, () => profile.World.DefensiveOwner.CastleLevel);
            trackParam(Params.PLAYER_LEVEL, () => profile.Info.GetLevel());

            // Formatted as free over total. For example, 3 builders with 1 in use gives "2/3".
            trackParam(Params.IG_BUILDERS_AVAILABLE, () => (profile.EntitiesOwner.NumBuilders-profile.EntitiesOwner.NumBuildersInUse) + "/" + profile.EntitiesOwner.NumBuilders);

            trackParam(Params.IG_ALLOY_BALANCE, () => profile.Resources.Get(ResourceType.Alloy));
            trackParam(Params.IG_ALLOY_CAP, () => profile.Resources.GetCap(ResourceType.Alloy));
            trackParam(Params.IG_SPARK_BALANCE, () => profile.Resources.Get(ResourceType.Spark));
            trackParam(Params.IG_SPARK_CAP, () => profile.Resources.GetCap(ResourceType.Spark));

            // Power scores
            trackParam(Params.OFFENSIVE_SCORE,  () => profile.Troops.OffensivePower);
            trackParam(Params.DEFENSIVE_SCORE,  () => profile.Troops.DefensivePower);

            // The faction key is added whenever a faction record exists. It holds an empty value
            // when the record has no inner faction.
            if (profile.Faction != null)
            {
                // Computed outside the lambda, so a null inner faction yields "" instead of an
                // exception that would drop the key.
                string factionId = string.Empty;
                if (profile.Faction.Faction != null)
                {
                    factionId = profile.Faction.Faction.id;
                }

                trackParam(Params.PLAYER_FACTION, () => factionId);
            }

            // Alliance id and level need an alliance, and the role below needs a membership
            // record. Each is checked separately, so one can be present without the other.
            if (  profile.Alliance != null)
            {
                trackParam(Params.ALLIANCE_ID,    () => profile.Alliance.Id);
                trackParam(Params.ALLIANCE_LEVEL, () => profile.Alliance.Level);
            }
            if (  profile.AllianceMembership != null)
            {
                trackParam(Params.PLAYER_ROLE,    () => profile.AllianceMembership.Role.id);
            }
        }

        // Device ids are added to every event, even without a profile. GetAndroidId caches its
        // result after the first lookup.
        trackParam(Params.DVCE_ANDROID_ID, GetAndroidId);
        trackParam(Params.DVCE_ANDROID_AD_ID, GetAndroidAdId);

        // Device id for attribution events
        if (attribution != null)
        {
            // The attribution device id is added only after AttributionInit has created the
            // attribution object.
            trackParam(Params.DVCE_KOCHAVA_ID, attribution.GetDeviceId);
        }
    }

    object GetIosIdfa()
    {
        return UserFingerPrintingUtils.GetAdvertisingId();
    }

    /// <summary>
    /// Returns the same advertising id as GetIosIdfa. It is typed as object so it fits trackParam's
    /// Func&lt;object&gt; directly.
    /// </summary>
    object GetAndroidAdId()
    {
        return UserFingerPrintingUtils.GetAdvertisingId();
    }

    /// <summary>
    /// Null means the id has not been looked up yet. After a failed lookup it holds "Unknown", so
    /// the Java calls are not repeated.
    /// </summary>
    private static string cachedAndroidId = null;

    /// <summary>
    /// Queries the Android secure setting "android_id" through Unity's Java bridge. It takes the
    /// current activity from UnityPlayer, gets the activity's content resolver, and calls the
    /// static Settings.Secure.getString with that resolver.
    /// </summary>
    public static object GetAndroidId()
    {
        if (cachedAndroidId == null)
        {
        	try{
				AndroidJavaClass clsUnity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject objActivity = clsUnity.GetStatic<AndroidJavaObject>("currentActivity");
				AndroidJavaObject objResolver = objActivity.Call<AndroidJavaObject>("getContentResolver");
				AndroidJavaClass systemSecure = new AndroidJavaClass("android.provider.Settings$Secure");            
				// If getString returns null, the cache stays null and the next call repeats the
				// whole lookup.
				cachedAndroidId = systemSecure.CallStatic<string>("getString", objResolver, "android_id");
			}catch( Exception ex )
			{
				// The error is logged once. Caching "Unknown" below means later events carry that
				// value instead of triggering more bridge calls.
				Logger.Error(ErrorCodes.AnalyticsError, "Error getting android_id: " + ex);
				cachedAndroidId = "Unknown";
			}
		}
        return cachedAndroidId;
    }

    /// <summary>
    /// Central path for every event. When the analytics feature is off, nothing is sent and the
    /// dictionary is left untouched. Otherwise standard parameters are merged in, purchase fields
    /// are read out, purchase-like events are reported, the named event is sent with all
    /// parameters, and user properties are refreshed if the throttle allows.
    /// </summary>
    public void DoTrackEvent(string eventName, Dictionary<string, string> parameters)
    {
        if (!GameFeatures.Instance.Features_Analytics)
        {
            return;
        }

        Logger.InfoCh("analytics", "Adding event " + eventName);
        // Merged first so the named event at the end carries them. Keys the caller already set
        // keep the caller's values.
        AddStandardParams(parameters);

        // Each purchase field falls back to "" or 0 when its key is missing.
        string item = string.Empty;
        if (parameters.ContainsKey(Params.IG_ITEM))
        {
            item = parameters[Params.IG_ITEM];
        }
        string currencyType = string.Empty;
        if (parameters.ContainsKey(Params.IG_CURRENCY_TYPE_SPEND))
        {
            currencyType = parameters[Params.IG_CURRENCY_TYPE_SPEND];
        }
        int currencyQuantity = 0;
        if (parameters.ContainsKey(Params.IG_CURRENCY_QUANTITY_SPEND))
        {
            // Convert.ToInt32 throws FormatException for a non-integer string such as "1.5" and
            // OverflowException beyond Int32 range, so the quantities and cents must be whole
            // numbers. The exception leaves DoTrackEvent before any SDK call.
            currencyQuantity = Convert.ToInt32(parameters[Params.IG_CURRENCY_QUANTITY_SPEND]);
        }
        int itemQuantity = 0;
        if (parameters.ContainsKey(Params.IG_ITEM_QUANTITY))
        {
            itemQuantity = Convert.ToInt32(parameters[Params.IG_ITEM_QUANTITY]);
        }
        int usdCents = 0;
        if (parameters.ContainsKey(Params.IAP_USD_CENTS))
        {
            usdCents = Convert.ToInt32(parameters[Params.IAP_USD_CENTS]);
        }
        string sku = string.Empty;
        if (parameters.ContainsKey(Params.IAP_SKU))
        {
            sku = parameters[Params.IAP_SKU];
        }

        // IG_BUY and IG_SKIP report the caller's item quantity. PVP_DEPLOY always reports a
        // quantity of one, with the item and currency cost from the parameters.
        if (eventName == Events.IG_BUY || eventName == Events.IG_SKIP)
        {
            SDK.Purchase(item, currencyType, currencyQuantity, itemQuantity);
        }
        else if (eventName == Events.PVP_DEPLOY)
        {
            SDK.Purchase(item, currencyType, currencyQuantity, 1);
        }
        else if (eventName == Events.IAP_CONSUME)
        {
            // Both SKU and cents must be present. The purchase is then reported in the currency
            // "usd_cents" with the cents as quantity, and the IAP revenue in dollars, so "499"
            // cents gives 4.99 USD.
            if (parameters.ContainsKey(Params.IAP_SKU) && parameters.ContainsKey(Params.IAP_USD_CENTS))
            {
                SDK.Purchase(sku, "usd_cents", usdCents, 1);
                SDK.Iap(1, sku, Convert.ToDouble(usdCents) / 100d, "USD");
            }
            else
            {
                // The log names each key as missing or present, for example "iap_sku present
                // iap_usd_cents missing". The named event below is still sent.
                Logger.ErrorCh("analytics", ErrorCodes.MissingIAPParameters, Params.IAP_SKU + " " + (!parameters.ContainsKey(Params.IAP_SKU) ? "missing" : "present") + " " + Params.IAP_USD_CENTS + " " + (!parameters.ContainsKey(Params.IAP_USD_CENTS) ? "missing" : "present"));
            }
        }

        // Sent for every event name, including those already reported as purchases above.
        SDK.NamedEvent(eventName, parameters);
        SendUserProperties();
    }

    /// <summary>
    /// Sends a standalone user-property snapshot at most once per USER_PROPS_INTERVAL_MINS. The
    /// snapshot is built only by AddStandardParams, so event-specific keys are not included, and
    /// the same feature switch as events applies.
    /// </summary>
    public void SendUserProperties()
    {
        if (!GameFeatures.Instance.Features_Analytics)
        {
            return;
        }

        // Uses local clock time. A send at time T sets the next allowed time to T plus 5 minutes.
        // Calls before then do nothing, and there is no catch-up send when the window opens; the
        // next call after it sends.
        if (DateTime.Now > nextUserPropsSendTime)
        {
            nextUserPropsSendTime = DateTime.Now.AddMinutes(USER_PROPS_INTERVAL_MINS);
            Dictionary<string, string> userProperties = new Dictionary<string, string>();
            AddStandardParams(userProperties);
            SDK.UserUpdate(userProperties);
        }
    }

    /// <summary>
    /// Hands a push registration token to the SDK wrapper, creating the component first if needed.
    /// </summary>
    public static void RegisterDeviceToken(string deviceToken)
    {
        Analytics.GetInstance().SDK.RegistrationIdReceived(deviceToken);
    }

    /// <summary>
    /// Event names passed to TrackEvent. The string values are what the SDKs receive, so changing a
    /// value changes the sent name, while renaming a constant does not.
    /// </summary>
    public class Events
    {
        public const string IG_BUY                      = "ig.buy";
        public const string IG_COMPLETE                 = "ig.complete";
        public const string IG_COLLECT                  = "ig.collect";
        public const string IG_SKIP                     = "ig.skip";
        public const string IG_QUEST_PROGRESS           = "ig.quest.progress";
        public const string IG_QUEST_COMPLETE           = "ig.quest.complete";
        public const string IG_QUEST_COLLECT            = "ig.quest.collect";
        public const string IG_INSUFFICIENT             = "ig.insufficient";

        public const string NAME_CHANGED                = "name.changed";

        public const string NOTIFICATION_CHANGED        = "notification.prefchanged";

        public const string TEXT_INPUT_VALIDCHECK       = "text.input.validcheck";
        public const string TEXT_INPUT_START            = "text.input.start";
        public const string TEXT_INPUT_FINISH           = "text.input.finish";
        public const string TEXT_INPUT_FOCUS            = "text.input.focus";
        public const string TEXT_INPUT_BLUR             = "text.input.blur";
        public const string TEXT_INPUT_FINISH_STAT      = "text.input.finish.stat";
        public const string TEXT_INPUT_CHANGE           = "text.input.changed";

        public const string CHAT_SEND                   = "chat_send";

        public const string PVP_START                   = "pvp.start";
        public const string PVP_LOST                    = "pvp.lost";
        public const string PVP_VICTORY                 = "pvp.victory";
        public const string PVP_RETREAT                 = "pvp.retreat";
        public const string PVP_DEPLOY                  = "pvp.deploy";
        public const string PVP_TROOP_SELECT            = "pvp.troop.select";

        public const string BOOST_USE                   = "boost.use";

        // Defender combat events
        public const string PVE_LOST                    = "pve.lost";
        public const string PVE_VICTORY                 = "pve.victory";
        public const string PVE_RETREAT                 = "pve.retreat";
        public const string PVE_DEPLOY                  = "pve.deploy";
        public const string PVE_START                   = "pve.start";
        

        public const string TIMELINE_BUNDLE_VIEW        = "bundle.view";
        public const string TIMELINE_BUNDLE_START       = "bundle.start";
        public const string TIMELINE_BUNDLE_FINISH      = "bundle.finish";
        public const string TIMELINE_BUNDLE_CLICK       = "bundle.click";
        
        // Bundle load events
        public const string ASSET_BUNDLE_START          = "assetbundle.start";
        public const string ASSET_BUNDLE_FINISH         = "assetbundle.end";
        public const string ASSET_BUNDLE_ERROR          = "assetbundle.incomplete";
        public const string ASSET_BUNDLE_CACHE_CLEARED  = "assetbundle.cacheclear";
        
        // City builder events
        public const string EDIT_START                  = "edit.start";
        public const string EDIT_MULTISTART             = "edit.multistart";

        // Application events
        public const string APP_VIEW                    = "app.view";
        public const string APP_START                   = "app.start";
        public const string APP_TOOLTIP                 = "app.tooltip";
        public const string APP_DIALOG_CLOSE            = "app.dialog.close"; 

        // In-game performance events
        public const string PERFORMANCE_TRACK_PREFIX    = "performance.track.";
        public const string PERFORMANCE_TRACK_FPS       = "performance.track.fps";
        public const string PERFORMANCE_TRACK_BOOTTIME  = "performance.track.boottime";

        // Alpha 0.5's early access code events
        public const string EARLY_ACCESS_CODE_VIEW      = "accesscode.view";
        public const string EARLY_ACCESS_CODE_ATTEMPT   = "accesscode.attempt";
        public const string EARLY_ACCESS_CODE_FAIL      = "accesscode.fail";

        // Great rumble events
        public const string CONTEST_DECLARE             = "contest.declare";
        public const string CONTEST_START               = "contest.start";
        public const string CONTEST_STATE_CHANGE        = "contest.state.change";
        public const string CONTEST_END                 = "contest.end";
        
        // Tutorial events - for switching dynamically from server
        public const string TUTORIAL_SWITCH             = "tutorial.switch";
        public const string TUTORIAL_ACTION             = "tutorialgroup.action";

        // Alliance
        public const string ALLIANCE_DONATE             = "alliance.project.progress";
        public const string ALLIANCE_JOIN               = "alliance.join";
        public const string ALLIANCE_CREATE             = "alliance.create";
        public const string ALLIANCE_LEAVE              = "alliance.leave";
        public const string ALLIANCE_PROJECT_COMPLETE   = "alliance.project.complete";
        public const string ALLIANCE_ROLE_UPDATE        = "alliance.role.update";
        public const string ALLIANCE_KICK               = "alliance.kick";
        
        // force upgrade on build completion if required
        public const string FORCE_UPGRADE               = "forceupgrade";

        public const string GC_LOGIN                    = "gamecenter.login";
        public const string IAP_BUY                     = "iap.buy";
        public const string IAP_CONSUME                 = "iap.consume";

        public const string COMMS_DISCONNECT            = "comms.disconnect";

        public const string USER_FINGERPRINT_EVENT      = "user_fingerprint";

        public const string RECEIVE_REWARD_EVENT        = "reward.receive";

        public const string PROMO_CODE_SUCCESS          = "promocode.success";
        public const string PROMO_CODE_FAIL             = "promocode.fail";

        public const string APP_CRASH                   = "app.crash";

        /// <summary>
        /// These names use CamelCase without dots, unlike the other event names in this class.
        /// </summary>
        public const string FACEBOOK_CREATED_KINGDOM    = "CreatedAlliance";
        public const string FACEBOOK_JOINED_KINGDOM     = "JoinedAlliance";
        public const string FACEBOOK_FIRST_PAYMENT      = "FirstPayment";
        public const string FACEBOOK_PLAYER_LEVEL_PREFIX= "PlayerLevel";
        public const string FACEBOOK_CASTLE_LEVEL_PREFIX= "HeadquarterLevel";
        
        public const string EXPIRE_DISPATCH_MISSION     = "dispatch.expire";
        public const string SKIP_FINISH_DISPATCH_MISSION= "dispatch.skipfinish";
        public const string FINISH_DISPATCH_MISSION     = "dispatch.finish";
        public const string DECLINE_DISPATCH_MISSION    = "dispatch.decline";
        public const string CANCEL_DISPATCH_MISSION     = "dispatch.cancel";
        public const string START_DISPATCH_MISSION      = "dispatch.start";
        public const string PAY_TO_SKIP_MISSION_SLOT_COOLDOWN = "dispatch.skipcooldown";

        public const string TROOP_GAIN_XP               = "troop.xp.gain";
        public const string TROOP_LEVEL_UP              = "troop.level.up";
        public const string PLAYER_LEVEL_UP             = "player.levelup";
        public const string TROOP_ABILITY_LEVEL_UP      = "troop.ability.level.up";

        public const string TROOPS_AVAILABLE            = "troops.available";
    }

    /// <summary>
    /// Parameter keys. Constant names do not always match the sent strings; for example,
    /// IG_GOLD_BALANCE is sent as "ig_energon_balance" and CASTLE_LEVEL as "hq_level". Match event
    /// data by the string value.
    /// </summary>
    public class Params
    {
        // Basic info
        public const string   TRANS_ID                          = "transaction_id";
        public const string   IG_ITEM                           = "ig_item";
        public const string   IG_ITEM_GROUP                     = "ig_item_group";
        public const string   IG_CURRENCY_TYPE_SPEND            = "ig_currency_type_spend";
        public const string   IG_CURRENCY_QUANTITY_SPEND        = "ig_currency_quantity_spend";
        public const string   IG_ITEM_QUANTITY                  = "ig_item_quantity";
        public const string   IG_ITEM_CURRENCY_TYPE             = "ig_item_currency_type";
        public const string   IG_PROGRESS                       = "ig_progress"; // E.G. quest progress or step completion
        public const string   CASTLE_LEVEL                      = "hq_level";
        public const string   PLAYER_LEVEL                      = "player_level";
        public const string   OFFENSIVE_SCORE                   = "offensive_score";
        public const string   DEFENSIVE_SCORE                   = "defensive_score";
        public const string   PLAYER_HONOUR                     = "player_honor";
        public const string   PLAYER_NAME                       = "player_name";
        public const string   PLAYER_ROLE                       = "player_role";
        public const string   PLAYER_FACTION                    = "player_faction";
        public const string   PLAYER_AB_GROUP1                  = "player_ab_group1";
        public const string   PLAYER_AB_GROUP2                  = "player_ab_group2";
        public const string   PLAYER_AB_GROUP3                  = "player_ab_group3";
        public const string   PLAYER_AB_GROUP4                  = "player_ab_group4";
        public const string   PLAYER_AB_NAME1                   = "player_ab_name1";
        public const string   PLAYER_AB_NAME2                   = "player_ab_name2";
        public const string   PLAYER_AB_NAME3                   = "player_ab_name3";
        public const string   PLAYER_AB_NAME4                   = "player_ab_name4";
        public const string   PLAYER_TUTORIAL_GROUP             = "player_ab_tutorial";
        public const string   IG_GOLD_BALANCE                   = "ig_energon_balance";
        public const string   IG_PREMIUM_BALANCE                = "ig_cyber_coin_balance";
        public const string   IG_PLATINUM_BALANCE               = "ig_ore_13_balance";
        public const string   IG_ONYX_BALANCE                   = "ig_loyalty_balance";
        public const string   IG_TOKEN_BALANCE                  = "ig_fuel_cell_balance";
        public const string   IG_BUILDERS_AVAILABLE             = "ig_builders_available";

        public const string   IG_ALLOY_BALANCE                  = "ig_alloy_balance";

        public const string   IG_SPARK_BALANCE                  = "ig_spark_balance";
        public const string   IG_TIME_TAKEN                     = "ig_time_taken";    // E.G. time taken to complete a quest
        public const string   IG_TRAFFIC_SOURCE                 = "ig_traffic_source";
        public const string   IG_GOLD_CAP                       = "ig_energon_cap";
        public const string   IG_ALLOY_CAP                      = "ig_alloy_cap";
        public const string   IG_SPARK_CAP                      = "ig_spark_cap";

        // IAP
        public const string   IAP_BUNDLE_ID                     = "iap_bundle";
        public const string   IAP_ORDER_ID                      = "iap_order_id";
        public const string   IAP_TIME_LIMITED_BUNDLE_ID        = "iap_time_limited_bundle";
        public const string   IAP_BUNDLE_TYPE                   = "iap_bundle_type";
        public const string   IAP_SKU                           = "iap_sku";
        public const string   IAP_TIMELINE_ID                   = "iap_timeline";

        /// <summary>
        /// Cost in USD in cents
        /// </summary>
        public const string   IAP_USD_CENTS                     = "iap_usd_cents";
        public const string   IAP_LOCAL_PAID                    = "iap_local_paid";
        public const string   IAP_LOCAL_CURRENCY                = "iap_local_currency";

        // Bundle
        public const string   TIME_LIMITED_BUNDLE_START         = "pv_timelimited_start_ts";
        public const string   TIME_LIMITED_BUNDLE_END           = "pv_timelimited_end_ts";
        public const string   TIME_LIMITED_BUNDLE_REMAIN        = "pv_timelimited_remaining";

        // Unity standard device params https://developer.apple.com/library/ios/documentation/Cocoa/Reference/Foundation/Classes/NSLocale_Class/index.html
        public const string   APP_INSTALL_TS                    = "app_install_ts";
        /// <summary>
        /// Also serves as the PlayerPrefs key under which StartSession stores the last version
        /// seen.
        /// </summary>
        public const string   APP_VERSION                       = "app_version";
        public const string   DVCE_TYPE                         = "dvce_type";
        public const string   DVCE_PLATFORM                     = "dvce_platform";
        public const string   DVCE_OS                           = "dvce_os";
        /// <summary>
        /// AddDeviceParams fills this key with UniqueDevice.GetAdvertisingId().
        /// </summary>
        public const string   DVCE_ID1                          = "dvce_unity_id";
        public const string   DVCE_LOCALE                       = "dvce_locale";
        public const string   DVCE_MAX_TEXTURE                  = "dvce_max_texture";
        public const string   DVCE_SHADER_LEVEL                 = "dvce_shader_level";
        public const string   DVCE_SYS_MEM                      = "dvce_system_memory";
        public const string   DVCE_GRAPHICS_MEM                 = "dvce_graphics_memory";

        public const string   DVCE_LANG                         = "dvce_language";
        public const string   DVCE_UTC_OFFSET                   = "dvce_utc_offset_hours";

        public const string   DVCE_ANDROID_ID                   = "dvce_android_id";
        public const string   DVCE_ANDROID_AD_ID                = "dvce_adid";

        public const string   DVCE_IDFA                         = "dvce_idfa";
        public const string   DVCE_KOCHAVA_ID                   = "dvce_kochava_id";
        public const string   DVCE_LOD                          = "dvce_lod";

        // PVP analytics params
        public const string   PV_SEQUENCE                       = "pv_node";
        public const string   PV_BATTLEZONE                     = "pv_battlezone";
        public const string   PV_BATTLE_DURATION                = "pv_battle_duration";
        public const string   PV_DEFENDER_TROOPS                = "defender_troops";    // Used by quests so matches raksha name! (originally pvp_defender_troops)
        public const string   PV_DEFENDER_ID                    = "pv_defender_id";
        public const string   PV_DEFENDER_POWER                 = "pv_defender_power";
        public const string   PV_DEFENDER_EFF_POWER             = "pv_defender_eff_power";
        public const string   PV_DEFENDER_SCORE                 = "pv_defender_score";  // Used by quests so matches raksha name! (originally pvp_defender_score)
        public const string   PV_DEFENDER_ROLE                  = "pv_defender_role";
        public const string   PV_DEFENDER_RATING                = "pv_defender_rating";
        public const string   PV_ATTACK_RATING                  = "pv_attack_rating";
        public const string   PV_ATTACK_POWER                   = "pv_attack_power";
        public const string   PV_ATTACK_EFF_POWER               = "pv_attack_eff_power";
        public const string   PV_ATTACK_SCORE                   = "pv_attack_score";
        public const string   PV_ATTACK_EFF_SCORE               = "pv_attack_eff_score";
        public const string   PV_ATTACK_DEFENSIVE_POWER         = "pv_attack_defensive_power";
        public const string   PV_ATTACK_DEFENSIVE_RATING        = "pv_attack_defensive_rating";
        public const string   PV_ATTACK_DEFENSIVE_SCORE         = "pv_attack_defensive_score";
        public const string   PV_DIFFICULTY                     = "pv_power_mapping"; // Desired power mapping
        public const string   PV_DESIRED_DIFFICULTY             = "pv_desired_difficulty"; // Desired difficulty
        public const string   PV_POWER                          = "pv_power"; // Estimated power score
        public const string   PV_DEFENDER_ALLIANCE_ID           = "pv_defender_alliance_id";
        public const string   PV_DEFENDER_CASTLE_LEVEL          = "pv_defender_hq_level"; // Castle level of defender
        public const string   PV_DAMAGE                         = "pv_damage";      // Damage done
        public const string   PV_CASTLE_DESTROY                 = "pv_hq_destroy"; // Was the defensive deployment point destroyed? true/false
        public const string   PV_TITAN                          = "pv_titan"; // Titan ID
        public const string   PV_HONOUR_CHANGE                  = "pv_honor_change"; // Net change to honour after a PVP win/lose
        public const string   PV_GHOST                          = "pv_ghost"; // bi - Is the site ghost server.false - RealDefense;
        public const string   PV_QUEUE                          = "pv_queue"; // bi - Did the player play an ai or queue up

        public const string   PV_CONTEST_SEQUENCE               = "pv_contest_sequence"; // Index of contest slot served 

        public const string   PV_MAX_SQUAD_POWER                = "pv_max_squad_power";
        public const string   PV_SELECTED_SQUAD_POWER           = "pv_selected_squad_power";

        public const string   PV_DEFENDER_HONOUR                = "pv_defender_honor"; // Defender honour
        

        // General params
        public const string APP_FUNNEL_PAGE                     = "app_funnel_page";
        public const string PERF_TIMING                         = "prf_timing";
        public const string PERF_HEAP_USED                      = "prf_heap_used";
        public const string PERF_TOTAL_RESERVED                 = "prf_total_reserved";
        public const string PERF_MONO_HEAP_USED                 = "prf_mono_heap_used";
        public const string PERF_MONO_HEAP_SIZE                 = "prf_mono_heap_size";
        public const string CMS_VERSION                         = "cms_version";

        // Contest params
        public const string PV_CONTEST                          = "pv_contest";
        public const string PV_CONTEST_TYPE                     = "pv_contest_type";
        public const string PV_CONTEST_PHASE                    = "pv_contest_phase";
        public const string PV_CONTEST_START_TIME               = "pv_contest_start_ts";
        public const string PV_CONTEST_END_TIME                 = "pv_contest_end_ts";
        /// <summary>
        /// Same string as PV_CONTEST_SEQUENCE, so setting either one writes the same key in a
        /// dictionary.
        /// </summary>
        public const string PV_CONTEST_NODE                     = "pv_contest_sequence"; // Index of node player is currently engaged with
        public const string PV_CONTEST_SCORE                    = "pv_contest_score"; // Player in contest score
        public const string PV_CONTEST_RANK                     = "pv_contest_rank"; // Player's rank in this contest
        public const string PV_CONTEST_TOTAL_NODES              = "pv_contest_total_nodes";
        public const string PV_CONTEST_TOTAL_PLAYERS            = "pv_contest_total_player"; // Number of people ranked
        public const string PV_CONTEST_PHASE_SECONDS_REMAINING  = "pv_contest_phase_time_remaining";
        public const string PV_CONTEST_LEAGUE_LEVEL             = "pv_league_level";
        public const string PV_CONTEST_LEAGUE_ID                = "pv_league_id";
        public const string PV_CONTEST_ID                       = "pv_contest_id";

        // Alliance params
        public const string ALLIANCE_ID                         = "alliance_id";
        public const string ALLIANCE_LEVEL                      = "alliance_level";
        public const string ALLIANCE_NAME                       = "alliance_name";

        public const string ALLIANCE_PROJECT_ID                 = "alliance_project_id";
        public const string ALLIANCE_PROJECT_DONATION           = "alliance_project_donation";

        public const string TARGET_CLIDE                        = "target_clide";
        public const string TARGET_NEW_ROLE                     = "target_new_role";
        public const string TARGET_OLD_ROLE                     = "target_old_role";
        public const string MEMORY_FREED                        = "prf_memory_freed";

    	public const string USER_FINGERPRINT_ADVERTISING_ID_PARAM = "dvce_ifa";
    	public const string USER_FINGERPRINT_ADVERTISING_TRACKING_LIMITED_PARAM = "ad_tracking_limited";
    	public const string USER_FINGERPRINT_CINTA_PARAM = "cinta";
    	public const string USER_FINGERPRINT_CLIDE_PARAM = "clide";
    	public const string USER_FINGERPRINT_FACEBOOK_ID_PARAM = "facebook_id";
    	public const string USER_FINGERPRINT_GOOGLE_ID_PARAM = "google_id";
    	public const string USER_FINGERPRINT_GAME_CENTRE_ID_PARAM = "game_centre_id";
    	public const string USER_FINGERPRINT_DEVICE_TOKEN_PARAM = "device_token";

        public const string MATERIAL_FIRE_BALANCE               = "fire_balance";
        public const string MATERIAL_ICE_BALANCE                = "ice_balance";
        public const string MATERIAL_LIGHTNING_BALANCE          = "lightning_balance";
        public const string MATERIAL_NATURE_BALANCE             = "nature_balance";
        public const string MATERIAL_DEATH_BALANCE              = "death_balance";
        public const string MATERIAL_PURE_BALANCE               = "pure_balance";
        public const string PUBLISHER_NAME                      = "publisher_name";
        public const string SUB_CAMPAIGN                        = "sub_campaign";

        // Mission params
        public const string DISPATCH_MISSION_SLOT_ID            = "slot_id";
        public const string DISPATCH_MISSION_SPECIAL            = "special_mission";
        public const string DISPATCH_MISSION_MISSION_ID         = "mission_id";
        public const string DISPATCH_MISSION_ARCHETYPE_ID       = "archetype_id";
        /// <summary>
        /// Same string as TROOPS_AVAILABLE_TROOPS. ReportTroopsAvailable sends its list under this
        /// constant.
        /// </summary>
        public const string DISPATCH_MISSION_TROOPS             = "troops";
        public const string DISPATCH_MISSION_TROOPS_AUTO        = "troops_auto";

        // Troops available params
        public const string TROOPS_AVAILABLE_TROOPS             = "troops";

        // Timeline params
        public const string TIMELINE_TIMELINE_ID                = "timeline_timeline_id";
        public const string TIMELINE_STEP_ID                    = "timeline_step_id";
        public const string TIMELINE_BUNDLE_ID                  = "timeline_bundle_id";
        public const string TIMELINE_COUNTDOWN_BEFORE           = "timeline_countdownbefore";
        public const string TIMELINE_COOLDOWN_AFTER             = "timeline_cooldownafter";
        public const string TIMELINE_DURATION                   = "timeline_duration";

        // Bundle performance params
        public const string ASSET_BUNDLE_NAME                   = "prf_asset_type";
        public const string ASSET_BUNDLE_ALREADY_CACHED         = "prf_asset_precached";
        public const string ASSET_BUNDLE_FILE_SIZE              = "prf_asset_size";
        /// <summary>
        /// Same string as PERF_TIMING, so both constants write one key.
        /// </summary>
        public const string ASSET_BUNDLE_TIME_TAKEN             = "prf_timing";
        public const string ASSET_BUNDLE_ERROR                  = "prf_asset_error";
    }

    /// <summary>
    /// Values written to IAP_BUNDLE_TYPE by AddBundleParameters and AddTimeLimitedBundleParameters.
    /// </summary>
    public static class BundleType
    {
        public const string TIMELINE                            = "timeline";
        public const string TIMELIMITED                         = "timelimited";
    }

    /// <summary>
    /// Values for the IG_TRAFFIC_SOURCE parameter.
    /// </summary>
    public static class TrafficSource
    {
        public const string SHOP                                = "shop";
        public const string HUD_BUTTON                          = "hud_button";
        public const string AUTOMATIC                           = "automatic";
        public const string SHOP_HIGHLIGHT                      = "shop_highlight";
    }

    /// <summary>
    /// Maps a requirement context to an item-group label. A chest context gives "chest", a null
    /// target gives "", a BuildingTemplate target gives "building", and any other target gives its
    /// runtime class name, so a target of a class named X yields "X".
    /// </summary>
    public static string GetIGGroup(RequirementContext context)
    {
        // Checked before the target, so chest contexts give "chest" even when their Target is
        // null.
        if (context is ChestRequirementContext)
        {
            return "chest";
        }
        if (context.Target == null)
        {
            return string.Empty;
        }
        if (context.Target is BuildingTemplate)
        {
            return "building";
        }
        return context.Target.GetType().Name;
    }	
    
    /// <summary>
    /// Builds a bracketed, comma-separated list of troop ids from a player's troop levels. A null
    /// player, null level list or no matching troops gives "[]".
    /// </summary>
    public static string GetDefenderTroopsStringFromPlayerTO(PlayerTO player)
    {
        StringBuilder defendingTroops = new StringBuilder();
        defendingTroops.Append("[");
        // False until the first id is written, so the separator goes only between ids, never
        // before the first.
        bool first = false;
        {
            if (  player != null 
               && player.troopLevels != null 
               && player.troopLevels.levels != null
               )
            {
                foreach(TroopLevelTO tlto in player.troopLevels.levels)
                {
                    // Only troops assigned to a building id of 1 or more are listed. For example,
                    // ids a on building 3, b on 0 and c on 1 give "[a, c]".
                    if (  tlto != null
                       && tlto.assignedBuildingId >= 1
                       )
                    {
                        if (first)
                            defendingTroops.Append(", ");
                        defendingTroops.Append(tlto.troopId);
                        first = true;
                    }
                }
            }      
        }
        defendingTroops.Append("]");

        return defendingTroops.ToString();
    }

    /// <summary>
    /// Logs a Facebook app event when the SDK is initialised. Otherwise the event is dropped and
    /// only a log line records it, as an error with real comms or as info with mocked comms.
    /// </summary>
    public static void TrackFBEvent(string eventName, Dictionary<string, string> eventParams = null, float? valueToSum = null)
    {
        // API Ready for incognito mode - API allows events to fire. Events are queued on device
        if (Facebook.Unity.FB.IsInitialized)
        {
            // The Facebook call takes object values, so each string value is boxed into a new
            // dictionary, and a null input stays null.
            var fbEventParams = eventParams != null ? eventParams.ToDictionary(x => x.Key, x => (object)x.Value) : null;

            // The "R" format prints the float so it parses back to the same value, for example
            // "2.5".
            Logger.InfoCh("analytics", "Facebook LogAppEvent " + eventName+(!valueToSum.HasValue ? string.Empty : " valueToSum=" + valueToSum.Value.ToString("R"))+" params="+JsonWriter.Serialize(eventParams));
            Facebook.Unity.FB.LogAppEvent(eventName, valueToSum, fbEventParams);
        }
        else if (!DeviceSettings.MockedComms)
        {
            // Reached when the SDK is not initialised and comms are not mocked. The event is not
            // retried or queued here.
            Logger.ErrorCh("analytics", ErrorCodes.PluginError, "Failed to track Facebook event LogAppEvent " + eventName + (!valueToSum.HasValue ? string.Empty : " valueToSum=" + valueToSum.Value.ToString("R")) + " params=" + JsonWriter.Serialize(eventParams));
        }
        else
        {
            // With mocked comms, an uninitialised SDK is expected, so the dropped event is logged
            // only at info level.
            Logger.InfoCh("analytics", "Not tracking Facebook event in offline mode LogAppEvent " + eventName + (!valueToSum.HasValue ? string.Empty : " valueToSum=" + valueToSum.Value.ToString("R")) + " params=" + JsonWriter.Serialize(eventParams));
        }
    }

    /// <summary>
    /// Logs a purchase amount to Facebook, always in USD. It follows the same three-way branch on
    /// initialisation and mocked comms as TrackFBEvent.
    /// </summary>
    public static void TrackFBPurchase(float amount, Dictionary<string, string> eventParams = null)
    {
        if (Facebook.Unity.FB.IsInitialized)
        {
            var fbEventParams = eventParams != null ? eventParams.ToDictionary(x => x.Key, x => (object)x.Value) : null;
            Logger.InfoCh("analytics", "Facebook LogPurchase amount=" + amount.ToString("R")+" params="+JsonWriter.Serialize(eventParams));
            Facebook.Unity.FB.LogPurchase(amount, "USD", fbEventParams);
        }
        else if (!DeviceSettings.MockedComms)
        {
            Logger.ErrorCh("analytics", ErrorCodes.PluginError, "Failed to track Facebook event LogPurchase amount=" + amount.ToString("R") + " params=" + JsonWriter.Serialize(eventParams));
        }
        else
        {
            Logger.InfoCh("analytics", "Not tracking Facebook event in offline mode LogPurchase amount=" + amount.ToString("R") + " params=" + JsonWriter.Serialize(eventParams));
        }
    }

	/// <summary>
	/// Creates the attribution object once and reuses it afterwards. GetInstance supplies the host
	/// game object, creating the Analytics component if it does not exist yet.
	/// </summary>
	public static void AttributionInit()
	{
		if (attribution == null)
		{
			// Assumes that the game object is already created and attached to the static 'Analytics' gameobject
			GameObject host = GetInstance().gameObject;

			PromoCodes promoCodes = new PromoCodes();
            attribution = new Attribution();
            // Attribution is given a fresh PromoCodes instance, the host object and the current
            // session.
            attribution.Init(promoCodes, host, Session.Instance);
		}
	}

    /// <summary>
    /// Needs AttributionInit to have run first. Otherwise the clide is not linked, and only an
    /// error is logged.
    /// </summary>
    public static void AttributeClide(string clide)
    {
        if (attribution != null)
        {
            attribution.LinkWithClide(clide);
        }
        else
        {
            Logger.Error(ErrorCodes.AttributionNotInited, "Could not attribute clide");
        }
    }

	/// <summary>
	/// Does nothing before AttributionInit has created the attribution object.
	/// </summary>
	public static void RewardForAttributionIfAvailable()
	{
		if (attribution != null)
		{
			attribution.RewardForAttributionIfAvailable();
		}
	}

    /// <summary>
    /// Sends the ids of the available troops as one bracketed list under the troops key, for
    /// example "[a, b]". A null list sends no event; null entries are skipped, so a list of only
    /// nulls sends "[]".
    /// </summary>
    public static void ReportTroopsAvailable(List<TroopTemplate> troopsAvailable)
    {
        if (troopsAvailable != null)
        {
            StringBuilder troopsBuilder = new StringBuilder();
            troopsBuilder.Append("[");
            bool first = false;
            foreach (TroopTemplate troop in troopsAvailable)
            {
                if (troop != null)
                {
                    // Same separator rule as the defender list: a comma goes only between ids,
                    // never before the first.
                    if (first)
                        troopsBuilder.Append(", ");
                    troopsBuilder.Append(troop.id);
                    first = true;
                }
            }
            troopsBuilder.Append("]");

            TrackEvent(Events.TROOPS_AVAILABLE, Params.DISPATCH_MISSION_TROOPS, troopsBuilder.ToString());
        }
    }

    /// <summary>
    /// Adds timeline and timeline-step details to an IAP event. Indexer writes replace existing
    /// keys. A null dictionary is ignored, and each of the timeline and the step is added
    /// independently when non-null.
    /// </summary>
    public static void AddBundleParameters(Dictionary<string, string> parameters, InAppPurchaseTimeline timeLine, InAppPurchaseTimelineStep timeLineStep)
    {
        if (parameters == null)
        {
            return;
        }

        if (timeLine != null)
        {
            parameters[Params.TIMELINE_TIMELINE_ID] = timeLine.id;
            // Marks the bundle type as timeline. A later AddTimeLimitedBundleParameters call on
            // the same dictionary overwrites it with its own type.
            parameters[Params.IAP_BUNDLE_TYPE] = BundleType.TIMELINE;
        }

        if (timeLineStep != null)
        {
            parameters[Params.TIMELINE_STEP_ID] = timeLineStep.id;
            // Only bundle steps carry a bundle id; other step types send the timing fields alone.
            if (timeLineStep is InAppPurchaseTimelineStepBundle)
            {
                parameters[Params.TIMELINE_BUNDLE_ID] = ((InAppPurchaseTimelineStepBundle)timeLineStep).bundle_id;
            }
            parameters[Params.TIMELINE_COUNTDOWN_BEFORE] = timeLineStep.countdownBefore.ToString();
            parameters[Params.TIMELINE_COOLDOWN_AFTER] = timeLineStep.cooldownAfter.ToString();
            parameters[Params.TIMELINE_DURATION] = timeLineStep.duration.ToString();
        }
    }

    /// <summary>
    /// Adds a time-limited bundle's ids, start, end and remaining time, and marks the bundle type.
    /// Nothing is written for a null dictionary or bundle.
    /// </summary>
    public static void AddTimeLimitedBundleParameters(Dictionary<string, string> parameters, TimeLimitedBundle timeLimitedBundle)
    {
        if (parameters == null)
        {
            return;
        }

        if (timeLimitedBundle != null)
        {
            ulong toTrack = (ulong)ServerTime.Instance.GetCurrentTimeLong();

            parameters[Params.IAP_TIME_LIMITED_BUNDLE_ID]      = timeLimitedBundle.id;
            parameters[Params.IAP_BUNDLE_ID]                   = timeLimitedBundle.bundle;
            parameters[Params.TIME_LIMITED_BUNDLE_START]       = timeLimitedBundle.startTime.ToString();
            parameters[Params.TIME_LIMITED_BUNDLE_END]         = timeLimitedBundle.endTime.ToString();
            // Remaining time is the bundle end minus the current server time, in the same units.
            // For example, an end of 5000 at a current time of 3000 gives "2000".
            parameters[Params.TIME_LIMITED_BUNDLE_REMAIN]      = (timeLimitedBundle.endTime - toTrack).ToString();
            parameters[Params.IAP_BUNDLE_TYPE]                 = BundleType.TIMELIMITED;
        }
    }

    /// <summary>
    /// Adds the contest id for point-event battles only. Other battle types, a null setup, a null
    /// dictionary, or no visible points event leave the dictionary unchanged.
    /// </summary>
    public static void AddPointsEventParameters(Dictionary<string, string> parameters, PVPWorldSetup setup)
    {
        if (  parameters == null
           || setup == null
           )
        {
            return;
        }
        if (  setup.battleType == BattleType.BTPointEvent)
        {
            PointsEvent pe = Config.LiveHandle.GetCurrentVisiblePointsEvent();
            if (pe != null)
            {
                // Uses Add, so the key must not already be present. Unlike the indexer writes in
                // the other helpers, a duplicate here throws ArgumentException to the caller.
                parameters.Add(Params.PV_CONTEST_ID, pe.id);
            }
        }
    }
}
