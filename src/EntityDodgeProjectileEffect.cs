/*
 * A stun variant whose knockback distance comes from the dodge-projectile config. For troops with
 * a distance above 0.01 in magnitude it applies the scout multiplier, plays the configured
 * animation and turns to face the cast's producer.
 */
using com.torvinex.wolf.config;
using System;
using UnityEngine;

public class EntityDodgeProjectileEffect : EntityStunEffect {
    public EntityDodgeProjectileEffect(EffectTemplate template) : base(template) {
    }

    protected override void CalculateKnockback(TileEntity parent) {
        DodgeProjectileEffect dodgeProjectileEffect = EffectTemplate.dodgeProjectileEffect;
        knockbackDistance = World.Random.GetValue(dodgeProjectileEffect.knockback);
        // A distance under 0.01 skips scaling and the animation but is still nonzero, so the base
        // stun still pushes with it.
        if (parent.TemplateAsTroop != null && Math.Abs(knockbackDistance) > 0.01f) {
            knockbackDistance *= GameFeatures.Instance.Separation_KnockbackScoutMultiplier;
            Entity.TriggerAnimationEvent(dodgeProjectileEffect.animation);
            Vector3 center = CastData.Producer.Position.Center;
            base.Position.FacePosition(center);
        }
    }

    public static bool CanApply(CastData castData) {
        return (castData.Target.Abilities.HasAbilities || EntityTemplateCommonUtils.GetSpeed(castData.Target.Template) > 0f) && (!castData.Target.Navigation.IsEngagedInTroopOnTroop() || castData.Target.Owner == castData.World.DefensiveOwner);
    }
}
