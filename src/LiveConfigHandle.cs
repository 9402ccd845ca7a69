/*
 * Holds the server-pushed live config and answers queries about its time-limited bundles and
 * points events. Updates are accepted only when their publish timestamp is newer than the held
 * data. When a profile with a Clide is loaded, the set is deferred to the non-battle queue;
 * otherwise it happens at once. Bundle and event checks compare the current server time, cast to
 * unsigned, against half-open windows where the start is included and the end is not. Debug modes
 * replace the normal checks with a plain Live-or-Draft test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using raksha;


using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using com.torvinex.wolf.liveconfig;

public class LiveConfigHandle : ConfigHandle<LiveConfig>
{
    /// <summary>
    /// CheckDebugMessages runs after every config change, including the null set from Reset.
    /// </summary>
    public LiveConfigHandle (RakshaRoot root) : base(root)
    {
        ConfigChanged += CheckDebugMessages;
    }

    public override string Name
    {
        get
        {
            return "liveconfig";
        }
    }

    /// <summary>
    /// The timestamp is checked twice: once on arrival and again when the queued action runs.
    /// Another update may have been set in between, and the second check stops an older snapshot
    /// from overwriting a newer one.
    /// </summary>
    public void ReceiveUpdate(LiveConfig configTo)
    {
        if(ShouldUpdateConfig(configTo))
        {
            Logger.InfoCh("config", "Received Live Config TO: " + configTo.version);
              
            if(Session.HasProfile && !string.IsNullOrEmpty(Session.Instance.Profile.Clide))
            {
                Session.Instance.Queues.QueueNonBattle( () => {
                    if(ShouldUpdateConfig(configTo))
                    {
                        this.Set(configTo);   
                    }
                } );
            }
            else
            {
                this.Set(configTo);
            }
        }
    }

    public override string GetCachePath()
    {
        return null;
    }

    /// <summary>
    /// Returns true when no data is held, or when the incoming publishTimestamp is strictly greater
    /// than the held one. For example, with 500 held, an update stamped 500 is rejected and one
    /// stamped 501 is accepted.
    /// </summary>
    bool ShouldUpdateConfig(LiveConfig configTo)
    {
        if(this.HasData && configTo.publishTimestamp <= this.Data.publishTimestamp)
        {
            return false;
        }

        return true;
    }

    public void Reset()
    {
        Set(null);
    }

    void CheckDebugMessages()
    {
        // Needs both loaded live data and a session before it reads debug messages.
        if(Config.LiveHandle.HasData)
        {
            if(Session.Instance != null)
            {
                ulong now = (ulong)ServerTime.Instance.GetCurrentTimeLong();
                foreach(DebugMessage message in Config.LiveConfig.debugMessages)
                {
                    bool shouldPush = false;
                    shouldPush = false;
                    
                    if(shouldPush)
                    {
                        if(message.startTime > now)
                        {
                            continue;
                        }

                        if(now > message.startTime && now < message.endTime)
                        {
                            Session.Instance.Notifications.AddDebugMessage(message);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first displayable bundle in config order, or null when none qualifies.
    /// </summary>
    public TimeLimitedBundle GetBundleToShowOnHud(GameConfig gameConfig, bool debugMode = false)
    {
        return GetBundlesToShow(gameConfig, debugMode).FirstOrDefault();
    }

    /// <summary>
    /// Keeps config order. Each call reads server time afresh through ShouldBundleBeDisplayed.
    /// </summary>
    public List<TimeLimitedBundle> GetBundlesToShow(GameConfig gameConfig, bool debugMode = false)
    {
        return Data.timeLimitedBundles.Where(bundle =>
            ShouldBundleBeDisplayed(bundle, gameConfig, debugMode)
        ).ToList();
    }

    /// <summary>
    /// Linear search on id that returns the first match, or null when none matches.
    /// </summary>
    public TimeLimitedBundle GetBundleById(string bundleId)
    {
        return Data.timeLimitedBundles.Where(bundle => bundle.id == bundleId).FirstOrDefault();
    }

    /// <summary>
    /// Each bundle id gets its own purchase-count stat: an id of "spring" maps to
    /// "buy-timed-bundle-spring". A null bundle yields null.
    /// </summary>
    public static string GetTimeLimitedBundleStatName(TimeLimitedBundle bundle)
    {
        if (bundle == null) return null;
        const string kStatNamePrefix = "buy-timed-bundle-";
        return kStatNamePrefix + bundle.id;
    }

    public int GetNumTimeLimitedBundlePurchases(TimeLimitedBundle bundle, GameConfig gameConfig)
    {
        // Get the number of bundle purchases from the user's Stats
        string statName = GetTimeLimitedBundleStatName(bundle);
        // Needs a session with a loaded profile. The stat value is truncated to int.
        int numBundlePurchases = (int)Session.Instance.Profile.Stats.GetStat(statName);
        return numBundlePurchases;
    }

    /// <summary>
    /// Returns the allowance minus purchases, never below 0. With 3 allowed and 1 bought it returns
    /// 2; with 5 bought it returns 0. A non-positive allowance also returns 0.
    /// </summary>
    public int GetNumTimeLimitedBundlePurchasesRemaining(TimeLimitedBundle bundle, GameConfig gameConfig)
    {
        if(bundle.numberOfPurchasesAllowed > 0)
        {
            int numBundlePurchases = GetNumTimeLimitedBundlePurchases(bundle, gameConfig);
            if(numBundlePurchases < bundle.numberOfPurchasesAllowed)
            {
                return bundle.numberOfPurchasesAllowed - numBundlePurchases;
            }
        }

        return 0;
    }

    /// <summary>
    /// A non-positive allowance means no limit. Otherwise purchases must stay below the allowance,
    /// so 2 bought with 2 allowed returns false.
    /// </summary>
    public bool AllowedToPurchaseTimeLimitedBundleFromCount(TimeLimitedBundle bundle, GameConfig gameConfig)
    {
        // Check the number of times that the bundle has been purchased (stat per bundle id)
        if (bundle.numberOfPurchasesAllowed > 0)
        {
            int numBundlePurchases = GetNumTimeLimitedBundlePurchases(bundle, gameConfig);
            if (numBundlePurchases >= bundle.numberOfPurchasesAllowed)
                return false;
        }
        return true;
    }

    /// <summary>
    /// A null or empty country list allows every locale. An exact match on the lowercased, trimmed
    /// code returns that entry's flag at once. A "row" entry, compared exactly as written, only
    /// records a fallback, and the last one seen wins. With no match and no "row" entry, the result
    /// is false. For example, locale " GB " becomes "gb": given [row enabled, gb disabled] it
    /// returns false, and "fr" returns true. A null locale never matches a code, so it falls back
    /// to "row".
    /// </summary>
    public static bool CountryValid(string locale, CountryState[] countries)
    {
        if (countries == null || countries.Length == 0) return true;

        if (!string.IsNullOrEmpty(locale))
        {
            locale = locale.ToLower().Trim();
        }

        bool rowEnabled = false;

        foreach(var country in countries)
        {
            if(country != null && !string.IsNullOrEmpty(country.code) && 
                country.code.ToLower().Trim() == locale)
            {
                return country.enabled;
            }
            else if (country != null && country.code == "row")
            {
                rowEnabled = country.enabled;
            }
        }

        return rowEnabled;
    }

    public bool ShouldBundleBeDisplayed(TimeLimitedBundle bundle, GameConfig gameConfig, bool debugMode = false)
    {
        if(bundle == null)
            return false;

        // In debug mode every later check is skipped, including country, requirements, purchase
        // count and time window.
        if(debugMode)
        {
            return bundle.liveStatus == LiveStatus.Live 
                || bundle.liveStatus == LiveStatus.Draft;
        }

        if (bundle.liveStatus != LiveStatus.Live)
            return false;

        if(string.IsNullOrEmpty(bundle.bundle))
            return false;

        if(gameConfig == null)
            return false;

        // The country check uses the device locale mapped to its locale code.
        string locale = LocaleKeyMap.GetLocaleCode(LocaleKeyMap.GetLocale());
        if(!CountryValid(locale, bundle.countries))
        {
            return false;
        }
        
        // An empty abTestGroup lets every player see the bundle. Otherwise the player's tracker
        // group must match exactly.
        if(!string.IsNullOrEmpty(bundle.abTestGroup) &&
            bundle.abTestGroup != gameConfig.globals.abTestTrackerGroup4)
        {
            return false;
        }
        
        if(!PassesRequirements(gameConfig, bundle.platformRequirements))
        {
            return false;
        }
        
        // The bundle field holds an in-app purchase bundle id. An id that does not resolve hides
        // the time-limited bundle.
        var iapBundle = gameConfig.GetInAppPurchaseBundleById(bundle.bundle);
        if(iapBundle == null)
            return false;
        
        if(!Requirements.Eval(iapBundle.requirement))
            return false;
        
        if(!AllowedToPurchaseTimeLimitedBundleFromCount(bundle, gameConfig))
            return false;

        // now check to see if it's within the timeframe to show
        ulong now = (ulong)ServerTime.Instance.GetCurrentTimeLong();
        // The window is half-open: with start 1000 and end 2000, time 1000 shows the bundle and
        // time 2000 does not.
        bool result = 
            now >= bundle.startTime &&
            now < bundle.endTime;

        return result;
    }

    /// <summary>
    /// Builds a short tag: " &lt;F" before the window, " &lt;P" after it, and " &lt;" inside it.
    /// When a purchase limit exists, it appends count/limit, prefixed with "-" when outside the
    /// window. For example, a past bundle with 1 of 3 bought gives " &lt;P-1/3&gt;", and an
    /// in-window bundle with no limit gives " &lt;&gt;".
    /// </summary>
    public string BuildDebugString(TimeLimitedBundle bundle, ulong currentTime, GameConfig gameConfig)
    {
        string debugString = " <";
        bool shouldShow = true;

        if(currentTime < bundle.startTime)
        {
            debugString = " <F";
            shouldShow = false;
        }
        else if(currentTime >= bundle.endTime)
        {
            debugString = " <P";
            shouldShow = false;
        }

        if(bundle.numberOfPurchasesAllowed > 0)
        {
            debugString += 
                (!shouldShow ? "-" : string.Empty) +
                GetNumTimeLimitedBundlePurchases(bundle, gameConfig).ToString() +
                "/" + bundle.numberOfPurchasesAllowed.ToString() +
                ">";
        } 
        else
        {
            debugString += ">";
        }

        return debugString;
    }

    #region Points Event

    /// <summary>
    /// Prefers an event inside its running window and falls back to one inside its visible window.
    /// </summary>
    PointsEvent GetCurrentPointsEvent()
    {
        PointsEvent pointsEvent = GetCurrentPointsEvent(true, DebugPointsEvents);
        if (pointsEvent == null)
            pointsEvent = GetCurrentPointsEvent(false, DebugPointsEvents);
        return pointsEvent;
    }

    /// <summary>
    /// Adds the per-user check, so a prestige event whose totaliser the player has maxed returns
    /// null here.
    /// </summary>
    public PointsEvent GetCurrentRunningPointsEvent()
    {
        PointsEvent runningPointsEvent = GetCurrentPointsEvent();
        return IsRunningForUser(runningPointsEvent) ? runningPointsEvent : null;
    }

    public PointsEvent GetCurrentVisiblePointsEvent()
    {
        PointsEvent visiblePointsEvent = GetCurrentPointsEvent();
        bool isVisible = IsVisible(visiblePointsEvent);
        return isVisible ? visiblePointsEvent : null;
    }

    public PointsEventType GetCurrentEventType()
    {
        var runningPointsEvent = GetCurrentPointsEvent();
        return runningPointsEvent.eventType;
    }

    /// <summary>
    /// Returns the first Live event, in config order, whose running window contains the given Unix
    /// millisecond timestamp.
    /// </summary>
    public PointsEvent GetRunningPointsEventAt(ulong timestampMilliseconds)
    {
        return Data.pointsEvents.FirstOrDefault(pointsEvent => ShouldShowEventAt(pointsEvent, true, DebugPointsEvents, timestampMilliseconds));
    }

    public PointsEvent GetRunningPointsEventAt(DateTime timestamp)
    {
        // Converts the DateTime to Unix milliseconds before the same running-window test.
        return Data.pointsEvents.FirstOrDefault(pointsEvent => ShouldShowEventAt(pointsEvent, true, DebugPointsEvents, (ulong)DateUtils.DateTimeToUnixMs(timestamp)));
    }

    /// <summary>
    /// Takes the first event in config order, or returns null when the filtered list is empty.
    /// </summary>
    PointsEvent GetCurrentPointsEvent(bool mustBeRunning, bool debugMode = false)
    {
        List<PointsEvent> result = GetPointsEventsToShow(mustBeRunning, debugMode);
        if (result != null && result.Count > 0)
        {
            return result[0];
        }
        
        return null;
    }

    private List<PointsEvent> GetPointsEventsToShow(bool mustBeRunning, bool debugMode = false)
    {
        return Data.pointsEvents.Where(bundle =>
            ShouldLeaderboardEventBeDisplayed(bundle, mustBeRunning, debugMode)
        ).ToList();
    }

    /// <summary>
    /// Walks the rewards as if ordered from highest to lowest requirement, pairing each reward with
    /// the one after it, or with a fresh TotaliserReward after the last. It stops at the first pair
    /// whose requirements bracket the points, inclusive. Given requirements [300,200,100] and 150
    /// points, it stops at i=1 with next 200 and previous 100. With 400 points nothing brackets, so
    /// the last pair remains. Fewer than two rewards leave both outputs null.
    /// </summary>
    public void FindPreviousAndCurrentRewards(int currentPoints, out TotaliserReward previousReward, out TotaliserReward nextReward)
    {
        previousReward = null;
        nextReward = null;
        TotaliserReward[] totaliserRewards = GetTotaliserRewards();
        if (totaliserRewards != null && totaliserRewards.Length > 1)
        {
            for (int i = 0; i < totaliserRewards.Length; i++)
            {
                nextReward = totaliserRewards[i];
                previousReward = i >= totaliserRewards.Length - 1 ? new TotaliserReward() : totaliserRewards[i + 1];

                int nextEventPointsRequired = nextReward.eventPointsRequired;
                int previousEventPointsRequired = previousReward.eventPointsRequired;

                if (currentPoints >= previousEventPointsRequired && currentPoints <= nextEventPointsRequired)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Rewards come from the event chosen by its visible window, or null when there is none.
    /// </summary>
    private TotaliserReward[] GetTotaliserRewards()
    {
        var pointsEvent = GetCurrentPointsEvent(false, DebugPointsEvents);
        return pointsEvent == null ? null : pointsEvent.totaliserRewards;
    }

    /// <summary>
    /// Element 0 is treated as the highest reward. Only a running event counts, and an empty array
    /// gives null.
    /// </summary>
    public TotaliserReward GetHighestTotaliserReward()
    {
        var currentPointsEvent = GetCurrentPointsEvent(true, DebugPointsEvents);
        
        return (currentPointsEvent == null || currentPointsEvent.totaliserRewards.Length <= 0) ? null 
            : currentPointsEvent.totaliserRewards[0];
    }

    public bool ShouldLeaderboardEventBeDisplayed(PointsEvent pointsEvent, bool mustBeRunning, bool debugMode = false)
    {
        ulong currentTime = (ulong)ServerTime.Instance.GetCurrentTimeLong();
        return ShouldShowEventAt(pointsEvent, mustBeRunning, debugMode, currentTime);
    }

    /// <summary>
    /// Outside debug mode only Live events pass. mustBeRunning picks the event window; otherwise
    /// the wider visible window is used. Both are half-open.
    /// </summary>
    static bool ShouldShowEventAt(PointsEvent pointsEvent, bool mustBeRunning, bool debugMode, ulong timeStamp)
    {
        if (pointsEvent == null)
            return false;
        
        if (debugMode)
        {
            return pointsEvent.liveStatus == LiveStatus.Live
                   || pointsEvent.liveStatus == LiveStatus.Draft;
        }

        if (pointsEvent.liveStatus != LiveStatus.Live)
            return false;

        bool shouldShow = true;
        if (mustBeRunning)
        {
            shouldShow = timeStamp >= pointsEvent.eventStartTime && timeStamp < pointsEvent.eventEndTime;
        }
        else
        {
            shouldShow = timeStamp >= pointsEvent.visibleStartTime && timeStamp < pointsEvent.visibleEndTime;
        }

        return shouldShow;
    }
    
    /// <summary>
    /// Checks only the visible window and ignores liveStatus.
    /// </summary>
    public bool IsVisible(PointsEvent pointsEvent)
    {
        if (pointsEvent == null)
        {
            return false;
        }

        ulong currentTime = (ulong)ServerTime.Instance.GetCurrentTimeLong();
        return currentTime >= pointsEvent.visibleStartTime && currentTime < pointsEvent.visibleEndTime;
    }

    public bool IsRunningForUser(PointsEvent pointsEvent)
    {
        if (pointsEvent == null)
        {
            return false;
        }

        ulong currentTime = (ulong)ServerTime.Instance.GetCurrentTimeLong();
        bool isRunning = currentTime >= pointsEvent.eventStartTime && currentTime < pointsEvent.eventEndTime;

        // For a prestige event without a leaderboard, a player who has maxed the totaliser no
        // longer counts as running, even inside the window.
        if (isRunning && !LiveConfigUtils.HasLeaderboard(pointsEvent) && IsPrestigeableEvent(pointsEvent))
        {
            isRunning = !HasPlayerMaxedTotaliser(pointsEvent);
        }

        return isRunning;
    }

    /// <summary>
    /// True at or after eventEndTime. A null event gives false.
    /// </summary>
    public bool IsEventOver(PointsEvent pointsEvent)
    {
        if (pointsEvent == null)
        {
            return false;
        }

        ulong currentTime = (ulong)ServerTime.Instance.GetCurrentTimeLong();
        return currentTime >= pointsEvent.eventEndTime;
    }

    public bool IsEventFinishedForUser(PointsEvent pointsEvent)
    {
        if (pointsEvent == null)
        {
            return false;
        }

        bool isOver = IsEventOver(pointsEvent);
        // A prestige event without a leaderboard can finish early for a player who has maxed the
        // totaliser, before eventEndTime.
        if (!isOver && !LiveConfigUtils.HasLeaderboard(pointsEvent) && IsPrestigeableEvent(pointsEvent))
        {
            isOver = HasPlayerMaxedTotaliser(pointsEvent);
        }
        
        return isOver;
    }

    public bool ShouldShowLeaderboardsAfterEvent(PointsEvent pointsEvent)
    {
        // Leaderboards stay viewable after the event when it has one, or when it is an alliance
        // event.
        return LiveConfigUtils.HasLeaderboard(pointsEvent) ||
            pointsEvent.eventType == PointsEventType.Alliance;
    }
    
    /// <summary>
    /// Returns the first event with a matching id, or null when the array is null or nothing
    /// matches.
    /// </summary>
    public PointsEvent GetPointsEventById(string id)
    {
        if (Data.pointsEvents != null)
        {
            for (var i = 0; i < Data.pointsEvents.Length; i++)
            {
                if (Data.pointsEvents[i].id == id) return Data.pointsEvents[i];
            }
        }

        return null;
    }

#region Prestige
    bool IsPrestigeableEvent(PointsEvent pointsEvent)
    {
        // Any nonzero maxEventRunThroughs, negative included, marks a prestige event.
        return pointsEvent != null && pointsEvent.maxEventRunThroughs != 0;
    }

    public bool HasPlayerMaxedTotaliser(PointsEvent pointsEvent)
    {  
        int pointsAmount = 0;
        if (Session.HasProfile)
        {
            // With no profile loaded, the totaliser is checked against 0 points.
            pointsAmount = Session.Instance.Profile.EventPoints.eventPoints;
        }
        return LiveConfigUtils.IsTotaliserMaxedWithPoints(pointsEvent, pointsAmount);
    }
    #endregion

    #region Debug Strings

    /// <summary>
    /// Tags the event: " &lt;FV" before its visible start, " &lt;FS" before its event start, and "
    /// &lt;PS" at or after its event end. A running event gives " &lt;&gt;".
    /// </summary>
    public string BuildPointsEventDebugString(PointsEvent pointsEvent, ulong currentTime)
    {
        string debugString = " <";

        if(currentTime < pointsEvent.visibleStartTime)
        {
            debugString = " <FV";
        }
        else if(currentTime < pointsEvent.eventStartTime)
        {
            debugString = " <FS";
        }
        else if(currentTime >= pointsEvent.eventEndTime)
        {
            debugString = " <PS";
        }
        else if(currentTime < pointsEvent.visibleStartTime)
        {
            debugString = " <PV";
        }

        debugString += ">";

        return debugString;
    }

    #endregion // Debug Strings

    public bool ShouldShowFullDialog(PointsEvent pointsEvent)
    {
        // Needs the requirements to be met, and then either a running event or a finished one that
        // keeps its leaderboards viewable.
        return Config.LiveHandle.MeetsRequirements(pointsEvent) 
                && ((Config.LiveHandle.IsEventFinishedForUser(pointsEvent) 
                        && Config.LiveHandle.ShouldShowLeaderboardsAfterEvent(pointsEvent)) 
                    || Config.LiveHandle.IsRunningForUser(pointsEvent));
    }

    public bool MeetsRequirements(PointsEvent pointsEvent)
    {
        if (pointsEvent == null)
            return false;

        // The requirements array is replaced by reference on the event itself, so an added
        // alliance requirement stays on the config object. Later calls find it there and do not
        // add it again.
        ModifyRequirementsIfNeeded(ref pointsEvent.participationRequirements, pointsEvent.eventType);
        return PassesRequirements(Config.Shared, pointsEvent.participationRequirements);
    }

    /// <summary>
    /// For alliance events it scans for a profile requirement with hasAlliance set to True. If none
    /// exists, it appends the id of the shared in-alliance requirement. A null array becomes empty
    /// first.
    /// </summary>
    void ModifyRequirementsIfNeeded(ref string[] requirements, PointsEventType pointsEventType)
    {
        // If it's an alliance event and the requirements don't include being in an alliance, 
        //  add the requirement as one of the requirements
        if (pointsEventType == PointsEventType.Alliance)
        {
            if (requirements == null)
                requirements = new string[0];
            var hasRequiredAllianceMemberPresent = requirements.Any(requirementId =>
            {
                var profileRequirement = Config.Shared.GetRequirementById(requirementId) as ProfileRequirement;
                return profileRequirement != null && profileRequirement.hasAlliance == BooleanOrDontCare.True;
            });

            if (!hasRequiredAllianceMemberPresent)
            {
                var inAllianceRequirement = Config.GameHandle.GetOrCreateInAllianceRequirement();
                ArrayUtils.AddToArray(ref requirements, inAllianceRequirement.id);
            }
        }
    }
    
    bool PassesRequirements(GameConfig gameConfig, string[] requirements)
    {
        // A null or empty list passes. Every id must resolve in the given config and evaluate
        // true, so an unknown id fails the whole check.
        return requirements == null || requirements.All(reqName =>
        {
            var reqTemplate = gameConfig.GetRequirementById(reqName);
            return reqTemplate != null && Requirements.Eval(reqTemplate);
        });
    }

    public string GetCurrentPointsName()
    {
        // Uses the running-then-visible event choice and falls back to a fixed name when there is
        // no event or no visual.
        var curEvent = Config.LiveHandle.GetCurrentPointsEvent();
        if (curEvent != null && curEvent.pointsVisual != null)
        {
            var resourceVisual = curEvent.pointsVisual;
            if (resourceVisual != null)
            {
                return resourceVisual.name;
            }
        }
        
        return "default-event-points";
    }

    #endregion // Points Event

	#region Time Limited Bundles Debug Functions

    public static bool TimeLimitedBundlesEnabled
	{
        get
        {
            // Requires both the feature flag and a configured bundle dialog.
            if (ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.TimeLimitedBundles) &&
                Config.Shared.uiConfig.timeLimitedBundleDialog != null) {
                return true;
            }
            return false;
        }
    }

    public static bool DebugTimeLimitedBundles
    {
        get
        {
            return false;
        }
    }

    public void DebugPushTimeLimitedBundle(InAppPurchaseBundle iapBundle, bool useBundleDialogImage, bool useShopImage)
    {
    }

    #endregion


    /// <summary>
    /// A null array returns the default value. With more than one item, Unity's integer Range
    /// excludes its upper bound, so every index from 0 to Length-1 can be picked. An empty array
    /// returns the default, and one item returns that item.
    /// </summary>
    public static T RandomElement<T>(params T[] array)
    {
        if (array == null) {
            return default(T);
        }
        int numItems = array.Length;
        if (numItems > 1)
        {
            int pick = UnityEngine.Random.Range(0, numItems);
            return array[pick];
        }
        
        return array.FirstOrDefault();
    }

    public static bool PointsEventsEnabled
    {
        get
        {
            if (ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.PointsEvents)) {
                return true;
            }
            return false;
        }
    }
    
    /// <summary>
    /// Every call that passes this flag takes the non-debug path.
    /// </summary>
    public static bool DebugPointsEvents => false;
}
