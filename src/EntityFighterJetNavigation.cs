/*
 * Flies a jet technique along orbits around a target. StartTechnique switches the entity to flying
 * and builds a fresh VehicleSubNavigationAir. Tick then looks for a target near the chosen point
 * and lays a circular orbit around it. While attacks remain, ApplyNavigation drives the orbit and
 * casts the technique's ability whenever the target is in range, and each finished cast lowers
 * attacksToDo through OnCastComplete. When the count runs out or the target is removed,
 * StartFlyingHome lays a path back to the start. doneSpecialAttack, which IsComplete reports, is
 * set on arriving there, or, for techniques that don't return, once the jet is over a tile with no
 * building or wall.
 */
using com.torvinex.wolf.config;
using UnityEngine;
using System.Collections.Generic;

public class EntityFighterJetNavigation : TechniqueNavigation
{
    /// <summary>
    /// Seconds of flight before GetProjectedViewOrientationInternal starts banking the model.
    /// </summary>
    private const float TIME_BEFORE_BANK = 0.5f;
	/// <summary>
	/// Seconds the jet must have spent flying home before the end of its path counts as finished;
	/// it also scales the bank angle.
	/// </summary>
	private const float TIME_FLYING_HOME = 0.1f;

	// Private members ---------------------------------------------------------------------

	private bool doneSpecialAttack = false;
	/// <summary>
	/// Remaining casts: set from numHits at start, lowered by one per finished cast, and zeroed if
	/// the target is removed.
	/// </summary>
	private int attacksToDo = 0;
	/// <summary>
	/// Point chosen for the technique; it is the centre of the target search and the fallback for
	/// GetTechniqueTarget.
	/// </summary>
	private Vector3 techniqueTarget;
	private TechniqueAir technique = null;

	private VehicleSubNavigationAir airNavigation;
	/// <summary>
	/// Centre position when the technique started; the flight home ends here.
	/// </summary>
	private Vector3 startPos;
	
	/// <summary>
	/// Seconds since StartFlyingHome; it only grows while flyingHome is set.
	/// </summary>
	private float flyingHomeTime = 0;
	private bool flyingHome = false;	

	/// <summary>
	/// Seconds since StartTechnique; banking waits until this reaches TIME_BEFORE_BANK.
	/// </summary>
	private float flightTime = 0;
	private bool disableBanking;
	/// <summary>
	/// Banked up vector carried between frames, so the roll eases toward its target instead of
	/// jumping.
	/// </summary>
	private Vector3 prevUp = Vector3.up;
	bool prevLeft;
	Vector3 prevVelocity = Vector3.zero;

    //---------------------------------------------------------------------------------------

    public EntityFighterJetNavigation()
        : base()
    {
    }

    //---------------------------------------------------------------------------------------

    public override bool IsComplete()
    {
        return doneSpecialAttack;
    }

    //---------------------------------------------------------------------------------------

    public override void StartTechnique(Vector2 targetPosition, TechniqueTemplate technique)
    {
        base.StartTechnique(targetPosition, technique);
		
		startPos = Entity.CenterPosition;
		techniqueTarget = targetPosition;

		// The cast result is used straight away, so the template passed in must be a TechniqueAir.
		this.technique = technique as TechniqueAir;
		attacksToDo = this.technique.numHits;

		// Keeps the entity flying for the whole technique; EndTechnique clears it.
		Entity.Position.SetFlyingOverride(true);

		// A new sub-navigator for each technique, so no path carries over from an earlier run.
		airNavigation = new VehicleSubNavigationAir();
		airNavigation.Init(Entity);
        airNavigation.SetTechnique(technique);
		flightTime = 0;
		
		// Banking stays on unless the troop identity sets noBanking; a null anywhere in the chain
		// leaves the field at false.
		if(Entity != null && Entity.TemplateAsTroop != null && Entity.TemplateAsTroop.troopUpgradePath != null && Entity.TemplateAsTroop.troopUpgradePath.troopIdentity != null)
		{
			disableBanking = Entity.TemplateAsTroop.troopUpgradePath.troopIdentity.noBanking;
		}
    }

    //--------------------------------------------------------------------------------------

    public override Vector3? GetTechniqueTarget()
    {
        // Prefers the base class target and falls back to the point given at start.
        var targetPos = base.GetTechniqueTarget();

        if (targetPos == null)
        {
            targetPos = techniqueTarget;
        }

        return targetPos;
    }

    //--------------------------------------------------------------------------------------

    public override void EndTechnique()
    {
		Entity.Position.SetFlyingOverride(false);
    }

    //--------------------------------------------------------------------------------------

