/*
 * Lets an entity collect mana from givers in range, up to a maximum, and turns the fill ratio into
 * damage and walk-speed bonuses. Attaching makes it the entity's mana display and registers it
 * with every mana-aware world component; AbsorbMana updates mana, bonuses and listeners, and
 * filling up adds the full-mana effects. Removal undoes the speed bonus, unregisters, and casts
 * death abilities chosen by how full the mana was.
 */
using com.torvinex.wolf.config;
using System.Collections.Generic;

using UnityEngine;

public class EntityElementalEffect : EntityEffect, ManaAwareEntity, ManaDisplayable {
    private ElementalEffect elementalEff;

    private float dmgMultiplier = 1f;

    /// <summary>
    /// Walk-speed amount this effect has added to the navigation multiplier, kept so updates apply
    /// only the difference and removal subtracts exactly it.
    /// </summary>
    private float speedMultiplierAdded;

    public int Mana { get; private set; }

    public int MaxMana { get; private set; }

    public event System.Action<int, TileEntity> ManaAdded;

    public event System.Action ManaChanged;

    public EntityElementalEffect(EffectTemplate effectTemplate) : base(effectTemplate) {
        elementalEff = effectTemplate.elementalEffect;
        MaxMana = (int)elementalEff.maxMana;
    }

    public override void SetParent(TileEntity parent) {
        base.SetParent(parent);
        base.Status.ManaDisplay = this;
        base.World.ForEachComponent(delegate (ManaAwareWorldComponent w) {
            w.RegisterManaAware(this);
        });
    }

    public bool CanAbsorbMana(TileEntity giver, int mana) {
        return Position.IsInRange(giver, elementalEff.manaRange);
    }

    public void AbsorbMana(TileEntity giver, int totalManaAmount, List<ManaAwareEntity> shares) {
        // At least 1 mana is added even when the total is 0 or negative; the shares list is used
        // only in the log.
        int manaAmount = Mathf.Max(1, totalManaAmount);
        int newMana = manaAmount + Mana;
        if (newMana > MaxMana) {
            newMana = MaxMana;
        }
        // With MaxMana 0 the cap keeps newMana at 0, so this branch and its division never run;
        // once full, further absorbs change nothing, so the full-mana effects fire once.
        if (newMana != Mana) {
            int addedMana = newMana - Mana;
            Mana = newMana;
            float manaRatio = (float)Mana / (float)MaxMana;
            // Example: MaxMana 10, Mana 5 and dmgIncreaseMultiplier 0.5 give ratio 0.5 and
            // dmgMultiplier 1.25.
            dmgMultiplier = 1f + elementalEff.dmgIncreaseMultiplier * manaRatio;
            float speedMultiplier = elementalEff.speedIncreaseMultiplier * manaRatio;
            if (Navigation != null) {
                // Adds only the change since the last update; a previous bonus of 0.2 and a new
                // one of 0.3 adds 0.1.
                Navigation.WalkSpeedMultiplier += speedMultiplier - speedMultiplierAdded;
            }
            speedMultiplierAdded = speedMultiplier;
            TileLogger.Log(this, new TileLogger.TileLogHandler(delegate {
                return "Absorb mana " + manaAmount + " out of " + totalManaAmount + " between " + shares.Count + " (" + Mana + "/" + MaxMana + ") dmgMultiplier " + dmgMultiplier + " speedMultiplierAdded " + speedMultiplierAdded;
            }));
            if (Mana == MaxMana) {
                OnMaxManaReached();
            }
            if (this.ManaAdded != null) {
                this.ManaAdded(addedMana, base.Entity);
            }
            if (this.ManaChanged != null) {
                this.ManaChanged();
            }
        }
    }

    private void OnMaxManaReached() {
        TileLogger.Log(this, new TileLogger.TileLogHandler(delegate {
            return "Max mana reached!";
        }));
        CastData castData = CastData.CreateSelfCast(base.Entity);
        foreach (EffectTemplate item in elementalEff.fullManaEffect) {
            base.EffectsCaster.Add(castData, item);
        }
    }

    public override void ProduceAttack(AttackData attackData) {
        attackData.Damage *= dmgMultiplier;
    }

    public override void OnRemoved() {
        base.OnRemoved();
        if (base.Status.ManaDisplay == this) {
            base.Status.ManaDisplay = null;
        }
        if (Navigation != null) {
            Navigation.WalkSpeedMultiplier -= speedMultiplierAdded;
        }
        base.World.ForEachComponent(delegate (ManaAwareWorldComponent w) {
            w.UnregisterManaAware(this);
        });
        if (Mana >= MaxMana) {
            CastData castData = CastData.CreateSelfCast(base.Entity);
            foreach (AbilityTemplate item in elementalEff.fullManaDeathAbility) {
                Abilities.CastCustomAbilityImmediately(item, castData);
            }
        } else if (Mana >= MaxMana * 0.33f) {
            CastData castData = CastData.CreateSelfCast(base.Entity);
            foreach (AbilityTemplate item in elementalEff.normalManaDeathAbility) {
                Abilities.CastCustomAbilityImmediately(item, castData);
            }
        }
    }
}
