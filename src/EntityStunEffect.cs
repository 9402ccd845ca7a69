/*
 * Locks the entity busy for the effect's duration and, for entities with weight, pushes it away
 * from the cast's producer. Attaching computes a constant velocity covering the knockback distance
 * over timeLeft; Tick moves by it each frame, and subclasses change how the distance is chosen
 * through CalculateKnockback.
 */
using com.torvinex.wolf.config;

using UnityEngine;

public class EntityStunEffect : EntityEffect {
    protected float knockbackDistance;

    private Vector3 knockFromPoint;

    private Vector3 knockbackForce;

    public EntityStunEffect(EffectTemplate template) : base(template) {
    }

    public override void SetParent(TileEntity parent) {
        base.SetParent(parent);
        if (Position.Weight > 0f) {
            knockFromPoint = CastData.Producer.CenterPosition;
            Vector3 offset = CenterPosition - knockFromPoint;
            // When the producer sits almost on the target (squared distance under 0.2), its parent
            // entity becomes the origin so the push has a usable direction.
            if (offset.sqrMagnitude < 0.2f && CastData.Producer.ParentEntity != null) {
                knockFromPoint = CastData.Producer.ParentEntity.CenterPosition;
            }
            CalculateKnockback(parent);
            if (knockbackDistance != 0f) {
                // Example: a distance of 2 over 0.5 seconds gives speed 4.
                float speed = knockbackDistance / timeLeft;
                knockbackForce = (CenterPosition - knockFromPoint).normalized * speed;
            }
        }
        Status.AddBusyLocker(this);
    }

    protected virtual void CalculateKnockback(TileEntity parent) {
        knockbackDistance = World.Random.GetValue(EffectTemplate.stunEffect.knockback);
        if (parent.TemplateAsTroop != null && knockbackDistance != 0f) {
            Entity.TriggerAnimationEvent("Flinch");
            knockbackDistance *= GameFeatures.Instance.Separation_KnockbackGlobalMultiplier;
        }
    }

    public override void Tick(float deltaTime) {
        // When TranslateWithCollisions returns true the velocity reverses, so the entity moves
        // back the other way.
        if (knockbackDistance != 0f && Position.TranslateWithCollisions(knockbackForce * deltaTime)) {
            knockbackForce *= -1f;
        }
        base.Tick(deltaTime);
    }

    public override void OnRemoved() {
        base.OnRemoved();
        Status.RemoveBusyLocker(this);
    }

    public static bool CanApply(CastData castData) {
        return (castData.Target.Abilities.HasAbilities || EntityTemplateCommonUtils.GetSpeed(castData.Target.Template) > 0f) && (!castData.Target.Navigation.IsEngagedInTroopOnTroop() || castData.Target.Owner == castData.World.DefensiveOwner);
    }
}
