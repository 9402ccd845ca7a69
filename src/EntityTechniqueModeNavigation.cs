/*
 * Steers an entity toward a target picked for the technique's ability, then casts that ability
 * once the aim point is in range and the cast is allowed, or once more than 15 seconds have
 * passed. StartTechnique builds a pathed vehicle sub-navigation, picks the target, starts the mode
 * timer and, for location techniques, stores where the chosen point sits relative to the target.
 * Each Tick advances both timers and, while a target exists, either retargets, casts or drives. On
 * frames that drove, the view position is predicted by the sub-navigation, and the view turns 180
 * degrees while backing off to minimum range.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class EntityTechniqueModeNavigation : TechniqueNavigation  {

	private const float MAX_ACTIVE_TIME = 15f;

	bool doneSpecialAttack;
	bool donePostSpecialAttack;

	TechniqueMode technique;
	float timeTurning;
	VehicleSubNavigation _vehicleSubNavigation;
	int numHitsDone;
	float fireCountdown;
	float endCountdown;
	float activeTime;
	bool reversing;
	bool drivingThisFrame;
	Vector3 targetOffset;


	public EntityTechniqueModeNavigation() {
		
	}

	public override bool IsComplete() {
		return endCountdown <= 0.0f;
	}

	public override void StartTechnique(Vector2 targetPos, TechniqueTemplate tech) {
		base.StartTechnique(targetPos, tech);
		technique = tech as TechniqueMode;
		_vehicleSubNavigation = new VehicleSubNavigationPathed();
		_vehicleSubNavigation.Init(Entity);
		_vehicleSubNavigation.SetTechnique(tech);
		FindSpecialAttackTarget(targetPos);
		if (technique != null) {
			endCountdown = technique.modeTime;
		}
		
		if (tech.targetsLocation && TargetEntity != null) {
			// The offset from the target's center to the chosen point is reapplied wherever the
			// aim is used, so the aim follows a moving target; for example, targetPos (5,3) with
			// the target centered at (4,3,0) gives (1,0,0).
			targetOffset = new Vector3(targetPos.x, targetPos.y) - TargetEntity.CenterPosition;

			if (_vehicleSubNavigation != null) {
				// This replaces the destination that FindSpecialAttackTarget set, because that ran
				// before the offset was known.
				_vehicleSubNavigation.SetTargetPosition(targetPos);
			}
		}
	}

	public override void EndTechnique() { }
		
	public override void Tick(float deltaTime) {
		activeTime += deltaTime;
		endCountdown -= deltaTime;
		// Without a target nothing happens, so the retarget in DoNavigation runs only when a
		// target still existed at the start of the tick.
		if (TargetEntity != null) {
			DoNavigation(deltaTime);
		}
	}

	protected override void ApplyNavigation(float deltaTime) {
		DoNavigation(deltaTime);
	}

	void DoNavigation(float deltaTime) {
		// This is cleared on every call so the view uses the sub-navigation's prediction only on
		// frames that actually drove.
		drivingThisFrame = false;
		// The search restarts around the entity's own position when the target is gone or no
		// longer targetable.
		if (TargetEntity == null || TargetEntity.Targetable == false) {
			FindSpecialAttackTarget(Entity.CenterPosition);
		}
	
		if (!Busy){
			if (ShouldCastNow()) {
				Entity.Abilities.CastCustomAbility(technique.abilityToCast, CreateCastData(Entity, TargetEntity, TargetEntity.CenterPosition, targetOffset), OnAttackDone);
			}
			else {
				drivingThisFrame = true;
				_vehicleSubNavigation.Drive(deltaTime);
				// Travelling is rechecked after each drive step against the position the drive
				// produced.
				Travelling = !ReachedTargetPosition();
			}
		}
	}


	private bool ShouldCastNow () {
		if (TargetEntity != null) {

			// The && binds tighter than ||, so the cast happens when the position is in range and
			// castable, or when activeTime exceeds 15; at 15.1 s it casts even out of range.
			if (Entity.Abilities.IsTargetPositionInRangeForAbility((TargetEntity.CenterPosition + targetOffset), technique.abilityToCast) && Entity.Abilities.CanCastToTarget(TargetEntity, technique.abilityToCast) || activeTime > MAX_ACTIVE_TIME) {
				return true;
			}
		}
		return false;
	}

	void OnAttackDone (AbilityState arg1, CastData arg2) {
		numHitsDone++;
	}

	void FindSpecialAttackTarget(Vector3 position){
		TileEntity target = FindTargetForAbility(technique.abilityToCast, 0f, true, position, null, -1f);
		SetTargetEntity(target, false);
		
		if (TargetEntity != null) {
			Vector3 dir = Entity.CenterPosition - TargetEntity.CenterPosition;
			float dist = dir.magnitude;

			float radiusSum = 0;
			if (Entity != null && Entity.Template != null) {
				radiusSum += Entity.Template.GetPhysicalRadius();
			}
			if (TargetEntity.Template != null) {
				radiusSum += TargetEntity.Template.GetPhysicalRadius();
			}

			// This is the gap between the two bodies' surfaces, not between their centers.
			float surfaceDist = dist - radiusSum;

			// When the gap is inside the minimum range, the destination is moved away from the
			// target to mid-range; with min 2, max 6, radii summing to 2 and dist 3, the gap is 1,
			// and the new point is 6 units from the target center on the entity's side.
			if (technique.abilityToCast != null && technique.abilityToCast.range != null && technique.abilityToCast.range.min > surfaceDist) {
				
				float desiredFlightDist = ((technique.abilityToCast.range.min + technique.abilityToCast.range.max) * 0.5f) +  radiusSum;
				
				dir = (dir / dist) * desiredFlightDist;
				
				targetPosition = TargetEntity.CenterPosition + dir;

				// Setting reversing flips the view orientation.
				reversing = true;
			}
			else {
				targetPosition = TargetEntity.CenterPosition;
			}
			
			// The location offset is added so the destination moves with the technique's aim
			// point.
			_vehicleSubNavigation.SetTargetPosition(targetPosition + targetOffset	);
		}
	}

	protected override Vector3 GetProjectedViewPosInternal(float deltaTime) {
		if (drivingThisFrame) {
			return _vehicleSubNavigation.GetProjectedViewPosition(deltaTime);
		}
		else {
			return base.GetProjectedViewPosInternal(deltaTime);
		}
	}

	protected override Quaternion GetProjectedViewOrientationInternal(float deltaTime)
	{

		Quaternion viewOrientation = base.GetProjectedViewOrientationInternal(deltaTime);
		if (reversing) {
			viewOrientation *= Quaternion.Euler(0f, 180f, 0f);
		}
		return viewOrientation;
	}

	public override Vector3? GetTechniqueTarget() {

		if (TargetEntity != null) {
			// It returns null when there is no target.
			return TargetEntity.CenterPosition + targetOffset;
		}
		return null;
	}
}