    public override void Tick(float deltaTime)
    {
		if(flyingHome)
		{
			flyingHomeTime += deltaTime;
		}
		
		flightTime += deltaTime;

		// With attacks left and no target, it searches near techniqueTarget and lays the orbit
		// around whatever was found. Travel is then aimed at that target at the technique's flight
		// height, since z holds height here.
		if(attacksToDo > 0 && TargetEntity == null)
		{
			FindSpecialAttackTarget();
			InitStrafeRun();
			
			if(TargetEntity != null)
			{
				Vector3 tgtPos = TargetEntity.CenterPosition;
				
				if(technique != null && technique is TechniqueAir)
				{
					tgtPos.z = technique.flightHeight;
				}
				
				SetTravelTarget(tgtPos);
			}
		}
		
		// A removed target ends the attack run early; the flyingHome check stops the return path
		// from being rebuilt every tick.
		if(TargetEntity != null && TargetEntity.IsRemoved && !flyingHome)
		{
			attacksToDo = 0;
			StartFlyingHome();
		}
		
		ApplyNavigation(deltaTime);
		
		// For techniques without returnToStartPos the flight finishes as soon as the tile under
		// the jet holds neither a building nor a wall segment.
		if(flyingHome && technique != null && !technique.returnToStartPos)
		{
			var tp = Entity.Position.Tile;
			var tile = Entity.World.Tiles.Get(tp.x, tp.y);

			if(tile != null)
			{
				if(tile.GetContainedBuilding() == null && tile.GetWallSegment() == null)
				{					
					doneSpecialAttack = true;
				}
			}
		}
    }
    
	/// <summary>
	/// Keeps the path up to the current point and appends two laps centred on the target, at
	/// flightPathRadius (10 without a technique). up is perpendicular to both the line to the
	/// target and the z axis. Points fall every 10 degrees from 360 down to 10, giving 36 per lap
	/// and 72 after the jet's own position.
	/// </summary>
	private void InitStrafeRun()
    {
        if (TargetEntity != null)
        {
			Vector3 toTarget = TargetEntity.CenterPosition - CenterPosition;

            Vector3 cross = Vector3.Cross(toTarget, new Vector3(0, 0, 1));
            Vector3 up = cross.normalized;
            Vector3 forward = toTarget.normalized;
            
            float radius = 10;
            
            if(technique != null && technique is TechniqueAir)
            {
                radius = technique.flightPathRadius;
            }
            
            List<Vector3> path = new List<Vector3>();
            path.Add(Entity.CenterPosition);

			if((TargetEntity.CenterPosition + up - (Entity.CenterPosition + Entity.Position.Facing * 2)).sqrMagnitude > (TargetEntity.CenterPosition + up - (Entity.CenterPosition + Entity.Position.Facing * 2)).sqrMagnitude)
				up *= -1;
            
            for(var j = 0; j < 2; j++)
            {
                for(float i = Mathf.PI * 2; i > 0; i -= 10 * Mathf.Deg2Rad)
                {
                    // At 360 degrees the point lies radius along up from the target; at 270 it
                    // lies radius beyond the target along forward. Each lap therefore swings from
                    // the side toward the far side first.
                    path.Add(TargetEntity.CenterPosition + (up * radius * Mathf.Cos(i)) - (forward * radius * Mathf.Sin(i)));
                }
            }
            
            airNavigation.CutPathAtCurrent();
            for(var i = 0; i < path.Count; i++)
            {
                airNavigation.AppendTargetPosition(path[i]);
            }
        }
    }

    //--------------------------------------------------------------------------------------

    protected override void ApplyNavigation(float deltaTime)
    {
		// Once done, nothing is driven or cast; only the end-of-path check below still runs.
		if(!doneSpecialAttack)
		{
			airNavigation.Drive(deltaTime);
			
			// A cast starts only when the entity isn't Busy, the target is in the ability's range
			// and CanCastToTarget allows it. The count only falls later, in OnCastComplete.
			if (attacksToDo > 0 && !Busy && TargetEntity != null)
			{
				if (technique != null && technique.abilityToCast != null)
				{
					if (Entity.Abilities.IsTargetInRangeForAbility(TargetEntity, technique.abilityToCast, false) && Entity.Abilities.CanCastToTarget(TargetEntity, technique.abilityToCast))
					{
						Entity.Abilities.CastCustomAbility(technique.abilityToCast, CreateCastData(Entity, TargetEntity, TargetEntity.CenterPosition), OnCastComplete);                    
					}
				}
			}
		}

		// At the end of the path, another orbit is laid while attacks remain. Otherwise the flight
		// home begins, and once the jet is home with at least TIME_FLYING_HOME spent flying back,
		// the technique is done.
		if(airNavigation.TargetReached())
		{			
			if(attacksToDo > 0)
			{
				InitStrafeRun();
			}
			else
			{
				if(flyingHome && flyingHomeTime >= TIME_FLYING_HOME)
				{
					doneSpecialAttack = true;
				}
				else if(!flyingHome)
				{
					StartFlyingHome();
				}
			}
		}        
    }
	
