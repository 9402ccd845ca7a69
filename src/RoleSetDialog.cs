/*
 * Lists the slots of one alliance role: every member currently holding it, plus empty slots up to
 * the role's maximum. Show instantiates the prefab and calls Populate. Populate sets the title,
 * header and count labels from the session's alliance and fills the pooled grid with one
 * RoleSetItem per slot. Each item receives this dialog, and UpdateMemberCount re-reads the
 * alliance to refresh only the count label without rebuilding the grid.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.model;

public class RoleSetDialog : BaseDialog
{
    [SerializeField]
    private RoleSetItem ItemPrefab;

    [SerializeField]
    private SAPooledUITable Grid;

    [SerializeField]
    private UILabel Header;

    [SerializeField]
    private UILabel countDesc;

    [SerializeField]
    private UILabel count;

    /// <summary>
    /// The role is kept so UpdateMemberCount can query it again later.
    /// </summary>
    private com.torvinex.wolf.config.AllianceRole role;

    private void Populate(com.torvinex.wolf.config.AllianceRole role)
    {
        this.role = role;
        if (role != null)
        {
            if (Dialog != null)
            {
                Dialog.Title = AllianceUtils.GetLocalisedFromNumber(role, role.maxLimit);
            }

            if (Header != null)
            {
                Header.text = AllianceUtils.GetLocalisedRoleDesc(role);
            }

            List<AllianceMember> members = new List<AllianceMember>();
            if (Session.Instance.Profile != null && Session.Instance.Profile.Alliance != null)
            {
                List<AllianceMember> all = Session.Instance.Profile.Alliance.Members.FindByRole(role);
                if (all != null && all.Count > 0)
                {
                    members.AddRange(all);
                }
            }

            // This is taken before padding, so the count shows real members only.
            int populatedMembers = members.Count;
            // Null entries become empty slots. For example, two members with maxLimit 5 add three
            // nulls for five rows; with more members than maxLimit, nothing is added and every
            // member is listed.
            while (members.Count < role.maxLimit)
            {
                members.Add(null);
            }

            if (count != null)
                count.text = Lang.Tran("role-count", new Dictionary<string, string>() { { "current", "" + populatedMembers }, { "max", "" + role.maxLimit } }, "[current]/[max]");

            if (countDesc != null)
                countDesc.text = Lang.Tran("role-count-name", new Dictionary<string, string>() { { "role", Lang.Tran(AllianceUtils.GetNameIdPlural(role)) } }, "[role] selected");

            Grid.Populate(ItemPrefab, members,
                delegate(RoleSetItem ui, AllianceMember item)
                {
                    // Each item receives its member or null, the role, and this dialog.
                    ui.Populate(item, role, this);
                });

        }
    }

    public void UpdateMemberCount()
    {
        if (role != null)
        {
            int populatedMembers = 0;
            if (Session.Instance.Profile != null && Session.Instance.Profile.Alliance != null)
            {
                var existing = Session.Instance.Profile.Alliance.Members.FindByRole(role);
                if (existing != null)
                {
                    populatedMembers = existing.Count;
                }
            }

            if (count != null)
                count.text = Lang.Tran("role-count", new Dictionary<string, string>() { { "current", "" + populatedMembers }, { "max", "" + role.maxLimit } }, "[current]/[max]");
        }
    }

    public static RoleSetDialog Show(UnityEngine.Object prefab, com.torvinex.wolf.config.AllianceRole role)
    {
        if (prefab != null)
        {
            var dialog = RootUI.AddDialogPrefab(prefab);
            // Returns null when the prefab is null or the instance lacks a RoleSetDialog
            // component.
            var role_dialog = dialog.GetComponent<RoleSetDialog>();
            if (role_dialog != null)
            {
                role_dialog.Populate(role);
                return role_dialog;
            }
        }
        return null;
    }
}
