/*
 * Hosts a member leaderboard for picking players for an alliance role. Awake wires the serialized
 * loader to this dialog and to its Loaded and Failed events, which drive the status message.
 * SetMembersLeaderboard then hands the loader the members, click callback and role, and fills the
 * header and count labels. Show returns null when the prefab is null or cannot be added.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class RoleMemberSelectDialog : BaseDialog
{
    protected const int RequestCount = 30;
    protected const int NextRequestOffset = 5;

    public UILabel screenMessage;

    [SerializeField]
    private MemberLeaderboardLoader loader;

    [SerializeField]
    private UILabel Header;

    [SerializeField]
    private UILabel countDesc;

    [SerializeField]
    private UILabel count;

    //-----------------Helper-----------------

    public static RoleMemberSelectDialog Show(GameObject prefab)
    {
        if (prefab != null)
        {
            // The returned dialog can still be null when the instance has no
            // RoleMemberSelectDialog component.
            var result = RootUI.AddDialogPrefab(prefab);
            if (result != null)
            {
                var dialog = result.GetComponent<RoleMemberSelectDialog>();
                return dialog;
            }
        }

        return null;
    }

    //-----------------Unity-----------------

    private void Awake()
    {
        // Awake runs when the prefab is instantiated, so these events are hooked before Show
        // returns and before any SetMembersLeaderboard call.
        loader.Dialog = this;
        loader.Failed += OnFailed;
        loader.Loaded += OnLoaded;
    }

    public void SetMembersLeaderboard(AllianceRole role, List<AllianceMember> members = null, Action<LeaderboardItem> itemCallback = null)
    {
        loader.Members = members;
        loader.OnItemClicked = itemCallback;

        loader.SetAllianceRole(role);

        if (Header != null)
            Header.text = AllianceUtils.GetLocalisedRoleDesc(role);

        // This counts only entries of the passed list, not the live alliance, and null entries are
        // skipped. For example, three members with two in the role and maxLimit 4 gives "2/4".
        int selectedMembers = 0;
        if (members != null)
        {
            foreach (AllianceMember member in members)
            {
                if (member != null && member.Role == role)
                {
                    selectedMembers += 1;
                }
            }
        }

        if (count != null)
            count.text = Lang.Tran("role-count", new Dictionary<string, string>() { { "current", "" + selectedMembers }, { "max", "" + role.maxLimit } }, "[current]/[max]");


        if (countDesc != null)
            countDesc.text = Lang.Tran("role-count-name", new Dictionary<string, string>() { { "role", Lang.Tran(AllianceUtils.GetNameIdPlural(role)) } }, "[role] selected");
    }

    private void OnLoading()
    {
        PopulateUtil.Activate(screenMessage, Lang.Tran("loading"));
    }

    private void OnLoaded()
    {
        PopulateUtil.Activate(screenMessage, string.Empty);
    }

    private void OnFailed()
    {
        PopulateUtil.Activate(screenMessage, Lang.Tran("offline"));
    }
}
