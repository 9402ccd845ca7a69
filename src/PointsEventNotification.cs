/*
 * On live notifications, sets the player's event points from the update's participation. When a
 * contributor is named and contributions for that event are held, it passes that contributor's
 * points to them.
 */
using com.torvinex.wolf.commands;

public class PointsEventNotification : NotificationBase {
    private PointsEventChangeTO changeTo;

    public PointsEventNotification() {
    }

    public override void PopulateFromTo(NotificationTO notificationTo) {
        base.PopulateFromTo(notificationTo);

        changeTo = notificationTo.pointsEventChange;
    }

    protected override void OnAddedLive() {
        base.OnAddedLive();

        // Without event points on the profile, the whole update is dropped, including the
        // contributor part.
        if (Profile.EventPoints != null) {
            var participation = changeTo.eventParticipation;
            Profile.EventPoints.SetPoints(participation.points);

            UserEventContributions contributions;

            if (!string.IsNullOrEmpty(changeTo.contributorClide) && Profile.EventPoints.Contributions.TryGetValue(participation.eventId, out contributions)) {
                contributions.ContributorUpdate(changeTo.contributorClide, changeTo.contributorPoints);
            }
        }
    }
}
