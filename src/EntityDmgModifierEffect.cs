/*
 * Rescales the damage of attacks the entity makes or takes, with one modifier for outgoing and one
 * for incoming attacks, and can cast trigger abilities when a modifier applies. Both hooks share
 * DoModification, which filters by heal or damage direction, damage type and target tags before
 * scaling. A lock flag keeps the trigger casts from re-entering modification while they run.
 */
using com.torvinex.wolf.config;
using System.Linq;
using UnityEngine;

public class EntityDmgModifierEffect : EntityEffect {
    private DamageModifierEffect ProductionModifier;

    private DamageModifierEffect ReceivingModifier;

    /// <summary>
    /// Set only while trigger abilities are being cast, so any attack reaching this effect during
    /// those casts is left unmodified.
    /// </summary>
    private bool locked;

    public EntityDmgModifierEffect(EffectTemplate effectTemplate, DamageModifierEffect productionModifier, DamageModifierEffect receivingModifier) : base(effectTemplate) {
        ProductionModifier = productionModifier;
        ReceivingModifier = receivingModifier;
    }

    public override void ProduceAttack(AttackData attackData) {
        DoModification(ProductionModifier, attackData);
    }

    public override void ReceiveAttack(AttackData attackData) {
        DoModification(ReceivingModifier, attackData);
    }

    private void DoModification(DamageModifierEffect modifier, AttackData attackData) {
        if (modifier != null && !locked) {
            // Non-negative damage counts as damage and negative as healing; a HealOnly modifier
            // skips damage and a DamageOnly one skips healing.
            if (attackData.Damage >= 0f) {
                if (modifier.direction == DamageModifierDirection.HealOnly) {
                    return;
                }
            } else if (modifier.direction == DamageModifierDirection.DamageOnly) {
                return;
            }
            if (MatchesDamageType(modifier, attackData)) {
                if (MatchesTargetType(modifier, attackData)) {
                    // Additive example: Damage 10 with value -15 gives -5, which the clamp below
                    // raises to 0 when RawDamage is positive; multiplicative 10 × 1.5 gives 15
                    // with no clamp.
                    float damage = ((!modifier.additive) ? (attackData.Damage * modifier.value) : (attackData.Damage + modifier.value));
                    if (modifier.additive) {
                        damage = ((!(attackData.RawDamage > 0f)) ? Mathf.Min(0f, damage) : Mathf.Max(0f, damage));
                    }
                    attackData.Damage = damage;
                    // Inherited attacks still get scaled but never fire the trigger abilities.
                    if (modifier.triggerAbilities.Length > 0 && !attackData.Inherited) {
                        locked = true;
                        CastData castData = new CastData(attackData.Attacker, attackData.Target, attackData.Target.CenterPosition);
                        if (base.CastData != null) {
                            castData.Modifier = base.CastData.Modifier;
                        }
                        AbilityTemplate[] triggerAbilities = modifier.triggerAbilities;
                        foreach (AbilityTemplate template in triggerAbilities) {
                            Caster.Cast(template, castData);
                        }
                        locked = false;
                    }
                }
            }
        }
    }

    private bool MatchesDamageType(DamageModifierEffect modifier, AttackData attackData) {
        // An empty type list matches every damage type; the target-tag check below treats an empty
        // list the same way.
        return modifier.damageTypes.Length == 0 || ArrayUtils.Contains(modifier.damageTypes, attackData.Type);
    }

    private bool MatchesTargetType(DamageModifierEffect modifier, AttackData attackData) {
        return modifier.targetTypes.Length == 0 || EntityTemplateCommonUtils.GetTags(attackData.Target.Template).Any((string t) => ArrayUtils.Contains(modifier.targetTypes, t));
    }

    public override void ApplyToEntityStatSetting(EntityStatSettings settings) {
        base.ApplyToEntityStatSetting(settings);
        // Only a multiplicative outgoing modifier feeds the stat settings' damage multiplier;
        // additive and incoming modifiers leave it unchanged.
        if (ProductionModifier != null && !ProductionModifier.additive) {
            settings.EffDmgMulti *= ProductionModifier.value;
        }
    }
}
