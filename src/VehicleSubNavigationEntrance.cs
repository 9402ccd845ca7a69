/*
 * Moves an entity along a route that is sampled on a Catmull-Rom curve, while steering its
 * altitude. SetEntrance supplies the speed, drift, cruise height and wall-ignoring flag. With that
 * flag set, routes are straight segments; otherwise the base pathfinder builds them.
 * ModifyVelocity holds the entity at the cruise height until little travel time remains, then sets
 * landing, which this class never clears, and descends to the flight height.
 */
using UnityEngine;
using System.Collections.Generic;

public class VehicleSubNavigationEntrance : VehicleSubNavigationPathed
{
	private float height;
	private bool ignoreWalls;
	private bool landing;

	public void SetEntrance(com.torvinex.wolf.config.EntranceTemplate entrance)
	{
		if (entrance != null)
		{
			carSpeed = entrance.moveSpeed;
			driftFactor = entrance.driftFactor;
			height = entrance.height;
			ignoreWalls = entrance.ignoresWalls;
		}
	}

	protected override List<Vector2> FindPath(Vector2 start, Vector2 end, bool append)
	{
		if (ignoreWalls)
		{
			// When appending, the start point is already the last point of the existing route, so
			// only the end is added.
			if (append)
			{
				var path = new List<Vector2>();
				path.Add(end);
				return path;
			}
			else
			{
				var path = new List<Vector2>();
				path.Add(start);
				path.Add(end);
				return path;
			}
		}
		else
		{
			return base.FindPath(start, end, append);
		}
	}

	protected override bool DoTranslation(Vector3 velocity)
	{
		return entity.Position.TranslateWithCollisions(velocity, false, false, false);
	}
	
	protected override float AddPathSteps(List<Vector2> newPath, Vector2[] pathArray, int index, float carryOver)
	{
		// Samples the curve between control points index-1 and index, one point per unit of chord
		// length, and returns the leftover for the next segment: a chord of 2.5 with carryOver 0
		// adds parameters +0, +0.4 and +0.8, then returns 0.5.
		var prev = Spline.CatmullRom(pathArray, index - 1f);
		var next = Spline.CatmullRom(pathArray, index + 0f);
		var dir = next - prev;
		var magnitude = dir.magnitude;
		var ct = carryOver;
		while (ct < magnitude)
		{
			newPath.Add(Spline.CatmullRom(pathArray, index - 1.0f + (float)ct / magnitude));
			ct++;
		}
		return ct - magnitude;
	}
	
	protected override Vector3 ModifyVelocity(Vector3 vel, float deltaTime)
	{
		var targetZ = height;
		if (landing)
		{
			targetZ = entity.TemplateAsTroop.GetFlightHeight();
		}
		else
		{
			if (path != null)
			{
				// Remaining spline parameter divided by carSpeed gives seconds left: length 20,
				// progress 18 and speed 4 give 0.5 s, which is above the 0.4 threshold for height
				// 5 and flight height 1.
				var timeRemaining = path.Length - timeAlongPath;
				timeRemaining /= carSpeed;
			
				var maxDeployHeight = height;
				if (timeRemaining < 0.1f * (maxDeployHeight - entity.TemplateAsTroop.GetFlightHeight()))
				{
					targetZ = entity.TemplateAsTroop.GetFlightHeight();
					landing = true;
				}
			}
		}
		
		var deltaZ = targetZ - entity.CenterPosition.z;
		// The vertical displacement is limited to 10 units per second.
		deltaZ = Mathf.Clamp(deltaZ, deltaTime * -10f, deltaTime * 10f);
		vel.z = deltaZ;
		return vel;
	}

	public bool TargetReached()
	{
		// Uses the full array length, so this becomes true later than the base
		// HasReachedEndOfPath, which stops at Length-1.
		return path != null && timeAlongPath >= path.Length;
	}

	protected override PathFinderControls CreatePathfinderControl()
	{
		return new EntrancePathFinderControls(entity, false);
	}

	public List<Vector2> GetPath(float resolution)
	{
		var list = new List<Vector2>();

		// Commits any pending route first, which consumes pathList exactly as Drive would;
		// resolution must be positive for the loop to end.
		ProcessNewPath();

		if (path != null)
		{
			for (float i = 0; i < path.Length; i += resolution)
			{
				list.Add(Spline.CatmullRom(path, i));
			}
		}

		return list;
	}
}
