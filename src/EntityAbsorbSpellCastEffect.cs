/*
 * Counts stacks each time the attacker side casts a boost, up to maximumStacks, and can show them
 * through the host's mana display. SetParent subscribes to BoostCasted and OnRemoved unsubscribes,
 * so the handler only runs while the effect is attached. When newAbilities is set, the stack that
 * brings the count to one swaps the primary ability for the first new ability, and the next attack
 * or removal restores the template's first ability.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class EntityAbsorbSpellCastEffect : EntityEffect, ManaAwareEntity, ManaDisplayable
{
    private AbsorbSpellCastEffect eff;
    private uint chains;
    private uint stacks;
    private Model haveStacksOverlay;

    public event System.Action<uint, uint, UnityAsset> ChargeGained;
    public event System.Action<int, TileEntity> ManaAdded;
    public event System.Action ManaChanged;

    public int Mana
    {
        get;
        private set;
    }

    public int MaxMana
    {
        get;
        private set;
    }

    public EntityAbsorbSpellCastEffect(EffectTemplate effectTemplate)
        :
        base(effectTemplate)
    {
        this.eff = effectTemplate.absorbSpellCast;
        // Mana mirrors the stack count only when showStacksInMana is set; otherwise both Mana and
        // MaxMana stay 0.
        this.stacks = eff.startingStacks;

        if (eff.showStacksInMana)
        {
            this.Mana = (int)stacks;
            this.MaxMana = (int)eff.maximumStacks;
        }
    }

    public override void SetParent(TileEntity parent)
    {
        base.SetParent(parent);

        WorldAttackerState worldState = World.AttackerState;
        if (worldState != null)
            worldState.BoostCasted += HandleSpellCasted;

        if (eff.showStacksInMana)
        {
            Status.ManaDisplay = this;
            World.ForEachComponent<ManaAwareWorldComponent>(w => w.RegisterManaAware(this));

            if (ManaChanged != null)
            {
                ManaChanged();
            }
        }
    }

    private void HandleSpellCasted(BattleBoost obj)
    {
        // With addChains set, chains accumulate over boosts; otherwise each boost resets the count
        // to the configured value.
        if (eff.addChains)
        {
            chains += eff.chains;
        }
        else
        {
            chains = eff.chains;
        }

        // At the cap no events fire and Mana stays put, but chains still update.
        if (stacks < eff.maximumStacks)
        {
            ++stacks;

            if (ChargeGained != null)
            {
                ChargeGained(stacks, eff.maximumStacks, eff.absorbEffectPrefab);
            }

            if (eff.showStacksInMana)
            {
                ++Mana;
                if (ManaAdded != null)
                {
                    ManaAdded(1, Entity);
                }

                if (ManaChanged != null)
                {
                    ManaChanged();
                }
            }
        }

        if (eff.newAbilities.Length > 0)
        {
            // Checked after the increment, so it runs when this boost made the count 1, or on
            // every boost when maximumStacks is 1 and the count stays there.
            if (stacks == 1)
            {
                Abilities.OverridePrimaryAbility(eff.newAbilities[0]);
            }
            Logger.Debug(Abilities.PrimaryAbility.id);
        }

        TileLogger.Log(this, () => "Absorb Spell Cast Stacks: " + stacks + " / " + eff.maximumStacks);
    }

    public override void ProduceAttack(AttackData attackData)
    {
        base.ProduceAttack(attackData);

        if (eff.newAbilities.Length > 0)
        {
            Abilities.OverridePrimaryAbility(EntityTemplateCommonUtils.GetAbilities(Template)[0]);
        }
    }

    public override void OnRemoved()
    {
        base.OnRemoved();

        if (World != null && World.AttackerState != null)
            World.AttackerState.BoostCasted -= HandleSpellCasted;

        if (eff.newAbilities.Length > 0)
        {
            Abilities.OverridePrimaryAbility(EntityTemplateCommonUtils.GetAbilities(Template)[0]);
        }

        // Only clears the display when it still points here, leaving any other display set later
        // in place.
        if (eff.showStacksInMana && Status.ManaDisplay == this)
        {
            Status.ManaDisplay = null;
        }
    }

    public bool CanAbsorbMana(TileEntity giver, int mana)
    {
        return false;
    }

    public void AbsorbMana(TileEntity giver, int totalManaAmount, List<ManaAwareEntity> shares)
    {
    }

    string GetName()
    {
        return "Absorb Spell Cast Stacks: " + stacks + " / " + eff.maximumStacks;
    }
}
