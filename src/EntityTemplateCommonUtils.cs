/// <summary>
/// Extension methods that read shared fields from entity templates, wherever each one is stored.
/// Buildings keep common data on their upgrade path, troops keep it on the path's identity, and
/// projectiles carry sound, speed and feedback data themselves. GetCommon and GetCombatAbilities
/// are the lookups most accessors go through. When a link is missing, they give defaults such as
/// empty arrays, 0, 1, an empty string or null instead of throwing. GetPrefab reads assets from the
/// shared config and falls back to the baked config.
/// </summary>
public static class EntityTemplateCommonUtils
{
	/// <summary>
	/// Returned in place of a missing list, so callers can iterate without null checks. Because
	/// each array has zero length, one shared instance serves every caller.
	/// </summary>
	public static com.torvinex.wolf.config.AbilityTemplate[] EmptyAbilityList = new com.torvinex.wolf.config.AbilityTemplate[0];
	public static com.torvinex.wolf.config.EffectTemplate[] EmptyEffectList = new com.torvinex.wolf.config.EffectTemplate[0];
	public static string[] EmptyStringList = new string[0];

	public static float GetThreat(this com.torvinex.wolf.config.EntityTemplate e)
	{
		var t = e.GetCommon();
		if (t != null)
			return t.threat;
		return 0;
	}
	
	public static string GetSoundKey(this com.torvinex.wolf.config.EntityTemplate e)
	{
		// Projectiles have no common data, since GetCommon never returns any for them, so their
		// sound key is read from the projectile itself.
		var t = e.GetCommon();
		if (t != null)
			return t.soundKey;
		else
		{
			var projectile = e as com.torvinex.wolf.config.ProjectileTemplate;
			if (projectile != null)
				return projectile.soundKey;
		}
		return string.Empty;
	}

	public static float GetSpeed(this com.torvinex.wolf.config.EntityTemplate e)
	{
		// A troop's speed is kept on its upgrade path. Buildings and other entities give 0.
		var troop = e as com.torvinex.wolf.config.TroopTemplate;
		if (troop != null && troop.troopUpgradePath != null)
			return troop.troopUpgradePath.speed;
		
		var projectile = e as com.torvinex.wolf.config.ProjectileTemplate;
		if (projectile != null)
			return projectile.speed; 
		
		return 0;
	}

	public static com.torvinex.wolf.config.FeedbackLayer GetFeedbackLayer(this com.torvinex.wolf.config.EntityTemplate e)
	{
		var t = e.GetCommon();
		if (t != null)
			return t.feedbackLayer;
		else
		{
			var projectile = e as com.torvinex.wolf.config.ProjectileTemplate;
			if (projectile != null)
				return projectile.feedbackLayer;
		}
		return null;
	}

	public static com.torvinex.wolf.config.AbilityTemplate[] GetAbilities(this com.torvinex.wolf.config.EntityTemplate e)
	{
		// A null combat-abilities block gives the shared empty list. A present block's own array
		// is returned as is.
		var t = e.GetCombatAbilities();
		if (t != null)
			return t.abilities;
		return EmptyAbilityList;
	}
	
	public static com.torvinex.wolf.config.AbilityTemplate[] GetAbilitiesOnDestroy(this com.torvinex.wolf.config.EntityTemplate e)
	{
		var t = e.GetCombatAbilities();
		if (t != null)
			return t.abilitiesOnDestroy;
		return EmptyAbilityList;
	}
	
	public static com.torvinex.wolf.config.AbilityTemplate[] GetAbilitiesProjectileWithinProximity(this com.torvinex.wolf.config.EntityTemplate e)
	{
        var t = e.GetCombatAbilities();
        if (t != null)
            return t.abilitiesProjectileWithinProximity;
        return EmptyAbilityList;
	}

    public static com.torvinex.wolf.config.EffectTemplate[] GetPassiveEffects(this com.torvinex.wolf.config.EntityTemplate e)
    {
        var t = e.GetCombatAbilities();
        if (t != null)
            return t.passiveEffects;
        return EmptyEffectList;
    }
	
	public static float GetDodgeChance(this com.torvinex.wolf.config.EntityTemplate e)
	{
        var t = e.GetCombatAbilities();
        if (t != null)
            return t.dodgeChance;
        else
            return 0;
	}

	public static string GetName(this com.torvinex.wolf.config.EntityTemplate e)
	{
		// Gives an empty string rather than null when there is no common data, which is why
		// EntityConfigUtils.GetName tests with IsNullOrEmpty.
		var t = e.GetCommon();
		if (t != null)
			return t.name;
		return string.Empty;
	}

	public static string GetDescription(this com.torvinex.wolf.config.EntityTemplate e)
	{
		// Priority is troop identity description, then building upgrade-path description, then
		// common description. An empty string at one level moves on to the next. The common
		// description is returned even if it is null.
		var troop = e as com.torvinex.wolf.config.TroopTemplate;
		if (troop != null && 
			troop.troopUpgradePath != null && 
			troop.troopUpgradePath.troopIdentity != null && 
			!string.IsNullOrEmpty(troop.troopUpgradePath.troopIdentity.description))
			return troop.troopUpgradePath.troopIdentity.description;
		else
		{
			var building = e as com.torvinex.wolf.config.BuildingTemplate;
			if (building != null && building.buildingUpgradePath != null && !string.IsNullOrEmpty(building.buildingUpgradePath.description))
				return building.buildingUpgradePath.description;
		}
		var common = e.GetCommon();
		if (common != null)
			return common.description;
		return string.Empty;
	}

    
    public static float GetPhysicalRadius(this com.torvinex.wolf.config.EntityTemplate e)
	{
		var t = e.GetCommon();
		if (t != null)
			return t.physicalRadius;
		// Entities without common data, such as projectiles, get a radius of 1.
		return 1;
	}

