/*
 * Plays a knockdown: the entity tips toward the knock direction while sliding with a decaying
 * force, lies still for two seconds, turns upright over 0.2 seconds, then removes itself. It has
 * no template, so only this sequence removes it, and a busy lock holds for its whole length.
 */
using UnityEngine;

public class FallOverEffect : EntityEffect {
    private const float getUpTime = 0.2f;

    private const float lieTime = 2f;

    private const float retardationRate = 10f;

    private const float fallRate = 12f;

    private const float getUpRate = 10f;

    private Vector3 knockForce;

    private Vector3 knockForceNormal;

    private bool doneFalling;

    private float lieTimeSoFar;

    private float getUpTimeSoFar;

    private bool firstUpdate = true;

    public FallOverEffect(Vector3 force) : base(null) {
        knockForce = force;
        knockForceNormal = knockForce.normalized;
    }

    public override void SetParent(TileEntity parent) {
        base.SetParent(parent);
        Status.AddBusyLocker(this);
    }

    public override void Tick(float deltaTime) {
        if (!doneFalling) {
            if (firstUpdate) {
                Entity.Position.FaceVector(knockForceNormal, includeZ: true);
                firstUpdate = false;
            } else {
                // The target facing points steeply down (z -5) along the knock direction, so the
                // entity rotates toward lying flat.
                Entity.Position.FaceVector(Vector3.RotateTowards(Entity.Position.Facing, new Vector3(knockForceNormal.x, knockForceNormal.y, -5f), deltaTime * fallRate, deltaTime), includeZ: true);
            }

            Position.Translate(knockForce * deltaTime);
            float magnitude = knockForce.magnitude;
            // Speed drops by 10 per second; a force of magnitude 5 stops after about 0.5 seconds
            // of sliding.
            magnitude -= retardationRate * deltaTime;
            if (magnitude > 0f) {
                knockForce = knockForce.normalized * magnitude;
            } else {
                doneFalling = true;
                knockForce = knockForce.normalized;
            }
        } else if (lieTimeSoFar < lieTime) {
            lieTimeSoFar += deltaTime;
        } else if (getUpTimeSoFar < getUpTime) {
            getUpTimeSoFar += deltaTime;
            // Rotates back toward the flat knock direction to stand up.
            Entity.Position.FaceVector(Vector3.RotateTowards(Entity.Position.Facing, knockForceNormal, deltaTime * getUpRate, deltaTime), includeZ: true);
        } else {
            Remove();
        }
    }

    public override void OnRemoved() {
        base.OnRemoved();
        Status.RemoveBusyLocker(this);
    }
}
