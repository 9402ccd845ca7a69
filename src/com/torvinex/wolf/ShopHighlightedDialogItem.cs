/*
 * Shows a rotating highlight banner in the shop. On Awake it builds a list of entries, but only if
 * the player holds a given switch. The list takes, in this order, the time-limited live-config
 * bundles, the profile's timeline bundle that ends soonest, and the chest highlights that have an
 * entry for the player's faction. SetUp shows the first entry; when there is more than one, Update
 * counts down each entry's display time and moves to the next, wrapping at the end. Each entry
 * kind fills the shared labels, sprite, stars and countdown in its own way. A finished countdown
 * rebuilds the list, and a click opens the category or bundle dialog for the entry on screen.
 */
using System;

using UnityEngine;
using com.torvinex.wolf.config;
using System.Collections.Generic;

namespace com.torvinex.wolf
{

    public class ShopHighlightedDialogItem : MonoBehaviour
    {
        /// <summary>
        /// Display time for an entry that has no positive interval of its own; bundle and timeline
        /// entries always use it.
        /// </summary>
        [SerializeField] private float switchTimeInSeconds = 8;

        [SerializeField] private GameObject HighlightDetails;
        [SerializeField] private GameObject BundleDetails;

        [SerializeField] private ActionHighlightUi Highlight;
        [SerializeField] private ButtonSymbol Button;
        [SerializeField] private UIScalingSprite ScalingSprite;

        [SerializeField] private UILabel Headline;
        [SerializeField] private GameObject HeadlineContainer;
        [SerializeField] private UILabel BodyText;
        [SerializeField] private TroopStarComponent Stars;
        /// <summary>
        /// Player switch that must be defined in shared config and held by the profile before any
        /// entry is listed.
        /// </summary>
        [SerializeField] private string enabledSwitchId;
        [SerializeField] private GameObject[] enableIfPermitted;
        [SerializeField] private GameObject[] enableIfNotPermitted;

        [SerializeField] private GameObject countdownContainer;
        [SerializeField] private Countdown countdownClock;

        [SerializeField] private UILabel BundleName;
        [SerializeField] private UILabel BundleDescription;
        [SerializeField] private GameObject numberContainer;
        [SerializeField] private UILabel numberRemaining;

        /// <summary>
        /// Index of the entry on screen; OnButtonClick reads it to choose what to open.
        /// </summary>
        private int currentIndex;
        /// <summary>
        /// Seconds left before Update moves on, counted down by frame time.
        /// </summary>
        private float appearTime;
        /// <summary>
        /// Set when the list holds more than one entry; until then Update returns at once.
        /// </summary>
        private bool iterating;
        private List<HighlightData> validHighlights = new List<HighlightData>();

        /// <summary>
        /// Wraps one entry. Each constructor fills one kind and leaves the others null.
        /// ShowHighlight and OnButtonClick tell the kind by testing HighlightItem first, then
        /// TimeLimitedBundle, and otherwise treat the entry as a timeline.
        /// </summary>
        internal class HighlightData
        {
            public HighlightData(ShopHighlightedItem _highlight)
            {
                HighlightItem = _highlight;
                TimeLimitedBundle = null;
                InAppPurchaseBundle = null;
                UserTimeline = null;
            }

            public HighlightData(liveconfig.TimeLimitedBundle _bundle, InAppPurchaseBundle _iapBundle)
            {
                HighlightItem = null;
                TimeLimitedBundle = _bundle;
                InAppPurchaseBundle = _iapBundle;
                UserTimeline = null;
            }

            public HighlightData(UserTimeline _timeline, InAppPurchaseBundle _bundle)
            {
                HighlightItem = null;
                TimeLimitedBundle = null;
                InAppPurchaseBundle = _bundle;
                UserTimeline = _timeline;
            }

            public ShopHighlightedItem HighlightItem { get; private set; }
            public liveconfig.TimeLimitedBundle TimeLimitedBundle { get; private set; }
            public InAppPurchaseBundle InAppPurchaseBundle { get; private set; }
            public UserTimeline UserTimeline { get; private set; }

