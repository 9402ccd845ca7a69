/*
 * Turns server notification objects into typed notification instances and delivers each id once. A
 * table built in the constructor maps notification types to classes. Add skips ids already seen
 * and buffers live notifications that arrive before a profile exists, for
 * FlushPreSyncLiveNotifications to replay. Otherwise it creates the instance, runs OnAdded with
 * the period and raises Added. Notifications that answer earlier ones use RegisterSupersedable and
 * SupersedPastNotificationsOf to mark them.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.liveconfig;

public class NotificationsManager {
    /// <summary>
    /// True only while the array overload of Add runs its batch; read through
    /// IsCurrentlyProcessing.
    /// </summary>
    private bool currentlyProcessing;

    public event Action<NotificationBase> Added;
    private Dictionary<NotificationType, Type> typeToClass = new Dictionary<NotificationType, Type>();
    /// <summary>
    /// Ids of every notification handed to Create, used to drop repeats across batches and periods.
    /// </summary>
    private readonly HashSet<string> pastNotificationIds = new HashSet<string>();
    /// <summary>
    /// Live notifications received while the session had no profile; FlushPreSyncLiveNotifications
    /// replays them.
    /// </summary>
    private List<NotificationTO> preSyncLiveNotifications = new List<NotificationTO>();
    private List<NotificationBase> supersedables = new List<NotificationBase>();

    public NotificationsManager() {
        Register<ChatNotification>(NotificationType.Chat);
        Register<AllianceMembershipNotification>(NotificationType.AllianceMembership);
        Register<AllianceInfoUpdatedNotification>(NotificationType.AllianceInfoUpdated);
        Register<ProjectStatusNotification>(NotificationType.ProjectStatus);
        Register<ProjectDonationNotification>(NotificationType.ProjectDonation);
        Register<BattleResultNotification>(NotificationType.BattleResult);
        Register<ContestStateChangeNotification>(NotificationType.ContestStageChange);
        Register<WarProgressUpdateNotification>(NotificationType.WarProgressUpdate);
        Register<WarProgressNotification>(NotificationType.WarProgress);
        Register<RewardNotification>(NotificationType.Reward);
        Register<ContestParticipantUpdateNotification>(NotificationType.ContestParticipantUpdate);
        Register<AllianceLeagueChangeNotification>(NotificationType.AllianceLeagueChange);
        Register<SystemMessageNotification>(NotificationType.SystemMessage);
        Register<ShieldChangedNotification>(NotificationType.ShieldChanged);
        Register<PointsEventNotification>(NotificationType.PointsEventChanged);
    }

    private void Register<T>(NotificationType key) where T : NotificationBase {
        // A later registration for the same type replaces the earlier class.
        typeToClass[key] = typeof(T);
    }

    public void Add(NotificationTO[] tos, NotificationPeriod period) {
        currentlyProcessing = true;

        // Sorts the caller's array in place, oldest first, so notifications are applied in time
        // order, for example an approval after the request it answers.
        Array.Sort(tos, (a, b) => a.timestamp.CompareTo(b.timestamp));

        foreach (var to in tos) {
            Add(to, period);
        }

        currentlyProcessing = false;
    }

    public void Add(NotificationTO to, NotificationPeriod period) {
        if (!pastNotificationIds.Contains(to.id)) {
            // Ids are recorded only once a profile exists, so a buffered or dropped notification
            // can still be added later.
            if (Session.Instance.Profile == null) {
                if (period == NotificationPeriod.Live) {
                    preSyncLiveNotifications.Add(to);
                }
                else {
                    // Non-live notifications that arrive without a profile are only logged and are
                    // not kept.
                    Logger.WarnCh("notification", "Notification added while profile is null. " + to.type + " " + to.id + " " + to.timestamp);
                }
            }
            else {
                // The id is recorded before Create, so a notification whose type has no class
                // mapping is still treated as seen.
                pastNotificationIds.Add(to.id);
                var notification = Create(to);

                if (notification != null) {
                    notification.OnAdded(period);

                    // Added fires after OnAdded, so listeners see the notification with its period
                    // set and its effects already applied.
                    if (Added != null) {
                        Added(notification);
                    }
                }
            }
        }
    }

    public void FlushPreSyncLiveNotifications() {
        if (preSyncLiveNotifications != null && Session.Instance.Profile != null) {
            foreach (var to in preSyncLiveNotifications) {
                // Replays each buffered notification as live; a duplicate id in the buffer is
                // skipped by the id check.
                Add(to, NotificationPeriod.Live);
            }

            preSyncLiveNotifications.Clear();
        }
    }

    public NotificationBase Create(NotificationTO to) {
        Type cls = null;
        typeToClass.TryGetValue(to.type, out cls);

        // Activator.CreateInstance needs a public parameterless constructor, which is why each
        // notification class declares an empty one.
        var notification = cls != null ? (NotificationBase)Activator.CreateInstance(cls) : null;

        if (notification != null) {
            // Manager and Profile are set before PopulateFromTo, so subclasses can use them while
            // populating.
            notification.Manager = this;
            notification.Profile = Session.Instance.Profile;
            notification.PopulateFromTo(to);
        }
        else {
            Logger.WarnCh("comms", "Failed to find class mapping for ", to.type);
        }

        return notification;
    }

    public void RegisterSupersedable(NotificationBase notification) {
        // Membership in the list is checked by reference, so the same instance is kept only once.
        if (!supersedables.Contains(notification)) {
            supersedables.Add(notification);
        }
    }

    public void SupersedPastNotificationsOf(NotificationBase parent, System.Predicate<NotificationBase> matcher) {
        // The count is read once, and the matcher alone decides which entries are marked; the
        // parent is skipped only if the matcher excludes it.
        for (int i = 0, count = supersedables.Count; i < count; i++) {
            var supersedable = supersedables[i];

            if (matcher(supersedable)) {
                supersedable.SetSupersededBy(parent);
            }
        }
    }

    public bool IsCurrentlyProcessing() {
        return this.currentlyProcessing;
    }

    /// <summary>
    /// Debug messages have no server id, so each is given a local id from its time and text for the
    /// duplicate check; the same message pushed again on a later config change stays a duplicate.
    /// </summary>
    public void AddDebugMessage(DebugMessage message) {
        var notificationTo = new NotificationTO {
            id = "debug:" + message.startTime + ":" + message.endTime + ":" + message.translatedMessage + ":" + message.message,
            type = NotificationType.SystemMessage,
            timestamp = (long)message.startTime,
            systemMessage = new SystemMessageTO {
                langKey = message.translatedMessage,
                fallbackText = message.message,
                expiry = (long)message.endTime,
                scope = SystemMessageTO.Scope.Prompt
            }
        };

        // Goes through the same duplicate check and pre-profile buffering as server notifications.
        Add(notificationTo, NotificationPeriod.Live);
    }
}
