using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Allows camera rotation using multitouch on a screen where the camera looks at an object
/// </summary>
public class ViewRotater : MonoBehaviour
{
    public event Action OnDragStart;
    public event Action OnDragStop;

    [TooltipAttribute("Normal distance from model to camera")]
    float targetDistance = GameFeatures.Instance.TeamScreen_InitialTargetDistance;
    [SerializeField]
    float transitionInDuration = 0.25f;
    [SerializeField]
    float targetPositionDuration = 0.25f;

    Transform viewCamera;
    Transform viewTarget;
    Transform activeViewTarget;
    Vector3 viewTargetOffset;
    readonly List<int> pinchingTouchIds = new List<int>(2);

    [SerializeField]
    BoxCollider dragCollider;

    float currentDistance;
    float currentAngleX;
    float currentAngleY;
    float currentAngleVelocityX;
    float currentAngleVelocityY;
    float transitionInProgress;
    Quaternion transitionInFromRotation;
    Vector3 transitionInFromPosition;
    Vector3 targetPosition;
    Vector3 targetPositionVelocity;
    bool tryAgain;

    /// <summary>
    /// Binds the camera and model and resolves the focus transform; captureDistance makes the
    /// current camera-to-model distance the resting zoom distance instead of the configured initial
    /// one.
    /// </summary>
    public void Setup(Transform camera, Transform target, bool captureDistance=true)
    {
        this.viewCamera = camera;
        this.viewTarget = target;

        AquireActiveViewTarget();
        // Seeds the smoothed focus position so the first ApplyMotion does not SmoothDamp in from
        // the origin.
        targetPosition = activeViewTarget.TransformPoint(viewTargetOffset);

        if (captureDistance)
            targetDistance = Vector3.Distance(camera.position, target.position);
    }

    void Start()
    {
        var listener = UIEventListener.Get(dragCollider.gameObject);
        listener.onDragStart += HandleDragStart;
        listener.onDrag += HandleDrag;
        listener.onDragEnd += HandleDragEnd;

        // Zero means the next drag captures the camera pose and blends from it over
        // transitionInDuration seconds.
        transitionInProgress = 0f;
    }

    private void HandleDragStart(GameObject go)
    {
        if (OnDragStart != null)
            OnDragStart();

        AquireActiveViewTarget();

        CaptureCurrentStatus();
    }

    /// <summary>
    /// Picks the focus in priority order: a ViewRotaterFocusPoint, then a SkinnedMeshRenderer's
    /// bounds centre, then a MeshFilter's bounds centre, then the target itself one unit up. The
    /// offset is local to the chosen transform.
    /// </summary>
    void AquireActiveViewTarget()
    {
        tryAgain = false;
        activeViewTarget = null;

        // look for focus object
        var focusPoint = viewTarget.GetComponent<ViewRotaterFocusPoint>();
        if (!focusPoint)
            focusPoint = viewTarget.GetComponentInChildren<ViewRotaterFocusPoint>();
        if (focusPoint)
        {
            activeViewTarget = focusPoint.Focus.transform;
            viewTargetOffset = Vector3.zero;
        }

        // look for skinned mesh renderer
        if (activeViewTarget == null)
        {
            var smr = viewTarget.GetComponentInChildren<SkinnedMeshRenderer>();
            if (smr && smr.sharedMesh)
            {
                activeViewTarget = smr.transform;
                viewTargetOffset = smr.sharedMesh.bounds.center;
            }
        }

        // look for mesh filter
        if (activeViewTarget == null)
        {
            var mf = viewTarget.GetComponentInChildren<MeshFilter>();
            if (mf && mf.mesh)
            {
                activeViewTarget = mf.transform;
                viewTargetOffset = mf.mesh.bounds.center;
            }
        }

        // fallback
        if (activeViewTarget == null)
        {
            activeViewTarget = viewTarget;
            viewTargetOffset = Vector3.up;
            // Only this fallback sets tryAgain, so UpdateActiveViewTarget searches again every
            // frame until a mesh or focus point shows up.
            tryAgain = true; // keep an eye open for smr disappearing and then appearing
        }
    }

    void UpdateActiveViewTarget()
    {
        // A focus that was deactivated (for example a swapped model part) is replaced by searching
        // again.
        if (tryAgain || activeViewTarget == null || !activeViewTarget.gameObject.activeInHierarchy)
            AquireActiveViewTarget();
    }

    void HandleDragEnd(GameObject go)
    {
        if (OnDragStop != null)
            OnDragStop();

        if (GameFeatures.Instance.TeamScreen_ExtraLogging)
            Logger.DebugCh("UI", "HandleDragEnd cam rot=" + viewCamera.rotation + " cam pos=" + viewCamera.position + " current=" + currentAngleX.ToString("000.0") + "," + currentAngleY.ToString("000.0") +
                                " vel=" + currentAngleVelocityX.ToString("00.000") + "," + currentAngleVelocityY.ToString("00.000"));
    }

