/*
 * Charges an entity straight at the target of its warrior technique while flying, piercing the
 * walls and buildings it crosses and finishing with the ability cast. Each tick the speed comes
 * from the technique's speedByDistance table, interpolated between neighboring keys and optionally
 * read as a percentage of the starting distance. The charge is over once the cast finishes, the
 * target is gone, dead within reach, or busy with its own technique, or when there is no warrior
 * technique; finalWait then counts down before IsComplete holds. Defensive-owned entities deal no
 * pierce damage.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class EntityWarriorNavigation : TechniqueNavigation {
	TechniqueWarrior technique;
	float endCountdown;
	
	bool hasHitTarget;
	float wallPierceDamage;
	float buildingPierceDamage;
	float lastWalkSpeed;
	float initialDistance;
	bool isDefender;
	/// <summary>
	/// These are the statuses of buildings already pierced, so each one takes pierce damage once
	/// and the count decides which building receives the cast.
	/// </summary>
	List<EntityStatus> buildingsHit = new List<EntityStatus>();


	public EntityWarriorNavigation() {

	}

	public override bool IsComplete() {
		return hasHitTarget && endCountdown <= 0.0f;
	}


	public override void StartTechnique(Vector2 targetPos, TechniqueTemplate tech) {
		buildingsHit.Clear();

		if (Owner == World.DefensiveOwner)
		{
			isDefender = true;
		}
		base.StartTechnique(targetPos, tech);
		technique = tech as TechniqueWarrior;

		if (technique != null)
		{
			endCountdown = technique.finalWait;
			FindSpecialAttackTarget(targetPos);
			Entity.Position.FacePosition(new Vector2(targetPosition.x, targetPosition.y));
			AbilityTemplate ability = technique.abilityToCast;
			if (ability != null && Entity != null && Entity.Template != null)
			{
			    // Pierce damage is the multiplier times the ability's max damage times the
			    // template's damage multiplier, for example 0.5 × 100 × 1.2 = 60.
			    wallPierceDamage = (technique.pierceWallMultiplier * ability.damage.max * Entity.Template.damageMultiplier);
				buildingPierceDamage = (technique.pierceBuildingMultiplier * ability.damage.max * Entity.Template.damageMultiplier);
			}
		}
		else 
		{
			// Without a warrior technique, Tick only counts endCountdown down, and that countdown
			// is not set here.
			hasHitTarget = true;

		}
		
		Entity.Position.SetFlyingOverride(technique != null);

	}

	public override void Tick(float deltaTime) {

		if (hasHitTarget) {
			Travelling = false;
			// The flying override is cleared on every tick after the hit, not just once.
			Entity.Position.SetFlyingOverride(false);
			endCountdown -= deltaTime;
		}
		else 
		{
			if (!Busy) {

				Travelling = true;
	
				if (TargetEntity != null) {
					Vector3 dirFromTarget = TargetEntity.CenterPosition - Entity.CenterPosition;
					float dist = dirFromTarget.magnitude;
					
					lastWalkSpeed = GetSpeedForDistance(dist);
					// The step is clamped so it stops at the target's surface: at speed 10 and dt
					// 0.1 the step is 1, and with dist 3 and radius 2.5 the speed drops to 5;
					// inside the radius a negative result becomes 0.1.
					if (lastWalkSpeed * deltaTime > dist - TargetEntity.Template.GetPhysicalRadius())
					{
						lastWalkSpeed = (dist - TargetEntity.Template.GetPhysicalRadius())/deltaTime;
	
						if (lastWalkSpeed < 0)
						{
							lastWalkSpeed = 0.1f;
						}
					}

					// Velocity holds this tick's displacement (speed × deltaTime), not a
					// per-second rate.
					this.Velocity = dirFromTarget.normalized * lastWalkSpeed * deltaTime;
					Entity.Position.Translate(this.Velocity);
	
					// For troop targets the cast fires when the bodies touch, using dist measured
					// before this tick's move.
					if (TargetEntity.TemplateAsTroop != null) {
						float enemyRadius = TargetEntity.Template.GetPhysicalRadius();
						float myRadius = Entity.Template.GetPhysicalRadius();
						if (dist <= (enemyRadius + myRadius)) {
							Travelling = false;
							Entity.Abilities.CastCustomAbility(technique.abilityToCast, CreateCastData(Entity, TargetEntity, TargetEntity.CenterPosition), OnAbilityFinished, null);
						}
					}

					if (TargetEntity != null && ((TargetEntity.Status.Alive == false && dist <= (TargetEntity.Template.GetPhysicalRadius()) + Entity.Template.GetPhysicalRadius()) || (TargetEntity.Technique != null && TargetEntity.Technique.TechniqueIsInProgress()))) {
						hasHitTarget = true;
					}
	
	
					// This is the tile under the entity after the move, used for the pierce
					// checks.
					var containerForPosition = Entity.World.Tiles.Get(Entity.CenterPosition.x, Entity.CenterPosition.y);
	
					var wallSegment = containerForPosition.GetWallSegment();
					if (wallSegment != null && isDefender == false) {
						// Wall damage is not deduplicated, so each tick spent over a wall tile
						// hits it again.
						wallSegment.Status.ReceiveAttack(new AttackData(Entity, wallSegment, wallPierceDamage, "ram", 0));
					}
	
					var building = containerForPosition.GetBuilding();
					if (building != null && !buildingsHit.Contains(building.Status) && isDefender == false && building.Position.GetDistanceFromOuter(Entity.CenterPosition) <= 0.1f)
					{
						// The final strike goes to the target building or to the numHits-th
						// building; with numHits 3, two buildings are pierced and the third gets
						// the ability cast.
						if (building == TargetEntity || buildingsHit.Count == technique.numHits -1)
						{
							Entity.Abilities.CastCustomAbility(technique.abilityToCast, CreateCastData(Entity, building, building.CenterPosition), OnAbilityFinished, null);
						}
						else
						{
							buildingsHit.Add(building.Status);
							building.Status.ReceiveAttack(new AttackData(Entity, building, buildingPierceDamage, "ram", 0));
						}
					}
				}
				else
				{
					hasHitTarget = true;
				}
			}
			else {
				Travelling = false;
			}
		}
	}
	
	private void OnAbilityFinished (AbilityState arg1, CastData arg2) {
		hasHitTarget = true;
		Entity.Position.SetFlyingOverride(false);
	}
	

	/// <summary>
	/// The speed is blended linearly between the nearest key above dist and the nearest below; with
	/// keys 0→2 and 50→6 at dist 20, percentage = 30/50 = 0.6, giving 6×0.4 + 2×0.6 = 3.6 before
	/// ApeMath.Round with 3.
	/// </summary>
	private float GetSpeedForDistance(float dist) {

		if (technique != null && technique.speedByDistance != null && technique.speedByDistance.Length > 0)
		{
			if (technique.distancesArePercentages && initialDistance != 0)
			{
				// As a percentage, a distance of 30 out of a starting 60 becomes 50.
				dist = (dist / initialDistance) * 100;
			}

			KeyValuePair<float, float> floor = new KeyValuePair<float, float>(Single.MaxValue, technique.moveSpeed);
			KeyValuePair<float, float> floorless = new KeyValuePair<float, float>(Single.MinValue, technique.moveSpeed);
			foreach(FloatPair pair in technique.speedByDistance)
			{
				if (pair.key > dist && floor.Key > pair.key)
				{
					floor = new KeyValuePair<float, float>(pair.key, pair.value);
				}

				if (pair.key < dist && floorless.Key < pair.key)
				{
					floorless = new KeyValuePair<float, float>(pair.key, pair.value);
				}
			}

			float distanceDiff = floor.Key - floorless.Key;
			float friction = floor.Key - dist;
			float percentage = friction/distanceDiff;
			float percentageVal = 1 - percentage;
			return ApeMath.Round((floor.Value * percentageVal) + (floorless.Value * percentage), 3);
		}
		else
		{
			// With no table the speed is moveSpeed, or 1 when there is no warrior technique.
			return technique == null ? 1.0F : technique.moveSpeed;
		}
	}
	
	/// <summary>
	/// Finds the special attack target.
	/// </summary>
	/// <param name="position">Position.</param>
	void FindSpecialAttackTarget(Vector3 position){
		TileEntity target = FindTargetForAbility(technique.abilityToCast, 0f, true, position, null);
		SetTargetEntity(target, false);
		
		if (TargetEntity != null) {
			Vector3 dirFromTarget = Entity.CenterPosition;

			Vector3 dirToTarget = TargetEntity.CenterPosition;

			Vector3 dir = dirToTarget - dirFromTarget;
			
			Vector3 dirNormalized = dir.normalized;
			
			dirNormalized = dirNormalized * TargetEntity.Position.PhysicalRadius;
			
			// The aim point lies one target radius past the target's center along the approach, so
			// the charge runs through it; from (0,0) to a target at (10,0) with radius 2, it gives
			// (12,0).
			targetPosition = dirFromTarget + dir + dirNormalized;
			// The center-to-center start distance is the base for percentage distances.
			initialDistance = dir.magnitude;
		}
	}

	protected override Vector3 GetProjectedViewPosInternal(float deltaTime) {
		Vector3 delta;
		if (Busy){
			delta = Vector3.zero;
		}
		else {
			// The prediction steps toward targetPosition, capped at the last speed × deltaTime;
			// while Busy there is no movement.
			delta = Vector3.ClampMagnitude(targetPosition - Position.Center, lastWalkSpeed * deltaTime);
		}
		
		return TileViewUtils.ModelToView( CenterPosition + delta);
	}
}
