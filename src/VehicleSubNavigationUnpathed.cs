/*
 * Steers an entity freely, without a route, for a distance budget. SetTemplate sets the speeds,
 * rates, height and countdown. Each Drive uses up the countdown by the distance moved, probes
 * three directions for drivable tiles and picks a heading. DoSteering then turns the facing toward
 * that heading and the movement toward the facing, each at a limited rate, while accelerating up
 * to carSpeed. Target and path calls do nothing here, and the end comes when the countdown reaches
 * zero.
 */
using System;
using UnityEngine;

public class VehicleSubNavigationUnpathed : VehicleSubNavigation
{
	/// <summary>
	/// Facing turns toward the chosen heading, and movement turns toward the facing, so the two can
	/// differ during turns.
	/// </summary>
	protected Vector3 driveFaceDir;

	protected Vector3 driveMoveDir;

	protected bool hasEverSetFacing;
	protected bool blockedByWall;

	/// <summary>
	/// Seconds since the steering side last changed or steering went straight; it is added to both
	/// rotation rates.
	/// </summary>
	protected float timeTurning = 0;

	protected TileEntity entity;
	protected EntityNavigation navigation;
	protected float turnRate;
	protected float steerRate;

	protected float carSpeed;
	protected bool prevLeft;
	/// <summary>
	/// Grows while DoDriving returns true and resets otherwise; it widens the look angle in
	/// degrees.
	/// </summary>
	protected float blockedTime;
	protected bool ignoreWalls;
	private float acceleration;
	private float countdownTimer;
	private float height;
	private float prevSpeed;

	private bool landing;
	
	public override void Init(TileEntity entity)
	{
		this.entity = entity;
		navigation = entity.Navigation;
	}

	public void SetTemplate(com.torvinex.wolf.config.CanvasVehicleFormTemplate entrance, float timer)
	{
		if (entrance != null)
		{
			carSpeed = entrance.moveSpeed;
			ignoreWalls = entrance.ignoresBuildings;
			steerRate = entrance.rotateRate;
			turnRate = entrance.changeMoveDirRate;
			acceleration = entrance.acceleration;
			height = entrance.height;
		}
		countdownTimer = timer;
	}

	public override void SetTargetPosition(Vector3 targetPosition)
	{
	}
	
	public override void AppendTargetPosition(Vector3 targetPosition)
	{
	}

	public override void CutPathAtCurrent()
	{
		
	}
	
	public override bool HasReachedEndOfPath()
	{
		return countdownTimer <= 0;
	}
	
	public override bool Drive(float deltaTime)
	{
		// Uses the previous frame's speed, so the countdown measures distance rather than time.
		countdownTimer -= deltaTime * prevSpeed;
		timeTurning += deltaTime;

		Vector3 driveDir = CalculatePrefferedSteeringDirection();

		if (DoDriving(driveDir, deltaTime))
		{
            blockedTime += deltaTime;
            return true;
		}
		blockedTime = 0;
        return false;
	}

	public override void SetTechnique(com.torvinex.wolf.config.TechniqueTemplate tech)
	{

	}

	public override Vector3 GetProjectedViewPosition(float deltaTime)
	{
		return
			TileViewUtils.ModelToView(
				entity.CenterPosition +
				(driveMoveDir.normalized * prevSpeed * deltaTime));
	}

	private Vector3 CalculatePrefferedSteeringDirection()
	{
        Vector3 navDir = entity.Position.Facing;
		float thresh = GameFeatures.Instance.Car_SteerThreshold;
		float lookDist = GameFeatures.Instance.Car_LookAhead;
		float lookAngle = GameFeatures.Instance.Car_LookAngle + blockedTime;

        var centerDist = DoLookAhead(navDir.normalized, lookDist);
        
        // The side probes are the facing rotated by -lookAngle (turnDir1) and +lookAngle
        // (turnDir2) about the z axis.
        var turnDir1 = Quaternion.AngleAxis (-lookAngle, new Vector3(0f, 0f, 1f)) * navDir;
		var adjust1 = DoLookAhead(turnDir1, lookDist);
		var turnDir2 = Quaternion.AngleAxis (lookAngle, new Vector3(0f, 0f, 1f)) * navDir;
		var adjust2 = DoLookAhead(turnDir2, lookDist);

		// Steers only when a probe is shorter than the threshold. It turns toward a side with more
		// than 1.5 extra clearance, so adjust2 5 against adjust1 2 picks turnDir2. Otherwise it
		// keeps the previous side, and a change of side resets timeTurning.
		if (centerDist < thresh || adjust2 < thresh || adjust1 < thresh)
		{
			if (adjust2 - adjust1 > 1.5f)
			{
                if (prevLeft)
                {
                	timeTurning = 0;
                }
				prevLeft = false;
                return turnDir2; 
			}
			if (adjust1 - adjust2 > 1.5f)
			{
				if (!prevLeft)
				{
					timeTurning = 0;
				}
				prevLeft = true;
				return turnDir1;
			}
			
			if (prevLeft)
			{
				return turnDir1;
			}
            return turnDir2;
		}
		
  		timeTurning = 0;
		return navDir;

	}

