/*
 * Static helpers for alliance roles and alliance display. They resolve roles from config with a
 * fallback to the default role, build translation keys and localised names, compare role rank,
 * check whether alliances are unlocked and pick a flag's background colour. Every role translation
 * key starts with "alliance-role-" plus the lowercased role id.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AllianceUtils
{
	/// <summary>
	/// Unknown ids fall back to the default role.
	/// </summary>
	public static AllianceRole GetRole(string roleId)
	{
		return Config.Shared.GetAllianceRoleConfigById(roleId) ?? AllianceUtils.GetDefaultRole();
	}

	/// <summary>
	/// A null role means the default role. Returns null only if no default is configured.
	/// </summary>
	public static string GetRoleId(AllianceRole role)
	{
		if(role == null)
		{
			role = GetDefaultRole();
		}
		
		if(role == null)
		{
			return null;
		}

		return role.id;
	}

	public static AllianceRole GetDefaultRole()
	{
		return Config.Shared.globals.allianceDefaultRole;
	}

	public static AllianceRole GetCreatorRole()
	{
		return Config.Shared.globals.allianceCreatorRole;
	}

	public static List<PerkTemplate> GetPerksUnlocked(UserProfile profile, AllianceRole previousRole)
	{
		return null;
	}

	public static bool ShouldShowRole(AllianceRole role, Alliance alliance)
	{
		if(alliance == null) {
			return true;
		}

		// With no alliance, every role is shown. Otherwise a role is shown if the alliance allows
		// at least one of it, or if it is the default role.
		return alliance.Members.GetMaxRoleCount(role) > 0 || GetDefaultRole() == role;
	}

	public static AllianceRole[] GetChangableRolesBy(AllianceRole roleConfig)
	{
		if (roleConfig == null)
			return new AllianceRole[0];

		return roleConfig.changeRoles;
	}

	public static string GetLocalisedRolePlural(string role)
	{
		if (string.IsNullOrEmpty(role))
		{
			role = GetDefaultRole().id;
		}

		// An empty id falls back to the default role, and the raw id is the fallback text.
		return Lang.Tran("alliance-role-" + role.ToLower(), role.ToString());
	}

	/// <summary>
	/// Role "Officer" with female true gives "alliance-role-officer-singular-female".
	/// </summary>
	static string GetRoleSingularTranId(string role, bool female)
	{
		return "alliance-role-" + role.ToLower() + "-singular" + 
			(female ? "-female" : string.Empty);
	}

	static string GetRoleDescTranId(string roleId, bool female)
	{
		return "alliance-role-" + roleId.ToLower() + "-desc" + 
			(female ? "-female" : string.Empty);
	}

	public static bool IsFemale(this WarPlayerProgressTO to)
	{
		return to != null ? ConfigUtils.IsFemale(to.flag, to.clide) : false;
	}

	public static string GetLocalisedRoleSingular(string role, bool female = false)
	{
		if (string.IsNullOrEmpty(role))
		{
			role = GetDefaultRole().id;
		}

		return Lang.Tran(GetRoleSingularTranId(role, female), role);
	}

	/// <summary>
	/// Only a count of exactly 1 uses the singular, non-female form; 0 uses the plural.
	/// </summary>
	public static string GetLocalisedFromNumber(this AllianceRole role, uint count)
	{
		return count == 1 ? 
			GetLocalisedRoleSingular(role, false) : 
			GetLocalisedRolePlural(role);
	}

	public static string GetNameIdSingular(this AllianceRole role, bool female)
	{
		return GetRoleSingularTranId(role.id, female);
	}

	public static string GetNameIdPlural(this AllianceRole role)
	{
		return "alliance-role-" + role.id.ToLower();
	}

	public static string GetDescId(this AllianceRole role, bool female)
	{
		return GetRoleDescTranId(role.id, female);
	}

	public static string GetLocalisedRolePlural(this AllianceRole role)
	{
		return GetLocalisedRolePlural(GetRoleId(role));
	}

	public static string GetLocalisedRoleSingular(this AllianceRole role, bool female)
	{
		return GetLocalisedRoleSingular(GetRoleId(role), female);
	}

	public static string GetLocalisedRoleDesc(this AllianceRole role, bool female = false)
	{
		var roleId = role.id;
		return Lang.Tran(GetRoleDescTranId(roleId, female), defaultVal: null);
	}

	public static int GetRoleLevelDifference(string from, string to)
	{
		return GetRoleLevelDifference(Config.Shared.GetAllianceRoleConfigById(from), Config.Shared.GetAllianceRoleConfigById(to));
	}

	/// <summary>
	/// Ranks roles by how many roles each may change. A from role that can change 3 roles against a
	/// to role that can change 1 gives -1, the reverse gives 1, and equal counts give 0. A null or
	/// unknown role counts as changing none.
	/// </summary>
	public static int GetRoleLevelDifference(AllianceRole from, AllianceRole to)
	{
		var fromChangeRoles = GetChangableRolesBy(from);
		var toChangeRoles = GetChangableRolesBy(to);

		if (fromChangeRoles.Length > toChangeRoles.Length)
			return -1;
		else if (fromChangeRoles.Length < toChangeRoles.Length)
			return 1;

		return 0;
	}

	public static bool AreAlliancesUnlocked() 
	{
		return Requirements.Eval(Config.Shared.uiConfig.allianceButtonRequirement);
	}

	/// <summary>
	/// Returns Color.clear when the alliance, info, flag or background is missing. Otherwise it
	/// parses the configured hex colour for background_id.
	/// </summary>
	public static Color GetBackgroundColour(Alliance alliance)
	{
		if (alliance == null || alliance.Info == null || alliance.Info.Flag == null || alliance.Info.Flag.background == null)
			return Color.clear;
		var flagColourConfig = Config.Shared.GetFlagColourById(alliance.Info.Flag.background_id);
		return flagColourConfig.colour.GetColorFromHexString();
	}
}
