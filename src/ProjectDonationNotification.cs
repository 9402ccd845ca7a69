/*
 * Represents a donation to an alliance project and builds its display text. The project template
 * comes from shared config when the notification is populated and again after each add. On add,
 * the donation is applied to the project state of the player's alliance if its projects are
 * loaded. The other methods resolve the donor's name and fill the substitution dictionary used by
 * the message and the toast.
 */
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using UnityEngine;

public class ProjectDonationNotification : NotificationBase {
    private AllianceProjectDonationNotifcationTO donation;
    private AllianceProjectTemplate template;

    public ProjectDonationNotification() {
    }

    public override void PopulateFromTo(NotificationTO notificationTo) {
        base.PopulateFromTo(notificationTo);
        donation = notificationTo.projectDonation;
        template = Config.Shared.GetAllianceProjectById(donation.projectTemplateId);
    }

    public override void OnAdded(NotificationPeriod period) {
        base.OnAdded(period);

        // Runs for every period; the state update needs a profile, an alliance and loaded
        // projects, and is skipped otherwise.
        if (Session.HasProfile) {
            var myAlliance = Session.Instance.Profile.Alliance;

            if (myAlliance != null && donation != null) {
                var projects = myAlliance.Projects;

                if (projects != null && projects.Loaded) {
                    // FindOrCreate lets a donation to a project that is not yet tracked create its
                    // state.
                    var state = projects.FindOrCreateStateByTemplateId(donation.projectTemplateId);

                    if (state != null) {
                        state.UpdateDonation(donation);
                    }
                }

                template = Config.Shared.GetAllianceProjectById(donation.projectTemplateId);
            }
        }
    }

    public string Clide { get { return donation.clide; } }

    public AllianceMember GetMember() {
        var myAlliance = Session.Instance.Profile.Alliance;
        return myAlliance.Members.Find(donation.clide);
    }

    public string GetMemberName() {
        var member = GetMember();
        // Prefers the current member name, then the name in the donation, then the localised
        // "Someone" when both are empty.
        var memberName = member == null ? donation.playerName : member.Name;

        if (string.IsNullOrEmpty(memberName)) {
            memberName = Lang.Tran("someone", "Someone");
        }

        return memberName;
    }

    public string GetMessageString() {
        return Lang.Tran("donated-amount-to-project", GetTranslationSubstitutions(), "[PlayerName] has donated [PlayerDonated] [ResourceType] towards [ProjectName]");
    }

    private Dictionary<string, string> GetTranslationSubstitutions() {
        // With no required resource, the type is empty and the amount is 0; otherwise the
        // lower-cased type name forms the translation key.
        var resourceType = template.resourceRequired == null ? string.Empty : Lang.Tran("resource-" + template.resourceRequired.type.ToString().ToLower(), string.Empty);
        var resourceAmount = template.resourceRequired == null ? 0 : template.resourceRequired.amount;

        // TotalPercentage is 100 when the required amount is 0 or less, and otherwise totalDonated
        // times 100 divided by the amount; for example, 250 donated of 1000 gives 25.
        var subs = new Dictionary<string, string> {
            {"PlayerName", GetMemberName()},
            {"ProjectName", Lang.Tran(template.name)},
            {"TotalDonated", donation.totalDonated.ToString()},
            {"PlayerDonated", donation.playerDonated.ToString()},
            {"ResourceType", resourceType},
            {"TotalRequired", resourceAmount.ToString()},
            {"TotalPercentage", (resourceAmount <= 0 ? 100 : Mathf.RoundToInt((donation.totalDonated * 100) / template.resourceRequired.amount)).ToString()}
        };

        return subs;
    }

    protected override void SetupToast(Toast toast) {
        // Labels are set only when the player donated more than zero.
        if (toast.Labels && donation.playerDonated > 0) {
            var translationSubstitutions = GetTranslationSubstitutions();
            toast.Labels.SetText(Lang.Tran("notification-donation-header", translationSubstitutions, "[PlayerName] has donated [PlayerDonated]"), 0);
            toast.Labels.SetText2(Lang.Tran("notification-donation-subheader", translationSubstitutions, "To [ProjectName] [TotalPercentage]%"));
        }
    }
}