            /// <summary>
            /// Returns the first faction entry matching the profile's faction, or null when the
            /// profile has no faction config.
            /// </summary>
            private ShopHighlightFactionItem GetHighlightItem()
            {
                FactionConfig faction = Session.Instance.Profile.GetFactionConfig();
                if (faction != null)
                {
                    return ArrayUtils.Find(HighlightItem.factionDetails, t => t.faction == faction);
                }
                return null;
            }

            /// <summary>
            /// Only chest highlights carry their own interval. The 0 returned for other kinds makes
            /// ShowHighlight fall back to switchTimeInSeconds.
            /// </summary>
            public int GetSecondsInterval()
            {
                if (HighlightItem != null)
                {
                    return HighlightItem.secondsInterval;
                }
                return 0;
            }
        }

        void Awake()
        {
            SetUpValidHighlights();
        }

        /// <summary>
        /// Rebuilds the list from scratch; it runs on Awake and again when a bundle countdown
        /// finishes. Setting appearTime to zero means that, while iterating, the next Update moves
        /// to another entry.
        /// </summary>
        private void SetUpValidHighlights()
        {
            appearTime = 0;
            validHighlights.Clear();

            bool permitted = false;
            // Permission needs a non-empty switch id, an existing session with a profile, the
            // switch defined in shared config, and the profile holding it. If any check fails, the
            // not-permitted objects are shown and the list stays empty.
            if (!String.IsNullOrEmpty(enabledSwitchId) &&
                Session.Exists &&
                Session.Instance.Profile != null &&
                Config.Shared.GetPlayerSwitcheById(enabledSwitchId) != null)
            { 
                permitted = Session.Instance.Profile.Info.HasSwitch(enabledSwitchId);
            }
            GameObjectUtils.SetAllActive(permitted, enableIfPermitted);
            GameObjectUtils.SetAllActive(!permitted, enableIfNotPermitted);

            if(permitted)
            {
                if (LiveConfigHandle.TimeLimitedBundlesEnabled)
                {
                    var timeLimitedBundles = Config.LiveHandle.GetBundlesToShow(Config.Shared, LiveConfigHandle.DebugTimeLimitedBundles);
                    if (timeLimitedBundles != null && timeLimitedBundles.Count > 0)
                    {
                        foreach (var tl in timeLimitedBundles)
                        {
                            // A live bundle whose bundle id does not resolve to a store bundle is
                            // skipped.
                            var storeBundle = Config.Shared.GetInAppPurchaseBundleById(tl.bundle);
                            if (storeBundle != null)
                            {
                                validHighlights.Add(new HighlightData(tl, storeBundle));
                            }
                        }
                    }
                }
                // Adds at most one timeline entry: the one ending soonest, and only if it still
                // has a bundle.
                UserTimeline validTimeline = !Session.HasProfile ? null : Session.Instance.Profile.Timelines.GetTimelineWithBundleEndingSoonest();
                if (validTimeline != null && validTimeline.Bundle != null)
                {
                    validHighlights.Add(new HighlightData(validTimeline, validTimeline.Bundle));
                }

                FactionConfig faction = Session.Instance.Profile.GetFactionConfig();
                // A chest highlight is listed only if its chest exists and one of its faction
                // entries matches the player's faction. The break adds it once even when several
                // entries match.
                foreach (ShopHighlightedItem shopHighlight in Config.Shared.shopChestHighlights)
                {
                    ShopChestItem shopChest = Config.Shared.GetShopChestById(shopHighlight.chestId.id);
                    if (shopChest != null)
                    {
                        foreach (ShopHighlightFactionItem factionItem in shopHighlight.factionDetails)
                        {
                            if (factionItem.faction == faction)
                            {
                                validHighlights.Add(new HighlightData(shopHighlight));
                                break;
                            }
                        }
                    }
                }

                if (validHighlights.Count > 1)
                {
                    iterating = true;
                }
            }
        }