	/// <summary>
	/// Cuts the path and appends a point flightPathRadius ahead along the facing, then, unless
	/// noFinalTurn is set, a half circle, then startPos. forward points from the jet to the start,
	/// and the arc is centred at start + up*r + forward*r. It runs from start + 2up*r + forward*r
	/// through start + up*r + 2forward*r to start + forward*r, in about 37 points, so the jet
	/// passes the start and turns back to it.
	/// </summary>
	private void StartFlyingHome()
	{
		flyingHome = true;
		airNavigation.CutPathAtCurrent();
		// Lead-out point along the current facing; with a radius of 10 it lies 10 units ahead of
		// the jet.
		Vector3 whereWasLChecked = Entity.CenterPosition + Entity.Position.Facing * technique.flightPathRadius;
		airNavigation.AppendTargetPosition(whereWasLChecked);
		
		if(technique == null || technique.noFinalTurn == false)
		{
			var toStart = startPos - CenterPosition;
			
			Vector3 cross = Vector3.Cross(toStart, new Vector3(0, 0, 1));
			Vector3 up = cross.normalized;
			Vector3 forward = toStart.normalized;
			
			// up is flipped when a point one unit to that side of the jet lies farther than the
			// radius from the lead-out point; this picks the side of the line to the start that
			// the arc uses.
			if((CenterPosition + up - whereWasLChecked).sqrMagnitude > technique.flightPathRadius * technique.flightPathRadius)
				up *= -1;
			
			var radiusToUse = technique.flightPathRadius;
			
			Vector3 posParallelToStart = startPos + up * radiusToUse + forward * radiusToUse;
			
			for(float i = Mathf.PI; i > 0; i -= 0.0872f)
			{
				airNavigation.AppendTargetPosition(posParallelToStart - up * radiusToUse * Mathf.Cos(i) + forward * radiusToUse * Mathf.Sin(i));
			}
		}
		
		airNavigation.AppendTargetPosition(startPos);
	}
	
	/// <summary>
	/// Each finished cast uses up one attack; at zero the jet heads home at once instead of
	/// finishing the orbit.
	/// </summary>
	private void OnCastComplete(AbilityState arg1, CastData arg2)
	{
		attacksToDo--;
		
		if(attacksToDo <= 0)
		{
			StartFlyingHome();
		}
	}
	
	/// <summary>
	/// Searches around techniqueTarget within 80% of the ability's maximum range (8 for a range of
	/// 10) and copies the found target's centre into targetPosition.
	/// </summary>
	private void FindSpecialAttackTarget() 
	{		
		if(technique != null && technique.abilityToCast != null)
		{			
			SetTargetEntity(FindTargetForAbility(technique.abilityToCast, technique.abilityToCast.range.max * 0.8f, true, techniqueTarget));
		}
		
		if(TargetEntity != null)
		{
			targetPosition = TargetEntity.CenterPosition;
		}
	}

	//-------------------------------------------------------------------

	protected override Vector3 GetProjectedViewPosInternal(float deltaTime)
	{
		Vector3 pos = airNavigation.GetProjectedViewPosition(deltaTime);
		// The view position takes its y from the entity's z, where height is kept.
		pos.y = Entity.CenterPosition.z;
		return pos; 
	}

    /// <summary>
    /// Compares only ground-plane distance by giving the target the jet's own height; within 0.75
    /// units counts as reached.
    /// </summary>
    public override bool ReachedTargetPosition()
    {
        var targetPos2 = targetPosition;
        
        targetPos2.z = Position.CenterPosition.z;

        return Position.IsInRange(targetPos2, 0.75f);
    }
	
	//------------------------------------------------------------------

	protected override Quaternion GetProjectedViewOrientationInternal(float deltaTime)
    {
		if(!disableBanking)
		{
			if(Entity.Position.LastFacing != Vector3.zero && flightTime >= TIME_BEFORE_BANK)
			{
				// up is the base orientation's forward axis and forward its right axis; the result
				// looks along up with prevUp as its up vector.
				var up = (base.GetProjectedViewOrientationInternal(deltaTime) * Vector3.forward);
				var forward = (base.GetProjectedViewOrientationInternal(deltaTime) * Vector3.right);
				var prev2d = new Vector2(Entity.Position.LastFacing.x, Entity.Position.LastFacing.y);
				var cur2d = new Vector2(Entity.Position.Facing.x, Entity.Position.Facing.y);
				// Signed turn since the last facing: the 2D vectors become z=0 vectors, and a
				// negative cross z makes the angle negative. For example, turning from (1,0) to
				// (0,1) gives cross z -1 and an angle of -90.
				var ang = Vector3.Angle(cur2d, prev2d);
				var cross = Vector3.Cross(cur2d, prev2d);
				if(cross.z < 0) 
				{
					ang = -ang;
				}
				
				// Tilts world up toward the right axis by the signed turn times TIME_FLYING_HOME,
				// then moves prevUp toward that by up to 6 radians per second of frame time.
				var rotateTo = Vector3.RotateTowards(Vector3.up, forward, ang * TIME_FLYING_HOME, 0f);
				prevUp = Vector3.RotateTowards(prevUp, rotateTo, Time.deltaTime * 6, 0);
				
				return Quaternion.LookRotation(up, prevUp);
			}
		}

        return base.GetProjectedViewOrientationInternal(deltaTime);
    }
}
