/*
 * Drives a HUD button that advertises an in-app purchase bundle. Start reads the refresh interval
 * and subscribes Setup to live config changes and profile timeline updates. It leaves the object
 * active only when bundle timelines or time-limited bundles are on and IAPs aren't disabled.
 * OnEnable starts a coroutine that calls Setup immediately and then after every interval, and
 * OnDisable stops it. Setup prefers a time-limited bundle and falls back to the timeline whose
 * bundle ends soonest. It shows switchRoot only if one of them was found, and the recorded bundle
 * decides what a click opens and tracks.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.config;

public class InAppPurchaseBundleButton : MonoBehaviour
{
    [SerializeField] private GameObject switchRoot;
    [SerializeField] private ButtonSymbol button;
    [SerializeField] private Countdown countdown;
    [SerializeField] private UILabel headline;
    [SerializeField] private UIScalingSprite buttonImage;

    private UserTimeline timelineShown;
    private TimeLimitedBundle timeLimitedBundleShown;
    private Coroutine bundleCheck;
    /// <summary>
    /// Holds 60 only until Start replaces it with the configured refresh time.
    /// </summary>
    private float secondsUntilnextCheck = 60f;

    private void Start()
    {
        secondsUntilnextCheck = Config.Shared.uiConfig.bundleHUDRefreshTimeInSeconds;
        Config.LiveHandle.ConfigChanged += Setup;

        // Deactivating here triggers OnDisable, which stops the coroutine that OnEnable started.
        gameObject.SetActive((ConfigUtils.Resolve(Config.Shared.feature.bundleTimelines, false) || LiveConfigHandle.TimeLimitedBundlesEnabled) && !ConfigUtils.Resolve(Config.Shared.feature.disableIAPs, false));
        // The timeline subscription exists only if a profile was present at Start. OnDestroy
        // checks HasProfile again before unsubscribing.
        if (Session.HasProfile)
        {
            Session.Instance.Profile.Timelines.Updated += Setup;
        }
    }

    private void OnEnable()
    {
        if (!ConfigUtils.Resolve(Config.Shared.feature.disableIAPs, false))
        {
            bundleCheck = StartCoroutine(RefreshBundle());
        }
    }

    private void OnDisable()
    {
        if (bundleCheck != null)
        {
            StopCoroutine(bundleCheck);
        }
    }

    private void OnDestroy()
    {
        Config.LiveHandle.ConfigChanged -= Setup;
        if (Session.HasProfile)
        {
            Session.Instance.Profile.Timelines.Updated -= Setup;
        }
    }

    private void Setup()
    {
        // Unity's overloaded bool check returns false for a destroyed component that is still
        // subscribed to config, timeline or countdown events, so such calls stop here.
        if (!this)
        {
            return;
        }

        // A time-limited bundle takes precedence. The timeline path runs only when none is shown.
        bool setButtonVisible = SetUpForTimeLimitedBundles();
        if (!setButtonVisible)
            setButtonVisible = SetUpForTimelineBundles();

        if (switchRoot != null)
        {
            switchRoot.SetActive(setButtonVisible);
        }
    }

    private bool SetUpForTimeLimitedBundles()
    {
        if (LiveConfigHandle.TimeLimitedBundlesEnabled == false || ConfigUtils.Resolve(Config.Shared.feature.disableIAPs, false))
        {
            timeLimitedBundleShown = null;
            return false;
        }

        var bundle = Config.LiveHandle.GetBundleToShowOnHud(Config.Shared, LiveConfigHandle.DebugTimeLimitedBundles);

        if (bundle != null)
        {
            // The UI is redrawn only when id, bundle, start time or end time differ from the
            // bundle already shown. An unchanged bundle still returns true without touching the
            // UI.
            bool isBundleDifferent = timeLimitedBundleShown == null || AreBundlesDifferent(bundle, timeLimitedBundleShown);
            if (isBundleDifferent)
            {
                InAppPurchaseBundle bundleToShow = Config.Shared.GetInAppPurchaseBundleById(bundle.bundle);

                // If the bundle id isn't found in config, the previously shown bundle and UI are
                // kept, and the method still returns true.
                if (bundleToShow != null)
                {
                    timeLimitedBundleShown = bundle;

                    if (headline != null)
                    {
                        string name = bundleToShow.bundleName;

                        // Headline priority is hudTextOverride, then nameOverride, then the
                        // configured bundle name. The chosen string is passed through Lang.Tran.
                        if (!string.IsNullOrEmpty(timeLimitedBundleShown.hudTextOverride))
                        {
                            name = timeLimitedBundleShown.hudTextOverride;
                        }
                        else if (!string.IsNullOrEmpty(timeLimitedBundleShown.nameOverride))
                        {
                            name = timeLimitedBundleShown.nameOverride;
                        }

                        headline.text = Lang.Tran(name);
                    }

                    if (countdown)
                    {
                        countdown.gameObject.SetActive(true);

                        countdown.SetTargetTime(DateUtils.UnixTimeStampToDateTime((long)timeLimitedBundleShown.endTime));
                        // When the countdown finishes, Setup runs again to pick the next bundle or
                        // hide the button.
                        countdown.OnFinished += Setup;
                    }

                    if(buttonImage && bundleToShow.buttonPortrait != null)
                    {
                        ResourceLoader.Instance.LoadInto(buttonImage, bundleToShow.buttonPortrait, true);
                    }
                }
            }

            return true;
        }

        // Clearing the field makes the next bundle found count as different, so it gets fully
        // drawn.
        timeLimitedBundleShown = null;
        return false;
    }

    private bool SetUpForTimelineBundles()
    {
        // Recomputed on every Setup call, and null when no profile exists.
        timelineShown = Session.HasProfile ? Session.Instance.Profile.Timelines.GetTimelineWithBundleEndingSoonest() : null;

        if (timelineShown != null)
        {
            if (countdown)
            {
                // The countdown is shown only when the timeline has a next event to count down to.
                countdown.gameObject.SetActive(timelineShown.NextEvent != null);
                if (timelineShown.NextEvent != null)
                {
                    countdown.SetTargetTime(timelineShown.NextEvent.Value);
                }
            }

            // A timeline without a bundle still keeps the button visible, but the headline and
            // image keep their previous contents.
            if (timelineShown.Bundle != null)
            {
                if (headline != null)
                {
                    headline.text = Lang.Tran(timelineShown.Bundle.bundleName);
                }

                if (buttonImage && timelineShown.Bundle.buttonPortrait != null)
                {
                    ResourceLoader.Instance.LoadInto(buttonImage, timelineShown.Bundle.buttonPortrait, true);
                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Opens the dialog for whichever bundle is recorded, checking the time-limited one first, and
    /// always tracks bundle.click. With neither recorded, the event is sent with no parameters.
    /// </summary>
    private void BundleClicked()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();

        if (timeLimitedBundleShown != null)
        {
            Analytics.AddTimeLimitedBundleParameters(parameters, timeLimitedBundleShown);

            TimeLimitedBundleDialog.ShowInProgress(timeLimitedBundleShown, "hud_button");
        }
        else if (timelineShown != null)
        {
            parameters["iap_timeline"] = timelineShown.Template.id;
            parameters["iap_bundle"] = timelineShown.Bundle.id;
            Analytics.AddBundleParameters(parameters, timelineShown.Template, timelineShown.StepTemplate);

            timelineShown.OpenDialog("hud_button");
        }

        Analytics.TrackEvent("bundle.click", parameters);
    }

    private System.Collections.IEnumerator RefreshBundle()
    {
        // Loops until OnDisable stops it or the object is destroyed. Setup runs before the first
        // wait, so the button is set up as soon as it is enabled.
        while (true)
        {
            Setup();
            yield return new WaitForSeconds(secondsUntilnextCheck);
        }
    }

    /// <summary>
    /// Two nulls count as the same and one null counts as different. Otherwise only id, bundle,
    /// start time and end time are compared, and any other fields are ignored.
    /// </summary>
    private bool AreBundlesDifferent(TimeLimitedBundle b1, TimeLimitedBundle b2)
    {
        if (b1 == null && b2 == null)
        {
            return false;
        }
        else if (b1 == null && b2 != null)
        {
            return true;
        }
        else if (b1 != null && b2 == null)
        {
            return true;
        }

        bool same = b1.id == b2.id
            && b1.bundle == b2.bundle
            && b1.startTime == b2.startTime
            && b1.endTime == b2.endTime;

        return !same;
    }
}
