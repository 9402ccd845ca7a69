/*
 * Turns effect templates into live effects on a target entity. Add checks the target's stack limit
 * for the template, then rolls the target's resistance for the template's resistible type, and
 * only then calls AddAndReturnList, which builds one effect object per configured section of the
 * template through AddEffects. Every built effect gets the damage multiplier of its producer chain
 * and the cast data, is added to the target's effect list, and then has its time scaled by the
 * producer's and its parent's duration multipliers. SelfCast uses one entity as caster and target
 * at its center position.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class EffectsFactory : TileWorldComponent
{
    public EffectsFactory()
    {
    }

    /// <summary>
    /// Caster, target and position all come from the one entity, so the effect lands on whoever
    /// casts it.
    /// </summary>
    public List<EntityEffect> SelfCast(TileEntity entity, EffectTemplate effTemplate)
    {
        return Add(new CastData(entity, entity, entity.CenterPosition), effTemplate);
    }

    /// <summary>
    /// Returns null when the template is null, when the stack is full, or when the resistance roll
    /// succeeds; otherwise it returns the list from AddAndReturnList, which may be empty.
    /// </summary>
    public List<EntityEffect> Add(CastData castData, EffectTemplate effTemplate)
    {
        // The stack check comes before the resistance roll, so a full stack is refreshed or left
        // alone without any roll.
        if (effTemplate != null && !TryRefreshStack(castData.Target.Effects, effTemplate))
        {
            float resistance = castData.Target.Effects.GetResistance(effTemplate.resistibleType);
            if (World.Random.Chance(resistance))
            {
                TileLogger.Log(castData.Target, () => string.Format("Apply effect '{0}' was resisted due to resistance {1} = {2}", effTemplate.id, effTemplate.resistibleType, resistance));
            }
            else
            {
                return AddAndReturnList(castData, effTemplate);
            }
        }

        return null;
    }

    /// <summary>
    /// Applies without a resistance roll; unlike Add it never returns null, and gives an empty list
    /// for a null template or a full stack.
    /// </summary>
    public List<EntityEffect> AddAndReturnList(CastData castData, EffectTemplate effTemplate)
    {
        List<EntityEffect> effectList = new List<EntityEffect>();

        if (effTemplate != null && !TryRefreshStack(castData.Target.Effects, effTemplate))
        {
            AddEffects(castData, effTemplate, effectList);
        }

        return effectList;
    }

    /// <summary>
    /// Returns true when the target already holds at least stacks effects with this template's
    /// stackKey, telling callers to add nothing; with stacks 3 and three matching effects present,
    /// the existing ones may get a fresh time instead. An empty stackKey never counts as stacked.
    /// </summary>
    private bool TryRefreshStack(EntityEffects targetStatus, EffectTemplate effTemplate)
    {
        // Handle case stacking
        if (!string.IsNullOrEmpty(effTemplate.stackKey))
        {
            int stackCount = targetStatus.CountEffectsWithStackKey(effTemplate.stackKey);

            if (stackCount >= effTemplate.stacks)
            {
                bool didRefresh = false;
                // A new time is only rolled when effectTime has a range; otherwise the full stack
                // is left as it is but still reported as handled.
                if (effTemplate.effectTime.HasRange())
                {
                    float effectTime = World.Random.GetValue(effTemplate.effectTime);
                    didRefresh = targetStatus.TryRefreshEffectsWithStackKey(effTemplate.stackKey, effectTime);
                }

                if (didRefresh)
                {
                    TileLogger.Log(targetStatus, () => string.Format("Refreshed effect stack for {0} (stacks={1}) due to {2}", effTemplate.stackKey, stackCount, effTemplate.id));
                }
                else
                {
                    TileLogger.Log(targetStatus, () => string.Format("Fully stacked for {0} ({1}) stacks = {2}", effTemplate.id, effTemplate.stackKey, stackCount));
                }

                return true;
            }
        }

        return false;
    }

    private void AddEffects(CastData castData, EffectTemplate effTemplate, List<EntityEffect> output = null)
    {
        // Multiplier and cast data are set before the effect joins the target, while the duration
        // scaling runs after AddEffect; with a timeLeft of 10, a producer durationMultiplier of 2
        // and a parent multiplier of 1.5, the effect ends with 30.
        Action<EntityEffect> add = delegate(EntityEffect effect)
            {
                ModifyEffectForCaster(castData, effect);
                effect.CastData = castData;
                castData.Target.Effects.AddEffect(effect);

                if (output != null)
                {
                    output.Add(effect);
                }

                if (castData.Producer != null)
                {
                    if (castData.Producer.Template.durationMultiplier != 1)
                    {
                        effect.SetTimeLeft(effect.timeLeft * castData.Producer.Template.durationMultiplier);
                    }
                    if (castData.Producer.ParentEntity != null && castData.Producer.ParentEntity.Template.durationMultiplier != 1)
                    {
                        effect.SetTimeLeft(effect.timeLeft * castData.Producer.ParentEntity.Template.durationMultiplier);
                    }
                }
            };

        if (effTemplate.tickingEffect != null)
        {
            add(new EntityTickerEffect(effTemplate));
        }

        // Dodge and stun are exclusive: when both are set and dodge can apply, no stun effect is
        // made.
        if (effTemplate.dodgeProjectileEffect != null && EntityDodgeProjectileEffect.CanApply(castData))
        {
            add(new EntityDodgeProjectileEffect(effTemplate));
        }
        else if (effTemplate.stunEffect != null && EntityStunEffect.CanApply(castData))
        {
            add(new EntityStunEffect(effTemplate));
        }

        // Each remaining section adds its own effect, so one template can yield several effects on
        // the same target.
        if (effTemplate.speedEffect != null && EntitySpeedEffect.CanApply(castData))
        {
            add(new EntitySpeedEffect(effTemplate));
        }

        if (effTemplate.resistEffect != null)
        {
            add(new EntityResistEffect(effTemplate));
        }

        if (effTemplate.dmgProductionModifier != null)
        {
            add(new EntityDmgModifierEffect(effTemplate, effTemplate.dmgProductionModifier, null));
        }

        if (effTemplate.dmgReceivingModifier != null)
        {
            add(new EntityDmgModifierEffect(effTemplate, null, effTemplate.dmgReceivingModifier));
        }

        if (effTemplate.areaEffect != null)
        {
            add(new EntityAreaEffect(effTemplate));
        }

        if (effTemplate.switchOwnerEffect != null && SwitchOwnerEffect.CanApply(castData))
        {
            add(new SwitchOwnerEffect(effTemplate));
        }

        if (effTemplate.preferenceEffect != null && EntityPreferenceEffect.CanApply(castData))
        {
            add(new EntityPreferenceEffect(effTemplate));
        }

        if (effTemplate.abilityOnDestroyEffect != null)
        {
            add(new EntityAbilityOnDestroyEffect(effTemplate));
        }

        if (effTemplate.elementalEffect != null)
        {
            add(new EntityElementalEffect(effTemplate));
        }

        if (effTemplate.timedAbilityEffect != null)
        {
            add(new EntityTimedAbilityEffect(effTemplate));
        }

        if (effTemplate.abilityOnHealthEffect != null)
        {
            add(new EntityAbilityOnHealthEffect(effTemplate));
        }

        if (effTemplate.modifyTagEffect != null)
        {
            add(new EntityModifyTagEffect(effTemplate));
        }

        if (effTemplate.reflectDmgEffect != null)
        {
            add(new EntityReflectDmgEffect(effTemplate));
        }

        if (effTemplate.sleepingGuardEffect != null)
        {
            add(new EntitySleepingGuardEffect(effTemplate));
        }

        if (effTemplate.disruptEffect != null)
        {
            add(new EntityDisruptionEffect(effTemplate));
        }

        if (effTemplate.bonusHealth != null)
        {
            add(new EntityBonusHealthEffect(effTemplate));
        }

        if (effTemplate.absorbSpellCast != null)
        {
            add(new EntityAbsorbSpellCastEffect(effTemplate));
        }

        if (effTemplate.sleep != null)
        {
            add(new EntitySleepEffect(effTemplate));
        }
    }

    /// <summary>
    /// Multiplies damageMultiplier up the producer's parent chain, at most 50 levels deep; a
    /// producer at 1.2 under a parent at 1.5 gives 1.8. A null producer leaves 1, and values within
    /// 0.01 of 1 are not applied.
    /// </summary>
    private void ModifyEffectForCaster(CastData castData, EntityEffect effect)
    {
        float dmgMul = 1f;
        TileEntity cur = castData.Producer;
        for (int savety = 50; cur != null && savety > 0; cur = cur.ParentEntity, savety--)
        {
            dmgMul *= cur.Template.damageMultiplier;
        }

        if (Math.Abs(dmgMul - 1f) > 0.01f)
        {
            effect.ApplyMultiplier(dmgMul);
        }
    }
}
