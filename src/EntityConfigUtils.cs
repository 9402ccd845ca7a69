/*
 * Lookup helpers over the loaded game configuration. They walk upgrade paths by level, build
 * display names and descriptions, classify buildings, pick info templates and read troop technique
 * data. Buildings and troops are found by linear scans of the Config.Shared lists that match
 * upgrade path and level, and the first match wins. A building variant, found by name, replaces an
 * entity's ability and effect arrays as a whole. Info templates fall back from the shared config
 * to the baked config, and then to the Default type.
 */
using com.torvinex.wolf.config;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public static class EntityConfigUtils
{
	/// <summary>
	/// Dispatches on the runtime type. Any template that is neither a building nor a troop has no
	/// next level and gives null.
	/// </summary>
	public static T FindNextLevel<T>(this T entityTemplate, bool showHidden = false) where T : EntityTemplate
	{
		if (entityTemplate is BuildingTemplate)
			return FindNextBuildingLevel(entityTemplate as BuildingTemplate, showHidden) as T;
		else if (entityTemplate is TroopTemplate)
			return FindNextTroopLevel(entityTemplate as TroopTemplate, showHidden) as T;
		else
			return null;
	}
	
	public static BuildingTemplate FindNextBuildingLevel(BuildingTemplate entityTemplate, bool showHidden = false)
	{
		// Obstacles have no upgrade chain.
		if (entityTemplate == null || entityTemplate.type == BuildingType.Obstacle)
			return null;
		
		BuildingTemplate foundBuilding = null;
		foreach(BuildingTemplate building in Config.Shared.buildings)
		{
			// The next level must be on the same upgrade path with level exactly one higher. A gap
			// in the numbering ends the chain.
			if (building.buildingUpgradePath == entityTemplate.buildingUpgradePath &&
				building.level == entityTemplate.level+1)
			{
				foundBuilding = building;
				break;
			}
		}
		
		if (foundBuilding == null)
			return null;
			
		// A hidden next level gives null. The search doesn't skip past it to any higher level.
		if(!showHidden && HasTag(foundBuilding, "hidden"))
			return null;
		
		return foundBuilding;
	}
	
	public static TroopTemplate FindNextTroopLevel(TroopTemplate entityTemplate, bool showHidden = false)
	{
		if (entityTemplate == null)
			return null;
		
		TroopTemplate foundTroop = null;
        foreach(TroopTemplate troop in Config.Shared.troops)
		{
			if (troop.troopUpgradePath == entityTemplate.troopUpgradePath &&
				troop.level == entityTemplate.level+1)
			{
				foundTroop = troop;
				break;
			}
		}
		
		if (foundTroop == null)
			return null;
			
		if(!showHidden && HasTag(foundTroop, "hidden"))
			return null;
		
		return foundTroop;
	}
	
	public static BuildingTemplate FindBuildingByPathAndLevel(BuildingUpgradePath upgradePath, int level, bool showHidden = false)
	{
		if (upgradePath == null)
			return null;
		
		// Returns the first building on the path at that level, hidden or not.
		foreach(BuildingTemplate building in Config.Shared.buildings)
		{
			if (building.buildingUpgradePath == upgradePath && 
				building.level == level)
			{
				return building;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Steps upward through FindNextLevel until it returns null, then returns the last template
	/// reached. Example: on a path with levels 1 to 5, starting at 3 returns 5. If level 5 is
	/// tagged hidden, the walk stops at 4. A null input returns null. Any other entity type is
	/// returned unchanged.
	/// </summary>
	public static EntityTemplate FindMaxLevel(EntityTemplate entityTemplate, bool showHidden = false)
	{
		EntityTemplate lastTemplate = null;
		
		do
		{
			lastTemplate = entityTemplate;
			entityTemplate = FindNextLevel(entityTemplate);
		}
		while (entityTemplate != null);

		return lastTemplate;
	}
	
	public static string GetName(EntityTemplate template)
	{
		if(template == null)
			return null;
			
		// When the template has no name (null or empty), the raw id is shown untranslated.
		return string.IsNullOrEmpty(template.GetName()) ? template.GetId() : Lang.Tran(template.GetName());
	}
	
	public static string GetDesc(EntityTemplate template, string selectedVariant = null)
	{	
		if(template == null)
			return null;
		
		// Only buildings have variants. Without a matching variant, the entity name is used as the
		// description key.
		EntityVariantTemplate variant = GetVariant(template, selectedVariant);
		if (variant == null)
			return template.GetName() == null ? string.Empty : Lang.TranDesc(template.GetName());
		
		// Variant descriptions are keyed by the lowercased variant name.
		return Lang.TranDesc(variant.name.ToLower());
	}
	
	public static string GetLevelString(int level)
	{
		string levelVal = level.ToString();
		// The level number is passed both as the Level substitution for the level-n key and as the
		// final argument.
		return Lang.Tran("level-n", new Dictionary<string, string>{{"Level", levelVal}}, levelVal);
	}
	
	/// <summary>
	/// True for any building tagged wall, and for the wall-slave id even without the tag. Troops
	/// and projectiles are never walls.
	/// </summary>
	public static bool IsWall(EntityTemplate entityTemplate)
	{
		var building = entityTemplate as BuildingTemplate;
		if (building != null)
		{
			return HasTag(building, BuildingTags.Wall) || building.id.Equals(Constants.WALL_SLAVE_ID);
		}
		return false;
	}
	
	public static bool ObscuresPathFinding(BuildingTemplate template)
	{
		// True when the physical radius reaches half the footprint width. Example: width 4 gives a
		// threshold of 2, so radius 2 obscures and radius 1.5 does not.
		return template.GetPhysicalRadius() >= template.width * 0.5f;
	}
	
	public static bool HasTag(EntityTemplate template, string tag)
	{
		// Exact, case-sensitive match. Templates without common data have an empty tag list, so
		// this is false for them.
		return template.GetTags().Contains(tag);
	}

	/// <summary>
	/// An explicit type is returned as is. An undefined type is inferred in priority order: castle
	/// tag, then charges, then positive production, then storage, then Default. Example: a building
	/// with both charges and storage becomes Chargable.
	/// </summary>
	public static BuildingType GetBuildingType(this BuildingTemplate template)
	{
		var type = template.type;
		if (type == BuildingType.UndefinedBuildingType)
		{
			if (template.GetTags().Contains(BuildingTags.Castle))
			{
				type = BuildingType.Castle;
			}
			else if (template.charges.Length > 0)
			{
				type = BuildingType.Chargable;
			}
			else if (template.productionResource != ResourceType.NA
				&& template.productionResourcePerSec > 0)
			{
				type = BuildingType.Production;
			}
			else if (template.resourceStorageAmount > 0)
			{
				type = BuildingType.Storage;
			}
			else
			{
				type = BuildingType.Default;
			}
		}
		return type;
	}
	
	public static BuildingInfoTemplate FindInfoTemplate(BuildingTemplate template)
	{
		return FindInfoTemplate(GetBuildingType(template));
	}
	
	public static BuildingInfoTemplate FindInfoTemplate(BuildingType type)
	{
		// Undefined is treated as Default, so a lookup never searches for Undefined.
		if (type == BuildingType.UndefinedBuildingType)
		{
			type = BuildingType.Default;
		}
		
		var res = Config.Shared.buildingInfoTemplates.FirstOrDefault(t => t.type == type);
		// A shared template whose prefab is missing is replaced only by a baked one that has a
		// prefab. Otherwise the shared result stays, even with a null prefab.
		if (res == null || res.infoPrefab == null)
		{
			var bakedConfig = Config.SharedBaked;
			var otherRes = bakedConfig.buildingInfoTemplates.FirstOrDefault(t => t.type == type);
			if( otherRes != null && otherRes.infoPrefab != null )
				res = otherRes;
		}

		// The retry with Default can't recurse again, because the Default case skips this branch.
		if (res == null && type != BuildingType.Default)
		{
			res = FindInfoTemplate(BuildingType.Default);
		}
		
		return res;
	}
	
	public static void Sort<T>(List<T> list) where T : TroopTemplate
	{
		if (list != null)
		{
			// Orders by ascending TroopUtils sort order, with null entries counted as 0. List.Sort
			// is not stable, so troops with equal order may change places.
			list.Sort(delegate(T a, T b) 
			{
				return (a == null ? 0 : TroopUtils.GetSortOrder(a)) - (b == null ? 0 : TroopUtils.GetSortOrder(b));
			});
		}
	}

	public static int GetMaxBuildingCountAtCastle(this BuildingTemplate template, int targetCastleLevel)
	{
		return GetMaxBuildingCountAtCastle(template.buildingUpgradePath, targetCastleLevel);
	}

	/// <summary>
	/// Indexes the per-castle-level maxima by castle level and clamps past the end to the last
	/// entry. Example: [1, 2, 4] at castle level 5 reads index 2 and gives 4. An empty list gives
	/// 0. Only the upper end is clamped.
	/// </summary>
	public static int GetMaxBuildingCountAtCastle(BuildingUpgradePath upgradePath, int targetCastleLevel)
	{
		var list = upgradePath.maximumPerCastleLevel;
		if (list.Length == 0)
			return 0;
		
		var silly = new List<int> ( list );
		return silly[Mathf.Min (targetCastleLevel, list.Length - 1)];
	}
	
	/// <summary>
	/// Returns the first troop on the path at that level, hidden or not.
	/// </summary>
	public static TroopTemplate FindTroopByPathAndLevel(TroopUpgradePath upgradePath, int level, bool showHidden = false)
	{
		if (upgradePath == null)
			return null;
		
		foreach(TroopTemplate troop in Config.Shared.troops)
		{
			if (troop.troopUpgradePath == upgradePath && troop.level == level)
			{
				return troop;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns the input unchanged unless a faction is given, the troop has a faction that differs
	/// from it, and its path names a rival path. In that case it returns the rival path's troop at
	/// the same level.
	/// </summary>
	public static TroopTemplate GetEquivalentTroopForFaction(TroopTemplate troop, FactionConfig faction)
	{
		TroopTemplate ret = troop;
		if (faction != null && TroopUtils.GetTroopFaction(troop) != null)
		{	
			if (TroopUtils.GetTroopFaction(troop) != faction)
			{
				TroopUpgradePath rivalUpgradePath = troop.troopUpgradePath.rivalUpgradePath;
				if (rivalUpgradePath != null)
				{
					ret = TroopUtils.GetTroopLevel(rivalUpgradePath, troop.level);
				}
			}
		}
		
		return ret;
	}
	
	public static AbilityTemplate[] GetAbilities(EntityTemplate entity, string variantName)
	{
		// A matching variant's array replaces the entity's array entirely and is not merged with
		// it.
		EntityVariantTemplate variant = GetVariant (entity, variantName);
		return variant == null ? entity.GetAbilities() : variant.abilities;
	}
	
	public static AbilityTemplate[] GetAbilitiesOnDestroy(EntityTemplate entity, string variantName)
	{	
		EntityVariantTemplate variant = GetVariant (entity, variantName);
		return variant == null ? entity.GetAbilitiesOnDestroy() : variant.abilitiesOnDestroy;
	}
	
	public static AbilityTemplate[] GetAbilitiesProjectileWithinProximity(EntityTemplate entity, string variantName)
	{	
		EntityVariantTemplate variant = GetVariant (entity, variantName);
		return variant == null ? entity.GetAbilitiesProjectileWithinProximity() : variant.abilitiesProjectileWithinProximity;
	}
	
	public static EffectTemplate[] GetPassiveEffects(EntityTemplate entity, string variantName)
	{
		EntityVariantTemplate variant = GetVariant (entity, variantName);
		return variant == null ? entity.GetPassiveEffects() : variant.passiveEffects;
	}

	public static bool ProvidesShuttles(this BuildingTemplate building)
	{
		return building != null && building.providesShuttles != null && building.providesShuttles.Length > 0;
	}

	/// <summary>
	/// Matches on each entry's level field, not on its position in the array.
	/// </summary>
	public static TechniqueLevelTemplate GetTechniqueLevelTemplate(this TechniqueTemplate template, int level)
	{
		if(template != null && template.techniqueLevels != null)
		{
			for(int lvl = 0; lvl < template.techniqueLevels.Length; lvl++)
			{
				if(template.techniqueLevels[lvl].level == level)
				{
					return template.techniqueLevels[lvl];
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Looks up the entry whose level is one above the given one, within the parent technique's
	/// list.
	/// </summary>
	public static TechniqueLevelTemplate GetNextTechniqueLevel(this TechniqueLevelTemplate template, TechniqueTemplate parentTechnique)
	{
		if(parentTechnique != null && template != null && parentTechnique.techniqueLevels != null)
		{
			foreach(var lvl in parentTechnique.techniqueLevels)
			{
				if(lvl.level == template.level + 1)
				{
					return lvl;
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Gives 0 for a null template or one with no levels. The level value is cast to int.
	/// </summary>
	public static int GetMaxLevelNumber(this TechniqueTemplate template)
	{
		int maxLevel = 0;
		if(template != null)
		{
			foreach(var level in template.techniqueLevels)
			{
				if(level.level > maxLevel)
				{
					maxLevel = (int)level.level;
				}
			}
		}

		return maxLevel;
	}

	public static TechniqueTemplate GetTechnique(this TroopTemplate template)
	{
		if(template != null && template.troopUpgradePath != null)
		{
			return template.troopUpgradePath.technique;
		}

		return null;
	}

	public static int GetTechniqueCost(this TroopTemplate template)
	{
		if(template != null && template.troopUpgradePath != null && template.troopUpgradePath.technique != null)
		{
			return template.troopUpgradePath.technique.techniqueCost;
		}

		return 0;
	}

	/// <summary>
	/// An addedCost of 0 is taken as unset, so it falls back to the global Technique_CostRise. A
	/// template can't set the added cost to 0 this way.
	/// </summary>
	public static int GetAdditionalTechniqueCost(this TroopTemplate template)
	{
		if(template != null && template.troopUpgradePath != null && template.troopUpgradePath.technique != null)
		{
			int val = template.troopUpgradePath.technique.addedCost;
			if(val != 0)
			{
				return val;
			}
		}

		return GameFeatures.Instance.Technique_CostRise;
	}
	
	/// <summary>
	/// Gives null when any link in the chain from troop to path to identity is missing.
	/// </summary>
	public static CanvasVehicleFormTemplate GetCanvasVehicleBehaviour(this TroopTemplate temp)
	{
		if(temp != null)
			if(temp.troopUpgradePath != null)
				if(temp.troopUpgradePath.troopIdentity != null)
					return temp.troopUpgradePath.troopIdentity.canvasVehicleBehaviour;
		return null;
	}

	/// <summary>
	/// Only buildings have variants, and the first variant whose name equals the given one wins.
	/// Because this is string equality, a null variantName matches a variant whose name is null.
	/// </summary>
	public static EntityVariantTemplate GetVariant(this EntityTemplate temp, string variantName)
	{
		var b = temp as BuildingTemplate;
		if (b != null)
		{
			if (b.variants != null)
			{
				foreach (var v in b.variants)
				{
					if (v.name == variantName)
						return v;
				}
			}
		}
		return null;
	}
}
