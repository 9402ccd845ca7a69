/*
 * Runs a periodic tick while attached: every interval it casts the ticking abilities and deals the
 * configured damage to its own entity. Damage is resolved on the first tick and cached, scaled by
 * any multiplier set through ApplyMultiplier before then.
 */
using com.torvinex.wolf.config;

public class EntityTickerEffect : EntityEffect {
    private TickingEffect tickingEff;

    private float waitedSecs;

    private DamageInfo tickDamage;

    private float multiplierValue = 1f;

    public EntityTickerEffect(EffectTemplate effectTemplate) : base(effectTemplate) {
        tickingEff = effectTemplate.tickingEffect;
    }

    public override void Tick(float deltaTime) {
        waitedSecs += deltaTime;
        // At most one tick fires per frame and the leftover carries over; interval 1 with 0.4
        // carried and a 0.7 frame fires once and keeps 0.1.
        if (waitedSecs >= tickingEff.intervalSeconds) {
            waitedSecs -= tickingEff.intervalSeconds;
            TriggerEffectTick();
        }
        base.Tick(deltaTime);
    }

    private void TriggerEffectTick() {
        AbilityTemplate[] abilities = EffectTemplate.tickingEffect.abilities;
        if (abilities.Length > 0) {
            // Abilities use the original cast only when configured and available, otherwise a
            // self-cast.
            CastData common = ((!tickingEff.useOriginalCaster || CastData == null) ? CastData.CreateSelfCast(Entity) : CastData);
            AbilityTemplate[] array = abilities;
            foreach (AbilityTemplate template in array) {
                Caster.Cast(template, common);
            }
        }
        if (tickDamage == null) {
            tickDamage = EffectTemplate.tickingEffect.damage;
            // A copy is made so the shared template damage is left unchanged; ApplyMultiplier
            // calls after this first tick no longer affect the cached value.
            if (tickDamage != null && multiplierValue != 1f) {
                DamageInfo damageInfo = new DamageInfo();
                damageInfo.max = tickDamage.max;
                damageInfo.min = tickDamage.min;
                damageInfo.percentage = tickDamage.percentage;
                damageInfo.type = tickDamage.type;
                damageInfo.min *= multiplierValue;
                damageInfo.max *= multiplierValue;
                tickDamage = damageInfo;
            }
        }
        if (AbilityCaster.HasDamage(tickDamage)) {
            // The entity is both producer and target, carrying the original cast's modifier if
            // any.
            CastData castData = new CastData(Entity, Entity, Entity.CenterPosition);
            if (CastData != null) {
                castData.Modifier = CastData.Modifier;
            }
            Caster.DoDamage(castData, tickDamage, 0f);
        }
    }

    public override void ApplyMultiplier(float multiplier) {
        multiplierValue = multiplier;
    }
}