    void CaptureCurrentStatus()
    {
        // capture polar coordinates
        CaptureCameraPolarCoordinates();

        // if a previous transition was NOT in progress, then capture the current camera and rotation status
        // so that we can match it in the next few frames.  Otherwise, a second quick dragging event will keep 
        // capturing the animated camera and cause jerkiness
        if (transitionInProgress == 0 || transitionInProgress >= transitionInDuration)
        {
            transitionInProgress = 0f;
            transitionInFromPosition = viewCamera.position;
            transitionInFromRotation = viewCamera.rotation;
        }
    }

    void CaptureCameraPolarCoordinates()
    {
        // turn camera vector into polar and set target angle to that direction
        var viewVector = (activeViewTarget ?? viewTarget).position - viewCamera.position;
        currentDistance = viewVector.magnitude;
        // If the camera sits exactly on the focus, currentDistance is zero and this yields NaN,
        // which fails the check below and leaves the angles unchanged.
        viewVector /= currentDistance;
        if (viewVector.sqrMagnitude > Mathf.Epsilon)
        {
            var cv = Quaternion.LookRotation(viewVector).eulerAngles;
            {
                if (GameFeatures.Instance.TeamScreen_ExtraLogging)
                    Logger.DebugCh("UI", "CaptureCameraPolarCoordinates cam rot=" + viewCamera.rotation + " cam pos=" + viewCamera.position + " current=" + currentAngleX.ToString("000.0") + "," + currentAngleY.ToString("000.0") +
                                    " vel=" + currentAngleVelocityX.ToString("00.000") + "," + currentAngleVelocityY.ToString("00.000")
                                    + " " + currentAngleX.ToString("000.0") + "->" + cv.x.ToString("000.0") + " " + currentAngleY.ToString("000.0") + "->" + cv.y.ToString("000.0"));
            }
            currentAngleX = cv.x;
            currentAngleY = cv.y;
        }
    }

    void HandleDrag(GameObject go, Vector2 delta)
    {
        UpdateDragTouches(delta);
    }

    void ClampPosition(ref Vector3 targetPosition)
    {
        if (targetPosition.y < GameFeatures.Instance.TeamScreen_minimumCameraY)
            targetPosition.y = GameFeatures.Instance.TeamScreen_minimumCameraY;
    }

    void Update()
    {
        UpdateTouches();

        if (viewCamera && viewTarget)
        {
            UpdateActiveViewTarget();
            var changedAngularVelocity = UpdateAngularVelocities();

            // A pinch before any drag needs the current camera pose to zoom from.
            if (currentDistance == 0 && pinchingTouchIds.Count == 2)
                CaptureCurrentStatus();

            if (changedAngularVelocity || (currentDistance > 0 && !Mathf.Approximately(currentDistance, targetDistance)))
            {
                ApplyMotion();
            }
        }
    }

