/*
 * Keeps one UserTimeline per configured timeline, keyed by id, rebuilding them on each profile
 * load and restoring saved statuses. A new client context triggers Update when bundle timelines
 * are enabled and IAPs are not disabled. Update is throttled, advances every timeline to server
 * time, and if any changed, sends all statuses to the server and raises Updated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

public class UserTimelines : PlayerComponent {
    private long nextUpdateTime;

    private readonly Dictionary<string, UserTimeline> timelines = new Dictionary<string, UserTimeline>();

    public override void SetParent(PlayerProfile profile) {
        base.SetParent(profile);
        // The handler is subscribed only when a session exists at this point.
        if (Session.Exists) {
            Session.Instance.Context.OnNewContext += HandleOnNewContext;
        }
    }

    public event Action Updated;

    public UserTimeline GetTimelineWithBundleEndingSoonest() {
        var ordered = timelines.Where(t => t.Value.StepStatus == TimelineStatusTO.Status.InProgress && t.Value.Bundle != null).Select(t => t.Value).ToList();
        // Sorts by ascending NextEvent, treating a missing one as DateTime.MinValue so those
        // timelines come first; Math.Sign reduces the long tick difference to an int comparison
        // result.
        ordered.Sort((a, b) => Math.Sign((a.NextEvent.HasValue ? a.NextEvent.Value : DateTime.MinValue).Ticks - (b.NextEvent.HasValue ? b.NextEvent.Value : DateTime.MinValue).Ticks));
        return ordered.FirstOrDefault();
    }

    public UserTimeline GetTimelineById(string id) {
        if (!string.IsNullOrEmpty(id) && timelines.ContainsKey(id))
            return timelines[id];
        if (!string.IsNullOrEmpty(id))
            Logger.ErrorCh("timeline", ErrorCodes.TimelineError, "Time line with id " + id + " does not exist");
        return null;
    }

    private void HandleOnNewContext(ClientContext obj) {
        if (ConfigUtils.Resolve(Config.Shared.feature.bundleTimelines, false) && !ConfigUtils.Resolve(Config.Shared.feature.disableIAPs, false)) {
            Update();
        }
    }

    public override void PopulateFromTO(PlayerTO to) {
        base.PopulateFromTO(to);

        foreach (var timeline in timelines) {
            timeline.Value.OnDestroy();
        }
        timelines.Clear();

        // Every configured timeline starts as a fresh Inactive instance, so timelines with no
        // saved status begin from scratch, and saved statuses for timelines no longer in config
        // are only logged.
        foreach (var bundleTemplate in Config.Shared.inAppPurchaseBundleTimelines) {
            timelines[bundleTemplate.id] = new UserTimeline(bundleTemplate);
        }

        if (to.profileExtra != null) {
            foreach (var status in to.profileExtra.timelineStatuses) {
                UserTimeline timeline = null;
                if (timelines.TryGetValue(status.timelineId, out timeline)) {
                    timeline.PopulateFromTO(status);
                } else {
                    Logger.WarnCh("timeline", "Timeline has been erased: " + status.timelineId);
                }
            }
        }
    }

    public override void PopulateToTO(PlayerTO to) {
        base.PopulateToTO(to);

        // The saved statuses are cleared first so the array holds exactly one entry per current
        // timeline.
        ArrayUtils.ClearArray(ref to.profileExtra.timelineStatuses);
        ArrayUtils.AddToArray(ref to.profileExtra.timelineStatuses ,timelines.Values.Select(t => t.PopulateToTO()));
    }

    public void Update() {
        var now = ServerTime.Instance.GetCurrentTimeLong();

        // Throttle to 1 update every 10s
        if (nextUpdateTime > now) {
            return;
        }
        // Example: an update at 50,000 blocks further updates until now reaches 60,000.
        nextUpdateTime = now + 10000;

        var anyChanges = false;
        // Decay timelines
        foreach (var timeline in timelines.Values) {
            if (timeline.Update(now)) {
                anyChanges = true;
            }
        }

        if (anyChanges) {
            // There's been change, send to server now
            comms.SetInAppPurchaseTimelinesCommand.CreateAndEnqueue(timelines.Values.Select(t => t.PopulateToTO()).ToList());

            if (Updated != null) {
                Updated();
            }
        }
    }

    public UserTimeline GetInProgressTimelineWithSKU(string skuId) {
        foreach (var timeline in timelines.Values) {
            // Returns the first matching timeline in dictionary enumeration order.
            if (timeline.Bundle != null && timeline.StepStatus == TimelineStatusTO.Status.InProgress && timeline.Bundle.sku_id == skuId) {
                return timeline;
            }
        }
        return null;
    }
}
