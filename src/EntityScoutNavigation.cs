/*
 * Drives a vehicle toward a chosen target and fires a special ability once it is within 3 units of
 * its aim point, or once it has driven into a wall tile. It then heads back toward where it
 * started, often looping around a nearby building first. The actual driving is done by a pathed
 * vehicle sub-navigation that receives target points and appended waypoints. StartTechnique must
 * run before Tick, because Tick uses the technique and the sub-navigation created there. The
 * technique is complete when the vehicle is back near its return point after the cast.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;
using Object = System.Object;

public class EntityScoutNavigation : TechniqueNavigation {

    private bool doneSpecialAttack;
    private bool donePostSpecialAttack;
    private Vector3? startPos;
    private TechniqueScout technique;
    private bool blockedByWall;
    private float timeTurning;
    private VehicleSubNavigation _vehicleSubNavigation;
    private bool prevLeft;

    public override bool IsComplete() {
        return donePostSpecialAttack;
    }

    public override void StartTechnique(Vector2 targetPosition, TechniqueTemplate tech) {
        base.StartTechnique(targetPosition, tech);
        this.technique = tech as TechniqueScout;
        // The target is found before the sub-navigation exists, so passing it the target point
        // waits until the first Tick.
        FindSpecialAttackTarget(targetPosition);

		_vehicleSubNavigation = new VehicleSubNavigationPathed();
		_vehicleSubNavigation.Init(Entity);
		_vehicleSubNavigation.SetTechnique(tech);
    }

    public override void EndTechnique() {
    }

    public override void Tick(float deltaTime) {
        // The first tick records the return point and replaces the overshooting aim point with the
        // target's center.
        if (startPos == null) {
            startPos = Position.Center;
			if (TargetEntity != null) {
				targetPosition = TargetEntity.CenterPosition;
				_vehicleSubNavigation.SetTargetPosition(targetPosition);
			}
        }
        var startPosition = Entity.CenterPosition;
        // The tile is recorded before driving so that entering a new tile can be detected.
        var startTile = Entity.World.Tiles.Get(startPosition.x, startPosition.y);
        if (TargetEntity != null) {
	        DoNavigation(deltaTime);
	        var newTile = Entity.World.Tiles.Get(Entity.CenterPosition.x, Entity.CenterPosition.y);
	        // The scout counts as blocked when the tile it has just entered holds a wall. On a
	        // diagonal move, a wall in either corner tile between the old and new tile also
	        // counts. Nothing here clears the flag once it is set.
	        if (newTile != startTile && newTile != null) {
		        TileEntity wall = newTile.GetWallSegment();
		        if (wall != null) {
			        blockedByWall = true;
		        }
		        else if (newTile.X != startTile.X && newTile.Y != startTile.Y) {
			        var t = Entity.World.Tiles.Get(newTile.X, startTile.Y);
			        wall = t.GetWallSegment();
			        if (wall == null) {
				        t = Entity.World.Tiles.Get(startTile.X, newTile.Y);
				        wall = t.GetWallSegment();
			        }
			        if (wall != null) {
				        blockedByWall = true;
			        }
		        }
	        }
        }
    }
    
    protected override void ApplyNavigation(float deltaTime)
    {
    	DoNavigation(deltaTime);
	}

    private bool DoNavigation(float deltaTime) {
        // A missing or untargetable target is replaced only until the special attack is done.
        if (TargetEntity == null || !TargetEntity.Targetable) {
            if (!doneSpecialAttack) {
                FindSpecialAttackTarget(Entity.CenterPosition);
				_vehicleSubNavigation.SetTargetPosition(targetPosition);
			}
        }
        if (!doneSpecialAttack && ShouldCastSpecial() && !Busy) {
            // A wall block forces the cast even when the target is out of range. The callback
            // marks the attack done, and the return path is planned as soon as the cast is
            // requested.
            if (Entity.Abilities.IsTargetInRangeForAbility(TargetEntity, technique.abilityToCast) || blockedByWall) {
                if (Entity.Abilities.CanCastToTarget(TargetEntity, technique.abilityToCast)) {
                    Entity.Abilities.CastCustomAbility(technique.abilityToCast, CreateCastData(Entity, TargetEntity, TargetEntity.CenterPosition),
                        delegate(AbilityState a, CastData b) {
                            doneSpecialAttack = true;
                        });
                    CalcReturnPath();
                }
            }
        } else if (doneSpecialAttack && !donePostSpecialAttack) {
            // Completes when the scout is within about 1.41 units of the return point (squared
            // distance below 2).
            if ((targetPosition - Position.Center).sqrMagnitude < 2) // back near spawn
            {
                donePostSpecialAttack = true;
                return false;
            }
        }
        {
            // The sub-navigation drives on every call, including after completion.
            var reached = _vehicleSubNavigation.Drive(deltaTime);
            Travelling = !this.ReachedTargetPosition();
            return reached;
        }
    }

    private void CalcReturnPath() {
        // The return point is the start position, capped at returnDistance away. For example, a
        // start 10 units away with a returnDistance of 4 gives a point 4 units toward the start.
        var pos = Entity.Position.Center;
        var startPos = this.startPos.Value;
        var delta = startPos - pos;
        var distance = delta.magnitude;
        var returnDistance = technique.returnDistance;
        if (returnDistance < distance) {
            delta = delta.normalized * returnDistance;
        }
        targetPosition = pos + delta;
        if (!blockedByWall && TargetEntity != null) {
	        // If the scout is not blocked and still has a target, the current path is cut, a loop
	        // around a building is added, and the return point is appended after that loop.
	        _vehicleSubNavigation.CutPathAtCurrent();
	        var building = TargetEntity.TemplateAsBuilding;
             if (building != null) // build a 1 radius path around the target entity.
            {
                CalculatePathFromBuilding(TargetEntity, building);
            }
            else // find a building within 3 tiles of self and create path around that
            {
                // Looks 3 units ahead along the facing direction and takes the building whose
                // center is nearest, within 3 units (squared 9).
                var lookPos =Entity.CenterPosition + Entity.Position.Facing * 3;
                TileEntity closest = null;
                var closestDist = 3*3f;
                var entities = World.Entities.Entities;
        
                for (int i = entities.Count - 1; i >= 0; i--) {
                    TileEntity te = entities[i];
                    if (te != null && te.TemplateAsBuilding != null) {
                        var dist = (te.CenterPosition - lookPos).sqrMagnitude;
                        if (dist < closestDist) {
                            closestDist = dist;
                            closest = te;
                        }
                    }
                }
                if (closest != null) {
                    CalculatePathFromBuilding(closest, closest.TemplateAsBuilding);
                }
            }
	        _vehicleSubNavigation.AppendTargetPosition(targetPosition);

        }
        else
        {
	        _vehicleSubNavigation.SetTargetPosition(targetPosition);
        }
    }

	/// <summary>
	/// Lays out the perimeter of the building's footprint grown by one, starting at the top-left
	/// and covering each corner point once. For example, a 2x2 building gives a 3x3 grid whose ring
	/// has 8 points. The list is rotated to start at the point nearest the scout, so the loop
	/// starts and ends beside it.
	/// </summary>
	private void CalculatePathFromBuilding(TileEntity entity, BuildingTemplate building) {
        var width = building.width + 1;
        var height = building.height + 1;
        List<Vector3> points = new List<Vector3>();

        for (int i = 0; i < width; i++) {    // from topleft to right
            points.Add(new Vector3(entity.Position.TopLeft.x + i, entity.Position.TopLeft.y));
        }
        for (int i = 1; i < height; i++) {    // from right (less one) to bottom (less one)
            points.Add(new Vector3(entity.Position.TopLeft.x + width - 1, entity.Position.TopLeft.y + i));
        }
        for (int i = width - 2; i >= 0; i--) {    // from bottom (less one)  to left (plus one)
            points.Add(new Vector3(entity.Position.TopLeft.x + i, entity.Position.TopLeft.y + height - 1));
        }
        for (int i = height - 2; i >= 1; i--) {    // from left (less one - one tile)  to top (plus one)
            points.Add(new Vector3(entity.Position.TopLeft.x, entity.Position.TopLeft.y + i));
        }
        var bestDist = float.MaxValue;
        var bestIndex = 1;
        for (int i = 0; i < points.Count; i++) {
            var dist = (points[i] - Entity.CenterPosition).sqrMagnitude;
            if (dist < bestDist) {
                bestDist = dist;
                bestIndex = i;
            }
        }
        for (int i = 0; i < points.Count; i++) {
            var point = points[(i + bestIndex) % points.Count];
	        _vehicleSubNavigation.AppendTargetPosition(point);
        }
	}

	private bool ShouldCastSpecial() {
        if (blockedByWall) {
            return true;
        }
        return (this.CenterPosition - targetPosition).magnitude < 3;
    }

    private void FindSpecialAttackTarget(Vector3 position) {
        // Self is deprioritised and scoring is measured from the given position.
        var target = FindTargetForAbility(technique.abilityToCast, 0, true, position);

        this.SetTargetEntity(target);
        if (TargetEntity != null) {
			var center = Entity.CenterPosition;
			var attackPosition = TargetEntity.CenterPosition;
			var fullVector = attackPosition - center;
			var dir = fullVector.normalized;
			dir *= TargetEntity.Position.PhysicalRadius;
			// The aim overshoots the target center by its physical radius along the approach line.
			// For example, a target 10 units away with radius 1 gives an aim point 11 units away.
			targetPosition = center + fullVector + dir;
        }
    }
    
    protected override Vector3 GetProjectedViewPosInternal(float deltaTime)
    {
	    if (!Busy)
	    {
		    // While the scout is not busy, its drawn position comes from the sub-navigation's
		    // projection.
		    return _vehicleSubNavigation.GetProjectedViewPosition(deltaTime);
	    }
	    return base.GetProjectedViewPosInternal(deltaTime);
    }
}
