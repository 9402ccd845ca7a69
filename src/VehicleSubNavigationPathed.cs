/*
 * Drives an entity along a route built from pathfinder waypoints. SetTargetPosition and
 * AppendTargetPosition leave a pending list in pathList through RecalculatePath. The next Drive,
 * through ProcessNewPath, prunes that list and resamples it into the path array at roughly
 * one-unit spacing. ContinueAlongPath then advances timeAlongPath by carSpeed per second, uses it
 * as the Catmull-Rom parameter, and translates the entity toward that point. pendingPathIsFresh
 * decides whether progress restarts at zero or the committed prefix is kept; subclasses change
 * pathfinding, resampling, velocity and translation through the virtual methods.
 */
using UnityEngine;
using System.Collections.Generic;

public class VehicleSubNavigationPathed : VehicleSubNavigation
{
	protected TileEntity entity;
	protected float carSpeed;

	private Vector3 finalTargetPos;

	private Vector3 nextTargetPos;
	protected float range;
	/// <summary>
	/// Committed control points; timeAlongPath is the spline parameter into this array, so 3.5
	/// means halfway between points 3 and 4.
	/// </summary>
	protected Vector2[] path;
	protected float timeAlongPath;

	private Vector2[] originalPath;
	private Vector2[] smoothedPath;
	private Vector3 startPoint;
	/// <summary>
	/// Pending route waiting for ProcessNewPath; null when nothing is pending.
	/// </summary>
	protected List<Vector2> pathList;

	/// <summary>
	/// Created on first FindPath and reused afterwards, so range or ignoreWalls values set later do
	/// not reach it.
	/// </summary>
	private PathFinderControls pathFinderControl;
	private bool pendingPathIsFresh;

	protected float driftFactor;
	private bool ignoreWalls;

	public override void Init(TileEntity entity)
	{
		this.entity = entity;
	}

	public override void SetTechnique(com.torvinex.wolf.config.TechniqueTemplate tech)
	{
		// Only the gunner and mode branches set range, and only the scout branch sets drift.
		if (tech is com.torvinex.wolf.config.TechniqueScout)
		{
			var scoutTech = tech as com.torvinex.wolf.config.TechniqueScout;
			carSpeed = scoutTech.moveSpeed;
			driftFactor = scoutTech.driftFactor;
		}
		else if (tech is com.torvinex.wolf.config.TechniqueGunner)
		{
			carSpeed = tech.moveSpeed;
			if (tech != null && tech.abilityToCast != null && tech.abilityToCast.range != null)
			{
				range = tech.abilityToCast.range.max;
			}
		}
		else if (tech is com.torvinex.wolf.config.TechniqueMode)
		{
			var modeTech = tech as com.torvinex.wolf.config.TechniqueMode;
			carSpeed = modeTech.moveSpeed;
			if (tech.abilityToCast != null && tech.abilityToCast.range != null)
			{
				range = tech.abilityToCast.range.max;
			}
			ignoreWalls = modeTech.ignoreWalls;
		}
	}

	public override void SetTargetPosition(Vector3 targetPosition)
	{
		if (targetPosition != finalTargetPos)
		{
			// A new target restarts the route from its beginning once the new route is processed;
			// appending keeps progress.
			finalTargetPos = targetPosition;
			RecalculatePath(false);
		}
	}

	public override void AppendTargetPosition(Vector3 targetPosition)
	{
		if (targetPosition != finalTargetPos)
		{
			finalTargetPos = targetPosition;
			RecalculatePath(true);
		}
	}

	public override bool Drive(float deltaTime)
	{
		if (pathList != null)
		{
			ProcessNewPath();
		}

		if (path != null && path.Length > 0)
		{
			return ContinueAlongPath(deltaTime);
		}

		return false;
	}

