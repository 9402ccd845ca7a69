/*
 * Pathed movement for a canvas vehicle form. The template sets speed, drift, cruise height and
 * whether buildings are ignored. Ignoring them gives straight start-to-end paths; otherwise the
 * base pathfinder runs with EntrancePathFinderControls. Height handling descends to the troop's
 * flight height near the end, and steps are sampled along the spline in units. GetPath previews
 * the smoothed route, and AppendTargetPosition extends the path in unit steps.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class VehicleSubNavigationCanvas : VehicleSubNavigationPathed
{
private float height;
private bool ignoreWalls;
private bool landing;

public VehicleSubNavigationCanvas()
{
}

public void SetTemplate(CanvasVehicleFormTemplate entrance)
{
// A null template leaves all earlier values unchanged.
if (entrance != null)
{
	carSpeed = entrance.moveSpeed;
	driftFactor = entrance.driftFactor;
	height = entrance.height;
	ignoreWalls = entrance.ignoresBuildings;
}
}

protected override List<Vector2> FindPath(Vector2 start, Vector2 end, bool append)
{
if (ignoreWalls)
{
	if (append)
	{
		List<Vector2> vectorPath = new List<Vector2>();
		vectorPath.Add(end);
		return vectorPath;
	}

	List<Vector2> vec2List = new List<Vector2>();
	vec2List.Add(start);
	vec2List.Add(end);
	return vec2List;
}

return base.FindPath(start, end, append);
}

protected override bool DoTranslation(Vector3 velocity)
{
entity.Position.Translate(velocity);
return false;
}

protected override float AddPathSteps(List<Vector2> newPath, Vector2[] pathArray, int index, float carryOver)
{
Vector2 left = Spline.CatmullRom(pathArray, index - 1f);
Vector2 right = Spline.CatmullRom(pathArray, (float)index);
Vector2 delta = right - left;

float segLength = delta.magnitude;
float offset = carryOver;
while (offset < segLength)
{
	newPath.Add(Spline.CatmullRom(pathArray, index - 1f + offset / segLength));
	offset += 1f;
}
float newCarryOver = offset - segLength;
return newCarryOver;
}

protected override Vector3 ModifyVelocity(Vector3 vel, float deltaTime)
{
float height = this.height;
if (this.landing)
{
	height = TroopUtils.GetFlightHeight(entity.TemplateAsTroop);
}
else if (this.path != null)
{
	float remaining = path.Length - this.timeAlongPath;
	remaining /= this.carSpeed;
	// Descent starts when the time left is below a tenth of the height gap, and the landing flag
	// then stays set; the vertical step is clamped at 10 per unit time.
	if (remaining < (0.1f * (height - TroopUtils.GetFlightHeight(entity.TemplateAsTroop))))
	{
		height = TroopUtils.GetFlightHeight(entity.TemplateAsTroop);
		this.landing = true;
	}
}


Vector3 entityPos = this.entity.CenterPosition;

float deltaZ = height - entityPos.z;

deltaZ = Mathf.Clamp(deltaZ, -10 * deltaTime, 10 * deltaTime);

vel.z = deltaZ;
return vel;
}

public bool TargetReached()
{
// True only once progress reaches the full path length.
return this.path != null && this.timeAlongPath >= this.path.Length;
}

protected override PathFinderControls CreatePathfinderControl()
{
return new EntrancePathFinderControls(entity, true);
}

public List<Vector2> GetPath(float resolution)
{
List<Vector2> returnPath = new List<Vector2>();
// Any pending path is processed first, so the preview matches what Drive would follow. Example: a
// length of 4 at resolution 0.5 gives 8 points.
ProcessNewPath();
if (path != null)
{
	for (float i = 0f; i < path.Length; i += resolution)
	{
		returnPath.Add(Spline.CatmullRom(path, i));
	}
}
return returnPath;
}

public override void AppendTargetPosition(Vector3 targetPosition)
{
// Stay on the same path, just tack on how we want to adjust to the new target
base.AppendTargetPosition(targetPosition);
if (pathList != null && pathList.Count > 0)
{
	Vector2 lastPoint = pathList[pathList.Count - 1];
	Vector2 lastAdjustment = new Vector2(targetPosition.x, targetPosition.y) - lastPoint;
	// Runs only when the target is more than one unit from the last point. Points are added each
	// unit, and the target itself is not added: a distance of 3.5 adds points at 1, 2 and 3.
	if (lastAdjustment.sqrMagnitude > 1f)
	{
		List<Vector2> newPathPoints = new List<Vector2>();
		float lastDistance = lastAdjustment.magnitude;
		Vector2 normailized = lastAdjustment.normalized;
		for (int i = 1; i < lastDistance; ++i)
			newPathPoints.Add(lastPoint + normailized * i);
		pathList.AddRange(newPathPoints);
	}
}
}

public void SetSpeedModifier(float speedMultiplier)
{
// The multiplier compounds: two calls with 0.5 leave a quarter of the speed.
carSpeed *= speedMultiplier;
}
}
