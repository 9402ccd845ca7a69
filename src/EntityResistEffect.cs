/*
 * Adjusts resistances for listed damage types and effect stack keys, and on attachment can purge
 * existing effects. For each listed stack key, one chance roll using the modifier as probability
 * decides whether every effect with that key is removed. The same modifier then either multiplies
 * or adds to values passed through the two resistance queries.
 */
using com.torvinex.wolf.config;
using System.Collections.Generic;

public class EntityResistEffect : EntityEffect {
    private ResistEffect resistEffect;

    public EntityResistEffect(EffectTemplate effectTemplate) : base(effectTemplate) {
        resistEffect = effectTemplate.resistEffect;
    }

    public override void SetParent(TileEntity parent) {
        base.SetParent(parent);
        if (resistEffect != null && resistEffect.effectStackKeys.Length > 0) {
            string[] effectStackKeys = resistEffect.effectStackKeys;
            foreach (string stackKey in effectStackKeys) {
                if (World.Random.Chance(resistEffect.modifier)) {
                    List<EntityEffect> effects = Effects.List;
                    // Walks backward so removals do not skip entries, and rechecks the bound in
                    // case a removal shrinks the list further.
                    for (int i = effects.Count - 1; i >= 0; i--) {
                        if (i < effects.Count) {
                            EntityEffect entityEffect = effects[i];
                            if (entityEffect.StackKey == stackKey) {
                                Effects.RemoveEffect(entityEffect);
                            }
                        }
                    }
                }
            }
        }
    }

    public override float GetResistance(string resistType, float currentResistance) {
        if (resistEffect != null && ArrayUtils.Contains(resistEffect.resistTypes, resistType)) {
            // Example: modifier 0.5 turns 1.0 into 0.5 when multiplicative or into 1.5 when
            // additive.
            if (resistEffect.multiplicative) {
                currentResistance *= resistEffect.modifier;
            } else {
                currentResistance += resistEffect.modifier;
            }
        }
        return currentResistance;
    }

    public override float GetEffectResistance(string effectStackKey, float currentResistance) {
        if (resistEffect != null && ArrayUtils.Contains(resistEffect.effectStackKeys, effectStackKey)) {
            if (resistEffect.multiplicative) {
                currentResistance *= resistEffect.modifier;
            } else {
                currentResistance += resistEffect.modifier;
            }
        }
        return currentResistance;
    }
}