	private bool ContinueAlongPath(float deltaTime)
	{
		// Resampled points sit about one unit apart, so carSpeed works roughly as units per
		// second.
		timeAlongPath = timeAlongPath + deltaTime * carSpeed;

		Vector2 splinePoint = Spline.CatmullRom(path, this.timeAlongPath);
		// The spline point has z 0, so this displacement pulls the entity toward height 0 unless
		// ModifyVelocity replaces z.
		var velocity = new Vector3(splinePoint.x, splinePoint.y) - this.entity.CenterPosition;
		entity.Navigation.SetVelocity(velocity);

		bool rotated = false;
		if (driftFactor > 0)
		{
			// Faces the tangent sampled driftFactor+0.1 ahead of the current parameter; near the
			// end, where that lies past Length-1, facing falls back to the velocity.
			var newTime = this.timeAlongPath + driftFactor + 0.1f;
			if (newTime < path.Length - 1)
			{
				var prev = Spline.CatmullRom(path, newTime - 0.05f);
				var next = Spline.CatmullRom(path, newTime);
				var dir = next - prev;
				if (dir != Vector2.zero)
				{
					entity.Position.FaceVector(dir);
					rotated = true;
				}
			}
		}
		
		if (!rotated && velocity != Vector3.zero)
		{
			entity.Position.FaceVector(velocity);
		}
		
		velocity = ModifyVelocity(velocity, deltaTime);

		return DoTranslation(velocity);
	}
	
	protected virtual Vector3 ModifyVelocity(Vector3 vel, float deltaTime)
	{
		return vel;
	}

	protected virtual bool DoTranslation(Vector3 velocity)
	{
		return entity.Position.TranslateWithCollisions(velocity, false, false, false);
	}

	private void RecalculatePath(bool append)
	{
		if (entity != null)
		{
			startPoint = entity.CenterPosition;
		}

		if (append)
		{
			// An append keeps the reset to zero only while the fresh list is still pending; once
			// committed, appended points must not restart progress.
			pendingPathIsFresh = pendingPathIsFresh && pathList != null;
			if (pathList != null)
			{
				startPoint = pathList[pathList.Count - 1];
			}
			else if (path != null && path.Length > 0)
			{
				startPoint = path[path.Length - 1];
			}
		}

		var end = finalTargetPos;

		if (append)
		{
			// Ends closer than about 1.41 units (squared distance under 2) are added directly
			// without pathfinding.
			if ((end - startPoint).sqrMagnitude < 2.0f)
			{
				// Copies the committed points so the pending list holds the whole route, which
				// FillInPath expects when it keeps the prefix.
				if (pathList == null)
				{
					pathList = new List<Vector2>();
					if (path != null)
					{
						for (var i = 0; i < path.Length; ++i)
						{
							pathList.Add(path[i]);
						}
					}
				}
				pathList.Add(end);
			}
			else 
			{
				var newPath = FindPath(startPoint, end, true);
				if (pathList == null)
				{
					pathList = new List<Vector2>();
					if (path != null)
					{
						for (var i = 0; i < path.Length; ++i)
						{
							pathList.Add(path[i]);
						}
					}
				}
				if (newPath != null)
				{
					for (var i = 0; i < newPath.Count; ++i)
					{
						pathList.Add(newPath[i]);
					}
				}
			}
		}
		else 
		{
			// A new target drops any pending list and marks the route to restart.
			pathList = FindPath(startPoint, end, false);
			pendingPathIsFresh = true;
		}
	}

	protected virtual List<Vector2> FindPath(Vector2 start, Vector2 end, bool append)
	{
		if (pathFinderControl == null)
		{
			pathFinderControl = CreatePathfinderControl();
		}

		return entity.World.Tiles.FindPath(start, end, pathFinderControl);
	}
	
	protected virtual PathFinderControls CreatePathfinderControl()
	{
		if (ignoreWalls)
		{
			return new WarriorPathFinderControls(entity, range);
		}
		return new CarPathFinderControls(entity, range);
	}

