/*
 * Drives one in-app-purchase timeline as a state machine in which each step passes through
 * Countdown, InProgress, Cooldown and Finished before the next step begins, or the timeline
 * returns to Inactive if it is repeatable. Update takes the current time and reruns ProcessStatus
 * until it reports waiting. On any change it recomputes NextEvent, queues the offer dialog and
 * tracks analytics. The persisted position is stepStartTime, StepStatus and StepTemplate, saved
 * and restored through TimelineStatusTO.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class UserTimeline 
{
    public readonly InAppPurchaseTimeline Template;

    public UserTimeline(InAppPurchaseTimeline template)
    {
        Logger.InfoCh("timeline", "Creating timeline " + GetHashCode() + " for " + template.id);

        this.Template = template;
    }

    /// <summary>
    /// Start of the current phase, in the same units as now; step durations in seconds are
    /// multiplied by 1000 before being compared against it, and each transition resets it to now.
    /// </summary>
    private long stepStartTime = 0;

    public TimelineStatusTO.Status StepStatus { get; private set; }

    public InAppPurchaseTimelineStep StepTemplate { get; private set; }

    /// <summary>
    /// When the current phase is due to end, or null for Inactive, Finished, or a phase that ends
    /// on a requirement; only DeduceStatusExpiry sets it.
    /// </summary>
    public DateTime? NextEvent { get; private set; }

    public InAppPurchaseBundle Bundle {
        get {
            var bundleStep = this.StepTemplate as InAppPurchaseTimelineStepBundle;
            return bundleStep == null ? null : bundleStep.bundle;
        }
    }

    public void OnDestroy() {
    }

    public TimelineStatusTO PopulateToTO() {
        return new TimelineStatusTO {
            stepStartTime = stepStartTime,
            status = StepStatus,
            timelineId = Template.id,
            timelineStepId = StepTemplate == null ? null : StepTemplate.id
        };
    }

    public void PopulateFromTO(TimelineStatusTO to) {
        stepStartTime = to.stepStartTime;

        // A saved step is restored only if its id still exists in this timeline's steps; otherwise
        // the timeline falls back to Inactive with no step. A mismatched timelineId is only
        // logged, and the step is still looked up by id in shared config.
        if (!string.IsNullOrEmpty(to.timelineStepId) && Template.steps.Any(stepConfig=>stepConfig.id == to.timelineStepId)) {
            if (to.timelineId != Template.id) {
                Logger.WarnCh("timeline", "Timeline mismatch: " + to.timelineId + " != " + Template.id);
            }
            StepTemplate = Config.Shared.GetInAppPurchaseBundleTimelineStepById(to.timelineStepId);
            StepStatus = to.status;
            DeduceStatusExpiry();
        } else {
            if (!string.IsNullOrEmpty(to.timelineStepId)) {
                Logger.WarnCh("timeline", "Step " + to.timelineStepId + " not found in timeline " + Template.id);
            }
            StepTemplate = null;
            StepStatus = TimelineStatusTO.Status.Inactive;
        }
    }

    public void BumpUpdate(long now) {
        var oldStepStartTime = stepStartTime;
        
        // Requires a current step. Moving the start back by the step duration makes a timed
        // InProgress step count as expired at now on the next Update; example: duration 60 and now
        // 1,000,000 give 940,000.
        stepStartTime = now - StepTemplate.duration * 1000;
        Logger.InfoCh("timeline", "Bumping along timeline " + Template.id + " template=" + (StepTemplate == null ? null : StepTemplate.id) + " " + StepStatus + " stepStartTime was " + DateUtils.UnixTimeStampToDateTime(oldStepStartTime) + " now " + DateUtils.UnixTimeStampToDateTime(stepStartTime));
    }

    public bool Update(long now) {
        // Snapshot of the position, compared after processing to decide whether anything changed.
        var oldTime = stepStartTime;
        var oldStatus = StepStatus;
        var oldTemplate = StepTemplate;

        // Check the timeline requirement has been met
        var timelineRequirementMet = Requirements.Eval(Template.requirement);
        
        // Check that at least one step has a requirement met for a product we 
        // hint we might offer (from Shop UI).
        //
        // We used to just default first step, but often if the first step requirement
        // is not met, the timeline can never progress since either:
        // a) There are no further steps
        // b) The following steps hit Mantle's 10 second limit
        var isAnyBundleStepRequirementMet = false;
        if (timelineRequirementMet) {
            // True for a bundle step whose bundle requirement holds, and for a wait step whose
            // waitUntil is not yet met or whose duration exceeds 10.
            isAnyBundleStepRequirementMet = Template.steps.Any(step => {
                var bundleStep = step as InAppPurchaseTimelineStepBundle;
                if (bundleStep != null && bundleStep.bundle != null && Requirements.Eval(bundleStep.bundle.requirement)) {
                    return true;
                }
                
                var waitStep = step as InAppPurchaseTimelineStepWait;
                if (waitStep != null) {
                    if (!Requirements.Eval(waitStep.waitUntil) || waitStep.duration > 10) {
                        return true;   
                    }
                }

                return false;
            });
        }
        
        if (isAnyBundleStepRequirementMet) {
            var count = 0;
            // ProcessStatus returns false after a transition, so the loop keeps going until no
            // further phase can complete at now; for example, a Countdown with countdownBefore 0
            // moves straight to InProgress within the same call.
            while (!ProcessStatus(now)) {
                Logger.InfoCh("timeline", "Unsettled timeline", Template.id, "from", oldTemplate == null ? "NULL" : oldTemplate.id, oldStatus, DateUtils.UnixTimeStampToDateTime(oldTime), "to", StepTemplate == null ? "NULL" : StepTemplate.id, StepStatus, DateUtils.UnixTimeStampToDateTime(stepStartTime));
                if (++count >= 1000) { // To avoid client hanging in loop on timeline config error
                    Logger.ErrorCh("timeline", -1, "Timeline " + Template.id + " contains infinite (>" + 1000 + ") loop");
                    break;
                }
            }
        } else {
            // The first requirement isn't met. If we're not in a finished step (i.e. the last
            // purchase is still counting down for purchase, then reset.
            if (StepStatus != TimelineStatusTO.Status.Inactive && StepStatus != TimelineStatusTO.Status.Finished) {
                if (timelineRequirementMet) {
                    Logger.WarnCh("timeline", "Timeline with no valid steps", Template.id);
                }
                StepStatus = TimelineStatusTO.Status.Inactive;
            } 
                      
            // The step and start time are cleared whatever the status, so a Finished status can
            // remain with no step.
            stepStartTime = 0;
            StepTemplate = null;
        }

        // StepTemplate is compared by reference.
        var changed = oldTime != stepStartTime || oldStatus != StepStatus || oldTemplate != StepTemplate;
        if(changed) {
            DeduceStatusExpiry();
            Logger.InfoCh("timeline", "Timeline " + GetHashCode() + " transition", Template.id, "from", oldTemplate == null ? "NULL" : oldTemplate.id, oldStatus, DateUtils.UnixTimeStampToDateTime(oldTime), "to", StepTemplate == null ? "NULL" : StepTemplate.id, StepStatus, DateUtils.UnixTimeStampToDateTime(stepStartTime));
            if (StepStatus == TimelineStatusTO.Status.InProgress) {
                var bundleStep = StepTemplate as InAppPurchaseTimelineStepBundle;
                if (bundleStep != null) {
                    // The canvas callback runs later, so the state at queue time is captured and
                    // the dialog opens only if the timeline has not moved since then.
                    var queuedStepStartTime = stepStartTime;
                    var queuedStepStatus = StepStatus;
                    var queuedStepTemplate = StepTemplate;
                    Session.Instance.Queues.QueueCanvas(delegate(CanvasHud canvas) {
                        if (stepStartTime == queuedStepStartTime && StepStatus == queuedStepStatus && StepTemplate == queuedStepTemplate) {
                            OpenDialog("automatic");
                        } else {
                            Logger.InfoCh("timeline", "Discarding invalid dialog from " + GetHashCode() + " " + Template.id);
                        }
                    }, null, SessionCallbackQueues.CanvasPriority.Standard);
                }
                if (Bundle != null) {
                    var eventData = new Dictionary<string, string>();
                    eventData.Add("iap_timeline", Template.id);
                    eventData.Add("iap_bundle", Bundle.id);
                    Analytics.AddBundleParameters(eventData, Template, StepTemplate);
                    Analytics.TrackEvent("bundle.start", eventData);
                }
            } else if (oldStatus == TimelineStatusTO.Status.InProgress) {
                var oldBundleStep = oldTemplate as InAppPurchaseTimelineStepBundle;
                if (oldBundleStep != null && oldBundleStep.bundle != null) {
                    var eventData = new Dictionary<string, string>();
                    eventData.Add("iap_timeline", Template.id);
                    eventData.Add("iap_bundle", oldBundleStep.bundle.id);
                    Analytics.AddBundleParameters(eventData, Template, StepTemplate);
                    Analytics.TrackEvent("bundle.finish", eventData);
                }
            } 
        }

        return changed;
    }

    public void OpenDialog(string trafficSource) {
        // The flag defaults to false when unresolved, so the dialog shows unless IAPs are
        // explicitly disabled.
        if (!ConfigUtils.Resolve(Config.Shared.feature.disableIAPs, false)) {
            TimeLimitedBundleDialog.ShowInProgress(this, StepTemplate as InAppPurchaseTimelineStepBundle, trafficSource);
        }
    }

    private void DeduceStatusExpiry() {
        NextEvent = null;
        switch(StepStatus) {
        case TimelineStatusTO.Status.Inactive:
        break;
            
        case TimelineStatusTO.Status.Countdown:
            if (StepTemplate != null) {
                // Example: start 100,000 with countdownBefore 30 gives an event at 130,000.
                NextEvent = DateUtils.UnixTimeStampToDateTime(stepStartTime + StepTemplate.countdownBefore * 1000);
            }
        break;
            
        case TimelineStatusTO.Status.InProgress:
            var waitStep = StepTemplate as InAppPurchaseTimelineStepWait;
            // A wait step with a waitUntil requirement ends when that requirement holds rather
            // than at a time, so it has no NextEvent.
            if (waitStep != null && waitStep.waitUntil != null) {
                NextEvent = null;
            } else if (StepTemplate != null) {
                NextEvent = DateUtils.UnixTimeStampToDateTime(stepStartTime + StepTemplate.duration * 1000);
            }
            break;
        
        case TimelineStatusTO.Status.Cooldown:
            if (StepTemplate != null) {
                NextEvent = DateUtils.UnixTimeStampToDateTime(stepStartTime + StepTemplate.cooldownAfter * 1000);
            }
        break;
            
        case TimelineStatusTO.Status.Finished:
            NextEvent = null;
            break;
        }
    }

    private bool ProcessStatus(long now) {
        var waiting = false;

        // A bundle step whose bundle is missing or no longer meets its requirement is forced to
        // Finished before the switch, so the Finished case advances to the next step in the same
        // pass.
        var bundleStep = StepTemplate as InAppPurchaseTimelineStepBundle;
        if (bundleStep != null) {
            if (bundleStep.bundle == null || !Requirements.Eval(bundleStep.bundle.requirement)) {
                StepStatus = TimelineStatusTO.Status.Finished;
                stepStartTime = now;
            }
        }
        
        switch(StepStatus) {
        case TimelineStatusTO.Status.Inactive:
            if (Requirements.Eval(Template.requirement)) {
                // First throws on an empty steps array.
                StepTemplate = Template.steps.First();
                StepStatus = TimelineStatusTO.Status.Countdown;
                stepStartTime = now;
            } else {
                waiting = true;
            }
            break;
        
        case TimelineStatusTO.Status.Countdown:
            // Countdown ends once countdownBefore seconds have passed; then the offer phase starts
            // with a fresh start time.
            var startOffer = now >= stepStartTime + StepTemplate.countdownBefore * 1000;
            if (startOffer) {
                StepStatus = TimelineStatusTO.Status.InProgress;
                stepStartTime = now;
            } else {
                waiting = true;
            }
            break;
        
        case TimelineStatusTO.Status.InProgress:
            var waitStep = StepTemplate as InAppPurchaseTimelineStepWait;
            bool expired;
            if (waitStep != null && waitStep.waitUntil != null) {
                // A waitUntil step ends when its requirement holds, ignoring duration.
                expired = Requirements.Eval(waitStep.waitUntil);
            } else {
                expired = now >= stepStartTime + StepTemplate.duration * 1000;
            }
            if (expired) {
                StepStatus = TimelineStatusTO.Status.Cooldown;
                stepStartTime = now;
            } else {
                waiting = true;
            }
            break;
        
        case TimelineStatusTO.Status.Cooldown:
            var end = now >= stepStartTime + StepTemplate.cooldownAfter * 1000;
            if (end) {
                StepStatus = TimelineStatusTO.Status.Finished;
                stepStartTime = now;
            } else {
                waiting = true;
            }
            break;
        
        case TimelineStatusTO.Status.Finished:
            // Finished with no step is the resting state of a non-repeatable timeline that has run
            // out of steps.
            if (StepTemplate == null) {
                waiting = true;
                break;
            }
            // FindIndex gives -1 when the id is missing, so adding 1 restarts at step 0; example:
            // finishing step 1 of 3 gives index 2.
            var index = Array.FindIndex(Template.steps, step => step.id == StepTemplate.id) + 1;
            if (index < Template.steps.Length) {
                StepTemplate = Template.steps[index];
                stepStartTime = now;
                StepStatus = TimelineStatusTO.Status.Countdown;
            } else if (Template.repeatable) {
                // Not waiting, so the loop runs again and the Inactive case re-checks the timeline
                // requirement.
                StepTemplate = null;
                stepStartTime = now;
                StepStatus = TimelineStatusTO.Status.Inactive;
            } else {
                // Status stays Finished with no step, which later passes treat as waiting.
                StepTemplate = null;
                stepStartTime = now;
                waiting = true;
            }
            break;
        }

        return waiting;
    }
}
