/*
 * Tracks an alliance's member list and derived counts, merging full lists, single membership
 * events and online-status results into shared AllianceMember instances. FindOrCreate is where
 * members are created, and it wires each member's Changed event to this list's Changed event.
 * Loaded and LoadedTime control Load: a fresh enough list is reused without a request, and a
 * role-change event clears Loaded so the next Load fetches again. Role limits combine a role's
 * configured maximum with alliance perk bonuses.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class AllianceMembers : AllianceComponent
{
    /// <summary>
    /// HasRecentOnlineStatus treats an online-status fetch younger than this as current.
    /// </summary>
    public const float SecondsForActiveStatus = 180f;    // 3 minutes
    public const float SecondsForRecentStatus = 3600f;   // 1 hour

    public readonly List<AllianceMember> AllMembers = new List<AllianceMember>();

    private int _count;

    public bool Loaded { get; private set; }
    public DateTime LoadedTime { get; private set; }

    public DateTime LastOnlineStatusFetch { get; private set; }

    public event Action Changed;

    public AllianceMembers(Alliance alliance)
        : base(alliance)
    {

    }

    public int Count
    {
        // Before a full load, Count reports the value set from outside or by UpdateData;
        // afterwards it reports the actual list size.
        get { return Loaded ? AllMembers.Count : _count; }
        set { _count = value; }
    }

    public AllianceMember Find(string clide)
    {
        return AllMembers.Find(m => m.Clide == clide);
    }

    public List<AllianceMember> FindByRole(AllianceRole role)
    {
        return FindByRole(AllianceUtils.GetRoleId(role));
    }
    
    public List<AllianceMember> FindByRole(string role)
    {
        return AllMembers.FindAll(m => AllianceUtils.GetRoleId(m.Role) == role);
    }

    private AllianceMember FindOrCreate(string clide)
    {
        AllianceMember member = Find(clide);
        if (member == null)
        {
            member = new AllianceMember(Alliance, clide);
            member.Changed += a => OnChanged();
            AllMembers.Add(member);
        }
        return member;
    }

    /// <summary>
    /// Treats the array as the complete member list, so members missing from it are removed. An
    /// empty array clears everyone while still marking the list Loaded with a count of 0.
    /// </summary>
    public void PopulateFromTO(AllianceMemberTO[] members)
    {
        // update entries
        foreach (AllianceMemberTO memberTo in members)
        {
            PopulateFromTO(memberTo);
        }

        // Remove old entries         
        {
            HashSet<string> currentMembers = new HashSet<string>();
            foreach (var memberTo in members)
            {
                PopulateFromTO(memberTo);
                currentMembers.Add(memberTo.clide);
            }

            // Walks backwards so RemoveAt does not shift entries not yet visited; OnRemoved runs
            // before removal, so listeners still see the member.
            for (int i = AllMembers.Count - 1; i >= 0; i--)
            {
                var allianceMember = AllMembers[i];
                if (currentMembers.Contains(allianceMember.Clide) == false)
                {
                    allianceMember.OnRemoved();
                    AllMembers.RemoveAt(i);
                }
            }
        }

        LoadedTime = ServerTime.Instance.GetCurrentTime();
        _count = AllMembers.Count;
        Loaded = true;

        OnChanged();
    }

    public AllianceMember PopulateFromTO(AllianceMemberTO memberTo)
    {
        AllianceMember allianceMember = FindOrCreate(memberTo.clide);
        allianceMember.PopulateFromTO(memberTo);
        return allianceMember;
    }

	public void Update(AllianceMembershipRequestTO membership)
    {
        // Statuses other than the three groups below leave the list untouched.
        var status = membership.status;
        if (status == AllianceMembershipRequestTO.AllianceMembershipStatus.RoleChanged)
        {
            //Roles have changed, re enforce order
            UpdateData(membership, true);
            // Clearing Loaded makes LoadedWithinSecondsAgo fail, so the next Load requests the
            // full list again.
            Loaded = false;
            OnChanged();
        }
        else if (status == AllianceMembershipRequestTO.AllianceMembershipStatus.Joined ||
            status == AllianceMembershipRequestTO.AllianceMembershipStatus.Approved)
        {
            UpdateData(membership, false);
            OnChanged();
        }
        else if (status == AllianceMembershipRequestTO.AllianceMembershipStatus.Kicked ||
            status == AllianceMembershipRequestTO.AllianceMembershipStatus.Left) 
        {
            AllianceMember member = Find(membership.clide);
            if (member != null) 
            {
                Remove(member);
            }
            // Changed fires even when the clide is unknown; when the member is found, Remove
            // raises Changed as well.
            OnChanged();
        }
    }
    
    private void UpdateData(AllianceMembershipRequestTO membership, bool dispatch)
    {
        bool isRoleChange = false;
        AllianceMember member = FindOrCreate(membership.clide);
        member.Name = membership.playerName;

        // Role ids are compared rather than instances; the Role setter already raises the member's
        // Changed, and dispatch adds one more call.
        if (AllianceUtils.GetRoleId(member.Role) != membership.role)
        {
            member.Role = Config.Shared.GetAllianceRoleConfigById(membership.role);
            isRoleChange = true;
        }
 
        _count = AllMembers.Count;

        if (isRoleChange && dispatch == true)
        {
            member.OnChanged();
        }
    }

    public void Add(PlayerProfile profile, AllianceRole role)
    {
        AllianceMember member = FindOrCreate(profile.Clide);
        member.Name = profile.Name;
        member.Role = role;
        if (member != profile.AllianceMembership)
        {
            profile.AllianceMembership = member;
        }
    }

    public void Remove(AllianceMember member)
    {
        if (AllMembers.Remove(member))
        {
            member.OnRemoved();
            OnChanged();
        }
        else
        {
            Logger.Warn("Tried to remove alliance member instance who does not exist in members list.");
        }
    }

    public bool IsRoleFullForMember(AllianceMember member, AllianceRole role)
    {
	    uint maxRoleCount = GetMaxRoleCount(role);
	    // A limit of 0 means unlimited, and the role never counts as full for a member who already
	    // holds it. Example: with a limit of 2 and two holders, a member with another role gets
	    // true.
	    return maxRoleCount > 0 && role != member.Role && GetRoleCount(role) >= maxRoleCount;
    }

    public int GetRoleCount(AllianceRole role)
    {
        return FindByRole(role).Count;
    }

    public uint GetMaxMemberCount()
    {
        return this.Alliance.Perks.GetMaxMembers();
    }

    public uint GetMaxRoleCount(AllianceRole role)
    {
		uint count = 0;

	    if (role != null)
	    {
		    count = role.maxLimit;
		    PerkModifierType type = role.perkModifierType;
			
			if (type != PerkModifierType.Unassigned)
			{
				// Example: maxLimit 3 with a summed perk modifier of 2 gives 5; the perk value is
				// truncated to a whole number before it is added.
				count = this.Alliance.Perks.GetAddedValue(type, count);
			}			
	    }

	    return count;
    }

    public void Load(Action callback, Action onOffline = null, int loadedWithinSecondsAgo = -1)
    {
        // When the list is fresh enough, the callback runs at once and no request is sent.
        if (LoadedWithinSecondsAgo(loadedWithinSecondsAgo))
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }

        // The response is not read here; the callback only signals that the request finished.
        comms.GetAllianceMembersCommand.Request(Alliance, resp =>
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }, onOffline);
    }

    public bool LoadedWithinSecondsAgo(int secondsAgo)
    {
        // A secondsAgo of 0 or less accepts any earlier load. Example: a list loaded 45 seconds
        // ago gives true for secondsAgo 60 and false for 30.
        return Loaded && ( secondsAgo <= 0 || ((ServerTime.Instance.GetCurrentTime() - this.LoadedTime).TotalSeconds <= secondsAgo));
    }
    
    public bool HasRecentOnlineStatus()
    {
        return ((ServerTime.Instance.GetCurrentTime() - LastOnlineStatusFetch).TotalSeconds < SecondsForActiveStatus);
    }

    public void LoadOnlineStatus(Action callback, Action onOffline = null)
    {
        // Stamped before the request is sent, so HasRecentOnlineStatus reports true for the next
        // 180 seconds whether or not the request succeeds.
        this.LastOnlineStatusFetch = ServerTime.Instance.GetCurrentTime();

        comms.GetOnlineStatusCommand.Request(Alliance, resp =>
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }, onOffline);
    }

    public void PopulateOnlineStatus(PlayerOnlineTO[] players)
    {
        foreach (PlayerOnlineTO to in players)
        {
            // Entries for players not in the list are skipped; each matched member raises its own
            // Changed, then the list raises one more.
            AllianceMember member = Find(to.clide);
            if (member != null)
            {
                member.LastActivity = DateUtils.UnixTimeStampToDateTime(to.timestamp);
                member.OnChanged();
            }
        }

        OnChanged();
    }

    private void OnChanged()
    {
        if (Changed != null)
        {
            Changed();
        }
    }

    public int GetTotalHonor()
    {
        int totalHonor = 0;

        if (this.AllMembers != null)
        {
            foreach (AllianceMember member in this.AllMembers)
            {
                if (member != null)
                {
                    totalHonor += member.Honor;
                }
            }
        }

        return totalHonor;
    }
}
