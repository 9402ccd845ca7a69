/*
 * Runs a gunner technique on the ground. A VehicleSubNavigationPathed drives the entity toward a
 * target found near the chosen point. Once the aimed position is in the ability's range, or after
 * 15 seconds, the gunner stops driving and casts whenever it isn't Busy, until numHits casts have
 * completed. delayBeforeFiring holds off the first cast, and delayAfterFiring only runs down after
 * the last hit; IsComplete waits for both. targetOffset keeps a location shot aimed at the chosen
 * point relative to the target, and reversing turns the model while it backs away.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class EntityGunnerNavigation : TechniqueNavigation
{
    // Private members ---------------------------------------------------------------------

    private bool doneSpecialAttack;
    private bool donePostSpecialAttack;

    /// <summary>
    /// Seconds after which the gunner casts even when the aim point is out of range.
    /// </summary>
    private const float MAX_ACTIVE_TIME = 15f;
    private TechniqueGunner technique = null;
    private float timeTurning = 0;
    private VehicleSubNavigation _vehicleSubNavigation;
    private int numHitsDone = 0;
    private float fireCountdown = 0;
    private float endCountdown = 0;
    /// <summary>
    /// Seconds since the technique began, counted in Tick and checked against MAX_ACTIVE_TIME.
    /// </summary>
    private float activeTime = 0;
    private bool reversing = false;
	/// <summary>
	/// True only on frames in which the sub-navigator was driven; the view position follows the
	/// sub-navigator only then.
	/// </summary>
	private bool drivingThisFrame = false;
    /// <summary>
    /// Offset from the target's centre to the chosen point; it stays zero unless the technique
    /// targets a location.
    /// </summary>
    private Vector3 targetOffset;

    //---------------------------------------------------------------------------------------

    public EntityGunnerNavigation()
        : base()
    {
    }

    //---------------------------------------------------------------------------------------

    public override bool IsComplete()
    {
        // technique has to be set by StartTechnique before this is called.
        return numHitsDone >= technique.numHits && endCountdown <= 0;        
    }

    //---------------------------------------------------------------------------------------

    public override void StartTechnique(Vector2 targetPosition, TechniqueTemplate tech)
    {
        base.StartTechnique(targetPosition, tech);

        technique = tech as TechniqueGunner;

        _vehicleSubNavigation = new VehicleSubNavigationPathed();
        _vehicleSubNavigation.Init(Entity);
        _vehicleSubNavigation.SetTechnique(tech);

        // Sets a destination with a zero offset; the block below replaces it with the chosen point
        // for location techniques.
        FindSpecialAttackTarget(targetPosition);

        fireCountdown = technique.delayBeforeFiring;
        endCountdown = technique.delayAfterFiring;

		// Applies only to location targeting, with a target found, for an owner other than the
		// world's defensive owner.
		if(tech.targetsLocation && TargetEntity != null && World.DefensiveOwner != Owner)
		{
			targetOffset = new Vector3(targetPosition.x, targetPosition.y) - TargetEntity.CenterPosition;

			if(_vehicleSubNavigation != null)
			{
				_vehicleSubNavigation.SetTargetPosition(targetPosition);
			}
		}
    }

    //--------------------------------------------------------------------------------------

    public override void EndTechnique()
    {
        
    }

    //--------------------------------------------------------------------------------------

    public override void Tick(float deltaTime)
    {
        activeTime += deltaTime;

        if(fireCountdown >= 0)
        {
            fireCountdown -= deltaTime;
        }

        // The end delay only starts counting after the last hit has completed.
        if (numHitsDone >= technique.numHits && endCountdown >= 0)
        {
            endCountdown -= deltaTime;
        }

        // Without a target nothing is driven here, though ApplyNavigation still reaches
        // DoNavigation and its search.
        if (TargetEntity != null)
        {
            DoNavigation(deltaTime);
        }
    }

    //--------------------------------------------------------------------------------------

    protected override void ApplyNavigation(float deltaTime)
    {
        DoNavigation(deltaTime);

    }

    private void DoNavigation(float deltaTime)
    {
		// Cleared on each pass, so a frame spent casting or waiting uses the base view position.
		drivingThisFrame = false;
		
		// A lost target is replaced by one found near the gunner's current position, not near the
		// original point.
		if(TargetEntity == null || !TargetEntity.Targetable)
		{
			FindSpecialAttackTarget(Entity.CenterPosition);
		}

        if (!Busy)
        {
            // In range means standing still: while fireCountdown runs, or once all hits are done,
            // the gunner waits instead of driving.
            if(ShouldCastNow())
            {
                if (fireCountdown <= 0 && numHitsDone < technique.numHits)
                {
                    Entity.Abilities.CastCustomAbility(technique.abilityToCast, CreateCastData(Entity, TargetEntity, TargetEntity.CenterPosition, targetOffset), OnAttackDone);
                }
            }
            else {
				drivingThisFrame = true;
                _vehicleSubNavigation.Drive(deltaTime);
                Travelling = !ReachedTargetPosition();
            }
        }
    }
    
    //--------------------------------------------------------------------------------------

    private bool ShouldCastNow()
    {
        if(TargetEntity != null)
        {
            // Range is measured to the aimed point, the target centre plus targetOffset. After
            // MAX_ACTIVE_TIME any present target counts.
            if ((Entity.Abilities.IsTargetPositionInRangeForAbility(TargetEntity.CenterPosition + targetOffset, technique.abilityToCast) && Entity.Abilities.CanCastToTarget(TargetEntity, technique.abilityToCast)) || activeTime > MAX_ACTIVE_TIME)
            {
                return true;
            }
        }

        return false;
    }

    //--------------------------------------------------------------------------------------

    private void OnAttackDone(AbilityState arg1, CastData arg2)
    {
        // Only completed casts are counted, so IsComplete and the end delay depend on casts
        // finishing.
        numHitsDone++;
    }

    //--------------------------------------------------------------------------------------

    private void FindSpecialAttackTarget(Vector3 position)
    {
        var targ = FindTargetForAbility(technique.abilityToCast, 0, true, position);

        SetTargetEntity(targ);

        if (TargetEntity != null)
        {
			var toTarg = Entity.CenterPosition - TargetEntity.CenterPosition;
			float dist = toTarg.magnitude;
			float rad = 0;
			
			if(Entity != null && Entity.Template != null)
			{
				rad += EntityTemplateCommonUtils.GetPhysicalRadius(Entity.Template);
			}
			
			if(TargetEntity.Template != null)
			{
				rad += EntityTemplateCommonUtils.GetPhysicalRadius(TargetEntity.Template);
			}

			// Gap between the edges of the two bodies, using their physical radii.
			float distToTarget = dist - rad;
						
			// If the gap is under the ability's minimum range, the destination moves out along the
			// line from the target through the gunner, to the middle of the range plus both radii,
			// and reversing is set. For example, with min 4, max 10, radii summing to 2 and
			// centres 5 apart, the gap is 3, so the destination is 9 units from the target's
			// centre.
			if(technique.abilityToCast != null && technique.abilityToCast.range != null && technique.abilityToCast.range.min > distToTarget)
			{
				var minDist = (technique.abilityToCast.range.min + technique.abilityToCast.range.max) * 0.5f + rad;

				toTarg = (toTarg / dist) * minDist;

				targetPosition = TargetEntity.CenterPosition + toTarg;
				reversing = true;
			}
			else 
			{
				targetPosition = TargetEntity.CenterPosition;
			}

			// The sub-navigator always heads for the chosen spot plus targetOffset.
			_vehicleSubNavigation.SetTargetPosition(targetPosition + targetOffset);
        }
    }

	protected override Vector3 GetProjectedViewPosInternal(float deltaTime)
	{
		// Uses the sub-navigator's projected position only when it drove this frame; otherwise the
		// base position is used.
		if(drivingThisFrame)
		{
			return _vehicleSubNavigation.GetProjectedViewPosition(deltaTime);
		}
		else 
		{
			return base.GetProjectedViewPosInternal(deltaTime);
		}
	}

    protected override Quaternion GetProjectedViewOrientationInternal(float deltaTime)
    {
        var baseOrientation = base.GetProjectedViewOrientationInternal(deltaTime);

        if (reversing)
        {
            // A half turn about y while reversing.
            baseOrientation *= Quaternion.Euler(0, 180, 0);
        }

        return baseOrientation;
    }

    public override Vector3? GetTechniqueTarget()
    {
        if(TargetEntity != null)
        {
            // The aimed point follows the target as it moves, keeping the offset fixed.
            return TargetEntity.CenterPosition + targetOffset;
        }

        return null;
    }
}
