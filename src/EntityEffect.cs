/*
 * Base class for timed effects attached to an entity. Attaching draws a duration from the
 * template's effect-time range, scaled by the cast modifier, and Tick counts it down and removes
 * the effect through the effects component once it crosses zero. Subclasses hook attacks, mana,
 * resistances and stat settings through virtual pass-through methods; the view and layout hooks
 * are sealed no-ops.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public abstract class EntityEffect : EntityComponent {
    public CastData CastData;

    public int SortSubIndex;

    public EffectTemplate EffectTemplate { get; protected set; }

    public float timeLeft { get; protected set; }

    public EntityEffect(EffectTemplate effectTemplate) {
        EffectTemplate = effectTemplate;
    }

    public override void SetParent(TileEntity parent) {
        base.SetParent(parent);
        if (EffectTemplate != null) {
            // Effects built without a template keep timeLeft at 0, so Tick never expires them and
            // they must call Remove themselves.
            timeLeft = World.Random.GetValue(EffectTemplate.effectTime);
            if (CastData != null && CastData.Modifier != null) {
                timeLeft *= CastData.Modifier.effectTimeMultiplier;
            }
        }
    }

    public virtual int Priority {
        get {
            return (EffectTemplate == null) ? 0 : EffectTemplate.priority;
        }
    }

    public string StackKey {
        get {
            return (EffectTemplate == null) ? null : EffectTemplate.stackKey;
        }
    }

    public override void Tick(float deltaTime) {
        // A duration of zero or less means no timeout; timeLeft 0.3 with deltaTime 0.5 drops to
        // -0.2 and removes the effect on this tick.
        if (timeLeft > 0f) {
            timeLeft -= deltaTime;
            if (timeLeft <= 0f) {
                Remove();
            }
        }
    }

    public virtual void SetTimeLeft(float value) {
        timeLeft = value;
    }

    public void Remove() {
        Effects.RemoveEffect(this);
    }

    public sealed override void PopulateViewComponents(GameObject go) {
    }

    public sealed override void PopulateFromLayoutTO(LayoutEntity to) {
    }

    public sealed override void PopulateToLayoutTO(LayoutEntity to) {
    }

    public virtual void ProduceAttack(AttackData attackData) {
    }

    public virtual void ReceiveAttack(AttackData attackData) {
    }

    public virtual int GetManaProduced(int current) {
        return current;
    }

    /// <summary>
    /// Overrides take the current value and return an adjusted one; the base returns it unchanged.
    /// </summary>
    public virtual float GetResistance(string resistType, float currentResistance) {
        return currentResistance;
    }

    public virtual float GetEffectResistance(string effectStackKey, float currentResistance) {
        return currentResistance;
    }

    public virtual void ApplyToEntityStatSetting(EntityStatSettings settings) {
    }

    public virtual void ApplyMultiplier(float multiplier) {
    }
}
