/*
 * Walks game templates (entities, troops, abilities, effects, techniques, boosts, projectiles,
 * feedback groups) to find the assets spawned from pools. For each asset it records in a
 * PoolSizeByAsset the largest pool size any template asks for. Public entry points start a walk,
 * and private overloads recurse from one template kind to the next, passing each asset and pool
 * pair to UpdatePools. A HashSet of visited entities, abilities, effects and feedback groups is
 * threaded through the recursion, so templates that refer back to each other are not walked
 * forever. The caller owns the result and may fill it over several calls.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using com.torvinex.wolf.config;

/// <summary>
/// Maps each asset to the largest pool size requested for it so far. UpdatePools only ever raises a
/// value.
/// </summary>
public class PoolSizeByAsset : Dictionary<UnityAsset, int> { }

public static class PooledAssetFinder
{
	/// <summary>
	/// Pool config id used for warrior technique speed effects.
	/// </summary>
	private const string VFX_POOL = "vfx";

	/// <summary>
	/// All techniques share one visited set, so templates common to several techniques are walked
	/// once. Null techniques and techniques without a template are skipped.
	/// </summary>
	public static void FindNestedPooledAssets( IEnumerable<EntityTechnique> techniques, PoolSizeByAsset poolsByAsset )
	{
		HashSet<object> alreadyProcessed = new HashSet<object>();

		foreach ( EntityTechnique technique in techniques )
		{
			if ( technique != null && technique.GetTechniqueTemplate() != null )
			{
				PooledAssetFinder.FindNestedTechniquePooledAssets( technique.GetTechniqueTemplate(), poolsByAsset, alreadyProcessed );
			}
		}
	}

	public static void FindNestedPooledAssets( IEnumerable<EntityTemplate> entities, PoolSizeByAsset poolsByAsset )
	{
		PooledAssetFinder.FindNestedEntityPooledAssets( entities, poolsByAsset, new HashSet<object>() );
	}

	public static void FindNestedPooledAssets( AbilityTemplate abilityTemplate, PoolSizeByAsset poolsByAsset )
	{
		FindNestedPooledAssets( abilityTemplate, poolsByAsset, new HashSet<object>() );
	}

	/// <summary>
	/// Each template gets a fresh visited set, so shared sub-templates can be walked again. The
	/// sizes come out the same because UpdatePools keeps the maximum.
	/// </summary>
	public static void FindNestedPooledAssets( IEnumerable<TechniqueTemplate> techniques, PoolSizeByAsset poolsByAsset )
	{
		foreach ( TechniqueTemplate techniqueTemplate in techniques )
		{
			FindNestedTechniquePooledAssets( techniqueTemplate, poolsByAsset, new HashSet<object>() );
		}
	}

	public static void FindNestedPooledAssets( IEnumerable<OwnedBoost> boosts, PoolSizeByAsset poolsByAsset )
	{
		foreach ( OwnedBoost ownedBoost in boosts )
		{
			FindNestedBoostPooledAssets( ownedBoost, poolsByAsset, new HashSet<object>() );
		}
	}

	/// <summary>
	/// Goes straight to the troop-specific part, skipping the general entity walk for the troop
	/// itself.
	/// </summary>
	public static void FindNestedCanvasPooledAssets( IEnumerable<TroopTemplate> troopTemplates, PoolSizeByAsset poolsByAsset )
	{
		foreach ( TroopTemplate troopTemplate in troopTemplates )
		{
			FindNestedTroopPooledAssets( troopTemplate, poolsByAsset, new HashSet<object>() );
		}
	}


	/// <summary>
	/// The entity is marked visited first, so an ability that spawns this same troop ends its
	/// recursion here. The walk then covers the entity's abilities, passive effects, combat
	/// abilities, building damage effects and, for troops, the troop-specific assets.
	/// </summary>
	private static void FindNestedPooledAssets( EntityTemplate entityTemplate, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects )
	{
		if (CheckIfContainedOrAdd( processedObjects, entityTemplate ))
			return;

		FindNestedPooledAssets( EntityTemplateCommonUtils.GetAbilities( entityTemplate ), poolsByAsset, processedObjects );
		FindNestedPooledAssets( EntityTemplateCommonUtils.GetAbilitiesOnDestroy( entityTemplate ), poolsByAsset, processedObjects );
		FindNestedPooledAssets( EntityTemplateCommonUtils.GetPassiveEffects( entityTemplate ), poolsByAsset, processedObjects );
		
		var entityCombatAbilitiesTemplate = EntityTemplateCommonUtils.GetCombatAbilities( entityTemplate );
		// Both lists are walked only when abilities is non-null. The list overload tolerates a
		// null abilitiesOnDestroy.
		if ( entityCombatAbilitiesTemplate != null && entityCombatAbilitiesTemplate.abilities != null )
		{
			FindNestedPooledAssets( entityCombatAbilitiesTemplate.abilities, poolsByAsset, processedObjects );
			FindNestedPooledAssets( entityCombatAbilitiesTemplate.abilitiesOnDestroy, poolsByAsset, processedObjects );
		}
		var buildingTemplate = entityTemplate as BuildingTemplate;
		// All five building effects are sized from the onDamage pool config.
		if ( buildingTemplate != null && buildingTemplate.fxGroup != null )
		{
			UpdatePools( poolsByAsset, buildingTemplate.fxGroup.onDamage, buildingTemplate.fxGroup.onDamagePool );
			UpdatePools( poolsByAsset, buildingTemplate.fxGroup.destroyed, buildingTemplate.fxGroup.onDamagePool );
			UpdatePools( poolsByAsset, buildingTemplate.fxGroup.damagedLow, buildingTemplate.fxGroup.onDamagePool );
			UpdatePools( poolsByAsset, buildingTemplate.fxGroup.damagedHigh, buildingTemplate.fxGroup.onDamagePool );
			UpdatePools( poolsByAsset, buildingTemplate.fxGroup.onDeath, buildingTemplate.fxGroup.onDamagePool );
		}

		FindNestedTroopPooledAssets( entityTemplate, poolsByAsset, processedObjects );
	}

	private static void FindNestedTroopPooledAssets( EntityTemplate entityTemplate, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects )
	{
		// Only TroopTemplate instances contribute. Any other entity returns without change.
		var troopTemplate = entityTemplate as TroopTemplate;
		if ( troopTemplate != null)
		{
			FindNestedPooledAssets( troopTemplate.abilityAfterEntrance, poolsByAsset, processedObjects );
			FindNestedPooledAssets( TroopUtils.GetAbilitiesVsEnemyTroops( troopTemplate ), poolsByAsset, processedObjects );

			if (TroopUtils.GetMainVFXSet( troopTemplate ) != null) FindNestedPooledAssets( TroopUtils.GetMainVFXSet( troopTemplate ).vfx, poolsByAsset, processedObjects );
			if (TroopUtils.GetAltVFXSet( troopTemplate ) != null) FindNestedPooledAssets( TroopUtils.GetAltVFXSet( troopTemplate ).vfx, poolsByAsset, processedObjects );
			// The death removal overlay is sized from the pool config with id troop-death-removal.
			// If that lookup yields null, UpdatePools ignores the asset.
			if ( TroopUtils.GetView( troopTemplate ) != null && TroopUtils.GetView( troopTemplate ).deathRemovalOverlay != null )
			{
				var poolConfig = "troop-death-removal";
				UpdatePools( poolsByAsset, TroopUtils.GetView( troopTemplate ).deathRemovalOverlay, Config.Shared.GetPoolById( poolConfig ) );
			}
		}
	}

	/// <summary>
	/// Warrior techniques add their speed effect to the shared vfx pool, and every technique then
	/// walks its cast and pre-cast abilities. A null template does nothing.
	/// </summary>
	public static void FindNestedTechniquePooledAssets( TechniqueTemplate techniqueTemplate, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects )
	{
		if (techniqueTemplate != null )
		{
			var warriorTechniqueTemplate = techniqueTemplate as TechniqueWarrior;
			if ( warriorTechniqueTemplate != null)
			{
				UpdatePools( poolsByAsset, warriorTechniqueTemplate.speedVfx, Config.Shared.GetPoolById(VFX_POOL) );
			}

			FindNestedPooledAssets( techniqueTemplate.abilityToCast, poolsByAsset, processedObjects );
			FindNestedPooledAssets( techniqueTemplate.abilityToPreCast, poolsByAsset, processedObjects);
		}
	}

	public static void FindNestedBoostPooledAssets( OwnedBoost ownedBoost, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects )
	{
		if (ownedBoost != null && ownedBoost.boost != null )
		{
			FindNestedPooledAssets( ownedBoost.boost.ability, poolsByAsset, processedObjects );
		}
	}

	/// <summary>
	/// The ability's cast overlay, spawn technique effect and beam are recorded before the visited
	/// check. Reaching an already seen ability therefore records them again, which changes nothing
	/// because sizes only grow, while its children are walked only the first time. A null ability
	/// records nothing and stops at the check, which treats null as seen.
	/// </summary>
	private static void FindNestedPooledAssets( AbilityTemplate abilityTemplate, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects )
	{
		if ( abilityTemplate != null )
		{
			UpdatePools( poolsByAsset, abilityTemplate.castOverlay, abilityTemplate.castOverlayPool );
			UpdatePools( poolsByAsset, abilityTemplate.spawnTechniqueVFX, abilityTemplate.castOverlayPool );
			if ( abilityTemplate.beamTemplate != null && abilityTemplate.beamTemplate.pool != null )
			{
				UpdatePools( poolsByAsset, abilityTemplate.beamTemplate.beamAsset, abilityTemplate.beamTemplate.pool );
			}
		}

		if (CheckIfContainedOrAdd( processedObjects, abilityTemplate ))
		{
			return;
		}

		FindNestedPooledAssets( abilityTemplate.feedbackGroup, poolsByAsset, processedObjects );
		FindNestedPooledAssets( abilityTemplate.spawnTroops, poolsByAsset, processedObjects );
		FindNestedPooledAssets( abilityTemplate.spawnProjectiles, poolsByAsset, processedObjects );
		FindNestedPooledAssets( abilityTemplate.childAbilities, poolsByAsset, processedObjects );
		FindNestedPooledAssets( abilityTemplate.effects, poolsByAsset, processedObjects );
	}

	/// <summary>
	/// Records the effect's overlay, then follows the abilities and effects of each optional
	/// sub-effect. Sub-effects left null are skipped.
	/// </summary>
	private static void FindNestedPooledAssets( EffectTemplate effectTemplate, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects )
	{
		if (CheckIfContainedOrAdd( processedObjects, effectTemplate ))
		{
			return;
		}

		UpdatePools(poolsByAsset, effectTemplate.overlay, effectTemplate.overlayPool );

		if ( effectTemplate.tickingEffect != null)
		{
			FindNestedPooledAssets( effectTemplate.tickingEffect.abilities, poolsByAsset, processedObjects );
		}

		if ( effectTemplate.abilityOnDestroyEffect != null)
		{
			FindNestedPooledAssets( effectTemplate.abilityOnDestroyEffect.abilities, poolsByAsset, processedObjects );
		}
		if ( effectTemplate.abilityOnHealthEffect != null)
		{
			FindNestedPooledAssets( effectTemplate.abilityOnHealthEffect.abilities, poolsByAsset, processedObjects );
			FindNestedPooledAssets( effectTemplate.abilityOnHealthEffect.abilityFromParent, poolsByAsset, processedObjects );
			FindNestedPooledAssets( effectTemplate.abilityOnHealthEffect.abilityToParent, poolsByAsset, processedObjects);
		}
		if ( effectTemplate.areaEffect != null)
		{
			FindNestedPooledAssets( effectTemplate.areaEffect.effect, poolsByAsset, processedObjects );
		}
		if ( effectTemplate.bombRunnerEffect != null)
		{
			FindNestedPooledAssets( effectTemplate.bombRunnerEffect.activeEffects, poolsByAsset, processedObjects );
		}
		if ( effectTemplate.disruptEffect != null)
		{
			FindNestedPooledAssets( effectTemplate.disruptEffect.abilitiesOnFinish, poolsByAsset, processedObjects );
		}
		if ( effectTemplate.elementalEffect != null)
		{
			FindNestedPooledAssets( effectTemplate.elementalEffect.fullManaDeathAbility, poolsByAsset, processedObjects );
			FindNestedPooledAssets( effectTemplate.elementalEffect.fullManaEffect, poolsByAsset, processedObjects );
			FindNestedPooledAssets( effectTemplate.elementalEffect.normalManaDeathAbility, poolsByAsset, processedObjects );
		}
	}

	/// <summary>
	/// Each feedback item's vfx is recorded with that item's own pool. A null or already seen group
	/// does nothing.
	/// </summary>
	public static void FindNestedPooledAssets( FeedbackGroup group, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects )
	{
		if (CheckIfContainedOrAdd( processedObjects, group ))
		{
			return;
		}

		foreach (FeedbackItem item in group.feedbacks)
		{
			UpdatePools( poolsByAsset, item.vfx, item.vfxPool );
		}
	}

	private static void FindNestedPooledAssets( IEnumerable<AbilityTemplate> abilities, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects )
	{
		if ( abilities != null )
		{
			foreach ( AbilityTemplate ability in abilities )
			{
				FindNestedPooledAssets(ability, poolsByAsset, processedObjects);
			}
		}
	}

	private static void FindNestedPooledAssets( IEnumerable<EffectTemplate> effects, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects )
	{
		if ( effects != null )
		{
			foreach (EffectTemplate effect in effects)
			{
				FindNestedPooledAssets(effect, poolsByAsset, processedObjects);
			}
		}
	}

	/// <summary>
	/// Treats each troop as an entity, so troops get the full entity walk, including their
	/// troop-specific part.
	/// </summary>
	private static void FindNestedPooledAssets( IEnumerable<TroopTemplate> entities, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects )
	{
		foreach ( EntityTemplate entity in entities )
		{
			FindNestedPooledAssets( entity, poolsByAsset, processedObjects );
		}
	}

	private static void FindNestedPooledAssets( IEnumerable<VFXTemplate> vfxTemplate, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects )
	{
		foreach ( VFXTemplate vfx in vfxTemplate )
		{
			UpdatePools( poolsByAsset, vfx.vfxEffect, vfx.vfxPool );
		}
	}

	/// <summary>
	/// Every projectile effect, including the per-faction spawn and hit prefabs, is sized from the
	/// projectile's single vfx pool.
	/// </summary>
	private static void FindNestedPooledAssets( IEnumerable<ProjectileTemplate> projectiles, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects )
	{
		foreach ( ProjectileTemplate projectile in projectiles )
		{
			UpdatePools( poolsByAsset, projectile.spawnVfx, projectile.vfxPool );
			UpdatePools( poolsByAsset, projectile.hitVfx, projectile.vfxPool );
			UpdatePools( poolsByAsset, projectile.missVfx, projectile.vfxPool );

			if ( projectile.combatAbilities != null )
			{
				FindNestedPooledAssets( projectile.combatAbilities.abilities, poolsByAsset, processedObjects );
				FindNestedPooledAssets( projectile.combatAbilities.abilitiesOnDestroy, poolsByAsset, processedObjects );
				FindNestedPooledAssets( projectile.combatAbilities.abilitiesProjectileWithinProximity, poolsByAsset, processedObjects );
			}

			foreach( FactionPrefab factionPrefab in projectile.spawnVFXFactionPrefab)
			{
				UpdatePools( poolsByAsset, factionPrefab.prefab, projectile.vfxPool );
			}
			foreach( FactionPrefab factionPrefab in projectile.hitVFXFactionPrefab)
			{
				UpdatePools( poolsByAsset, factionPrefab.prefab, projectile.vfxPool );
			}

			FindNestedPooledAssets( projectile, poolsByAsset, processedObjects );
		}
	}

	public static void FindNestedEntityPooledAssets( IEnumerable<EntityTemplate> entities, PoolSizeByAsset poolsByAsset, HashSet<object> processedObjects )
	{
		foreach ( EntityTemplate entity in entities )
		{
			FindNestedPooledAssets( entity, poolsByAsset, processedObjects );
		}
	}

	/// <summary>
	/// Keeps the largest requested size per asset. Sizes 3 then 5 for one asset leave 5, and a
	/// later 2 still leaves 5. A null asset or pool, or a pool whose computed size is 0, adds no
	/// entry.
	/// </summary>
	private static void UpdatePools( PoolSizeByAsset poolsByAsset, UnityAsset asset, AssetPoolConfig pool )
	{
		if ( asset == null || pool == null )
		{
			return;
		}

		int size = ConfigUtils.GetPoolSize( pool );
		if ( size == 0 )
		{
			return;
		}

		int currentSize = 0;
		if ( !poolsByAsset.TryGetValue( asset, out currentSize ) )
		{
			poolsByAsset.Add( asset, size );
		}
		else if ( size > currentSize )
		{
			poolsByAsset[ asset ] = size;
		}
	}

	/// <summary>
	/// Returns true, meaning skip, for a null object, a null set or an object already seen.
	/// Otherwise it records the object and returns false. Membership uses the objects' own
	/// equality.
	/// </summary>
	private static bool CheckIfContainedOrAdd( HashSet<object> hashset, object obj )
	{
		if (obj == null || hashset == null || hashset.Contains( obj ))
		{
			return true;
		}
		else
		{
			hashset.Add( obj );
			return false;
		}
	}
}
