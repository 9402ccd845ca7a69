/*
 * Base for the notification classes. The manager creates an instance, sets Manager and Profile,
 * and calls PopulateFromTo to copy the id, type, timestamp and source object. It then calls
 * OnAdded, which stores the period and dispatches to the hook for that period. The sync and live
 * hooks both lead to OnAddedNonHistoric unless a subclass overrides them without calling base.
 * Shared helpers post to alliance chat, queue a toast, record supersession and show the
 * notification's age.
 */
using System;
using com.torvinex.wolf.commands;

public abstract class NotificationBase {
    public UserProfile Profile;
    public NotificationsManager Manager;

    protected NotificationBase() {
    }

    public string Id {
        get;
        protected set;
    }

    public NotificationType Type {
        get;
        protected set;
    }

    public NotificationPeriod Period {
        get;
        protected set;
    }

    public bool TimeStampKnown {
        get; private set;
    }

    public DateTime Timestamp {
        get;
        private set;
    }

    /// <summary>
    /// Set by a later notification that answers this one; membership chat rows render blank once it
    /// is set.
    /// </summary>
    public NotificationBase SupersededBy {
        get;
        protected set;
    }

    public NotificationTO SrcNotificationTo {
        get;
        private set;
    }

    public virtual void PopulateFromTo(NotificationTO notificationTo) {
        SrcNotificationTo = notificationTo;
        Id = notificationTo.id;
        Type = notificationTo.type;
        SetTimestamp(notificationTo.timestamp);
    }

    public virtual void OnAdded(NotificationPeriod period) {
        Period = period;

        switch (period) {
            case NotificationPeriod.Historic:
                OnAddedHistoric();
                break;
            case NotificationPeriod.AtSync:
                OnAddedAtSync();
                break;
            case NotificationPeriod.Live:
                OnAddedLive();
                break;
        }
    }

    protected virtual void OnAddedHistoric() {
    }

    protected virtual void OnAddedNonHistoric(NotificationPeriod period) {
    }

    protected virtual void OnAddedAtSync() {
        OnAddedNonHistoric(NotificationPeriod.AtSync);
    }

    protected virtual void OnAddedLive() {
        OnAddedNonHistoric(NotificationPeriod.Live);
    }

    /// <summary>
    /// A timestamp of zero or less marks the time as unknown but leaves the previous Timestamp in
    /// place.
    /// </summary>
    public void SetTimestamp(long timestamp) {
        if (timestamp > 0) {
            SetTimestamp(DateUtils.UnixTimeStampToDateTime(timestamp));
        }
        else {
            TimeStampKnown = false;
        }
    }

    public void SetTimestamp(DateTime timestamp) {
        TimeStampKnown = true;
        Timestamp = timestamp;
    }

    protected void AddToAllianceChat(string text) {
        // Uses this notification's timestamp and tells the chat whether the notification came from
        // history.
        ChatNotification.AddToAllianceChat(text, Timestamp, Period == NotificationPeriod.Historic);
    }

    public void EnqueueToast() {
        // The toast is spawned and filled only when the canvas queue runs this action; a failed
        // spawn is logged.
        Session.Instance.Queues.QueueCanvas(canvas => {
            var toast = canvas.SpawnNotification();

            if (toast) {
                SetupToast(toast);
            }
            else {
                Logger.WarnCh("notification", "Failed to make toast");
            }
        });
    }

    protected virtual void SetupToast(Toast toast) {
        if (toast.Labels) {
            // Placeholder text shown by subclasses that queue a toast without overriding this
            // method.
            toast.Labels.SetText("Unimplemented", 0);
            toast.Labels.SetText2(GetType().Name + ".SetupToast(Toast toast)");
        }
    }

    public virtual void SetSupersededBy(NotificationBase parent) {
        SupersededBy = parent;
    }

    public void PopulateTimeAgo(UILabel label) {
        if (label) {
            if (TimeStampKnown) {
                var dt = ServerTime.Instance.GetCurrentTime() - Timestamp;

                // Text appears only for ages of at least 60 seconds and under 20 years; for
                // example, 90 seconds is shown, while 30 seconds or a time in the future gives an
                // empty label.
                if (dt.TotalDays < 20 * 365.25 && dt.TotalSeconds >= 60) {
                    label.text = Lang.Tran("battle-log-time-ago", "Time", DateUtils.CreateShortTimeSpanString(dt));
                }
                else {
                    label.text = string.Empty;
                }
            }
            else {
                label.text = string.Empty;
            }
        }
    }
}
