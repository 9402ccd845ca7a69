/*
 * Drives a flying troop in repeated strafing passes. SetParent switches the entity to flying and
 * builds a VehicleSubNavigationAir with the troop's speed and flight height. Tick looks for a new
 * target whenever the current one is missing, removed or untargetable, and lays a fresh run with
 * CalcStrafeRun. ApplyNavigation lays another run each time the sub-navigator reaches its target
 * or the end of its path, then drives it. The view position and a banked orientation come from the
 * sub-navigator and the change in facing.
 */
using UnityEngine;

public class EntityFlyerNavigation : EntityNavigation
{
    // Private members ---------------------------------------------------------------------

    private VehicleSubNavigationAir airNavigation;
    private bool prevLeft;
    private Vector3 prevVelocity;

    //---------------------------------------------------------------------------------------
    
    public EntityFlyerNavigation() : base()
    {
    }

    //--------------------------------------------------------------------------------------

    public override void SetParent(TileEntity parent)
    {
        base.SetParent(parent);

        Entity.Position.SetFlyingOverride(true);

        airNavigation = new VehicleSubNavigationAir();
        airNavigation.Init(Entity);
        // Speed and flight height come from the troop template; the initial target search happens
        // before the entity is turned to face it.
        airNavigation.SetData(TroopUtils.GetSpeed(Entity.TemplateAsTroop), TroopUtils.GetFlightHeight(Entity.TemplateAsTroop));
        FindAndSetTargetNav(null);
        Entity.Position.FaceToTarget();
    }

    protected override void OnPreferenceOverrideChanged()
    {
        base.OnPreferenceOverrideChanged();
        // A non-empty override drops the current target and resets navigation, so the next Tick
        // searches again.
        if (OverridePreferences != null && OverridePreferences.Length > 0) // if we have been given an override and it has something in it
        {
            TileLogger.LogNav(this, () => "OnPreferenceOverrideChanged");
            // reset navigation
            SetTargetEntity(null);
            ResetNavigation();            
        }
    }
    
    //---------------------------------------------------------------------------------------

    public override void Tick(float deltaTime)
    {
        // A run is only laid here when the search found a usable target. Without one,
        // ApplyNavigation still rebuilds a run toward a point just behind the flyer.
        if (TargetEntity == null || TargetEntity.IsRemoved || !TargetEntity.Targetable)
        {
            FindAndSetTargetNav(null);

            if (TargetEntity != null && !TargetEntity.IsRemoved && TargetEntity.Targetable)
            {
                CalcStrafeRun();
            }
        }

        ApplyNavigation(deltaTime);
    }
    
    //---------------------------------------------------------------------------------------

