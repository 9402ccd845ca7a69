/*
 * Makes an object wander around its rest pose with smoothed random motion. OnEnable records the
 * rest local position and rotation the first time. Update steers an offset toward
 * targetOffsetPosition with jittered, capped acceleration and tilts the object by its velocity.
 * DisableMotion eases offset and tilt back to rest over a countdown, after which the component
 * disables itself; EnableMotion cancels that countdown.
 */
using System;
using UnityEngine;

public class RandomMotion : MonoBehaviour
{
    private Vector3 acceleration;
    private Vector3 velocity;
    private Vector3 position;
    private bool capturedCentral;
    private Vector3 centralPosition;
    private Quaternion centralRotation;
    private Vector3 currentRotation;
    private Vector3 rotationVelocity;
    /// <summary>
    /// Remaining ease-out time; a value above zero switches Update from wandering to returning to
    /// rest.
    /// </summary>
    private float stopCountdown;
    [Tooltip("Offset from the origin/starting position we should aim for. Will be 0 when stopping"), SerializeField, Header("Position")]
    private Vector3 targetOffsetPosition = new Vector3(0f, -1f, 0f);
    [Tooltip("How fast to move to the target position"), SerializeField]
    private float positionVelocityScale = 0.5f;
    [Tooltip("Limit of the acceleration"), SerializeField]
    private float maxAcceleration = 1f;
    [SerializeField, Tooltip("Every frame, add some random acceleration, disabled when stopping")]
    private Vector3 accelerationJitterRange = new Vector3(0.2f, 0.1f, 0.15f);
    [SerializeField, Tooltip("How quickly to move to the target animation")]
    private float accelerationTime = 0.25f;
    [SerializeField, Header("Rotation")]
    private float rotationSmoothTime = 0.25f;
    [SerializeField]
    private float velocityRotationScale = -22f;

    public void DisableMotion(float countdown)
    {
        // Motion does not stop here; a countdown of 0 or less leaves the object wandering.
        stopCountdown = countdown;
    }

    public void EnableMotion()
    {
        // If the component was disabled, enabling runs OnEnable, which picks up the current offset
        // so motion continues from where it is.
        base.enabled = true;
        this.stopCountdown = 0f;
    }

    public void OnEnable()
    {
        if (!this.capturedCentral)
        {
            this.centralPosition = base.transform.localPosition;
            this.centralRotation = base.transform.localRotation;
            this.currentRotation = Vector3.zero;
            this.position = Vector3.zero;
            this.capturedCentral = true;
        }
        else
        {
            // Later enables keep the first rest pose and rebuild the offset from the current
            // transform.
            this.position = base.transform.localPosition - this.centralPosition;
            this.currentRotation = (Quaternion.Inverse(this.centralRotation) * base.transform.localRotation).eulerAngles;
            // Euler angles come in 0 to 360; this maps them to -180 to 180, so 350 becomes -10 and
            // 10 stays 10, and smoothing heads back the short way.
            this.currentRotation.x = ((this.currentRotation.x + 180f) % 360f) - 180f;
            this.currentRotation.y = ((this.currentRotation.y + 180f) % 360f) - 180f;
            this.currentRotation.z = ((this.currentRotation.z + 180f) % 360f) - 180f;
        }
    }

    public void Update()
    {
        if (this.stopCountdown > 0f)
        {
            // smoothTime is the remaining countdown, so the pull tightens as time runs out. The
            // wander velocity is reused as the damping velocity, so the return starts from the
            // current speed.
            this.position = Vector3.SmoothDamp(this.position, Vector3.zero, ref this.velocity, this.stopCountdown);
            this.currentRotation = Vector3.SmoothDamp(this.currentRotation, Vector3.zero, ref this.rotationVelocity, this.stopCountdown);
            this.stopCountdown -= Time.deltaTime;
            if (this.stopCountdown <= 0f)
            {
                // Snaps to rest and clears velocities so a later enable starts still.
                this.position = Vector3.zero;
                this.currentRotation = Vector3.zero;
                this.velocity = Vector3.zero;
                this.rotationVelocity = Vector3.zero;
                base.enabled = false;
            }
        }
        else
        {
            // With target (0,-1,0), offset zero and scale 0.5, the desired velocity is (0,-0.5,0);
            // steering is the change needed to reach it.
            Vector3 desiredVelocity = (this.targetOffsetPosition - this.position) * this.positionVelocityScale;
            Vector3 steering = desiredVelocity - this.velocity;
            this.acceleration.x += UnityEngine.Random.Range(-this.accelerationJitterRange.x, this.accelerationJitterRange.x);
            this.acceleration.y += UnityEngine.Random.Range(-this.accelerationJitterRange.y, this.accelerationJitterRange.y);
            this.acceleration.z += UnityEngine.Random.Range(-this.accelerationJitterRange.z, this.accelerationJitterRange.z);
            // Blends toward steering by deltaTime over accelerationTime, e.g. 0.02/0.25 = 0.08 per
            // frame, clamped to 1 for long frames.
            this.acceleration = Vector3.Lerp(this.acceleration, steering, Mathf.Clamp01(Time.deltaTime / this.accelerationTime));
            float sqrMagnitude = this.acceleration.sqrMagnitude;
            // Comparing squared lengths avoids a square root unless the cap applies; a length of 2
            // with cap 1 is halved.
            if (sqrMagnitude > (this.maxAcceleration * this.maxAcceleration))
            {
                this.acceleration *= this.maxAcceleration / Mathf.Sqrt(sqrMagnitude);
            }
            this.velocity += this.acceleration * Time.deltaTime;
            this.position += this.velocity * Time.deltaTime;
            // Forward speed pitches and sideways speed rolls; with scale -22, velocity z 0.5 gives
            // -11 degrees about x.
            Vector3 targetRotation = new Vector3(this.velocity.z * this.velocityRotationScale, 0f, this.velocity.x * this.velocityRotationScale);
            this.currentRotation = Vector3.SmoothDamp(this.currentRotation, targetRotation, ref this.rotationVelocity, this.rotationSmoothTime);
        }
        // Offsets are applied relative to the captured rest pose.
        base.transform.localPosition = this.centralPosition + this.position;
        base.transform.localRotation = this.centralRotation * Quaternion.Euler(this.currentRotation);
    }
}
