/*
 * Drives a projectile that, once given a target, chooses an aim point: the target's center plus
 * random radial, linear and square offsets and an externally set offset. It then flies from its
 * launch point at WalkSpeed until a countdown of the computed flight time runs out. A miss roll
 * can push the aim point beyond and beside the target. Tracking projectiles re-aim at the moving
 * target each tick and may be dodged once they are close; a dodged projectile drifts for half a
 * second and then removes itself. Landmines stop near their aim point and expire after a set time.
 * On removal, payload damage is applied unless the shot was dodged or missed, and
 * OnProjectileRemoved reports the outcome.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using com.torvinex.wolf.config;
using UnityEngine;
using Object = System.Object;

public class EntityProjectile : EntityNavigation {
	
	public ProjectileTemplate projTemplate { get; private set; }
	public VFXNodeType VfxNode;


	public event Action<Vector3> OnUpdateTravelTarget;
	public event Action<Vector3> OnUpdateSpawnPosition;
	public event Action<bool, bool> OnProjectileRemoved;

	public Vector3 startPosition { get; private set; }
	private const float DegToRad = 0.0174533f;

	private bool hasCheckedDodge;
	private bool hasBeenDodged;

	private bool haveTrackedOnce;
	private bool tracking;

	private bool hasMissed;

	private Vector3 offset;
	private Vector3 targetOffset;

	public float timeToTarget { get; private set; }
	public float initialTimeToTarget { get; private set; }

	private bool atDestination;

	public Vector3 SpawnPosition { get; private set; }

	/// <summary>
	/// The first two arrival checks use a radius of 3 units (squared 9); every later check uses a
	/// radius of 1.
	/// </summary>
	private float mineDistanceSq = 3 * 3;
	private int mineCheckCount;

	public int ShotCount { get; set; }

	public override void SetParent(TileEntity parent) {
		base.SetParent(parent);
		// The template and tracking mode are cached first because Tick(0) below and every later
		// tick read them.
		projTemplate = Template as ProjectileTemplate;
		tracking = projTemplate.projectileType == ProjectileType.Tracking;
		projectileWithinProximity = false;
		Tick(0);
	}

	private void ConsiderMissing() {
		var template = Entity.Template as ProjectileTemplate;
		// The miss roll uses missChance as a probability. A miss moves the aim 5 units further
		// along the flight line, then sideways by a random amount from missRadius. The sideways
		// vector comes from the cross product with the z axis, so it lies in the XY plane, and a
		// coin flip picks the side.
		if (template != null && World.Random.Range(0.0f, 1.0f) < template.missChance) {
			hasMissed = true;
			var up = (targetPosition - Entity.CenterPosition).normalized * 5;
			var right = Vector3.Cross(up, new Vector3(0,0,1)).normalized * World.Random.GetValue(template.missRadius);
			if (World.Random.Range(0.0f, 1.0f) < 0.5) {
				right = right * -1;
			}
			targetPosition = targetPosition + up + right;
		}
	}

	public override void SetTargetEntity(TileEntity value, bool soft = false, bool highPriority = false) {
		// Projectile targets are never stored as high priority.
		base.SetTargetEntity(value, soft, false);
		if (value != null) {
			// The aim point is chosen first, then the flight time is computed, then the miss roll
			// runs. A missed shot therefore keeps the flight time worked out for the unmissed aim
			// point.
			InitTargetting();
			SetStartVelocity();
			ConsiderMissing();
		}
	}

	public override void Tick(float deltaTime) {

		var landminetemplate = Entity.Template as ProjectileTemplate;
		if (landminetemplate != null && landminetemplate.isLandmine) {
			if (!atDestination) {
				var dist = targetPosition - Entity.CenterPosition;
				// The landmine only checks its distance to the aim point while it is still on the
				// way there.
				if (dist.sqrMagnitude < mineDistanceSq) {
					atDestination = true;
				}
				mineCheckCount++;
				if (mineCheckCount > 1) {
					mineDistanceSq = 1;
				}
			}
			if (atDestination) {
				// Once settled, the mine skips all flight logic and only counts time until
				// landmineExplodeTime passes.
				timeAlive += deltaTime;
				if (timeAlive > landminetemplate.landmineExplodeTime) {
					RemoveProjectile();
				}
				return;
			}
		}
		if (hasBeenDodged) {
			// A dodged projectile keeps moving with its last per-tick velocity.
			Entity.Position.Translate(Velocity);
			timeAlive += deltaTime;
			if (timeAlive > 0.5f) {   // this is just so they don't sit around forever.
				RemoveProjectile();
			}
		} else if (TargetEntity != null) {
			// See if it is within close-range of the target. 
			var timerHorizon = GameFeatures.Instance.Separation_ProjectileWithinProximityTimeToTarget;
			// Fires once, the first time the remaining flight time drops below the configured
			// threshold.
			if (this.timeToTarget < timerHorizon && !projectileWithinProximity) {
				projectileWithinProximity = true;
				ProjectileWithinProximity();
			}

			// track only one time before flying towards targetposition (last known position)
			if (!haveTrackedOnce) {
				// Covers a tick reached before any aim was chosen, so the offsets and travel
				// target are set before the first move.
				InitTargetting();
				ApplyNavigation(deltaTime);
			} else {
				if (tracking && !hasMissed) {
					// Tracking re-aims every tick at the target's current center, reusing the
					// offsets fixed when targeting began.
					var targetPos = TargetEntity.CenterPosition + offset + targetOffset;
					UpdateTravelTarget(targetPos);
				}
				ApplyNavigation(deltaTime);

				var targetTileEntity = TargetEntity;
				// The dodge check runs at most once per projectile, when it comes within 4 units
				// of the target (squared 16).
				if (tracking && !hasMissed && !hasCheckedDodge && targetTileEntity.CanDodge()) {
					var targetPos = targetTileEntity.CenterPosition;
					var dist = (targetPos - Entity.CenterPosition).sqrMagnitude;
					if (dist < 4 * 4) {
						CheckDodge();
					}
				}

				if (!Travelling) {
					// When the flight time runs out, the projectile snaps to the aim point so the
					// timer-based movement ends exactly there.
					Position.SetCenterPosition(targetPosition);
					if (!landminetemplate.isLandmine) {
						RemoveProjectile();
					}
				}
			}
		}
	}

	private void CheckDodge() {
		hasCheckedDodge = true;
		if (TargetEntity != null && TargetEntity.TryDodge(Entity)) {
			hasBeenDodged = true;
		}
	}

	/// <summary>
	/// Builds the aim offset from up to three random parts. The radial part rotates the
	/// launcher-to-target vector about the z axis by an angle within ±targetOffsetDegrees and keeps
	/// the difference; for example, (10,0) rotated 90° gives (0,10), an offset of (-10,10). The
	/// radial part assigns offset, while the linear and square parts add to it.
	/// </summary>
	private void InitTargetting() {
		haveTrackedOnce = true;
		startPosition = CenterPosition; // This is the position of the launcher at the moment the projectile is launched.
		float targetOffsetMagnitude = projTemplate.targetOffset;
		float targetOffsetRadial = projTemplate.targetOffsetDegrees;
		float targetOffsetLinear = projTemplate.targetOffsetLinear;
		if (targetOffsetRadial > 0) {
			var tOffsetDeg = World.Random.Range(-targetOffsetRadial, targetOffsetRadial);
			var entityTargetPosition = TargetEntity.CenterPosition - CenterPosition;
			var s = Mathf.Sin(DegToRad * tOffsetDeg);
			var c = Mathf.Cos(DegToRad * tOffsetDeg);
			var newTargetPosition = new Vector3(entityTargetPosition.x * c - entityTargetPosition.y * s, entityTargetPosition.x * s + entityTargetPosition.y * c);
			offset = newTargetPosition - entityTargetPosition;
		}
		if (targetOffsetLinear > 0) {
			var tOffsetLin = World.Random.Range(-targetOffsetLinear, targetOffsetLinear);
			var entityTargetPosition = TargetEntity.CenterPosition - CenterPosition;
			// A backward pull longer than the distance to the target is cut to 80% of that
			// distance. For example, with a distance of 2 and a draw of -3, the aim lands 0.4
			// units from the launcher.
			if (tOffsetLin < 0 && entityTargetPosition.sqrMagnitude < tOffsetLin * tOffsetLin) {
				tOffsetLin = entityTargetPosition.magnitude * -0.8f;
			}
			
			var newPos = entityTargetPosition + (tOffsetLin * entityTargetPosition.normalized);
			offset += newPos - entityTargetPosition;
		}
		if(targetOffsetMagnitude > 0) {
			offset += new Vector3(World.Random.Range(-targetOffsetMagnitude, targetOffsetMagnitude),
            				World.Random.Range(-targetOffsetMagnitude, targetOffsetMagnitude));
		}

		var targetPos = TargetEntity.CenterPosition + offset + targetOffset;
		
		UpdateTravelTarget(targetPos);
	}

	public override void OnRemoved() {
		if (!hasBeenDodged && !hasMissed) {
			var projectileTemplate = Template as ProjectileTemplate;
			if (AbilityCaster.HasDamage(projectileTemplate.payloadDamage)) {
				// Damage is applied at the projectile's own center, toward the entity's current
				// target.
				Caster.DoDamage(new CastData(Entity, Entity.TargetEntity, Entity.CenterPosition), projectileTemplate.payloadDamage, 0);
			}
		}
		if(OnProjectileRemoved != null) {
			OnProjectileRemoved(hasBeenDodged, hasMissed);
		}
	}

	private void SetStartVelocity() {
		// The projectile travels only if the aim point differs from the launch point. The flight
		// time is distance divided by WalkSpeed; for example, 6 units at speed 12 takes 0.5.
		Travelling = (targetPosition != startPosition);
		this.Velocity = Vector3.ClampMagnitude(targetPosition - startPosition, ApeMath.Round((WalkSpeed * Constants.WORLD_DELTA_TIME), 3));
		Entity.Position.FaceVector(Velocity, true);

		var distance = Vector3.Distance(targetPosition, startPosition);
		var time = distance / WalkSpeed;
		timeToTarget = time;
		initialTimeToTarget = time;
	}

	protected override void ApplyNavigation(float deltaTime) {
		if (Travelling) {
			timeToTarget -= deltaTime;
			Travelling = timeToTarget > 0;
			// The direction is always start-to-aim rather than from the current position, so the
			// countdown, not an arrival check, ends the flight. The final move still happens on
			// the tick when Travelling turns false.
			Velocity = Vector3.ClampMagnitude(targetPosition - startPosition, ApeMath.Round((WalkSpeed * deltaTime), 3));
			Position.Translate(Velocity);
		}
	}

	public override void PopulateViewComponents(GameObject go) {
		go.AddComponent<ProjectileViewComponent>();
	}

	private void UpdateTravelTarget(Vector3 newPos) {
		SetTravelTarget(newPos);
		if (OnUpdateTravelTarget != null) {
			OnUpdateTravelTarget(newPos);
		}
	}

	public void SetSpawnPosition(Vector3 newPos) {
		SpawnPosition = newPos;
		if(OnUpdateSpawnPosition != null) {
			OnUpdateSpawnPosition(newPos);
		}
	}

	public void SetTargetOffset(Vector3 targetOffset) {
		this.targetOffset = targetOffset;
	}

	private void RemoveProjectile() {
		// Health is set to zero before removal.
		Entity.Status.SetHealth(0);
		Entity.Remove();
	}

	private bool projectileWithinProximity;

	private float timeAlive;
	private void ProjectileWithinProximity() {
		// Passes the caster, the target and the current aim point to the entity's proximity
		// handling.
		var castData = new CastData(Entity, TargetEntity, targetPosition);
		Entity.ProjectileWithinProximity(castData);
	}
}
