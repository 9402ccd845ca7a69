/*
 * Raises the host's max health while attached and lowers it by a recomputed amount on removal. A
 * non-additive value is a fraction of template hp: 0.2 with hp 500 adds 100. The same amount goes
 * into stat settings as EffHealthAdd.
 */
using com.torvinex.wolf.config;

public class EntityBonusHealthEffect : EntityEffect
{
    BonusHealthEffect eff;

    public EntityBonusHealthEffect(EffectTemplate effectTemplate)
        : base(effectTemplate)
    {
        this.eff = effectTemplate.bonusHealth;
    }

    public override void SetParent(TileEntity parent)
    {
        base.SetParent(parent);

        float amountToAdd = GetAmountToAdd();
        Status.AddMaxhealth(amountToAdd);
    }

    public override void OnRemoved()
    {
        base.OnRemoved();

        float amountToAdd = GetAmountToAdd();
        Status.AddMaxhealth(-amountToAdd);
    }

    private float GetAmountToAdd()
    {
        float amountToAdd = eff.value;
        if (!eff.additive)
        {
            amountToAdd *= Template.hp;
        }

        return amountToAdd;
    }

    public override void ApplyToEntityStatSetting(EntityStatSettings settings)
    {
        base.ApplyToEntityStatSetting(settings);

        settings.EffHealthAdd += GetAmountToAdd();
    }
}
