/*
 * Resolves an ability cast into its effects on the tile world. Cast first fills in the cast data
 * (death animation parameter and casting modifier), then applies damage, effects and child
 * abilities to one target or to every eligible target in the area, then spawns buildings, troops
 * and projectiles, and finally reports the cast back to the caster. Area casts go through
 * FindEligibleTargets and hand each target to CastSingleTargetAbilities on a shared clone of the
 * cast data. Child abilities re-enter Cast, so one cast can nest several full passes. Spawn
 * positions come from GenerateSpawnPosition, which uses the world's random streams unless the
 * caster has a target entity to aim along.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class AbilityCaster : TileWorldComponent
{
	/// <summary>
	/// Returns the targets an ability hits. With no area range, or a zero one, that is only the
	/// cast's own target. Otherwise it is every entity around the target position that the caster
	/// may cast to, cut down to the nearest maxTargets when that limit is positive.
	/// </summary>
	public List<TileEntity> FindEligibleTargets(AbilityTemplate ability, CastData castData)
	{
		var castResult = new List<TileEntity>();
		var caster = castData.Producer;
		var range = ability.areaRange;
		// A range uses the larger of its two bounds, so min 4 and max 2 still gives a radius of 4.
		var rangeMax = range == null ? 0f : Mathf.Max(range.min, range.max);

		if (rangeMax == 0f)
		{
			// single target
			if (castData.Target != null)
			{
				castResult.Add(castData.Target);
			}

			return castResult;
		}

		// Distances are recorded only when a target limit exists, since only the trimming sort
		// below needs them.
		Dictionary<TileEntity, float> distanceByEntity = null;
		var maxTargets = (int)ability.maxTargets;
		if (maxTargets > 0)
			distanceByEntity = new Dictionary<TileEntity, float>();
		Tiles.ForEachEntityInRange(castData.TargetPosition, -rangeMax, rangeMax, (target, distance) =>
		{
			if (caster.Abilities.CanCastToTarget(target, ability)) {
				castResult.Add(target);
				if (distanceByEntity != null)
					distanceByEntity[target] = distance;
			}

			return true;
		});
		// Sorts nearest first, with ties broken by the lower Id. For example, maxTargets 2 with
		// distances 3, 1, 1 for Ids 7, 5, 2 sorts to Ids 2, 5, 7 and keeps Ids 2 and 5.
		if (maxTargets > 0 && castResult.Count > maxTargets) {
			castResult.Sort((a, b) => {
				var d = System.Math.Sign(distanceByEntity[a] - distanceByEntity[b]);
				if (d == 0) return a.Id - b.Id;
				return d;
			});
			castResult.RemoveRange(maxTargets, castResult.Count - maxTargets);
		}

		return castResult;
	}

	/// <summary>
	/// Cast to a specific target spell or secondary effects that may come from casting a spell
	/// </summary>
	/// <param name="ability">Ability to cast</param>
	/// <param name="castData">Info required to process the cast: producer and target. Can contain casting modifier </param>
	/// <param name="projectileWithinProximity">If true, only cast abilities to targets close to detonation spot. Only makes sense when there's a projectile short travel distance </param>
	public void Cast(AbilityTemplate ability, CastData castData, bool projectileWithinProximity = false)
	{
		// Must run first: it sets the death animation parameter and fills a missing modifier from
		// the caster, and the damage, spawn and projectile steps below all read those fields.
		CastDataParameters(ability, castData);
		CastAbilities(ability, castData, projectileWithinProximity);
		SpawnTroops(ability, castData);
		SpawnProjectile(ability, castData);

		// Runs after the targets are hit and all spawning is done, so the caster is notified once
		// the whole cast, child abilities included, has been applied.
		castData.Producer.Abilities.OnCastedAbility(ability, castData);
	}

	private static TileEntity CastDataParameters(AbilityTemplate ability, CastData castData) {
		var owner = castData.Producer;

		castData.deathAnimationParameter = ability.targetDeathAnimationParameter;
		// When the ability gives no parameter, the same ability id is looked up in the baked
		// shared config as a fallback, but only when the version check below passes.
		if (string.IsNullOrEmpty(castData.deathAnimationParameter))
			if(AppUtils.GetSprintName(Config.Shared.version) < AppUtils.SprintName.Eject) {
				var defAbility = Config.SharedBaked.GetAbilityById(ability.id);
				if(defAbility != null)
					castData.deathAnimationParameter = defAbility.targetDeathAnimationParameter;
			}

		// take casting modifier from caster if not defined otherwise
		if (castData.Modifier == null)
			castData.Modifier = owner.CastingModifier;

		return owner;
	}

	/// <summary>
	/// Applies damage, effects and child abilities either to the single cast target, once
	/// CanCastToTarget approves it, or to each target returned by FindEligibleTargets.
	/// </summary>
	private void CastAbilities(AbilityTemplate ability, CastData castData, bool projectileWithinProximity) {
		var ar = ability.areaRange;
		var areaRange = ar == null ? 0f : Mathf.Max(ar.min, ar.max);
		if(areaRange == 0) {
			if (castData.Producer.Abilities.CanCastToTarget(castData.Target, ability))
				CastSingleTargetAbilities(ability, castData);
		}
		else {
			// clone it since it may be changed (projectile offset)
			CastData clone = castData.Clone();
			var eligibleTargets = FindEligibleTargets(ability, castData);
			// One clone is reused for all targets and only its Target is rewritten on each pass,
			// so anything a single-target cast changes on it carries over to the next target.
			for (int i = 0, n = eligibleTargets.Count; i < n; i++) {
				var target = eligibleTargets[i];
				// only for AOE damage check if in proximity based on area range
				if (projectileWithinProximity && !target.CanAvoidKnockback()) {
					continue;
				}
				// cast ability to specific target as single targeting
				clone.Target = target;
				CastSingleTargetAbilities(ability, clone);
			}
		}
	}

	/// <summary>
	/// Spawns the ability's building, if any, then its troops plus an optional special troop
	/// assigned to the caster's tower. Each spawn is wired up by OnSpawnedEnity and registered with
	/// the caster through SpawnedEntity.
	/// </summary>
	private void SpawnTroops(AbilityTemplate ability, CastData castData) {
		TileEntity owner = castData.Producer;
		// spawn building
		if (ability.spawnBuilding != null)
		{
			var buildingPosition = GenerateSpawnPosition(castData, ability, World);
			var building = ability.spawnBuilding;
			if (castData.Modifier != null && castData.Modifier.overrideSpawnBuilding != null)
				building = castData.Modifier.overrideSpawnBuilding;
			TileEntity spawn = World.Factory.Add(building, owner.AssumedOwner, 0, buildingPosition.x, buildingPosition.y);
			OnSpawnedEnity(ability, castData, owner, spawn);
			owner.SpawnedEntity(spawn);
		}

		// spawn troop
		var spawnTroops = ability.spawnTroops;
		// Modifier troops replace the ability's list only when the ability spawns troops at all,
		// so a modifier cannot add troops to an ability that has none.
		if(spawnTroops.Length > 0 && castData.Modifier != null && castData.Modifier.overrideSpawnTroops.Length > 0) {
			spawnTroops = castData.Modifier.overrideSpawnTroops;
			TileLogger.Log(castData.Producer, () => "Replaced spawn troops due to modifier");
		}
		
		// Copied into a new list so the special troop can be appended without touching the
		// template's array.
		var troops = new List<TroopTemplate>();
		troops.AddRange(spawnTroops);


		var isTowerSpecialTroop = false;
		if (ability.spawnSpecial)
		{
			var tower = owner.FindComponent<TroopAssignableBuilding>();
			if (tower != null)
			{
				var specialTroop = tower.GetAssignedTroop();
				if (specialTroop != null)
				{
					// NOTE: Ugly, but this is how the special troops are created
					if(WorldView.Current != null && WorldView.Current.EntityModelFactory != null)
						WorldView.Current.EntityModelFactory.RegisterTroop(specialTroop);

					troops.Add(specialTroop);
					isTowerSpecialTroop = true;
				}
			}
		}

		foreach (var spawnTroop in troops)
		{
			if (spawnTroop != null)
			{
				TileLogger.Log(castData.Producer, () => "Spawn troop " + spawnTroop.id + " towards " +
					castData.Target + " @ " + castData.TargetPosition);

				// Computed separately for each troop, so with random placement every troop gets
				// its own offset.
				var troopPosition = GenerateSpawnPosition(castData, ability, World);

				var troopToSpawn = spawnTroop;

				// When a faction is known, the troop is swapped for that faction's equivalent; a
				// null lookup keeps the original troop.
				if(owner != null && owner.Owner != null && owner.Owner.Faction != null)
				{
					troopToSpawn = EntityConfigUtils.GetEquivalentTroopForFaction(spawnTroop, owner.Owner.Faction);
					if(troopToSpawn == null)
						troopToSpawn = spawnTroop;
				}
				
				TileEntity spawn = World.Factory.Add(troopToSpawn, owner.AssumedOwner, 0, troopPosition.x, troopPosition.y);
				OnSpawnedEnity(ability, castData, owner, spawn);
				spawn.TickRate = owner.TickRate;

				if (isTowerSpecialTroop)
				{
					World.Triggers.TriggerDefensiveSpawnedEvent(spawn);
				}
				
				// Ejected troops are placed on the line from caster to target at Minion_Distance,
				// or on the target itself when the target is closer. For example, a distance of 3
				// with the target 2 away puts the spawn on the target's centre. The z value is
				// zeroed, and the generated spawn position is kept as the minion's Origin. The tag
				// check reads the template from before the faction swap.
				if(ArrayUtils.Contains(EntityTemplateCommonUtils.GetTags(spawnTroop), "ejected") && castData.Producer != null && castData.Target != null) {					
					Vector3 dir = castData.Target.CenterPosition - castData.Producer.CenterPosition;
					float distance = GameFeatures.Instance.Minion_Distance;
					if(dir.magnitude < distance)
						distance = dir.magnitude;
					Vector3 newPos = castData.Producer.CenterPosition + dir.normalized * distance;
					newPos.z = 0;
					spawn.Position.SetCenterPosition(newPos);
					spawn.AddComponent(new EntityMinion(){ Origin = troopPosition, TravelSpeed = GameFeatures.Instance.Minion_Speed, ActivationTime = GameFeatures.Instance.Minion_Time });
				}

				owner.SpawnedEntity(spawn);
			}
		}
	}

	/// <summary>
	/// Finishes a fresh spawn. It aims the spawn at the cast target when the caster's ability
	/// allows that target's owner, applies the modifier's passive effects and the ability's
	/// spawned-troop effects, and sets the technique level from the caster owner's profile. A null
	/// spawn only logs a warning.
	/// </summary>
	private void OnSpawnedEnity(AbilityTemplate ability, CastData castData, TileEntity caster, TileEntity spawn)
	{
		if (spawn == null) {
			Logger.WarnCh("tileworld", "OnSpawnedEnity - Spawned Entity is NULL");
			return;
		}

		if(castData != null) {
			var hasTarget = castData.Target != null;
			var shouldsettarget = caster != null && caster.Abilities != null && ability != null && spawn.Navigation != null;
			if(hasTarget) {
				if(shouldsettarget){
					if (caster.Abilities.MatchesTargetOwnerRequirements(castData.Target, ability.targets))
						spawn.Navigation.SetTargetEntity(castData.Target, false, false);
				} else {
					Logger.WarnCh("tileworld", "Entity " + spawn.ToString() + " wants to set a target but is missing info caster "+
					 (caster == null? "NULL": caster.ToString()) + " ability "+(ability == null? "NULL": ability.id) +
					 " navigation "+(spawn.Navigation == null? "NULL": spawn.Navigation.ToString())
					);
				}
			}
			if(castData.Modifier != null && castData.Modifier.troopSpawnPassiveEffects.Length > 0) {
				// A clone with the spawn as Target lets the passive effects land on the new entity
				// while keeping the producer and modifier.
				var spawnCast = castData.Clone();
				spawnCast.Target = spawn;
				foreach(var p in castData.Modifier.troopSpawnPassiveEffects)
					EffectsCaster.Add(spawnCast, p);
			}
		}

		if(ability != null && ability.spawnedTroopEffects != null)
			foreach(var p in ability.spawnedTroopEffects)
				spawn.EffectsCaster.SelfCast(spawn, p);

		var technique = spawn.Technique;
		if(technique != null) {
            var troop = spawn.TemplateAsTroop;
            // The level is looked up by troop id in the caster owner's profile. Any missing link
            // in that chain only logs a warning and leaves the level unset.
            if(troop != null && caster != null && caster.Owner != null && caster.Owner.PlayerInfo != null && caster.Owner.PlayerInfo.Profile != null) {
                var troopLevel = caster.Owner.PlayerInfo.Profile.Troops.GetTroopLevelByTroopId(troop.id, true, true);
                if(troopLevel != null)
                	technique.SetTechniqueLevel(troopLevel.techniqueLevel);
				else
					Logger.WarnCh("tileworld", "Entity " + spawn.ToString() + " has a technique, owner profile has no troop level entry for it, so no level set"); 
            }
            else
                Logger.WarnCh("tileworld", "Entity " + spawn.ToString() + " has a technique, but we have no technique level for it");
		}
	}

	/// <summary>
	/// Spawns one projectile for each entry in spawnProjectiles. Then, for abilities tagged to
	/// distract, it turns the target's navigation toward the producer.
	/// </summary>
	private void SpawnProjectile(AbilityTemplate ability, CastData castData)
	{
		TileEntity owner = castData.Producer;
		// spawn projectile

		foreach (var spawnProjectile in ability.spawnProjectiles)
		{
			TileLogger.Log(castData.Producer, () => "Produce projectile " + spawnProjectile.id + " towards " +
				castData.Target + " @ " + castData.TargetPosition);

			var spawnPosition = GenerateSpawnPosition(castData, ability, World);
			var projectile = World.Factory.Add(spawnProjectile, owner.AssumedOwner, 0, spawnPosition.x, spawnPosition.y);
			
			// Height is set after Factory.Add, which only takes x and y. It is the ability's
			// height plus the producer's flight height, e.g. 1.5 + 2 = 3.5, and reaches the
			// projectile through PrepProjectile.
			spawnPosition.z = ability.projectileHeight + castData.Producer.Position.FlightHeight;
			PrepProjectile(ability, projectile, castData, spawnPosition);
			projectile.TickRate = owner.TickRate;
			owner.SpawnedEntity(projectile);
		}

		// optional distraction logic
		if (ArrayUtils.Contains(ability.tags, AbilityTag.DistractsTarget) && 
			castData.Target != null && castData.Producer != null)
		{
			// A target whose technique is in progress is not redirected.
			if (castData.Target.Technique == null || !castData.Target.Technique.TechniqueIsInProgress())
			{
				var tn = castData.Target.Navigation;
				if(tn != null)
					tn.SetTargetEntity(castData.Producer);
			}
		}
	}

	/// <summary>
	/// Links the projectile to its producer and aims it. ShotsFired is counted on the producer, so
	/// its third projectile gets ShotCount 3. Only EntityProjectile navigation receives the spawn
	/// position, target offset and VFX node; any navigation is given the cast target.
	/// </summary>
	public void PrepProjectile(AbilityTemplate ability, TileEntity projectile, CastData castData,
	                           Vector3 spawnPosition)
	{
		projectile.ParentEntity = castData.Producer;
	    projectile.ParentEntity.ShotsFired += 1;
	    var navigationProjectile = projectile.Navigation as EntityProjectile;
	    if (navigationProjectile != null) {
	        navigationProjectile.ShotCount = projectile.ParentEntity.ShotsFired;
            navigationProjectile.SetSpawnPosition(spawnPosition);
            navigationProjectile.SetTargetOffset(castData.TargetOffset);
			if(ability != null)
				navigationProjectile.VfxNode = ability.vfxNode;
		}
		projectile.Navigation.SetTargetEntity(castData.Target);

		projectile.CastingModifier = castData.Modifier;
	}

	private void CastSingleTargetAbilities(AbilityTemplate ability, CastData castData)
	{
		// The success chance is the ability's chance minus the target's resistance for its type,
		// e.g. 0.8 - 0.3 = 0.5.
		var chance = ability.chance;
		var resistance = castData.Target.Effects.GetResistance(ability.resistibleType);
		var success = World.Random.Chance(chance - resistance);

		TileLogger.Log(castData.Producer, () => "Cast ability " + ability.id + "(" + ability.resistibleType + ") to " + castData.Target + ", chance = " + (chance * 100f).ToString("0.00") + "%, resistance = " + (resistance * 100f).ToString("0.00") + "% success= " + success);

		if (success)
		{
			if (HasDamage(ability.damage))
			{
				DoDamage(castData, ability.damage, ability.shakeMultiplier);
			}

			if (ability.effects.Length > 0)
			{
				foreach (var effect in ability.effects)
				{
					if (effect != null)
					{
						// Here the resistance is the chance to resist: a roll that succeeds skips
						// the effect, so 0.25 blocks about one effect in four.
						float effres = castData.Target.Effects.GetEffectResistance(effect.stackKey);
						if(!World.Random.Chance(effres))
							EffectsCaster.Add(castData, effect);
						else
							TileLogger.Log(castData.Target, () => "Resisted effect stackKey: " + effect.stackKey + " due to effect resistance: " + effres);
					}
				}
			}

			if (ability.childAbilities.Length > 0) {
				foreach (var childAbility in ability.childAbilities) {
					if (childAbility != null) {
						// Recurses through the full Cast with the same cast data and target, so
						// child abilities can also spawn units and notify the caster.
						Cast(childAbility, castData);
					}
				}
			}
		}
	}

	/// <summary>
	/// Starts from the target position for SpawnOnTarget abilities, otherwise from the caster's
	/// centre. When the caster has a target entity and SpawnAnyDir is absent, the position moves
	/// toward that entity by at most spawnDistance and sideways by spawnLateralDistance. Otherwise
	/// it gets a random x and y offset, each within ±spawnDistance.
	/// </summary>
	public static Vector3 GenerateSpawnPosition(CastData castData, AbilityTemplate ability, TileWorld world, bool deterministic = true)
	{
		var caster = castData.Producer;
		var radius = ability.spawnDistance;
		Vector3 spawnPosition = ArrayUtils.Contains(ability.tags, AbilityTag.SpawnOnTarget)? castData.TargetPosition : caster.CenterPosition;
		if (caster.TargetEntity != null && !ArrayUtils.Contains(ability.tags, AbilityTag.SpawnAnyDir))
		{
			// For example, with the caster at (0,0), its target at (10,0) and radius 2, the offset
			// is (2,0). The perpendicular is then (0,-1,0), so a lateral distance of 1 ends at
			// (2,-1) relative to the start.
			var spawnDir = Vector3.ClampMagnitude(caster.TargetEntity.CenterPosition - caster.CenterPosition, radius);
			spawnPosition.x += spawnDir.x;
			spawnPosition.y += spawnDir.y;
			var lateral = ability.spawnLateralDistance;
			if(lateral != 0) {
				var cross = Vector3.Cross(caster.TargetEntity.CenterPosition - caster.CenterPosition, new Vector3(0,0,1)).normalized;
				spawnPosition += cross * lateral;
			}
		}
		else if (!deterministic)
		{
			spawnPosition.x += world.UnSyncedRandom.Range(-radius, radius);
			spawnPosition.y += world.UnSyncedRandom.Range(-radius, radius);
		}
		else
		{
			spawnPosition.x += world.Random.Range(-radius, radius);
			spawnPosition.y += world.Random.Range(-radius, radius);
		}

		return spawnPosition;
	}

	/// <summary>
	/// Damage counts as present when either bound is non-zero, negative values included.
	/// </summary>
	public static bool HasDamage(DamageInfo dmg)
	{
		return (dmg != null && (dmg.min != 0 || dmg.max != 0));
	}

	/// <summary>
	/// Rolls an amount between min and max, using min when the range is empty or reversed.
	/// Percentage damage is then scaled by the target's max health, so 0.1 of 500 gives 50; a max
	/// health of 0 leaves the fraction unscaled.
	/// </summary>
	public void DoDamage(CastData castData, DamageInfo dmg, float shake)
	{
		if (!HasDamage(dmg) || castData.Target == null)
			return;
		
		float dmgAmount = dmg.min;
		
		if (dmg.max > dmg.min) {
			dmgAmount = World.Random.Range(dmgAmount, dmg.max);
		}
		
		if (dmg.percentage) {
			var node = castData.Target.Status.MaxHealth;
			if (node != 0) {
				dmgAmount *= node;
			}
		}

		DoDamage(castData, dmgAmount, dmg.type, shake);
	}

	/// <summary>
	/// Applies the modifier's damage multiplier, then builds and produces an AttackData that
	/// carries the death animation parameter set in CastDataParameters. Targets that are already
	/// dead are still attacked; the log only marks them.
	/// </summary>
	public void DoDamage(CastData castData, float dmgAmount, string dmgType, float shake)
	{
		if (castData.Target == null)
		{
			return;
		}

		if (castData.Modifier != null)
		{
			dmgAmount *= castData.Modifier.damageMultiplier;
		}

		TileLogger.Log(castData.Producer, () => string.Format(
			"Does {0} damage to {1} {2}", dmgAmount, castData.Target,
			(castData.Target.Status.Dead? "(already dead)" : string.Empty)));

		var dmgAttack = new AttackData(castData.Producer, castData.Target, dmgAmount, dmgType, shake);
		dmgAttack.TargetDeathAnimationParameter = castData.deathAnimationParameter;
		dmgAttack.GeneratePosition();
		dmgAttack.ProduceAttack();
	}
}