    /// <summary>
    /// Turns the drag into a target angular velocity, normalised by screen height so the feel does
    /// not depend on resolution. The NGUI delta argument is not used; raw touches are read instead.
    /// </summary>
    void UpdateDragTouches(Vector2 delta)
    {
        var touches = Input.touches;

        var activeMovement = Vector2.zero;
        var extraLogging = string.Empty;

        // a finger that is not moving will reflect as a 0 movement over a long period of time, so if the 
        // user moves one finger, and then stops moving their finger (but is still holding the finger down)
        // we need to choose the finger that moved
        {
            // Touches with the smallest deltaTime are the ones that moved most recently; a held,
            // still finger accumulates a long deltaTime and is left out.
            var minTime = float.MaxValue;
            var activeTouches = new List<Touch>();
            foreach (var t in touches)
            {
                if (t.deltaTime < minTime)
                {
                    minTime = t.deltaTime;
                    activeTouches.Clear();
                    activeTouches.Add(t);
                }
                else if (t.deltaTime == minTime)
                {
                    activeTouches.Add(t);
                }
            }

            if (activeTouches.Count > 0)
            {
                activeMovement = Vector2.zero;
                foreach (var t in activeTouches)
                    activeMovement += t.deltaPosition; // must use sum of movements, otherwise we have issues if a user is using a pretend multi-touch by using two fingers to hold the device and one finger to spin the table

                // Example: 1080 px screen, one touch, minTime 0.016 s gives about 17.3; a 35 px
                // move becomes about 2 screen heights per second.
                var pixels = Screen.height * activeTouches.Count * minTime; // average speed in pixels per second
                if (pixels > 0)
                    activeMovement /= pixels;
            }

            if (GameFeatures.Instance.TeamScreen_ExtraLogging)
                extraLogging = " using active velocity: " + activeMovement.x + "," + activeMovement.y + " minTime=" + minTime + " from " +
                               string.Join("; ", System.Array.ConvertAll(touches, t => (t.deltaTime != minTime ? "Inactive" : "Active") + " id=" + t.fingerId + " d=" + t.deltaPosition.x + "," + t.deltaPosition.y + " (p=" + t.position + ")"));
        }

        // With no touches (for example mouse input) activeMovement stays zero and velocity is left
        // to decay.
        if (Mathf.Abs(activeMovement.x) > float.Epsilon || Mathf.Abs(activeMovement.y) > float.Epsilon)
        {
            // capture vertical or horizontal movement of drag device and turn into polar movement around X and Y axes
            var targetAngleVelocityX = activeMovement.y * GameFeatures.Instance.TeamScreen_angleTouchSpeedX;
            var targetAngleVelocityY = activeMovement.x * GameFeatures.Instance.TeamScreen_angleTouchSpeedY;
            {
                // slowly match the drag speed
                currentAngleVelocityX = Mathf.Lerp(currentAngleVelocityX, targetAngleVelocityX, GameFeatures.Instance.TeamScreen_angularVelocitySpringFactor);
                currentAngleVelocityY = Mathf.Lerp(currentAngleVelocityY, targetAngleVelocityY, GameFeatures.Instance.TeamScreen_angularVelocitySpringFactor);

                if (GameFeatures.Instance.TeamScreen_ExtraLogging)
                    Logger.DebugCh("UI", "UpdateDragTouches cam rot=" + viewCamera.rotation + " cam pos=" + viewCamera.position + " current=" + currentAngleX.ToString("000.0") + "," + currentAngleY.ToString("000.0") +
                                    " vel=" + currentAngleVelocityX.ToString("00.000") + "," + currentAngleVelocityY.ToString("00.000")
                                    + " tvel=" + targetAngleVelocityX.ToString("00.000") + "," + targetAngleVelocityY.ToString("00.000") + " " + extraLogging);
            }
        }
    }

    /// <summary>
    /// Pinch zoom. The first two touches become the pinch pair; if either lifts, the pair is
    /// cleared and chosen again next frame.
    /// </summary>
    void UpdateTouches()
    {
        var touches = Input.touches;

        // scrolling and pinching
        if (pinchingTouchIds.Count == 2)
        {
            var pinchingTouches = touches.Where(t => pinchingTouchIds.Contains(t.fingerId)).ToArray();
            if (pinchingTouches.Length == 2)
            {
                var a = pinchingTouches[0];
                var b = pinchingTouches[1];
                var ppos = b.position - a.position; // position of two fingers relative to eachother currently
                // Scales each finger's movement to this frame's duration so fingers with different
                // touch deltaTimes are compared over the same interval.
                var pmov = b.deltaTime > float.Epsilon ? b.deltaPosition * Time.deltaTime / b.deltaTime : Vector2.zero; // movement of finger
                var qmov = a.deltaTime > float.Epsilon ? a.deltaPosition * Time.deltaTime / a.deltaTime : Vector2.zero; // movement of other finger
                var rmov = (b.position - pmov) - (a.position - qmov); // previous position of fingers relative to eachother
                var touchDistance = ppos.magnitude; // current distance
                if (touchDistance > float.Epsilon)
                {
                    var newTouchDistance = rmov.magnitude; // previous distance between the fingers
                    // Example: fingers go from 100 px to 200 px apart, d = 0.5, so targetDistance
                    // halves (zoom in) before clamping.
                    var d = newTouchDistance / touchDistance; // ratio of previous to current distance (< 1 means fingers moved apart)

                    targetDistance = Mathf.Clamp(targetDistance * d, GameFeatures.Instance.TeamScreen_minTargetDistance, GameFeatures.Instance.TeamScreen_maxTargetDistance);

                    if (GameFeatures.Instance.TeamScreen_ExtraLogging)
                        Logger.DebugCh("UI", "Target distance " + targetDistance + " touchDistance=" + touchDistance + " prevDistance=" + rmov);
                }
            }
            else
                pinchingTouchIds.Clear();
        }
        else if (Input.touchCount >= 2)
        {
            pinchingTouchIds.Clear();
            pinchingTouchIds.AddRange(touches.Take(2).Select(t => t.fingerId));
        }
    }

