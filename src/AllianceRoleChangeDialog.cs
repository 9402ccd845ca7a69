/*
 * Shows a dialog telling the player how their alliance membership changed: promoted, demoted,
 * kicked, left, joined or a join request sent. Each static Show method gets a fresh instance from
 * GetDialog and then calls one of the two Populate overloads. The overload that takes a name and
 * flag stores them in fields and then calls the role-based one with no role. Populate switches on
 * the matching container and the role icon, replaces the stored name and flag with the session's
 * alliance when one exists, and then fills the text and emblem. ShowJoined queues a move to the
 * alliance menu and populates after a short delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

public class AllianceRoleChangeDialog : BaseDialog
{
    AllianceMembershipNotification notification;

    public UILabel RoleName;
    public UILabel RoleDesc;
    public UILabel JoinedTitle;
    public UILabel KickedTitle;
    public UISprite RoleSprite;
    public EmblemSymbol emblemSymbol;

    public GameObject PromotedContainer;
    public GameObject DemotedContainer;
    public GameObject KickedContainer;
    public GameObject JoinedContainer;
    public GameObject RequestContainer;
    public GameObject ContinueButton;
    public GameObject VisitAllianceButton;

    /// <summary>
    /// Name, flag and comment used for the text and emblem. They are filled by the four-argument
    /// Populate so that leave, kick and request can show an alliance the profile may not hold.
    /// Populate overwrites the name and flag whenever the session has an alliance.
    /// </summary>
    string allianceName;
    AllianceFlag allianceFlag;
    string allianceComment;

    /// <summary>
    /// Leave and kick share the kicked container and differ only in title and description. Join is
    /// the only type that shows the visit button instead of continue.
    /// </summary>
    enum RoleChangeType
    {
        promote, demote, kick, join, leave, request
    }

    /// <summary>
    /// ShowJoined starts this on the session object with a 0.1 second delay, so the session's
    /// alliance can be read after the join has had time to arrive.
    /// </summary>
    IEnumerator PopulateAfterDelay(RoleChangeType type, AllianceRole role, float delay)
    {
        // Allow a little time for new data to flow in
        yield return new UnityEngine.WaitForSeconds(delay);

        Populate(type, role);
    }

    /// <summary>
    /// Passes a null role, so these types never show a role icon and never get promote or demote
    /// text.
    /// </summary>
    void Populate(RoleChangeType type, string allianceName, AllianceFlag allianceFlag, string allianceComment=null)
    {
        this.allianceName = allianceName;
        this.allianceFlag = allianceFlag;
        this.allianceComment = allianceComment;
        Populate(type, null);
    }

    void Populate(RoleChangeType type, AllianceRole role)
    {
        // Exactly one container is active per type. Leave reuses the kicked container.
        GameObjectUtils.SetActiveIfExists(PromotedContainer, type == RoleChangeType.promote);
        GameObjectUtils.SetActiveIfExists(DemotedContainer, type == RoleChangeType.demote);
        GameObjectUtils.SetActiveIfExists(KickedContainer, type == RoleChangeType.kick || type == RoleChangeType.leave);
        GameObjectUtils.SetActiveIfExists(JoinedContainer, type == RoleChangeType.join);
        GameObjectUtils.SetActiveIfExists(RequestContainer, type == RoleChangeType.request);

        if (RoleSprite != null)
        {
            // The icon needs a role with an icon, and the type cannot be join or kick. Leave and
            // request always arrive here with a null role, so in practice only promote and demote
            // show it, and the emblem is switched off in its place.
            if (role != null && role.icon != null && type != RoleChangeType.join && type != RoleChangeType.kick)
            {            
                emblemSymbol.SetDisabled();

                // Prefers the large icon and falls back to the small one.
                if (role.largeIcon != null)
                {
                    ResourceLoader.Instance.LoadInto(RoleSprite, role.largeIcon);
                }
                else if (role.icon != null)
                {
                    ResourceLoader.Instance.LoadInto(RoleSprite, role.icon);
                }
            }
            else
            {
                // Without a usable role the sprite is hidden, and the emblem set up later stands
                // in for it.
                RoleSprite.gameObject.SetActive(false);
            }
        }

        // The session's alliance takes precedence over the values stored by the four-argument
        // Populate.
        Alliance alliance = Session.Instance.Profile.Alliance;

        if (alliance != null)
        {
            allianceName = alliance.Name;
            allianceFlag = alliance.Info.Flag;
        }

        // Runs after the name and flag are settled, because SetAllianceText builds its token
        // dictionary from allianceName and SetAllianceFlag reads allianceFlag.
        SetAllianceText(type, role, alliance);
        SetAllianceFlag(type);

        if (type == RoleChangeType.join)
        {
            GameObjectUtils.SetActiveIfExists(VisitAllianceButton, true);
            GameObjectUtils.SetActiveIfExists(ContinueButton, false);
        }
        else
        {
            GameObjectUtils.SetActiveIfExists(VisitAllianceButton, false);
            GameObjectUtils.SetActiveIfExists(ContinueButton, true);
        }
    }

    /// <summary>
    /// Each branch is keyed on the type and sets only the labels it needs. "[alliance-name]" in a
    /// template is replaced with allianceName, so for an alliance named Wolves, "You are now a
    /// member of [alliance-name] Alliance!" reads "You are now a member of Wolves Alliance!".
    /// </summary>
    void SetAllianceText(RoleChangeType type, AllianceRole role, Alliance alliance)
    {
        // Setup Dictionary for Localisation strings
        Dictionary<string, string> local = new Dictionary<string, string> { { "alliance-name", allianceName } };

        if (JoinedTitle != null && type == RoleChangeType.join)
        {
            if (alliance != null)
            {
                // Compares by reference with the configured creator role, so joining as creator
                // shows the created wording instead of the joined wording.
                if (role != null && role == Config.Shared.globals.allianceCreatorRole)
                {
                    JoinedTitle.text = Lang.Tran("alliance-created", "Alliance Created!");
                    RoleName.text = Lang.Tran("alliance-created-description", local, "You are now leader of [alliance-name] Alliance!");
                    RoleDesc.text = alliance.Info.Motto;
                }
                else
                {
                    JoinedTitle.text = Lang.Tran("alliance-joined", "Alliance Joined!");
                    RoleName.text = Lang.Tran("alliance-joined-description", local, "You are now a member of [alliance-name] Alliance!");
                    RoleDesc.text = alliance.Info.Motto;
                }
            }
            else
            {
                // With no session alliance yet, only the title is cleared, and RoleName and
                // RoleDesc keep whatever they already held.
                JoinedTitle.text = string.Empty;
            }
        }

        if (type == RoleChangeType.leave || type == RoleChangeType.kick)
        {
            // For a kick, the description is the comment passed to ShowKicked, which may be null.
            // For a leave, it is a generic localised line.
            string titleKey = type == RoleChangeType.leave ? "alliance-left" : "alliance-kicked";
            KickedTitle.text = Lang.Tran(titleKey);
            RoleName.text = Lang.Tran("alliance-leave-description", local, "You are no longer a member of [alliance-name] alliance");
            RoleDesc.text = (type == RoleChangeType.leave) ? Lang.Tran("alliance-generic-description") : allianceComment;
        }

        if (type == RoleChangeType.request)
        {
            RoleName.text = Lang.Tran("alliance-request-description", "The Alliance will review your request!");
            RoleDesc.text = string.Empty;
        }

        // Handle promote and demote roles
        if (type == RoleChangeType.promote || type == RoleChangeType.demote)
        {
            if (role != null)
            {
                if (RoleName != null)
                {
                    // The role name comes from AllianceUtils with a count of 1. Both labels are
                    // skipped when the role is null.
                    RoleName.text = AllianceUtils.GetLocalisedFromNumber(role, 1);
                }

                if (RoleDesc != null)
                {
                    RoleDesc.text = AllianceUtils.GetLocalisedRoleDesc(role);
                }
            }
        }
    }

    /// <summary>
    /// Promote and demote are excluded, so for those types the emblem keeps the state Populate gave
    /// it.
    /// </summary>
    void SetAllianceFlag(RoleChangeType type)
    {
        if(type == RoleChangeType.join || type == RoleChangeType.leave || type == RoleChangeType.kick || type == RoleChangeType.request)
        {
            emblemSymbol.Setup(allianceFlag);
        }
    }

    /// <summary>
    /// Static entry point for a voluntary leave. It returns null when the prefab cannot be loaded
    /// or added.
    /// </summary>
    public static AllianceRoleChangeDialog ShowLeave(string allianceName, AllianceFlag allianceFlag)
    {
        AllianceRoleChangeDialog dialog = GetDialog();
        if (dialog != null)
        {
            dialog.Populate(RoleChangeType.leave, allianceName, allianceFlag);
        }

        return dialog;
    }

    /// <summary>
    /// Static entry point for a kick. allianceComment becomes the description text.
    /// </summary>
    public static AllianceRoleChangeDialog ShowKicked(AllianceMembershipNotification notification, string allianceName, AllianceFlag allianceFlag, string allianceComment)
    {
        AllianceRoleChangeDialog dialog = GetDialog();
        if (dialog != null)
        {
            dialog.Populate(RoleChangeType.kick, allianceName, allianceFlag, allianceComment);
        }

        return dialog;
    }

    public static AllianceRoleChangeDialog ShowRequest(string allianceName, AllianceFlag allianceFlag)
    {
        AllianceRoleChangeDialog dialog = GetDialog();
        if (dialog != null)
        {
            dialog.Populate(RoleChangeType.request, allianceName, allianceFlag);
        }

        return dialog;
    }

    /// <summary>
    /// Picks promote or demote from the membership's new and previous roles. A missing or default
    /// new role counts as a demotion, and so does losing canChangeSettings. Any other change,
    /// including one between equal roles, shows as a promotion. For example, going from a role that
    /// can change settings to one that cannot goes to ShowDemote.
    /// </summary>
    public static AllianceRoleChangeDialog ShowRoleChanged(AllianceMembershipNotification notification)
    {
        var membership = notification.membership;

        var newRole = AllianceUtils.GetRole(membership.role);
        var prevRole = AllianceUtils.GetRole(membership.previousRole);

        // When newRole is null, ShowDemote still creates the dialog but leaves it unpopulated.
        if (newRole == null || newRole == AllianceUtils.GetDefaultRole())
        {
            return ShowDemote(newRole);
        }
        // newRole is non-null here, because the check above returned for null.
        if (prevRole != null && prevRole.canChangeSettings && !newRole.canChangeSettings)
        {
            return ShowDemote (newRole);
        }

        AllianceRoleChangeDialog dialog = GetDialog();
        if (dialog != null)
        {
            dialog.Populate(RoleChangeType.promote, newRole);
        }

        return dialog;
    }

    /// <summary>
    /// Populates only when both the dialog and the role exist. Otherwise the dialog is returned as
    /// loaded.
    /// </summary>
    public static AllianceRoleChangeDialog ShowDemote(AllianceRole role)
    {
        AllianceRoleChangeDialog dialog = GetDialog();
        if (dialog != null && role != null)
        {
            dialog.Populate(RoleChangeType.demote, role);
        }

        return dialog;
    }

    /// <summary>
    /// Returns null, and creates nothing, when the notification or its membership is missing.
    /// </summary>
    public static AllianceRoleChangeDialog ShowJoined(AllianceMembershipNotification notification)
    {
        if (notification != null && notification.membership != null)
        {
			// force immediate transition before dialog so only one menu at a time
			Session.Instance.Queues.QueueNonBattle(() => 
			{
				// MyAlliance is checked when the queued callback runs, not when it is queued.
				if (Session.Instance.MyAlliance != null)
					Session.Instance.Scenes.GoToAllianceMenu();
			}
			,null
			,SessionCallbackQueues.NonBattlePriority.Standard);

			AllianceRoleChangeDialog dialog = GetDialog();
			if (dialog != null)
			{
				// The coroutine runs on the session object, not on the dialog.
				IEnumerator enumerator = dialog.PopulateAfterDelay(RoleChangeType.join, AllianceUtils.GetRole(notification.membership.role), .1f);
				Session.Instance.StartCoroutine(enumerator);
			}
			return dialog;
        }

        return null;
    }

    /// <summary>
    /// Loads the prefab configured under uiConfig through LoadWithFallback and adds it under
    /// RootUI. Returns null if either step gives nothing.
    /// </summary>
    static AllianceRoleChangeDialog GetDialog()
    {
        GameObject uiPrefab = ResourceLoader.Instance.LoadWithFallback(
            (GameConfig config) => config.uiConfig.allianceRoleChangeDialog) as GameObject;
        if (uiPrefab != null)
        {
            var dialog = RootUI.AddDialogPrefab<AllianceRoleChangeDialog>(uiPrefab);
            if (dialog != null)
            {
                return dialog;
            }
        }

        return null;
    }
}
