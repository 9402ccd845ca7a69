/*
 * Drives a shuttle entity through a fixed set of flight states, each with an optional spline path
 * and a duration. SetState picks the path and duration for the new state and resets the state
 * clock. Tick advances that clock and moves and faces the entity along the path; when the state
 * expires, HandleEndOfState runs the next queued change or follows the built-in chain. The static
 * helpers re-anchor authored path templates to landing, holding or current positions, and the view
 * projection reads the same path against Unity time. A flag tracks the battle sound so that start
 * and stop events are each posted once.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using JsonFx;
using com.torvinex.wolf.config;

public class ShuttleNavigation : EntityNavigation
{
public enum State
{
	EnteringToLand,
	Landed,
	LaunchingToLeave,
	EnteringToHoldingPosition,
	HoldingPosition,
	HoldingPositionToLand,
	LeavingForBattle,
	LandedAtHome,
	ReturningFromBattle,
}

private const string BATTLE_SOUND = "Carrier_Hover_Takeoff";
private const string CANVAS_RETURN_SOUND = "Carrier_Land_Home";
private const string CANVAS_BATTLE_SOUND = "Carrier_TakeOff_Home";

/// <summary>
/// Unity time when the current state began; the view projection measures progress from this instead
/// of from StateTime.
/// </summary>
private float stateStartUnityTime;
/// <summary>
/// Null until SetLandingPosition or SetupForTroopDeploy fills it; without it, the landing-related
/// states log an error and get no path.
/// </summary>
private Vector3? landingPosition;
/// <summary>
/// Null means the current state has no motion, so Tick leaves the position alone.
/// </summary>
private Vector3[] currentPath;
private LandingPadTemplate landingPadTemplate;
/// <summary>
/// The state the shuttle will be in once every queued change has run; SetState resets it to the
/// current state only when the queue is empty.
/// </summary>
private State lastQueuedState;
private bool battleSoundPlaying;
/// <summary>
/// When the current state expires, one action from here replaces the built-in next state, in
/// enqueue order.
/// </summary>
private Queue<Action> stateChangeQueue = new Queue<Action>();

public event Action<State> StateChanged;

/// <summary>
/// Zero means Tick never ends the state on its own.
/// </summary>
public float StateDuration { get; private set; }
public float StateTime { get; private set; }
public State state { get; private set; }

public void SetShuttle(ShuttleTemplate temp)
{
}

public override void SetParent(TileEntity parent)
{
base.SetParent(parent);
Logger.InfoCh("shuttle", "Shuttle setup");
// State is set directly, without SetState, so no path or duration is built here, and a later
// SetState(EnteringToLand) returns early because the state already matches.
state = State.EnteringToLand;
StateTime = 0f;
if (parent != null && parent.World != null && parent.World.BattleDirector != null)
	parent.World.BattleDirector.OnRetreat += OnRetreatFromBattle;
}

/// <summary>
/// Unsubscribes itself on the first retreat and silences the battle sound.
/// </summary>
private void OnRetreatFromBattle()
{
if (Entity != null && Entity.World != null && Entity.World.BattleDirector != null)
	Entity.World.BattleDirector.OnRetreat -= OnRetreatFromBattle;
StopBattleSound();
}

/// <summary>
/// A same-state call returns early, so the clock is not reset and StateChanged does not fire.
/// States with no case of their own, such as Landed, get no path and zero duration, and they hold
/// until Exit, another SetState or OverrideStateDuration.
/// </summary>
public void SetState(State newState)
{
if (newState == state)
	return;

float duration;
Vector3[] path;
switch (newState)
{
case ShuttleNavigation.State.EnteringToLand:
	if (landingPosition.HasValue)
	{
		// Builds a straight two-point path from the configured spawn point down to the landing
		// spot.
		path = new Vector3[] { new Vector3(GameFeatures.Instance.Shuttle_SpawnPointX, GameFeatures.Instance.Shuttle_SpawnPointY, GameFeatures.Instance.Shuttle_SpawnPointZ), landingPosition.Value };
		duration = 2f;
	}
	else
	{
		duration = 0f;
		path = null;
		Logger.Error(-1, "Can't enter to land without a landingPosition");
	}
	break;
default:
	duration = 0f;
	path = null;
	break;
case ShuttleNavigation.State.LandedAtHome:
	duration = 0f;
	path = null;
	if (landingPosition.HasValue)
		Position.SetCenterPosition(landingPosition.Value);
	break;
case ShuttleNavigation.State.LaunchingToLeave:
	StopBattleSound();
	if (landingPosition.HasValue)
	{
		if (landingPadTemplate != null && landingPadTemplate.launch != null && landingPadTemplate.launch.positions.Length > 0)
		{
			// The authored launch positions are offsets from the landing spot, applied through
			// PreparePath.
			path = PreparePath(landingPadTemplate.launch.positions, landingPosition.Value);
			duration = landingPadTemplate.launch.duration;
		}
		else
		{
			path = new Vector3[] { landingPosition.Value, new Vector3(GameFeatures.Instance.Shuttle_LeavePointX, GameFeatures.Instance.Shuttle_LeavePointY, GameFeatures.Instance.Shuttle_LeavePointZ) };
			duration = 2f;
		}
	}
	else
	{
		duration = 0f;
		path = null;
		Logger.Error(-1, "How did you get here without a landingPosition");
	}
	break;
case ShuttleNavigation.State.EnteringToHoldingPosition:
	StartBattleSound();
	// When an approach path is authored, the entity is snapped to its first point, and
	// GetHoldingPosition returns its last point. The cutover path therefore scales by one on every
	// axis and reproduces the authored points.
	TimedPath approach = World.Setup.CanvasLayout.approachToHoldingPoint;
	if (approach != null && approach.positions.Length > 0)
	{
		Entity.Position.SetCenterPosition(approach.positions[0].ToUnityVector());
		path = PrepareCutoverPath(approach.positions, Entity.CenterPosition, GetHoldingPosition());
		duration = approach.duration;
	}
	else
	{
		path = new Vector3[] { new Vector3(GameFeatures.Instance.Shuttle_SpawnPointX, GameFeatures.Instance.Shuttle_SpawnPointY, GameFeatures.Instance.Shuttle_SpawnPointZ), new Vector3(GameFeatures.Instance.Shuttle_HoldingPointX, GameFeatures.Instance.Shuttle_HoldingPointY, GameFeatures.Instance.Shuttle_HoldingPointZ) };
		duration = 1f;
	}
	break;
case ShuttleNavigation.State.HoldingPosition:
	duration = 0f;
	path = null;
	Position.SetCenterPosition(GetHoldingPosition());
	break;
case ShuttleNavigation.State.HoldingPositionToLand:
	if (landingPosition.HasValue)
	{
		if (landingPadTemplate != null && landingPadTemplate.holdingToLand != null && landingPadTemplate.holdingToLand.positions.Length > 0)
		{
			// Bends the authored descent so that it starts at the current center and ends on the
			// landing spot.
			path = PrepareCutoverPath(landingPadTemplate.holdingToLand.positions, Entity.CenterPosition, landingPosition.Value);
			duration = landingPadTemplate.holdingToLand.duration;
		}
		else
		{
			path = new Vector3[] { GetHoldingPosition(), landingPosition.Value };
			duration = 2f;
		}
	}
	else
	{
		path = null;
		duration = 0f;
		Logger.Error(-1, "How did you get here without a landingPosition");
	}
	break;
case ShuttleNavigation.State.LeavingForBattle:
	Sound.PostEvent(CANVAS_BATTLE_SOUND);
	TimedPath departPath = World.Setup.CanvasLayout.homeCanvasBattlePath;
	duration = departPath.duration;
	// Shifts the authored departure so that it starts at the current center; end is the center
	// plus the authored span, so each axis scales by one. Example: a path authored from (0,0,0) to
	// (30,0,10), with the center at (5,5,0), gives a path from (5,5,0) to (35,5,10).
	Vector3f last = departPath.positions.Last(), first = departPath.positions.First();
	var relativeVector = new Vector3(last.x - first.x, last.y - first.y, last.z - first.z);
	path = PrepareCutoverPath(departPath.positions, Entity.CenterPosition, Entity.CenterPosition + relativeVector);
	break;
case ShuttleNavigation.State.ReturningFromBattle:
	Sound.PostEvent(CANVAS_RETURN_SOUND);
	CanvasTroopController canvasTroops = Entity.World.FindComponent<CanvasTroopController>();
	if (canvasTroops != null)
		canvasTroops.HandleShuttleArriveStart(this);

	TimedPath returnToHomeCanvasPath = World.Setup.CanvasLayout.homeCanvasReturnPath;
	duration = returnToHomeCanvasPath.duration;
	// The return positions are offsets from the landing spot, or from the world origin when none
	// is set.
	path = PreparePath(returnToHomeCanvasPath.positions, landingPosition.HasValue ? landingPosition.Value : Vector3.zero);
	break;
}

Logger.InfoCh("shuttle", "ShuttleNavigation state change " + state + " @ " + StateTime + "/" + StateDuration + " -> " + newState + " new duration=" + duration + " new path=" + path);
StateDuration = duration;
currentPath = path;
state = newState;
StateTime = 0;
// All fields are set before StateChanged fires, so handlers see the new state with a zero clock
// and the new duration.
stateStartUnityTime = Time.time;
if (stateChangeQueue.Count == 0)
	lastQueuedState = state;
if (StateChanged != null)
	StateChanged(state);
}

/// <summary>
/// The holding point is the approach path's last point when one is authored; otherwise it is the
/// configured holding coordinates.
/// </summary>
private Vector3 GetHoldingPosition()
{
TimedPath approach = World.Setup.CanvasLayout.approachToHoldingPoint;
if (approach != null && approach.positions != null && approach.positions.Length > 0)
	return approach.positions.Last().ToUnityVector();
return new Vector3(GameFeatures.Instance.Shuttle_HoldingPointX, GameFeatures.Instance.Shuttle_HoldingPointY, GameFeatures.Instance.Shuttle_HoldingPointZ);
}

public void OverrideStateDuration(float newDuration)
{
StateDuration = newDuration;
}

/// <summary>
/// Tick calls this only when the state has a positive duration. The HoldingPosition and Landed
/// branches therefore run only after OverrideStateDuration gives those zero-duration states a
/// length. A queued action takes priority and skips the built-in step for that expiry. For example,
/// a land request queued during EnteringToHoldingPosition goes straight to HoldingPositionToLand,
/// never passing through HoldingPosition.
/// </summary>
private void HandleEndOfState()
{
if (stateChangeQueue.Count > 0)
	stateChangeQueue.Dequeue()();
else
	switch (state)
	{
		case ShuttleNavigation.State.EnteringToHoldingPosition:
			SetState(ShuttleNavigation.State.HoldingPosition);
			break;
		case ShuttleNavigation.State.HoldingPosition:
			// It might not be a big deal to switch to Landed state from HoldingPosition state
			// like we do from HoldingPositionToLand state, but we'll do it this way for one
			// more safety check.
			if (landingPosition.HasValue)
				SetState(ShuttleNavigation.State.HoldingPositionToLand);
			break;
		case ShuttleNavigation.State.EnteringToLand:
		case ShuttleNavigation.State.HoldingPositionToLand:
			SetState(ShuttleNavigation.State.Landed);
			break;
		case ShuttleNavigation.State.Landed:
			SetState(ShuttleNavigation.State.LaunchingToLeave);
			break;
		case ShuttleNavigation.State.LaunchingToLeave:
			// Launch is the final state; the entity removes itself when it expires.
			Entity.Remove();
			break;
		case ShuttleNavigation.State.LeavingForBattle:
			// The shuttle stays in LeavingForBattle. With the clock past the duration, Evaluate
			// keeps the position pinned at the path's end.
			break;
		case ShuttleNavigation.State.ReturningFromBattle:
			// The state is set before the controller callback, so the handler already sees
			// LandedAtHome.
			SetState(ShuttleNavigation.State.LandedAtHome);
			CanvasTroopController canvasTroops = Entity.World.FindComponent<CanvasTroopController>();
			if (canvasTroops != null)
				canvasTroops.HandleShuttleArriveLand(this);
			break;
		case ShuttleNavigation.State.LandedAtHome:
			// Done!
			break;
	}
}

/// <summary>
/// Maps progress 0..1 to a spline parameter over the point indices, capped at the last index.
/// Example: with four points, progress 0.5 gives 1.5 and progress 1.2 gives 3.
/// </summary>
public static Vector3 Evaluate(Vector3[] path, float progress)
{
int maxIndex = path.Length - 1;
// Use overshoot for the catmull rom approach, so our animation is clamped exactly at the end points,
// otherwise it will oscillate and be mostly wrong through the course of its approach.
return Spline.CatmullRomWithOvershoot(path, Mathf.Min(maxIndex, progress * maxIndex));
}

public static Vector3 EvaluateDeriv(Vector3[] path, float progress)
{
int maxIndex = path.Length - 1;
// Uses the same parameter mapping as Evaluate; SetPositionAlongPath uses the result as the facing
// direction.
return Spline.CatmullRomDerivativeWithOvershoot(path, Mathf.Min(maxIndex, progress * maxIndex));
}

public Vector3 GetLandingSpot()
{
return landingPosition.HasValue ? landingPosition.Value : Vector3.zero;
}

public override void Tick(float deltaTime)
{
// The position is updated before the expiry check, so the final frame of a state is placed at its
// path end before the next state's path takes over.
StateTime += deltaTime;

if (currentPath != null)
	SetPositionAlongPath(currentPath);

if (StateDuration > 0f && StateTime >= StateDuration)
	HandleEndOfState();
  
//Make sure we quit playing sounds at battles when we need to
if (Entity != null && Entity.World != null && Entity.World.BattleDirector != null)
{
	// This is checked every tick; the flag in StopBattleSound keeps the stop event to a single
	// post.
	if (Entity.World.BattleDirector.Stage == BattleDirectorStage.Finished || Entity.World.BattleDirector.FinishImminent)
		StopBattleSound();
}
}

private void StartBattleSound()
{
// The battleSoundPlaying guard means repeated calls post at most one start before a matching stop.
if (!battleSoundPlaying)
{
	Sound.PostEvent(BATTLE_SOUND);
	battleSoundPlaying = true;
}
}
private void StopBattleSound()
{
if (battleSoundPlaying)
{
	Sound.PostStopEvent(BATTLE_SOUND);
	battleSoundPlaying = false;
}
}

private void SetPositionAlongPath(Vector3[] path)
{
// The ratio exceeds 1 once StateTime passes the duration; Evaluate caps it at the path end.
float ratio = StateTime / StateDuration;
Vector3 nextPosition = Evaluate(path, ratio);
Vector3 deltaV = EvaluateDeriv(path, ratio);
Entity.Position.FaceVector(deltaV);
Entity.Position.SetCenterPosition(nextPosition.x, nextPosition.y, nextPosition.z);
}

protected override Vector3 GetProjectedViewPosInternal(float deltaTime)
{
if (currentPath != null)
{
	// Progress comes from Unity time, so the view can be placed between model ticks.
	float ratio = ComputeRatioFromDeltaTime(deltaTime);
	Vector3 nextPosition = Evaluate(currentPath, ratio);
	return TileViewUtils.ModelToView(nextPosition);
}

return TileViewUtils.ModelToView(CenterPosition);
}

protected override Quaternion GetProjectedViewOrientationInternal(float deltaTime)
{
if (currentPath != null)
{
	float ratio = ComputeRatioFromDeltaTime(deltaTime);
	return GetPathOrientation(Position.LastFacing, currentPath, ratio);
}

// Without a path, the z component of the facing is dropped, so the view orientation stays level.
Vector3 facing = Entity.Position.Facing;
return Quaternion.LookRotation(TileViewUtils.ModelToView(new Vector3(facing.x, Entity.Position.Facing.y, 0f)));
}

private float ComputeRatioFromDeltaTime(float deltaTime)
{
// Uses Unity time since the state started rather than the deltaTime argument. Capping at
// StateDuration tops the ratio out at 1. Example: with a duration of 2 and 3 seconds elapsed, the
// ratio is 1.
float time = Time.time - stateStartUnityTime;
if (time > StateDuration)
	time = StateDuration;
float ratio = time / StateDuration;
return ratio;
}

public static Quaternion GetPathOrientation(Vector3 previousFacing, Vector3[] path, float ratio)
{
GameFeatureConfig features = GameFeatures.Instance;
//Determine how much oscillation we should have at the end.
float finalDampingNormalized = Mathf.Clamp01((1f - features.Shuttle_FinalCooldown - ratio) / features.Shuttle_FinalCooldown);
Vector3 current = Evaluate(path, ratio);
Vector3 forward = Evaluate(path, ratio + features.Shuttle_LookaheadByRatio) - current; // Facing based on where we are headed
Vector3 unpitchedForward = forward; // Save off unpitched version so we can calculate banking
Vector3 up = new Vector3(0, 1, 0);
float pitchCoeff = features.Shuttle_PitchScale * finalDampingNormalized;
// Forward is normalized first, so z stays in -1..1. The expression z - z³ is zero for level and
// straight vertical headings and peaks near 0.385 at |z| ≈ 0.577.
if (pitchCoeff > 0f)
{
	forward.Normalize();
	// Map z to a smooth curve that moves quickly away from 0, then comes back, centered at 0
	forward.z = pitchCoeff * (forward.z - (forward.z * forward.z * forward.z));
}
else
	forward.z = 0f;
forward = TileViewUtils.ModelToView(forward.normalized);
float bankCoeff = features.Shuttle_BankScale * finalDampingNormalized; // Need to smooth this over the course of the whole approach
if (bankCoeff > 0f)
{
	// This is the horizontal perpendicular to the unpitched heading, the x-y vector rotated a
	// quarter turn clockwise.
	Vector3 vecToTurnCenter = new Vector3(unpitchedForward.y, -unpitchedForward.x, 0).normalized;

	// Determine what direction the curve is veering in on the horizontal axis
	Vector3 firstCorner = Evaluate(path, ratio);
	Vector3 deltaSecondCorner = Evaluate(path, ratio + features.Shuttle_LookaheadByRatio * 2) - firstCorner;
	Vector3 dXY = deltaSecondCorner.normalized;

	// The sign shows which side the path veers toward over twice the lookahead, and the magnitude
	// how sharply; zero leaves up vertical.
	float coeff = Vector3.Dot(dXY, vecToTurnCenter);

	if (coeff != 0)
	{
		// Figure out what the bank line for our orientation would be.  Cross fwd and vertical to get a horizontal perpendicular line.
		// But since forward is also horizontal we can just swap X and Z values
		Vector3 orientationToCenter = new Vector3(forward.z, 0f, -forward.x);
		up += orientationToCenter * coeff * bankCoeff;
		up.Normalize();
	}
}
return forward != Vector3.zero ? Quaternion.LookRotation(forward, up) : new Quaternion(0f, 0f, 0f, 0f); // 0 quaternion is a special value that means no turret/face changes
}

/// <summary>
/// Use Exit to instruct the navigation to end its animation and leave the battle.
/// </summary>
public void Exit()
{
// Snaps to the landing spot after the state change. This also happens when the shuttle is already
// launching, since SetState returns early in that case.
SetState(State.LaunchingToLeave);
if (landingPosition.HasValue)
	Entity.Position.SetCenterPosition(landingPosition.Value);
}

public void TryDebugExit()
{
// A zero-duration state qualifies as soon as any time has passed.
if (StateTime > StateDuration)
	Exit();
}
public void SetupForTroopDeploy(float x, float y)
{
//Keep ourselves landed in the proper position
if (!landingPosition.HasValue)
	landingPosition = TileWorldUtils.CalculateLandingPositionForShuttle(x, y, World, out landingPadTemplate);

if (landingPadTemplate != null && landingPosition.HasValue)
	switch (lastQueuedState)
	{
		case State.HoldingPosition:
			SetState(State.HoldingPositionToLand);
			break;
		case State.EnteringToHoldingPosition:
			// Waits for the approach to finish; the queued landing then runs instead of the move
			// to HoldingPosition.
			EnqueueStateChange(State.HoldingPositionToLand, () => SetState(State.HoldingPositionToLand));
			break;
	}
}
public void SetLandingPosition(Vector3 centerPosition)
{
landingPosition = centerPosition;
}

private void EnqueueStateChange(State state, Action action)
{
lastQueuedState = state;
stateChangeQueue.Enqueue(action);
}

//
// Static functions
//

public static Vector3[] PreparePath(Vector3f[] pathIn, Vector3 destination)
{
// Treats each authored point as an offset from destination. Example: offsets (0,0,5) and (0,0,0)
// with destination (10,4,0) give (10,4,5) and (10,4,0). Null or empty input gives null.
Vector3[] pathOut = null;
if (pathIn != null && pathIn.Length > 0)
{
	pathOut = new Vector3[pathIn.Length];
	int index = 0;
	foreach (Vector3f point in pathIn)
		pathOut[index++] = destination + new Vector3(point.x, point.y, point.z);
}
else
	pathOut = null;
return pathOut;
}

public static Vector3[] PrepareCutoverPath(List<Vector3f> pathIn, Vector3 start, Vector3 end, int cutover) 
{
// Points before index cutover are translated so that the first lands on start; the rest are
// translated so that the last lands on end, with no scaling. A negative cutover counts back from
// the end: a count of 5 and cutover -2 give 3, so indices 3 and 4 use the end offset.
Vector3[] pathOut = null;
if (pathIn != null && pathIn.Count > 0)
{
	pathOut = new Vector3[pathIn.Count];
	Vector3f startVec3f = pathIn[0];
	Vector3f endVec3f = pathIn[pathIn.Count - 1];
	Vector3 startOffset = start - new Vector3(startVec3f.x, startVec3f.y, startVec3f.z);
	Vector3 endOffset = end - new Vector3(endVec3f.x, endVec3f.y, endVec3f.z);
	if (cutover < 0)
		cutover = Mathf.Max(0, pathIn.Count + cutover);
	for (int i = 0; i < pathIn.Count; i++)
	{
		Vector3 offset = i >= cutover ? endOffset : startOffset;
		Vector3f point = pathIn[i];
		pathOut[i] = offset + new Vector3(point.x, point.y, point.z);
	}
}
else
	pathOut = null;
return pathOut;
}

public static Vector3[] PrepareCutoverPath(Vector3f[] pathIn, Vector3 start, Vector3 end)
{
// Stretches the authored path per axis so that its first point is start and its last is end.
// Example: (0,0,0), (5,0,2), (10,0,4) with start (100,0,0) and end (120,0,4) give (100,0,0),
// (110,0,2), (120,0,4). Null or empty input gives null.
Vector3[] pathOut = null;
if (pathIn != null && pathIn.Length > 0)
{
	pathOut = new Vector3[pathIn.Length];
	Vector3f startVec3f = pathIn[0];
	Vector3f endVec3f = pathIn[pathIn.Length - 1];
	Vector3 pathAbsoluteLength = new Vector3(endVec3f.x - startVec3f.x, endVec3f.y - startVec3f.y, endVec3f.z - startVec3f.z);
	Vector3 relativeVector = end - start;
	for (int i = 0; i < pathIn.Length; i++)
	{
		Vector3f point = pathIn[i];
		Vector3 vecBetween2 = new Vector3(point.x - startVec3f.x, point.y - startVec3f.y, point.z - startVec3f.z);
		// An axis with no net change in the authored path keeps its authored offset from start.
		pathOut[i] = start + new Vector3(ScaleAxis(vecBetween2.x, pathAbsoluteLength.x, relativeVector.x), ScaleAxis(vecBetween2.y, pathAbsoluteLength.y, relativeVector.y), ScaleAxis(vecBetween2.z, pathAbsoluteLength.z, relativeVector.z));
	}
}
return pathOut;
}

private static float ScaleAxis(float offset, float authoredLength, float targetLength)
{
// Scales the offset by the target length over the authored length. Example: offset 5 of authored
// 10 toward target 20 gives 10.
return authoredLength != 0f ? targetLength * (offset / authoredLength) : offset;
}

public Vector3 GetLandingZone(float deployX, float deployY)
{
// Reports a landing spot without storing it or the pad template.
if (landingPosition.HasValue)
	return landingPosition.Value;
LandingPadTemplate unusedTemplate;
return TileWorldUtils.CalculateLandingPositionForShuttle(deployX, deployY, World, out unusedTemplate);
}

public override void OnRemoved()
{
base.OnRemoved();
// Stops the battle sound when the shuttle leaves the world.
StopBattleSound();
}
}