	public static float GetProjectileTargetHeight(this com.torvinex.wolf.config.EntityTemplate e)
	{
		var t = e.GetCommon();
		if (t != null)
			return t.projectileTargetHeight;
		// Entities without common data get a target height of 1.
		return 1;
	}
	
    public static string[] GetTags(this com.torvinex.wolf.config.EntityTemplate e)
	{
		var t = e.GetCommon();
		if (t != null)
			return t.tags;
		return EmptyStringList;
	}

	/// <summary>
	/// Runs the selector against the shared config first. If it finds nothing, or the baked config
	/// has no asset with that id, the selector runs again against the baked config. The result can
	/// still be null.
	/// </summary>
	public static com.torvinex.wolf.config.UnityAsset GetUnityAssetWithFallback(System.Func<com.torvinex.wolf.config.GameConfig, com.torvinex.wolf.config.UnityAsset> getAsset)
	{
		var prefab = getAsset(Config.Shared);
		if (prefab == null || Config.SharedBaked.GetUnityAssetById(prefab.id) == null)
		{
			prefab = getAsset(Config.SharedBaked);
		}
		return prefab;
	}

	public static com.torvinex.wolf.config.UnityAsset GetPrefab(this com.torvinex.wolf.config.EntityTemplate e, com.torvinex.wolf.config.FactionConfig faction = null)
	{
		var troopT = e as com.torvinex.wolf.config.TroopTemplate;
		if (troopT != null && troopT.troopUpgradePath != null)
		{
			// Troops look up their upgrade path by id in whichever config is being searched, and
			// the faction argument is not used for them.
			return GetUnityAssetWithFallback(c =>
			{
				// Looking up by id makes each config supply its own copy of the path, rather than
				// the one the template already points to.
				var up = c.GetTroopUpgradePathById(troopT.troopUpgradePath_id);
				if (up != null)
					return up.troopPrefab;
				return null;
			});
		}
		var buildingT = e as com.torvinex.wolf.config.BuildingTemplate;
		if (buildingT != null)
		{
			return GetUnityAssetWithFallback(c =>
			{
				var building = c.GetBuildingById(buildingT.id);
				if (building != null)
				{
					com.torvinex.wolf.config.UnityAsset prefab = null;
					// Buildings try the faction-specific prefab first, then fall back to the
					// prefab resolved with no faction.
					if (faction != null)
					{
						prefab = FactionUtils.Resolve(building.factionPrefab, faction);
					}
					if (prefab == null)
					{
						prefab = FactionUtils.Resolve(building.factionPrefab);
					}
					return prefab;
				}
				return null;
			});
		}
		var proT = e as com.torvinex.wolf.config.ProjectileTemplate;
		if (proT != null)
		{
			return GetUnityAssetWithFallback(c =>
			{
				var pro = c.GetProjectileById(proT.id);
				if (pro != null)
				{
					com.torvinex.wolf.config.UnityAsset prefab = null;
					if (faction != null)
					{
						prefab = FactionUtils.Resolve(pro.factionPrefab, faction);
					}
					if (prefab == null)
					{
						prefab = FactionUtils.Resolve(pro.factionPrefab);
					}
					return prefab;
				}
				return null;
			});
		}
		// A troop without an upgrade path, or any other entity type, gives null.
		return null;
	}

	public static com.torvinex.wolf.config.EntityCommonTemplate GetCommon(this com.torvinex.wolf.config.EntityTemplate e)
	{
		var building = e as com.torvinex.wolf.config.BuildingTemplate;
		// A building whose upgrade path is null falls through the troop check and gives null.
		if( building != null && building.buildingUpgradePath != null )
			return building.buildingUpgradePath.entityCommon;

		var troop = e as com.torvinex.wolf.config.TroopTemplate;
		if( troop != null && troop.troopUpgradePath != null && troop.troopUpgradePath.troopIdentity != null )
			return troop.troopUpgradePath.troopIdentity.entityCommon;
		
		return null;
	}

	public static com.torvinex.wolf.config.EntityCombatAbilitiesTemplate GetCombatAbilities(this com.torvinex.wolf.config.EntityTemplate e)
	{
		// Building combat abilities sit on the level template itself, troops' on the upgrade path,
		// and projectiles' on the projectile.
		var building = e as com.torvinex.wolf.config.BuildingTemplate;
		if (building != null)
		{
			return building.combatAbilities;
		}

		var troop = e as com.torvinex.wolf.config.TroopTemplate;
		if (troop != null && troop.troopUpgradePath != null)
		{
		    return troop.troopUpgradePath.combatAbilities;
		}
		
		var projectile = e as com.torvinex.wolf.config.ProjectileTemplate;
		if (projectile != null)
		{
		    return projectile.combatAbilities;
		}
		
		return null;
	}

	public static com.torvinex.wolf.config.FloatRange GetBaseDmgStat(this com.torvinex.wolf.config.EntityTemplate e)
	{
		var building = e as com.torvinex.wolf.config.BuildingTemplate;
		if (building != null && building.buildingUpgradePath != null)
		{
		    return building.buildingUpgradePath.baseDamageStat;
		}
		
		var troop = e as com.torvinex.wolf.config.TroopTemplate;
		if (troop != null && troop.troopUpgradePath != null)
		{
		    return troop.troopUpgradePath.baseDamageStat;
		}
		
		// Projectiles and other entity types have no base damage stat and give null.
		return null;
	}
}