    /// <summary>
    /// Integrates and decays both angular velocities; returns true when either is non-zero, and
    /// only then does the camera move.
    /// </summary>
    bool UpdateAngularVelocities()
    {
        var changed = false;
        var extraLogging = string.Empty;

        // angular velocity in touch handed to angle around Y axis
        if (currentAngleVelocityX != 0)
        {
            // stop camera from apppearing to rotate down into the object it is looking at
            var minAngleX = -Mathf.Asin((targetPosition.y - GameFeatures.Instance.TeamScreen_minimumCameraY) / currentDistance) * Mathf.Rad2Deg;
            var maxAngleX = Mathf.Max(GameFeatures.Instance.TeamScreen_minAngleX, minAngleX);

            if (GameFeatures.Instance.TeamScreen_ExtraLogging)
                extraLogging = extraLogging + " added x " + currentAngleVelocityX + "*" + Time.deltaTime + " = " + currentAngleVelocityX * Time.deltaTime;

            // Euler angles arrive in 0..360; this maps e.g. 350 to -10 so the clamp works on
            // signed pitch.
            if (currentAngleX > 180)
                currentAngleX = ((currentAngleX + 180) % 360) - 180;
            
            currentAngleX = Mathf.Clamp(currentAngleX + currentAngleVelocityX * Time.deltaTime, maxAngleX, GameFeatures.Instance.TeamScreen_maxAngleX);
            currentAngleVelocityX *= GameFeatures.Instance.TeamScreen_angularVelocityFrameDecay;
            changed = true;
        }

        // angular velocity in touch handed to angle around Z axis
        if (currentAngleVelocityY != 0)
        {
            if (GameFeatures.Instance.TeamScreen_ExtraLogging)
                extraLogging = extraLogging + " added y " + currentAngleVelocityY + "*" + Time.deltaTime + " = " + currentAngleVelocityY * Time.deltaTime;

            currentAngleY += currentAngleVelocityY * Time.deltaTime;

            // update the decayed velocity
            var decayedAngleVelocityY = currentAngleVelocityY * GameFeatures.Instance.TeamScreen_angularVelocityFrameDecay;

            // check if there the decayed velocity is slow and needs to be reset at the nearest manual speed
            var targetOrbitSpeed = GameFeatures.Instance.TeamScreen_automaticOrbitSpeed * Mathf.Deg2Rad;
            // When the yaw velocity would decay below automaticOrbitSpeed it locks at that speed,
            // keeping the same sign, so a flick leaves a slow continuous orbit; velocities already
            // below it keep decaying.
            if (targetOrbitSpeed > 0 && Math.Abs(currentAngleVelocityY) >= targetOrbitSpeed && Math.Abs(decayedAngleVelocityY) < targetOrbitSpeed)
                currentAngleVelocityY = decayedAngleVelocityY > 0 ? targetOrbitSpeed : -targetOrbitSpeed;
            else
                currentAngleVelocityY = decayedAngleVelocityY;

            changed = true;
        }

        if (GameFeatures.Instance.TeamScreen_ExtraLogging)
            if (changed)
                Logger.DebugCh("UI", "UpdateAngularVelocities cam rot=" + viewCamera.rotation + " cam pos=" + viewCamera.position + " current=" + currentAngleX.ToString("000.0") + "," + currentAngleY.ToString("000.0") +
                                   " vel=" + currentAngleVelocityX.ToString("00.000") + "," + currentAngleVelocityY.ToString("00.000") + (Mathf.Max(Mathf.Abs(currentAngleVelocityX * Time.deltaTime), Mathf.Abs(currentAngleVelocityY * Time.deltaTime)) > 20 ? " <color=red>LARGE VELOCITY</color>" : string.Empty) + extraLogging);

        return changed;
    }

    /// <summary>
    /// Places the camera on a sphere around the smoothed focus, then blends from the captured
    /// pre-drag pose during the transition.
    /// </summary>
    void ApplyMotion()
    {
        // lerp camera distance towards target
        if (currentDistance != targetDistance)
            currentDistance = Mathf.Lerp(currentDistance, targetDistance, 0.25f);

        // update camera rotation
        var rotation = Quaternion.Euler(currentAngleX, currentAngleY, 0);
        viewCamera.rotation = rotation;

        // smoothly update the target position
        var newTargetPosition = activeViewTarget.TransformPoint(viewTargetOffset);
        targetPosition = Vector3.SmoothDamp(targetPosition, newTargetPosition, ref targetPositionVelocity, targetPositionDuration);

        var finalCameraPosition = targetPosition + rotation * new Vector3(0, 0, -currentDistance);
        // Keeps the camera from dropping below minimumCameraY even when the pitch clamp does not
        // cover it.
        ClampPosition(ref finalCameraPosition);

        viewCamera.position = finalCameraPosition;

        // move the viewing angle / position over time
        if (transitionInProgress < transitionInDuration)
        {
            var t = transitionInProgress / transitionInDuration;
            // Eases in and out so the hand-off from the captured pose has no velocity jump at
            // either end.
            t = Spline.SmoothStep(t);
            viewCamera.position = Vector3.Lerp(transitionInFromPosition, viewCamera.position, t);
            viewCamera.rotation = Quaternion.Slerp(transitionInFromRotation, viewCamera.rotation, t);
        }
        transitionInProgress += Time.deltaTime;
    }
}