        /// <summary>
        /// Static check used by ShopDialog before any banner instance exists. It returns true at
        /// the first hit: a chest highlight pointing at an existing chest, any time-limited bundle
        /// to show, or any soonest-ending timeline. It consults no player switch, faction or store
        /// bundle lookup.
        /// </summary>
        public static bool HasValidHighlight()
        {
            foreach (ShopHighlightedItem shopHighlight in Config.Shared.shopChestHighlights) 
            {
                ShopChestItem shopChest = Config.Shared.GetShopChestById(shopHighlight.chestId.id);
                if (shopChest != null)
                {
                    return true;
                }
            }

            if (LiveConfigHandle.TimeLimitedBundlesEnabled)
            {
                var timeLimitedBundles = Config.LiveHandle.GetBundlesToShow(Config.Shared, LiveConfigHandle.DebugTimeLimitedBundles);
                if (timeLimitedBundles != null && timeLimitedBundles.Count > 0)
                {
                    return true;
                }
            }

            UserTimeline validTimeline = !Session.HasProfile ? null : Session.Instance.Profile.Timelines.GetTimelineWithBundleEndingSoonest();
            if (validTimeline != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sets the index one past the end so IterateIndex wraps it to the first entry. For
        /// example, with 3 entries the index goes 3, then 4, which wraps to 0. With an empty list
        /// it goes 0, then 1, which wraps to 0, and ShowHighlight finds nothing to show.
        /// </summary>
        public void SetUp()
        {
            currentIndex = validHighlights.Count;
            IterateIndex();
        }

        void Update()
        {
            if (!iterating)
            {
                return;
            }

            // Moves on once the countdown reaches zero; otherwise subtracts the time of this
            // frame.
            if (appearTime <= 0)
            {
                IterateIndex();
            }
            else
            {
                appearTime -= Time.deltaTime;
            }
        }

        private void IterateIndex()
        {
            currentIndex++;

            // Wraps past the last entry back to the first.
            if (currentIndex >= validHighlights.Count)
            {
                currentIndex = 0;
            }

            ShowHighlight(currentIndex);
        }

        private void ShowHighlight(int index)
        {
            // Set first so an out-of-range index, as with an empty list, still waits a full period
            // before the next try.
            appearTime = switchTimeInSeconds;

            if (validHighlights != null && index >= 0 && validHighlights.Count > index)
            {
                var highlight = validHighlights[index];
                if (highlight != null)
                {
                    // Chest entries use HighlightDetails and both bundle kinds use BundleDetails;
                    // only one of the two is shown.
                    bool isHighlight = (highlight.HighlightItem != null);
                    GameObjectUtils.SetActiveIfExists(HighlightDetails, isHighlight);
                    GameObjectUtils.SetActiveIfExists(BundleDetails, !isHighlight);
                    if (isHighlight)
                    {
                        SetUpFromHighlightItem(highlight.HighlightItem);
                    }
                    else if (highlight.TimeLimitedBundle != null)
                    {
                        SetUpFromTimeLimited(highlight.TimeLimitedBundle, highlight.InAppPurchaseBundle);
                    }
                    else
                    {
                        SetUpFromUserTimeLIne(highlight.UserTimeline, highlight.InAppPurchaseBundle);
                    }

                    // An entry's own positive interval wins, otherwise the default is used. For
                    // example, a chest highlight with secondsInterval 15 stays for 15 seconds,
                    // while 0, or any bundle entry, gets switchTimeInSeconds (8 unless set in the
                    // inspector).
                    appearTime = highlight.GetSecondsInterval() <= 0 ? switchTimeInSeconds : highlight.GetSecondsInterval();
                }
            }
        }

        private void SetUpFromTimeLimited(liveconfig.TimeLimitedBundle timeLimitedBundle, InAppPurchaseBundle iapBundle)
        {
            if (timeLimitedBundle == null || iapBundle == null) 
            { 
                return; 
            }

            GameObjectUtils.SetActiveIfExists(HeadlineContainer, false);
            SetSprite(timeLimitedBundle.shopImage, iapBundle.uiImage);

            if (BundleName != null)
            {
                // The name override wins, then the bundle's callout text, then an empty string.
                // Only a non-empty result is passed through Lang.Tran. For example, no override
                // and callout "starter" gives Lang.Tran("starter").
                var name = String.IsNullOrEmpty(timeLimitedBundle.nameOverride) ? 
                        (String.IsNullOrEmpty(iapBundle.calloutText) ? String.Empty : iapBundle.calloutText) : 
                        timeLimitedBundle.nameOverride;
                if (!String.IsNullOrEmpty(name))
                {
                    name = Lang.Tran(name);
                }
                BundleName.text = name;
            }

            if (BundleDescription != null)
            {
                // The description override wins over the store bundle's description and, as with
                // the name, is translated only when non-empty.
                var description = String.IsNullOrEmpty(timeLimitedBundle.descriptionOverride) ? 
                        iapBundle.description : 
                        timeLimitedBundle.descriptionOverride;
                if (!String.IsNullOrEmpty(description))
                {
                    description = Lang.Tran(description);
                }
                BundleDescription.text = description;
            }

            if (countdownContainer)
            {
                countdownContainer.SetActive(true);
                if (countdownClock != null)
                {
                    // endTime is a Unix timestamp turned into a DateTime for the clock. When the
                    // clock finishes, SetUpValidHighlights rebuilds the list so the entries are
                    // evaluated again.
                    countdownClock.SetTargetTime(DateUtils.UnixTimeStampToDateTime((long)timeLimitedBundle.endTime));
                    countdownClock.OnFinished += SetUpValidHighlights;
                }
            }

            var remaining = Config.LiveHandle.GetNumTimeLimitedBundlePurchasesRemaining(timeLimitedBundle, Config.Shared);
            // The purchases-remaining line is shown only for a positive count; zero or less hides
            // its container.
            if (remaining > 0 && numberRemaining != null)
            {
                numberRemaining.text = Lang.Tran("bundle-purchases-remaining", new Dictionary<string, string>() { { "remaining", remaining.ToString() }}, "[remaining] Purchases Remaining");
                GameObjectUtils.SetActiveIfExists(numberContainer, true);
            }
            else
            {
                GameObjectUtils.SetActiveIfExists(numberContainer, false);
            }

            // Stars are shown only for chest highlights that have an upgrade path.
            GameObjectUtils.SetActiveIfExists(Stars, false);
        }

        private void SetUpFromUserTimeLIne(UserTimeline timeline, InAppPurchaseBundle iapBundle)
        {
            if (timeline == null || iapBundle == null)
            {
                return;
            }

            GameObjectUtils.SetActiveIfExists(HeadlineContainer, false);
            // Timeline entries have no live image, so the sprite comes from the store bundle's
            // image.
            SetSprite(null, iapBundle.uiImage);

            if (BundleName != null)
            {
                BundleName.text = Lang.Tran(iapBundle.calloutText);
            }

            if (BundleDescription != null)
            {
                BundleDescription.text = Lang.Tran(iapBundle.description);
            }

            if (countdownContainer)
            {
                countdownContainer.SetActive(true);
                if (countdownClock != null)
                {
                    // Counts down to the timeline's next event, read from its nullable value;
                    // finishing rebuilds the list as for time-limited bundles.
                    countdownClock.SetTargetTime(timeline.NextEvent.Value);
                    countdownClock.OnFinished += SetUpValidHighlights;
                }
            }

            GameObjectUtils.SetActiveIfExists(numberContainer, false);
            GameObjectUtils.SetActiveIfExists(Stars, false);
        }

        private void SetUpFromHighlightItem(ShopHighlightedItem highlightItem)
        {
            if (highlightItem == null)
            {
                return;
            }

            // Uses the first faction entry that matches the player's faction.
            FactionConfig faction = Session.Instance.Profile.GetFactionConfig();
            foreach (ShopHighlightFactionItem factionItem in highlightItem.factionDetails)
            {
                if (factionItem.faction == faction)
                {
                    if (Headline != null)
                    {
                        Headline.text = Lang.Tran(factionItem.headline);
                    }
                    // The headline container is hidden when the faction entry has no headline
                    // text.
                    GameObjectUtils.SetActiveIfExists(HeadlineContainer, !String.IsNullOrEmpty(factionItem.headline));

                    SetSprite(null, factionItem.uiImage);

                    if (BodyText != null)
                    {
                        // Body text falls back to the translated troop name of the upgrade path,
                        // and to an empty string when there is neither.
                        string text = String.Empty;
                        if (!String.IsNullOrEmpty(factionItem.bodyText))
                        {
                            text = Lang.Tran(factionItem.bodyText);
                        }
                        else if (factionItem.upgradePath != null)
                        {
                            text = Lang.Tran(factionItem.upgradePath.troopIdentity.name);
                        }
                        BodyText.text = text;
                    }

                    if (factionItem.upgradePath != null)
                    {
                        if (Stars != null)
                        {
                            Stars.SetTroop(factionItem.upgradePath.GetMaxTroopLevel());
                        }
                        GameObjectUtils.SetActiveIfExists(Stars, true);
                    }
                    else
                    {
                        GameObjectUtils.SetActiveIfExists(Stars, false);
                    }
                    break;
                }
            }

            // Chest highlights show no countdown, so the clock is hidden and the rebuild handler
            // that a bundle entry added is removed.
            if (countdownContainer)
            {
                countdownContainer.SetActive(false);
                if (countdownClock != null)
                {
                    countdownClock.OnFinished -= SetUpValidHighlights;
                }
            }
        }

        /// <summary>
        /// Acts on the entry now on screen. A chest highlight opens its shop category through
        /// ShowCategory, which may cover the change with a transition. A time-limited bundle opens
        /// the bundle dialog. Both bundle dialogs are opened with the source "shop_highlight".
        /// </summary>
        public void OnButtonClick()
        {
            if (validHighlights != null && currentIndex >= 0 && validHighlights.Count > currentIndex)
            {
                var highlight = validHighlights[currentIndex];
                if (highlight != null)
                {
                    if (highlight.HighlightItem != null)
                    {
                        ShopCategory _category = ConfigUtils.GetChestShopCategory(highlight.HighlightItem.chestId.id);
                        if (_category != null)
                        {
                            ShopDialog.ShowCategory(_category);
                        }
                    }
                    else if (highlight.TimeLimitedBundle != null)
                    {
                        TimeLimitedBundleDialog.ShowInProgress(highlight.TimeLimitedBundle, "shop_highlight");
                    }
                    else if (highlight.InAppPurchaseBundle != null)
                    {
                        var timeline = highlight.UserTimeline;
                        // A timeline entry opens only while its step is in progress and its bundle
                        // still exists; otherwise the click does nothing.
                        if (timeline != null && timeline.StepStatus == com.torvinex.wolf.model.TimelineStatusTO.Status.InProgress && timeline.Bundle != null)
                        {
                            TimeLimitedBundleDialog.ShowInProgress(highlight.UserTimeline, timeline.StepTemplate as InAppPurchaseTimelineStepBundle, "shop_highlight");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A valid live image takes precedence; only time-limited bundles pass one. Otherwise the
        /// bundled sprite is loaded, and with neither the sprite name is cleared. Nothing happens
        /// when no ScalingSprite is assigned.
        /// </summary>
        private void SetSprite(liveconfig.LiveImage liveImage, ScalingSprite scaleSprite)
        {
            if (ScalingSprite)
            {
                if (liveImage != null && LiveConfigUtils.IsValid(liveImage))
                {
                    ScalingSprite.Mode = UIScalingSprite.ScalingMode.ScaleToFillAuto;
                    ResourceLoader.Instance.LoadUrlOrAssetInto(ScalingSprite, liveImage.url, liveImage.sprite, liveImage.bounds);
                }
                else if(scaleSprite != null)
                {
                    ScalingSprite.Mode = UIScalingSprite.ScalingMode.ScaleToFillAuto;
                    ResourceLoader.Instance.LoadInto(ScalingSprite, scaleSprite, true);
                }
                else
                {
                    ScalingSprite.spriteName = null;
                }
            }
        }
    }
}
