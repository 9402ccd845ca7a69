/*
 * Navigation for an entity in a changed vehicle form moving over the canvas. StartJourney and
 * StartDispatchJourney turn on the flying override, mark the entity as travelling and build a
 * sub-navigation. Aimless journeys get an unpathed one; targeted journeys and dispatch paths get a
 * canvas one. Each Tick drives that sub-navigation until it reports the end of its path or, unless
 * the template ignores buildings, the entity steps onto a different tile holding a wall segment.
 * IsComplete reports that result. EndJourney clears the override and settles the entity at its
 * flight height, and flying forms bank their view orientation while turning.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class CanvasChangedFormNav : EntityNavigation
{
    private bool isFinished;
    private VehicleSubNavigation subNavigation;
    private bool targetable;
    private CanvasVehicleFormTemplate template;
    private float countdownTimer;
    private bool isFlying;

    /// <summary>
    /// Smoothed up vector carried between frames so banking eases in and out instead of snapping.
    /// </summary>
    Vector3 prevUp = Vector3.up;

    public CanvasChangedFormNav()
    {

    }

    public bool IsComplete()
    {
        return isFinished;
    }

    public void StartJourney(QueuedJourney target, CanvasVehicleFormTemplate entranceTemplate)
    {
        this.template = entranceTemplate;
        // Only forms that ignore buildings use the banking orientation below.
        this.isFlying = template.ignoresBuildings;

        Entity.Position.SetFlyingOverride(true);
        Travelling = true;
        if (target.IsAimless)
        {
            var navigation = new VehicleSubNavigationUnpathed();
            navigation.Init(Entity);
            navigation.SetTemplate(entranceTemplate, World.UnSyncedRandom.Range(20f, 50f));
            navigation.SetTargetPosition(target.Destination);
            subNavigation = navigation;
        }
        else
        {
            var navigation = new VehicleSubNavigationCanvas();
            navigation.Init(Entity);
            navigation.SetTemplate(entranceTemplate);
            navigation.SetTargetPosition(target.Destination);
            subNavigation = navigation;
            // Only the canvas sub-navigation is driven once, with zero elapsed time, as the
            // journey starts.
            navigation.Drive(0);
        }
    }

    public void RerouteJourney(QueuedJourney target)
    {
        // Aimless reroutes are ignored. An existing canvas sub-navigation keeps its state and gets
        // the new target, while an unpathed one is replaced by a fresh canvas one.
        if (!target.IsAimless && subNavigation != null)
        {
            if (subNavigation is VehicleSubNavigationCanvas)
            {
                subNavigation.SetTargetPosition(target.Destination);
            }
            else
            {
                var navigation = new VehicleSubNavigationCanvas();
                navigation.Init(Entity);
                navigation.SetTemplate(template);
                navigation.SetTargetPosition(target.Destination);
                subNavigation = navigation;
            }
        }
    }

    public void EndJourney()
    {
        Travelling = false;
        Entity.Position.SetFlyingOverride(false);
        // Keeps x and y and moves z to the entity's flight height.
        Entity.Position.SetCenterPosition(new Vector3(Entity.CenterPosition.x, Entity.CenterPosition.y, Entity.Position.FlightHeight));
    }

    public override bool ShoudlHideOverlay()
    {
        return Travelling;
    }

    public override void Tick(float deltaTime)
    {
        ApplyNavigation(deltaTime);
    }

    protected override void ApplyNavigation(float deltaTime)
    {
        // Once finished, the sub-navigation is no longer driven.
        if (isFinished)
        {
            return;
        }

        // Sampled before driving so the wall test fires only on entering a new tile, not while
        // already standing on a wall.
        var origContainer = Entity.World.Tiles.Get(Entity.CenterPosition.x, Entity.CenterPosition.y);

        subNavigation.Drive(deltaTime);

        if (subNavigation.HasReachedEndOfPath())
        {
            isFinished = true;
        }

        // A null template also gets the wall check.
        if (template == null || !template.ignoresBuildings)
        {
            // Check if we have stepped onto a wall, if so, finish.
            var newContainer = Entity.World.Tiles.Get(Entity.CenterPosition.x, Entity.CenterPosition.y);
            if (origContainer != newContainer && newContainer != null && newContainer.GetWallSegment() != null)
            {
                isFinished = true;
            }
        }
    }

    public override bool ReachedTargetPosition()
    {
        var target = targetPosition;
        var current = Position.CenterPosition;
        // Height is ignored, so only planar distance counts.
        target.z = current.z;
        // we do [current.x < target.x] because we are happy if the unit goes past the desired position
        return Position.IsInRange(target, 0.75f) || ((current.x < target.x) && current.y > target.y);
    }

    protected override Vector3 GetProjectedViewPosInternal(float deltaTime)
    {
        var pos3d = subNavigation.GetProjectedViewPosition(deltaTime);
        // The entity's z replaces the view position's y, so view height follows the simulated
        // height.
        pos3d.y = Entity.CenterPosition.z;
        return pos3d;
    }

    public void StartDispatchJourney(CanvasVehicleFormTemplate entrance, List<Vector3> dispatchPath)
    {
        this.template = entrance;
        Entity.Position.SetFlyingOverride(true);
        Travelling = true;
        var navigation = new VehicleSubNavigationCanvas();
        navigation.Init(Entity);
        navigation.SetTemplate(entrance);

        for (int i = 0; i < dispatchPath.Count; i++)
        {
            // Waypoints are queued in list order; nothing is driven until the first Tick.
            navigation.AppendTargetPosition(dispatchPath[i]);
        }

        subNavigation = navigation;
    }

    public void QueuedEndJourney()
    {
        Travelling = false;
    }

    protected override Quaternion GetProjectedViewOrientationInternal(float deltaTime)
    {
        // Banking needs a previous facing; a zero LastFacing falls back to the base orientation.
        if (isFlying && Entity.Position.LastFacing != Vector3.zero)
        {
            var forward = base.GetProjectedViewOrientationInternal(deltaTime) * Vector3.forward;
            var compare = base.GetProjectedViewOrientationInternal(deltaTime) * Vector3.right;


            // our real direction
            var orig2d = new Vector2(Entity.Position.LastFacing.x, Entity.Position.LastFacing.y);
            // our desired direction
            var target2d = new Vector2(Entity.Position.Facing.x, Entity.Position.Facing.y);

            // Vector3.Angle is unsigned degrees, and the z of the cross product gives the turn
            // direction, so turning one way yields a negative angle.
            var angle = Vector3.Angle(target2d, orig2d);
            var cross = Vector3.Cross(target2d, orig2d);
            if (cross.z < 0)
                angle = -angle;

            // Tilts up toward the right axis by a tenth of the signed angle, used as the radian
            // step. A negative step makes RotateTowards turn away, so a 30-degree turn passes 3
            // and a -30 turn passes -3.
            var up = Vector3.RotateTowards(Vector3.up, compare, angle * 0.1f, 0f);

            // Moves at most Time.deltaTime radians per call toward the new up, using frame time
            // rather than the deltaTime argument.
            prevUp = Vector3.RotateTowards(prevUp, up, Time.deltaTime * 1f, 0f);


            return Quaternion.LookRotation(forward, prevUp);
        }
        else
        {
            return base.GetProjectedViewOrientationInternal(deltaTime);
        }
    }
}