    private void CalcStrafeRun()
    {        
        // Without a target the run aims one unit behind the flyer, making it turn around.
        Vector3 attackPos = Entity.CenterPosition - Entity.Position.Facing;

        if (TargetEntity != null)
        {
            attackPos = TargetEntity.CenterPosition;
            
            // The aim point is moved to a random spot within half the target's physical radius on
            // x and y (up to ±1 for a radius of 2), so passes spread over the target.
            float rad = EntityTemplateCommonUtils.GetPhysicalRadius(TargetEntity.Template);
            if(rad > 0)
            {
                attackPos.x += Entity.World.Random.Range(-rad * 0.5f, rad * 0.5f);
                attackPos.y += Entity.World.Random.Range(-rad * 0.5f, rad * 0.5f);
            }
        }

        var path = new System.Collections.Generic.List<Vector3>();
        // The run starts with two straight points, 0.5 and 3.5 units ahead along the facing.
        var pos = Entity.CenterPosition + Entity.Position.Facing * 0.5f;
        path.Add(pos);
        var prevPos = pos;
        pos += Entity.Position.Facing * 3;
        path.Add(pos);

        var toAttackPos = attackPos - prevPos;
        float attackAngle = Vector3.Angle(pos - prevPos, toAttackPos);

        Vector3 cross = Vector3.Cross(pos - prevPos, toAttackPos);

        // A positive cross z means the attack point lies counterclockwise of the heading; flip -1
        // then makes each sideways step point left, toward it.
        var flip = 1;

        if (cross.z > 0)
        {
            flip = -1;
        }

        // Takes at most 11 turning steps. Each moves a quarter of the last leg forward plus one
        // unit sideways, until the last leg is within 60 degrees of the line from its start to the
        // attack point. After the first 3-unit leg, for example, the step goes 0.75 forward and 1
        // sideways.
        for (var i = 10; attackAngle > 60 && i >= 0; i--)
        {
            var nextDir = Vector3.Cross(pos - prevPos, new Vector3(0, 0, flip)).normalized;
            var nextPos = pos + (pos - prevPos) * 0.25f + nextDir;
            prevPos = pos;
            pos = nextPos;
            toAttackPos = attackPos - prevPos;
            attackAngle = Vector3.Angle(pos - prevPos, toAttackPos);

            path.Add(pos);
        }

        // The straight final approach gets a point every 3 units (at 1, 4 and 7 for a 10-unit leg)
        // before the attack point itself.
        var finalLeg = attackPos - pos;
        var finalDir = finalLeg.normalized;
        var finalDist = finalLeg.magnitude;

        for(var i = 1; i < finalDist; i += 3)
        {
            path.Add(pos + finalDir * i);
        }
        
        path.Add(attackPos);


        // The old path is dropped, and the new one is set starting from its first point.
        airNavigation.ClearPath();
        airNavigation.SetTargetPosition(path[0]);
        for(var i = 1; i < path.Count; i++)
        {
            airNavigation.AppendTargetPosition(path[i]);
        }
    }

    //--------------------------------------------------------------------------------------

    protected override void ApplyNavigation(float deltaTime)
    {
        // A finished run is replaced before driving, so the flyer makes pass after pass.
        if (airNavigation.TargetReached() || airNavigation.HasReachedEndOfPath()) {
            CalcStrafeRun();
        }

        airNavigation.Drive(deltaTime);
    }

    //--------------------------------------------------------------------------------------

    protected override Vector3 GetProjectedViewPosInternal(float deltaTime)
    {
        var pos = airNavigation.GetProjectedViewPosition(deltaTime);
        // The view position takes its y from the entity's z, where height is kept.
        pos.y = Entity.CenterPosition.z;
        return pos;
    }

    //------------------------------------------------------------------

    private Vector3 prevUp = Vector3.up;
    

    /// <summary>
    /// Banks by the signed change in facing: a negative cross z makes the angle negative, and world
    /// up is tilted toward the right axis by a tenth of it. prevUp moves toward that by up to 6
    /// radians per second of frame time and becomes the up of a rotation looking along the base
    /// orientation's forward axis.
    /// </summary>
    protected override Quaternion GetProjectedViewOrientationInternal(float deltaTime)
    {
        if (Entity.Position.LastFacing != Vector3.zero)
        {
            var up = (base.GetProjectedViewOrientationInternal(deltaTime) * Vector3.forward);
            var forward = (base.GetProjectedViewOrientationInternal(deltaTime) * Vector3.right);
            var prev2d = new Vector2(Entity.Position.LastFacing.x, Entity.Position.LastFacing.y);
            var cur2d = new Vector2(Entity.Position.Facing.x, Entity.Position.Facing.y);
            var ang = Vector3.Angle(cur2d, prev2d);
            var cross = Vector3.Cross(cur2d, prev2d);
            if (cross.z < 0)
            {
                ang = -ang;
            }

            var rotateTo = Vector3.RotateTowards(Vector3.up, forward, ang * 0.1f, 0f);
            prevUp = Vector3.RotateTowards(prevUp, rotateTo, Time.deltaTime * 6, 0);

            return Quaternion.LookRotation(up, prevUp);
        }

        return base.GetProjectedViewOrientationInternal(deltaTime);

    }
}
