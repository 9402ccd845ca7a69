/*
 * Represents one player in an alliance: name, role, honor, flag, last activity and per-day stats,
 * filled from an AllianceMemberTO. Role changes, removal and explicit OnChanged calls raise
 * Changed, which the owning member list listens to. The permission checks compare the target's
 * role id against the roles this member's role may change. The kicked flag is held locally until
 * the next populate clears it.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class AllianceMember
{
    public string Name;
    public DateTime LastActivity = DateTime.MinValue;
    public int Honor;
    public PersonalFlag Flag { get; set; }

    private bool kicked;

    public bool IsFemale
    {
        get
        {
            return ConfigUtils.IsFemale(this.Flag, Clide);
        }
    }

    public Alliance Alliance { get; private set; }

    public AllianceMembers Members { get { return Alliance.Members; } }

    public string Clide { get; private set; }

    private AllianceRole _role;
    public AllianceRole Role
    {
        get { return _role; }
        set
        {
            // Changed fires only when the new role differs, so assigning the same role raises
            // nothing.
            if (_role != value)
            {
                _role = value;
                OnChanged();
            }
        }
    }

    public event Action<AllianceMember> Changed;

    public AllianceMember(Alliance alliance, String clide)
    {
        this.Clide = clide;
        this.Alliance = alliance;
        _role = AllianceUtils.GetDefaultRole();
    }
    
    public string GetTitledName()
    {
		string tran = "alliance-member-title-name";
		var viewModel = new Dictionary<string, string>
	    {
		    {"title", AllianceUtils.GetLocalisedRoleSingular(this.Role, IsFemale)},
		    {"name", this.Name}
	    };

		return Lang.Tran(tran, viewModel, "[title] [name]");
    }

    public void PopulateFromTO(AllianceMemberTO to)
    {        
        this.Name = to.name;

        this.Role = Config.Shared.GetAllianceRoleConfigById(to.role);
        // An unknown or disabled role id falls back to the global default role; each assignment
        // goes through the setter, so Changed can fire twice here.
        if(this.Role == null || this.Role.roleIsDisabled)
        {
            this.Role = Config.Shared.globals.allianceDefaultRole;
            Debug.LogWarning("Role '" + to.role + "' does not exist or is disabled, defaulting to => " + this.Role);
        }

        this.Honor = to.honor;
        // Stats are rebuilt from scratch on every populate, so increments made through
        // IncrementTimeStat since the last load are dropped.
        statsByTime = new StatsMap();
        if (to.stats != null)
        {
            statsByTime.PopulateFromTO(to.stats);
        }
        Flag = to.flag;

        kicked = false;
    }

    public ProfileTO ToLightProfileTO()
    {
        long l_LastActivity = DateUtils.DateTimeToUnixMSTimestamp(LastActivity);

        // Both lastPollTime and lastLoginTimestamp carry LastActivity, and honor is sent as a
        // single Honour resource.
        return new ProfileTO
        {
            clide = Clide,
            flag = Flag,
            allianceRole = (this.Role == null) ? null : this.Role.id,
            name = Name,
            resources = new[] {new Resource {type = ResourceType.Honour, amount = Honor}},
            lastPollTime = l_LastActivity,
            lastLoginTimestamp = l_LastActivity
        };
    }

    public bool WasRemoved { get; private set; }

    private StatsMap statsByTime = new StatsMap();
    public long GetStatSum(string statName, int sumAcrossDays = 7)
    {
        return statsByTime.GetStatSum(statName, sumAcrossDays);
    }

    public void IncrementTimeStat(string statName, int amount)
    {
        statsByTime.IncrementTimeStat(statName, amount);
    }

    public bool CanKickOrChangeRole(AllianceMember target)
    {
        if (this.Alliance.Id == target.Alliance.Id) //same alliance
        {
            // A member can never act on itself, and alliances are matched by Id, not by instance.
            return target.Clide != this.Clide && CanKickOrChangeRole(target.Role);
        }

        return false;
    }

    public AllianceRole[] GetChangableRolesToMember(AllianceMember target)
    {
        if (CanKickOrChangeRole(target))
        {
			// Not null here, because the check above only passes when changeRoles exists.
			return this.Role.changeRoles;
        }

        return new AllianceRole[0];
    }

    public bool CanKickOrChangeRole(AllianceRole role)
    {
        if (role != null)
        {
            string roleId = role.id;
            if (this.Role != null && this.Role.changeRoles != null)
            {
				foreach(AllianceRole changableRole in this.Role.changeRoles)
				{
                    if (changableRole != null && changableRole.id == roleId)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public void OnRemoved()
    {
        // Only the first call marks the member as removed and raises Changed; later calls do
        // nothing.
        if (!WasRemoved)
        {
            WasRemoved = true;
            OnChanged();
        }
    }

    public void OnChanged()
    {
        if (Changed != null)
        {
            Changed(this);
        }
    }

    public void SetKicked(bool wasKicked)
    {
        this.kicked = wasKicked;
    }

    public bool WasKicked()
    {
        return this.kicked;
    }
}