	protected void ProcessNewPath()
	{
		if (pathList == null)
		{
			return;
		}

		// FillInPath reads the committed path and pendingPathIsFresh, so smoothing must run before
		// either is overwritten.
		SmoothOutPath(pathList, startPoint);
		path = pathList.ToArray();
		if (pendingPathIsFresh)
		{
			timeAlongPath = 0;
		}
		pendingPathIsFresh = false;

		pathList = null;
	}

	private void SmoothOutPath(List<Vector2> pathList, Vector2 start)
	{
		DoPathPreSmoothing(pathList);

		FillInPath(pathList);
	}

	private void FillInPath(List<Vector2> pathList)
	{
		var resampledPath = new List<Vector2>();

		var pathArray = pathList.ToArray();

		float carryOver = 0f;
		var start = 1;

		// When appending, entries 1 through start-1 are copied unchanged and resampling starts at
		// segment start with carryOver 1; for 10 committed points, entries 1–8 are copied and
		// segments from 9 on are sampled.
		if (path != null && !pendingPathIsFresh)
		{
			start = path.Length - 1;
			// A committed path of 0 or 1 points is resampled from the beginning with no carry.
			if (start < 1)
			{
				start = 1;
			}
			else
			{
				carryOver = 1;
			}
		}

		if (pathList.Count > 0)
		{
			for (int i = 1; i < start && i < pathList.Count; ++i)
			{
				resampledPath.Add(pathList[i]);
			}
			for (int i = start; i < pathList.Count; ++i)
			{
				carryOver = AddPathSteps(resampledPath, pathArray, i, carryOver);
			}
		}

		pathList.Clear();
		pathList.AddRange(resampledPath);
	}

	protected virtual float AddPathSteps(List<Vector2> newPath, Vector2[] pathArray, int index, float carryOver)
	{
		Vector2 prev = Spline.CatmullRom(pathArray, index - 1f);
		Vector2 next = Spline.CatmullRom(pathArray, index + 0f);
		Vector2 dir = next - prev;
		float magnitude = dir.magnitude;
		Vector2 direction = dir.normalized;
		float ct = carryOver;
		while (ct < magnitude)
		{
			newPath.Add(prev + (direction * ct));
			++ct;
		}
		return ct - magnitude;
	}

	protected virtual void DoPathPreSmoothing(List<Vector2> pathList)
	{
		for (var i = 1; i < pathList.Count - 1; ++i)
		{
			Vector2 curr = pathList[i];
			Vector2 prev = pathList[i-1];
			Vector2 next = pathList[i+1];

			Vector2 d1 = curr - prev;
			Vector2 d2 = next - curr;

			float angle = Vector2.Angle(d1, d2);
			// After a removal the next point slides into slot i, and the loop increment passes it
			// without checking it against its new neighbours.
			if (angle > 40f)
			{
				pathList.RemoveAt(i);
			}
		}
	}

	public override Vector3 GetProjectedViewPosition(float deltaTime)
	{
		if (path != null && path.Length > 0)
		{
			// Predicts the point deltaTime ahead on the spline at ground level (z 0).
			var t = timeAlongPath + deltaTime * carSpeed;
			var result = Spline.CatmullRom(path, t);
			return TileViewUtils.ModelToView(new Vector3(result.x, result.y, 0f));
		}
		return TileViewUtils.ModelToView(entity.CenterPosition);
	}

	public override void CutPathAtCurrent()
	{
		// Keeps points up to the next one after the current segment: progress 3.2 gives ceil(4.2)
		// = 5 points.
		var newLength = Mathf.CeilToInt(timeAlongPath + 1);
		if (path != null && path.Length > newLength)
		{
			System.Array.Resize(ref path, newLength);
		}
	}

	public void ClearPath()
	{
		path = null;
	}

	public override bool HasReachedEndOfPath()
	{
		// The last spline segment ends at parameter Length-1; a null path counts as reached.
		return path == null || timeAlongPath >= path.Length - 1;
	}
	
	protected virtual void RenderDebugPath()
	{
	}
}
