/*
 * Moves the entity in an arc to a landing point: first toward a midpoint raised to height 2, then
 * down to the target, at 1.5 times walk speed, with its collider released and a busy lock held. On
 * arrival it sets height to 0 and removes itself, the only way this template-less effect ends.
 */
using UnityEngine;

public class JumpingEffect : EntityEffect {
    private Vector3 landingTarget;

    private Vector3 midPoint;

    private bool reachedMidPoint;

    public JumpingEffect(Vector3 target) : base(null) {
        landingTarget = target;
    }

    public override void SetParent(TileEntity parent) {
        base.SetParent(parent);
        Status.AddBusyLocker(this);
        Position.ReleaseCollider();
        midPoint = Vector3.Lerp(CenterPosition, landingTarget, 0.5f);
        midPoint.z = 2f;
    }

    public override void Tick(float deltaTime) {
        if (!reachedMidPoint) {
            Position.Translate(Vector3.ClampMagnitude(midPoint - Position.Center, Navigation.WalkSpeed * deltaTime * 1.5f));
            // Arrival within 0.25 units switches to the descent; the final landing check uses the
            // same tolerance and then snaps height to 0.
            if (Position.GetDistance(midPoint) <= 0.25f) {
                reachedMidPoint = true;
            }
        } else {
            Position.Translate(Vector3.ClampMagnitude(landingTarget - Position.Center, Navigation.WalkSpeed * deltaTime * 1.5f));
            if (Position.GetDistance(landingTarget) <= 0.25f) {
                Vector3 centerPosition = Position.Center;
                centerPosition.z = 0f;
                Position.SetCenterPosition(centerPosition);
                Remove();
            }
        }
    }

    public override void OnRemoved() {
        base.OnRemoved();
        Position.RetainCollider();
        Status.RemoveBusyLocker(this);
    }
}
