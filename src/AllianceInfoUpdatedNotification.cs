/*
 * Applies an alliance record from a live notification to the player's own alliance. It then
 * refreshes the alliance message of the day in the records when the alliance chat channel is the
 * active one.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

public class AllianceInfoUpdatedNotification : NotificationBase {
    private AllianceTO updatedAlliance;

    public AllianceInfoUpdatedNotification() {
    }

    public override void PopulateFromTo(NotificationTO notificationTo) {
        base.PopulateFromTo(notificationTo);

        updatedAlliance = notificationTo.allianceInfoUpdated;
    }

    protected override void OnAddedLive() {
        base.OnAddedLive();

        // Records for other alliances are ignored, as is any update before the profile has an
        // alliance.
        if (Profile.Alliance != null && updatedAlliance != null && Profile.Alliance.Id == updatedAlliance.id) {
            Profile.Alliance.PopulateFromTO(updatedAlliance);

            if (Session.Instance.Chat.ActiveChannel != null && Session.Instance.Chat.ActiveChannel.Scope == ChatTO.Scope.Alliance) {
                UserProfile.Current.Records.InsertAllianceMotDIfRequired();
            }
        }
    }
}