	private float DoLookAhead(Vector3 facing, float lookDist)
	{
		Vector3 dir = facing.normalized;
		// From an unusable tile, each axis outside 0–40 adds half of lookDist when facing points
		// back toward that range, so directions leading back score higher.
		if (!CheckTile(entity.Position.CenterPosition))
		{
			float value = 0f;
			if (entity.Position.CenterPosition.x > 40f)
			{
				if (facing.x < 0f)
				{
					value += lookDist * 0.5f;
				}
			}
			else if (entity.Position.CenterPosition.x < 0f)
			{
				if (facing.x > 0f)
				{
					value += lookDist * 0.5f;
				}
			}
			
			if (entity.Position.CenterPosition.y > 40f)
			{
				if (facing.y < 0f)
				{
					value += lookDist * 0.5f;
				}
			}
			else if (entity.Position.CenterPosition.y < 0f)
			{
				if (facing.y > 0f)
				{
					value += lookDist * 0.5f;
				}
			}
			
			return value;
		}
		// Steps one unit at a time and returns the distance of the first failing step; a
		// fractional lookDist is only checked up to its whole part.
		for (int i = 1; i <= lookDist; i++)
		{
			if (i != lookDist)
			{
				if (!CheckTile(entity.Position.CenterPosition + (dir * i)))
				{
					return i;
				}
			}
			else
			{
				if (!CheckTile(entity.Position.CenterPosition + (dir * i)))
				{
					return i;
				}
			}
		}
		return lookDist;
	}
	
	private bool CheckTile(Vector3 pos)
	{
		// Positions round to the nearest tile; without a world or tiles, every position counts as
		// clear.
		if (entity.World != null && entity.World.Tiles != null)
		{
			return 
				 entity.World.Tiles.IsTileWithinWalkableBoundsForCanvas(
					Mathf.RoundToInt(pos.x), 
					Mathf.RoundToInt(pos.y)) && 
				 entity.World.Tiles.TileIsClearForDriving(
				 	Mathf.RoundToInt(pos.x),
			 		Mathf.RoundToInt(pos.y));
			
		}
		return true;
	}

	private bool DoDriving(Vector3 direction, float deltaTime)
	{
		Vector3 target = entity.CenterPosition + direction;
		return DoSteering(deltaTime, target);
	}

	private bool DoSteering(float deltaTime, Vector3 target)
	{
		bool result = false;

		if (turnRate > 0 || steerRate > 0)
		{
			// On the first call the entity moves once with the navigation velocity, and both
			// direction vectors are taken from its current facing.
			if (!hasEverSetFacing)
			{
				prevSpeed = navigation.Velocity.magnitude;

				entity.Position.TranslateWithCollisions(navigation.Velocity, ignoreWalls, false, false);
				driveFaceDir = driveMoveDir = entity.Position.Facing;
				hasEverSetFacing = true;
			}
			else
			{
				driveFaceDir.z = driveMoveDir.z = navigation.Velocity.z;
				// When facing is within 0.1 degree of directly opposite the velocity, the velocity
				// is turned by a random angle in [-5, 5] degrees.
				if (Math.Abs(Vector3.Angle(driveFaceDir, navigation.Velocity) - 180f) < 0.1f)
				{
					navigation.SetVelocity(Quaternion.AngleAxis(entity.World.Random.Range(0f, 10f) - 5f, new Vector3(0f, 0f, 1f)) * navigation.Velocity);
				}
				// Rates in radians grow by 0.01 per degree of this angle and by timeTurning:
				// steerRate 2, 90 degrees, timeTurning 1 and deltaTime 0.1 give 0.39.
				float steering = Vector3.Angle(driveMoveDir, navigation.Velocity);
				float steerRate2 = (this.steerRate + steering * 0.01f) * deltaTime;
				float turnRate2 = (this.turnRate + steering * 0.01f) * deltaTime;
				steerRate2 += timeTurning * deltaTime;
				turnRate2 += timeTurning * deltaTime;
				driveFaceDir = Vector3.RotateTowards(driveFaceDir, target - entity.CenterPosition, steerRate2, 1f);
				driveMoveDir = Vector3.RotateTowards(driveMoveDir, driveFaceDir, turnRate2, 1f);
				driveFaceDir.z = driveMoveDir.z = navigation.Velocity.z;
				float speed = prevSpeed;
				speed += deltaTime * acceleration;
				if (speed > carSpeed)
				{
					speed = carSpeed;
				}
				result = entity.Position.TranslateWithCollisions(ModifyVelocity(driveMoveDir.normalized * speed * deltaTime, deltaTime), ignoreWalls, false, false);
				entity.Position.FaceVector(driveFaceDir);
				prevSpeed = speed;
			}
		}
		else
		{
			// With both rates zero, the navigation velocity is used directly as the displacement.
			result = entity.Position.TranslateWithCollisions(ModifyVelocity(navigation.Velocity, deltaTime), ignoreWalls, false, false);
			entity.Position.FaceVector(navigation.Velocity);
		}

		return result;
	}

	private Vector3 ModifyVelocity(Vector3 vel, float deltaTime)
	{
		var targetZ = height;
		if (landing)
		{
			targetZ = entity.TemplateAsTroop.GetFlightHeight();
		}
		else
		{
			// Seconds left at full speed: countdown 3 at speed 5 gives 0.6, which is under 0.9 for
			// height 4 and flight height 1, so landing starts.
			var timeRemaining = countdownTimer / carSpeed;
			
			var maxDeployHeight = height;
			if (timeRemaining < 0.3f * (maxDeployHeight - entity.TemplateAsTroop.GetFlightHeight()))
			{
				targetZ = entity.TemplateAsTroop.GetFlightHeight();
				landing = true;
			}
		}
		
		var deltaZ = targetZ - entity.CenterPosition.z;
		// The vertical displacement is limited to 30 units per second.
		deltaZ = Mathf.Clamp(deltaZ, deltaTime * -30f, deltaTime * 30f);
		vel.z = deltaZ;
		return vel;
	}
}
