/*
 * Steers one battle entity across the tile grid toward a chosen target. Each Tick either waits
 * while the entity is busy, where defenders slide to ability range, or walks along the waypoint
 * list `path`, finding a target and route whenever none is usable. SetRoute fills `path` from the
 * world pathfinder and may swap the target for the first wall crossed or hand the trip to a
 * form-change journey. Each waypoint raises a per-tile robot path counter, and ClearPath and
 * waypoint consumption lower it, unless determinism is paused. Enemy buildings met on the way or
 * attacking the entity can replace the current target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RobotNav : EntityNavigation
{
    /// <summary>
    /// Height lost per second while above flight height; HandleGravity multiplies it by deltaTime.
    /// </summary>
    private const float FALL_RATE = 15f;

    /// <summary>
    /// Pending waypoints in world coordinates with z at 0; index 0 is the next one to walk to.
    /// </summary>
    protected List<Vector3> path = new List<Vector3>();
    /// <summary>
    /// Seconds since a nearby obstacle was destroyed. A value of 100000 means nothing recent, and
    /// WaitForBusy resets navigation while it is 3 or less.
    /// </summary>
    private float timeSinceLastNearByDestroy;
    /// <summary>
    /// Set by CelebrateEndOfBattle, after which Tick does nothing.
    /// </summary>
    private bool battleOver;
    /// <summary>
    /// True only when the defenders-melee feature is on and this entity belongs to the world's
    /// defensive owner.
    /// </summary>
    private bool isDefender;
    /// <summary>
    /// Makes the defender's automatic technique attempt run once, on its first tick that is not
    /// busy.
    /// </summary>
    private bool hasDoneTechnique;
    /// <summary>
    /// The real target remembered when SetRoute retargets to a wall blocking the way;
    /// FindTargetAndSetPath clears it before each replan.
    /// </summary>
    private TileEntity targetBehindWall;
    private bool reactToAttacks;

    /// <summary>
    /// Zero means not yet chosen; once drawn from World.Random it is kept so the pathfinder control
    /// always gets the same seed.
    /// </summary>
    private int pathFinderSeed;
    /// <summary>
    /// Created on the first search and then reused, with only its parameters updated.
    /// </summary>
    private TroopPathFinderControls pathFinderControl;
    /// <summary>
    /// Counts down every tick; a new attacker check is allowed only once it is below zero.
    /// </summary>
    private float timeSinceConsideredChangingDueToAttackReceived;

    public override void SetParent(TileEntity parent)
    {
        base.SetParent(parent);
        AnnounceWhenAttackedByTroop();

        // Under defenders melee, entities stop colliding with buildings, and defenders also pass
        // through walls.
        if (GameFeatures.Instance.Battle_DefendersMelee)
        {
            Entity.Position.CollidesWithBuildings = false;

            if (World.DefensiveOwner == Owner)
            {
                isDefender = true;
                Entity.Position.CollidesWithWalls = false;
            }
        }
        
        // Read once here, so later changes to the flag do not affect this entity.
        reactToAttacks = ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.TroopsReactToAttacks);
    }

    /// <summary>
    /// Runs once per frame. Busy entities only handle the busy logic, while idle ones replan when
    /// needed, step to the next waypoint and move.
    /// </summary>
    public override void Tick(float deltaTime)
    {
        if (battleOver)
        {
            return;
        }

        // Runs every tick, so the cooldown goes negative after Battle_TimeBetweenAttackerChecks
        // seconds without a reset.
        timeSinceConsideredChangingDueToAttackReceived -= deltaTime;
        timeSinceLastNearByDestroy += deltaTime;

        bool travelling = false;
        if (Busy)
        {
            WaitForBusy();

            if (isDefender && TargetEntity != null)
            {
                // A defender drops a target that is in the middle of a technique and resets its
                // ability state.
                if (TargetEntity.Technique != null && TargetEntity.Technique.TechniqueIsInProgress())
                {
                    SetTargetEntity(null);
                    Abilities.ResetState();
                }
                else
                {
                    AbilityState abilityState = Entity.Abilities.GetActiveState();
                    if (abilityState != null && !Entity.Abilities.IsStateRangedDefensiveAbility(abilityState))
                    {
                        com.torvinex.wolf.config.AbilityTemplate abilityTemplate = abilityState.Ability;
                        if (abilityTemplate != null && abilityTemplate.range != null)
                        {
                            // Stand-off distance is the ability's max range plus both physical
                            // radii; for example 2 + 0.5 + 0.5 puts this entity 3 units from the
                            // target's center, on its current side.
                            float range = abilityTemplate.range.max +
                                          EntityTemplateCommonUtils.GetPhysicalRadius(Template) +
                                          EntityTemplateCommonUtils.GetPhysicalRadius(TargetEntity.Template);
                            Vector3 diffVect = Entity.CenterPosition - TargetEntity.CenterPosition;
                            Vector3 direction = diffVect.normalized * range;
                            Vector3 targetCenterPosition = TargetEntity.CenterPosition + direction;
                            Entity.Position.TranslateWithCollisions(targetCenterPosition - Entity.CenterPosition, true, true);
                        }
                    }
                }
            }
        }
        else
        {
            if (isDefender)
            {
                if (!hasDoneTechnique)
                {
                    hasDoneTechnique = true;
                    if (Entity.Technique != null && Entity.Technique.CanAutoCastAsDefensiveOutpost())
                    {
                        Entity.Technique.StartTechnique(Entity.CenterPosition.x, Entity.CenterPosition.y);
                    }
                }

                // If the target has moved more than 2 units (squared distance over 4) from the
                // last waypoint, the target is dropped so the next step replans.
                if (TargetEntity != null && path != null && path.Count > 0)
                {
                    Vector3 lastPathStep = path[path.Count - 1];
                    Vector3 diffVect = TargetEntity.CenterPosition - lastPathStep;
                    if (diffVect.sqrMagnitude > 2 * 2)
                    {
                        SetTargetEntity(null);
                    }
                }
            }

            // A missing or untargetable target, or an exhausted path, triggers a new target search
            // and route.
            if (TargetEntity == null || (!TargetEntity.Targetable) || path == null || path.Count == 0)
            {
                FindTargetAndSetPath();
            }

            if (TargetEntity != null && TargetEntity.Targetable && path != null && path.Count > 0)
            {
                // On reaching the current waypoint, the next one is taken from the front of the
                // list.
                if (ReachedTargetPosition())
                {
                    targetPosition = path[0];
                    Position.FacePosition(targetPosition);
                    path.RemoveAt(0);

                    // A defender that runs out of waypoints keeps closing on the target's current
                    // center.
                    if (isDefender && path.Count == 0 && TargetEntity != null)
                    {
                        path.Add(TargetEntity.CenterPosition);
                    }

                    // Lowers the counter for the waypoint being consumed, matching the raise done
                    // in SetRoute.
                    if (!World.Determinism.Paused)
                    {
                        TileContainer container = World.Tiles.Get(targetPosition.x, targetPosition.y);
                        if (container != null)
                        {
                            container.RemoveRobotPathStep();
                        }
                    }
                }

                // Velocity is the step toward the waypoint, capped at walk distance this tick
                // rounded to 3 decimals; for example speed 2 at deltaTime 0.0333 caps at 0.067.
                Velocity = Vector3.ClampMagnitude(targetPosition - Position.Center, ApeMath.Round(WalkSpeed * deltaTime, 3));

                bool isBlocking = false;

                // If... 1) we are not the defender, 2) we will hit an obstacle boundary in the next tick... 
                if (!isDefender && CheckObstacleTowardsTravel(out isBlocking))
                {
                    // Stopping here also blocks WaitForBusy's nearby-destroy reset and empties the
                    // path, so the next tick routes to whatever target the check set.
                    Travelling = false;

                    timeSinceLastNearByDestroy = 100000;
                    ClearPath();
                }
                else
                {
                    travelling = true;

                    // Something overlaps the point just ahead but did not stop travel, so movement
                    // slows to 75%.
                    if(isBlocking)
                        Velocity *= 0.75f;

                    if (isDefender)
                    {
                        Position.TranslateWithCollisions(Velocity, true, true);
                    }
                    else
                    {
                        Position.TranslateWithCollisions(Velocity, false, false);
                    }
                }
            }
        }

        // Travelling is true only on ticks where this entity actually moved.
        Travelling = travelling;
    }

    /// <summary>
    /// Rebuilds the route only when the found target differs from the current one or force is set,
    /// then always faces the first pending waypoint.
    /// </summary>
    public override void FindAndSetTargetNav(com.torvinex.wolf.config.AbilityTemplate preferAbility, bool force)
    {
        TileEntity newTarget = FindTarget(preferAbility);

        if (_targetEntity != newTarget || force)
        {
            SetTargetEntity(newTarget);

            if (TargetEntity != null)
            {
                SetRoute();
            }
        }

        // do set path
        if (path != null && path.Count > 0)
        {
            targetPosition = path[0];

            Position.FacePosition(targetPosition);
        }
    }

    /// <summary>
    /// Defenders try each ability used against enemy troops in order until one yields a target that
    /// is not mid-technique. When preferAbility is given, every attempt uses it.
    /// </summary>
    public override TileEntity FindTarget(com.torvinex.wolf.config.AbilityTemplate preferAbility)
    {
        if (isDefender)
        {
            TileEntity result = null;
            for (int i = 0; Entity != null && Entity.TemplateAsTroop != null && result == null && i < TroopUtils.GetAbilitiesVsEnemyTroops(Entity.TemplateAsTroop).Length; i++)
            {
                com.torvinex.wolf.config.AbilityTemplate preferedForState = preferAbility ?? TroopUtils.GetAbilitiesVsEnemyTroops(Entity.TemplateAsTroop)[i];
                result = FindTargetForAbility(preferedForState);
                if (result != null && result.Technique != null && result.Technique.TechniqueIsInProgress())
                {
                    result = null;
                }
            }

            // Null when no ability finds a usable target, including when the troop has no such
            // abilities.
            return result;
        }

        return base.FindTarget(preferAbility);
    }

    /// <summary>
    /// Starts the 3-second window in which WaitForBusy may reset navigation to use the opening.
    /// </summary>
    public override void NearbyObstacleDestroyed(TileEntity entity, float distance)
    {
        base.NearbyObstacleDestroyed(entity, distance);
        timeSinceLastNearByDestroy = 0;
    }

    protected override void OnPreferenceOverrideChanged()
    {
        base.OnPreferenceOverrideChanged();

        // Only a non-empty override forces a new target and route.
        if (OverridePreferences != null && OverridePreferences.Length > 0)
        {
            TileLogger.LogNav(this, () => "OnPreferenceOverrideChanged");
            SetTargetEntity(null);
            ResetNavigation();
        }
    }

    /// <summary>
    /// Drops the target, path and current ability so the next Tick starts navigation from scratch.
    /// </summary>
    public override void ResetNavigation()
    {
        Travelling = false;
        timeSinceLastNearByDestroy = 100000;

        SetTargetEntity(null);
        ClearPath();

        if(Abilities != null)
            Abilities.CancelCurrent();
    }

    /// <summary>
    /// Lowers the tile counter for every pending waypoint before emptying the list; while
    /// determinism is paused the counters are left as they are.
    /// </summary>
    private void ClearPath()
    {
        if (path != null)
        {
            if (!World.Determinism.Paused)
            {
                foreach (Vector3 pathStep in path)
                {
                    TileContainer container = this.Entity.World.Tiles.Get(pathStep.x, pathStep.y);
                    if (container != null)
                    {
                        container.RemoveRobotPathStep();
                    }
                }
            }

            path.Clear();
        }
    }

    /// <summary>
    /// Keeps the current target if it is still targetable, otherwise searches for one. SetRoute may
    /// then replace it with a wall segment.
    /// </summary>
    private void FindTargetAndSetPath()
    {
        targetBehindWall = null;

        if (TargetEntity == null || (!TargetEntity.Targetable))
        {
            SetTargetEntity(FindTarget(null));
        }

        if (TargetEntity != null)
        {
            targetPosition = TargetEntity.CenterPosition;

            SetRoute();

            Position.FaceToTarget();
        }

        // After routing, the entity heads for the first waypoint instead of the target's center.
        if (path.Count > 0)
        {
            targetPosition = path[0];

            Position.FacePosition(targetPosition);
        }
    }

    private void WaitForBusy()
    {
        // Acts only when the target has zero or lower threat and this entity is not busy with its
        // abilities.
        if (TargetEntity != null && !Status.BusyFor(Abilities) && TargetEntity.Status.Threat <= 0)
        {
            // The target hidden behind the wall is gone, so working on the wall no longer serves a
            // purpose.
            if (targetBehindWall != null && !targetBehindWall.Targetable)
            {
                targetBehindWall = null;
                ResetNavigation();
            }
            else if (timeSinceLastNearByDestroy <= 3.0f)
            {
                TileLogger.LogNav(this, () => "Something nearby destroyed, I'll reset.");
                ResetNavigation();
            }
        }
    }

    /// <summary>
    /// Returns true when travel should stop so Tick can replan. It also reports through blocked
    /// whether anything overlaps the probe point ahead.
    /// </summary>
    private bool CheckObstacleTowardsTravel(out bool blocked)
    {
        blocked = false;

        // Probe point lies 0.1 past the physical radius along the velocity; for example center
        // (5,5), radius 0.5 and motion along +x give (5.6,5).
        Vector3 checkPos = Position.Center + Velocity.normalized * ((float)Position.PhysicalRadius + 0.1f);
        TileContainer tileBlockAtPos = Tiles.Get(checkPos.x, checkPos.y);
        if (tileBlockAtPos != null)
        {
            List<TileEntity> containedEntities = tileBlockAtPos.EntitiesByBlock;
            for (int i = containedEntities.Count - 1; i >= 0; i--)
            {
                TileEntity tileEntity = containedEntities[i];
                if (tileEntity != TargetEntity && tileEntity.Position.IsInRange(checkPos, tileEntity.Position.PhysicalRadius))
                {
                    blocked = true;
                    // A building that cannot become the target ends the check with true; one that
                    // can becomes the target and the scan goes on.
                    if (tileEntity.Building != null)
                    {
                        if (!TryRetargetEntity(tileEntity))
                        {
                            return true;
                        }
                    }
                }
            }
        }

        if (path == null)
        {
            return false;
        }

        // Number of upcoming waypoints to inspect, also used as the retarget distance. For example
        // PrimaryRange 3 and 5 waypoints check 2 waypoints within 2 units (squared 4). An empty
        // path gives -1 and skips the loop.
        float aheadPathCheck = UnityEngine.Mathf.Min(Abilities.PrimaryRange, path.Count) - 1;
        float aheadPathCheckSq = aheadPathCheck * aheadPathCheck;

        for (int i = 0; i < aheadPathCheck; i++)
        {
            Vector3 aheadPathPos = path[i];
            TileContainer tileAheadPathPos = Tiles.Get((int)aheadPathPos.x, (int)aheadPathPos.y);
            if (tileAheadPathPos != null)
            {
                TileEntity buildingOnTile = tileAheadPathPos.GetContainedBuilding();
                if (buildingOnTile != null)
                {
                    // Here a successful retarget to an enemy building on the route returns true,
                    // so Tick clears the path and routes to it.
                    if (TryRetargetEntity(buildingOnTile, aheadPathCheckSq))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Switches to e only if it is a targetable enemy other than the current target, matches any
    /// override preferences, and is within sqRange. A negative sqRange means no distance limit.
    /// </summary>
    private bool TryRetargetEntity(TileEntity e, float sqRange = -1)
    {
        if (e != TargetEntity && Owner.IsEnemy(e) && e.Targetable)
        {
            if (OverridePreferences != null && Navigation.OverridePreferences.Length > 0 && !TargetMatchesPreference(e, OverridePreferences))
                return false;

            if (sqRange < 0 || (e.CenterPosition - Entity.CenterPosition).sqrMagnitude <= sqRange)
            {
                SetTargetEntity(e);
                Position.FaceToTarget();
                TileLogger.LogNav(this, () => "Found an enemy on the way! " + e.ToString());
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Builds the waypoint list toward TargetEntity. The target may end up swapped for a wall on
    /// the way, or the trip may be handed to a form-change journey.
    /// </summary>
    private void SetRoute()
    {
        TileEntity route = TargetEntity;
        if (route == null)
        {
            return;
        }

        List<Vector2> pathSteps;

		if (!Abilities.RequiresLineOfSight())
		{
	        pathSteps = FindBasicPath(route.CenterPosition.x, route.CenterPosition.y, false);
		}
		else
		{
            pathSteps = FindBasicPath(route.CenterPosition.x, route.CenterPosition.y, true);
			// If the first-pass search leaves a different TargetEntity, a normal search to that
			// entity is used instead and the route follows it.
			if (TargetEntity != route && TargetEntity != null)
			{
				pathSteps = FindBasicPath(TargetEntity.CenterPosition.x, TargetEntity.CenterPosition.y, false);
				route= TargetEntity;
			}
		}

        if (pathSteps != null)
        {
            // Finds the furthest step with an unblocked line from here and drops the steps before
            // it. For example a match at index 4 removes 3, so that step becomes index 1, the
            // first one copied below.
            for (int i = pathSteps.Count - 1; i >= 0; i--)
            {
                // ignore the unreachable first pass tiles
                if (TileWorldUtils.IsPathBlocked(CenterPosition, pathSteps[i], World, null) == null)
                {
                    for (int j = 0; j < i - 1; j++)
                    {
                        pathSteps.RemoveAt(0);
                    }
                    break;
                }
            }
        }
        
        // If the target is far away, the troop may transform for the journey instead of walking
        if (ShouldTransformForFarAwayTargets() && pathSteps != null && pathSteps.Count > 0)
        {
            // Get the x,y of the last tile in the path, our journey destination
            float destinationX = pathSteps[pathSteps.Count - 1].x;
            float destinationY = pathSteps[pathSteps.Count - 1].y;

            // Access the journey length preference from the GameFeatures config
            float maxSquaredPathLength = GameFeatures.Instance.Battle_TransformIfTargetFurtherThan;
            
            // only transform troops that are already on the battlefield and are not trying to enter
            if (maxSquaredPathLength > 0 && !Entity.IsEnterring())
            {
                // Compares the squared setting with the straight-line squared distance to the
                // target; a setting of 10 transforms only beyond 10 units.
                if (maxSquaredPathLength*maxSquaredPathLength < (route.CenterPosition-CenterPosition).sqrMagnitude)
                {
                    // Find and start the EntityCanvasChangeForm component, giving it the journey destination
                    EntityCanvasChangeForm formChange = Entity.FindComponent<EntityCanvasChangeForm>();
                    if (formChange != null)
                    {
                        formChange.StartJourney(destinationX, destinationY);

                        // Return out of the entire SetRoute function, so we don't use the normal troop pathing
                        return;
                    }
                }
            }
        }

        // Index 0 is skipped when copying, so walking starts at the next step.
        bool hasFirstWall = false;
        if (pathSteps != null && pathSteps.Count > 1)
        {
            wallsAreCheaper = false;
            path.Capacity = path.Count + pathSteps.Count;
            Vector3 vect = new Vector3(-100.0f, -100.0f);
            for (int i = 1, len = pathSteps.Count; i < len; i++)
            {
                vect = new Vector3(pathSteps[i].x, pathSteps[i].y); // Z must be 0 by design
                path.Add(vect);

                if (!hasFirstWall && !isDefender)
                {
                    TileEntity wallSegment = GetWallSegment(vect.x, vect.y);
                    if (wallSegment == null)
                    {
                        // A diagonal step counts as crossing a wall only when both corner tiles
                        // hold wall segments; the second corner's segment is used.
                        if (pathSteps[i].x != pathSteps[i - 1].x && pathSteps[i].y != pathSteps[i - 1].y)
                        {
                            wallSegment = GetWallSegment(pathSteps[i].x, pathSteps[i - 1].y);
                                
                            if (wallSegment != null)
                            {
                                wallSegment = GetWallSegment(pathSteps[i - 1].x, pathSteps[i].y);
                            }
                        }
                    }

                    // An attacker's first targetable wall on the route becomes the target, and the
                    // real target is kept in targetBehindWall.
                    if (wallSegment != null && wallSegment.Targetable)
                    {
                        targetBehindWall = TargetEntity;
                        SetTargetEntity(wallSegment);
                        hasFirstWall = true;
                    }
                }
            }

            // Raises the counter on every waypoint's tile, including any clamped point
            // FindBasicPath added first.
            if(!World.Determinism.Paused)
            {
                foreach(Vector3 pathStep in path)
                {
                    TileContainer container = World.Tiles.Get(pathStep.x, pathStep.y);
                    if (container != null)
                    {
                        container.AddRobotPathStep();
                    }
                }
            }
        }
        // if we cant find a path, thats ok (there is a wall in the way) we go straight to the target
        else
        {
            // With no path or only one step, the route is a direct line to the target's center.
            path.Add(route.CenterPosition);

            if (!World.Determinism.Paused)
            {
                TileContainer container = World.Tiles.Get(route.CenterPosition.x, route.CenterPosition.y);
                if (container != null)
                {
                    container.AddRobotPathStep();
                }
            }
        }
    }

    /// <summary>
    /// A setting of zero or less disables transforming. Otherwise only troops whose class has the
    /// "transformOnRoute" extension qualify.
    /// </summary>
    private bool ShouldTransformForFarAwayTargets()
    {
        float maxSquaredPathLength = GameFeatures.Instance.Battle_TransformIfTargetFurtherThan;

        if (maxSquaredPathLength <= 0)
        {
            return false;
        }
        
        // Only troops can transform AND only certain classes of troops have that extension
        if (Entity.TemplateAsTroop != null 
            && TroopUtils.GetTroopClass(Entity.TemplateAsTroop) != null
            && TroopUtils.HasExtension(TroopUtils.GetTroopClass(Entity.TemplateAsTroop), "transformOnRoute"))
        {
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// Clears any pending path first, releasing its tile counters, then searches from the current
    /// center to the destination.
    /// </summary>
    private List<Vector2> FindBasicPath(float x, float y, bool firstPass)
    {
        ClearPath();

        float range = 0.5f;
        // Destinations outside the world are clamped to half a unit beyond its edges; for example
        // x = 42 on a width of 40 becomes 40.5, and that clamped point is queued as a waypoint
        // first.
        Vector3 diffPos = new Vector3(Mathf.Clamp(x, -range, World.Setup.Width + range), Mathf.Clamp(y, -range, World.Setup.Height + range));

        if (diffPos.x != x || diffPos.y != y)
        {
            path.Add(diffPos);
            x = diffPos.x;
            y = diffPos.y;
        }

        if (pathFinderSeed == 0)
        {
            pathFinderSeed = World.Random.Range(1, 100000);
        }

        if (pathFinderControl == null)
        {
            pathFinderControl = new TroopPathFinderControls(this.Entity, pathFinderSeed, firstPass, isDefender, ShouldUseReducedWallCost());
        }
        else
        {
            pathFinderControl.SetParams(firstPass, isDefender, ShouldUseReducedWallCost());
        }

        return World.Tiles.FindPath(CenterPosition, new Vector2(x, y), pathFinderControl);
    }

    private bool ShouldUseReducedWallCost()
    {
        return wallsAreCheaper;
    }

    private bool EntityIsValidTarget(TileEntity buildingEntity)
    {
        return buildingEntity != null && buildingEntity.Status.Threat > 0 && buildingEntity.Targetable && (Abilities.PrimaryAbility == null || Abilities.CanCastToTarget(buildingEntity, Abilities.PrimaryAbility)) && TargetMatchesPreference(buildingEntity, PrimaryPreferences);
    }

    /// <summary>
    /// Null when the point is outside the tile grid or its tile holds no wall segment.
    /// </summary>
    private TileEntity GetWallSegment(float x, float y)
    {
        TileContainer container = Tiles.Get(x, y);
        return container != null ? container.GetWallSegment() : null;
    }

    /// <summary>
    /// Runs the full target and route step, so it changes the path and tile counters as a side
    /// effect.
    /// </summary>
    public override TileEntity PredictTargetForUi()
    {
        FindTargetAndSetPath();
        return TargetEntity;
    }

    public override void CelebrateEndOfBattle()
    {
        Velocity = Vector3.zero;
        battleOver = true;
    }

    /// <summary>
    /// Lowers the entity toward its flight height without passing it; for example z 3 and flight
    /// height 0 at deltaTime 0.1 give 1.5.
    /// </summary>
    public override void HandleGravity(float deltaTime)
    {
        if (Entity.CenterPosition.z > Entity.Position.FlightHeight)
        {
            // Fall if above flight height.
            Vector3 pos = Entity.CenterPosition;
            pos.z -= deltaTime * FALL_RATE;
            if (pos.z < Entity.Position.FlightHeight)
            {
                pos.z = Entity.Position.FlightHeight;
            }

            Entity.Position.SetCenterPosition(pos);
        }
    }

    /// <summary>
    /// Scores every entity this ability can be cast at and returns the lowest score; the score
    /// starts as distance and is adjusted by the biases below.
    /// </summary>
    public override TileEntity FindTargetForAbility(com.torvinex.wolf.config.AbilityTemplate ability, float lookAhead = 0, bool deprioritiseSelf = false, Vector3? focusPosition = null, List<TileEntity> toExclude = null, float overrideRangeSq = -1)
    {
        if (ability == null)
        {
            return null;
        }

        string[] preferences = ability.preferences;
        // A non-empty override list replaces the ability's own preferences.
        if (Navigation != null && Navigation.OverridePreferences != null && Navigation.OverridePreferences.Length > 0)
        {
            preferences = Navigation.OverridePreferences;
        }

        bool usePref = preferences != null && preferences.Length > 0;

        TileEntity result = null;
        float closestValue = float.MaxValue;
        Vector3 ourPosition = Position.Center;

        if (lookAhead != 0)
        {
            ourPosition += Velocity.normalized * lookAhead;
        }

        List<TileEntity> entities = World.Entities.Entities;

        for (int i = entities.Count - 1; i >= 0; i--)
        {
            TileEntity entity = entities[i];

            float threat = entity.Status.Threat;
            // Entities with exactly zero threat are never candidates.
            if (threat == 0)
                continue;

            if (Entity.Abilities.CanCastToTarget(entity, ability))
            {
                if (toExclude != null && toExclude.Contains(entity))
                {
                    continue;
                }

                float dist = (ourPosition - entity.CenterPosition).magnitude;
                if (focusPosition != null)
                    dist = (focusPosition.Value - entity.CenterPosition).magnitude;

                // The range limit uses raw distance, before any bias is applied.
                if (overrideRangeSq > 0 && dist*dist > overrideRangeSq)
                    continue;

                if (usePref && TargetMatchesPreference(entity, preferences))
                {
                    // Subtracting 100000 makes any preferred entity outrank any non-preferred one;
                    // for example one 6 away that matches beats an unmatched one 4 away.
                    dist -= 100000;
                }

                if (deprioritiseSelf && entity == Entity)
                {
                    dist += 100000;
                }

                if (ability.damagedTargetBias > 0)
                {
                    // A health ratio of 0.5 gives 0.75 times the bias off the score. Entities at
                    // full health are skipped entirely when this bias is set.
                    float damagedRatio = 1f - entity.Status.HealthRatio * entity.Status.HealthRatio;
                    if (damagedRatio <= 0)
                        continue;

                    dist -= (damagedRatio) * ability.damagedTargetBias;
                }

                if (entity.Template != null)
                {
                    com.torvinex.wolf.config.EntityCommonTemplate commonTemplate = EntityTemplateCommonUtils.GetCommon(entity.Template);
                    if (commonTemplate != null)
                    {
                        float distDiff = commonTemplate.targetDistDiff;
                        if (distDiff != 0)
                        {
                            dist += distDiff;
                        }

                        float distMod = commonTemplate.targetDistMod;
                        if (distMod != 0)
                        {
                            dist += dist * distMod;
                        }
                    }
                }

                if (Config.Shared.battleConfig.castleDistFactor != 0)
                {
                    // Adds the larger of the scaled distance from the castle and the configured
                    // minimum.
                    dist += Mathf.Max(Config.Shared.battleConfig.castleDistFactor * entity.GetDistanceFromCastle(), Config.Shared.battleConfig.castleDistMin);
                }

                // Strict comparison keeps the first of equal scores, which is the entity with the
                // higher list index because the loop runs backwards.
                if (dist < closestValue)
                {
                    result = entity;
                    closestValue = dist;
                }
            }
        }

        return result;
    }

    protected override void OnReceivedAttack(EntityStatus status, AttackData attack)
    {
        base.OnReceivedAttack(status, attack);
        
        // Reacts to buildings and to attackers whose parent entity is a building.
        if (reactToAttacks && attack.Attacker != null)
        {
            if (attack.Attacker.TemplateAsBuilding != null)
            {
                HandleAttackedByBuilding(attack.Attacker);
            }
            else if (attack.Attacker.ParentEntity != null && attack.Attacker.ParentEntity.TemplateAsBuilding != null)
            {
                HandleAttackedByBuilding(attack.Attacker.ParentEntity);
            }
        }
    }

    /// <summary>
    /// At most once per cooldown period, switches to the attacking building and reroutes, but only
    /// if that building is among the entities with line of sight from this entity's tile within the
    /// configured range.
    /// </summary>
    private void HandleAttackedByBuilding(TileEntity attacker)
    {
        if (attacker != null && attacker!=TargetEntity 
            && Entity != null && Entity.Tiles != null 
            && timeSinceConsideredChangingDueToAttackReceived < 0)
        {
            // The cooldown restarts even when the attacker ends up not being chosen.
            timeSinceConsideredChangingDueToAttackReceived = GameFeatures.Instance.Battle_TimeBetweenAttackerChecks;
            
            // If this attacker is visible and within several tiles, then attack en route or chase after it
            TileContainer container = Entity.Tiles.Get(Entity.CenterPosition.x, Entity.CenterPosition.y);
            List<TileEntity> entitiesWithLoS = null;
            if (container != null)
            {
                entitiesWithLoS = container.GetEntitiesWithLineOfSight(GameFeatures.Instance.Battle_LineOfSightRangeForAttackerChecks);
                if (entitiesWithLoS != null && entitiesWithLoS.Contains(attacker))
                {
                    SetTargetEntity(attacker);
                    SetRoute();
                }
            }
        }
    }
}
