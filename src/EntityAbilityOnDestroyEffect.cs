/*
 * Fires the configured abilities when the host entity is removed while dead, casting with the
 * original cast data when useOriginalCaster is set and that data exists, otherwise as a self cast;
 * it can also raise a building's mana output by one.
 */
using com.torvinex.wolf.config;

public class EntityAbilityOnDestroyEffect : EntityEffect
{
    private AbilityOnDestroyEffect eff;

    public EntityAbilityOnDestroyEffect(EffectTemplate effectTemplate)
        :
        base(effectTemplate)
    {
        if (effectTemplate != null)
        {
            this.eff = effectTemplate.abilityOnDestroyEffect;
        }
    }

    public override void OnRemoved()
    {
        if (eff != null && Entity.Status.Dead)
        {
            CastData castData = eff.useOriginalCaster && CastData != null ? CastData : CastData.CreateSelfCast(Entity);
            foreach (var ability in eff.abilities)
            {
                Caster.Cast(ability, castData);
            }
        }

        base.OnRemoved();
    }

    public override int GetManaProduced(int current)
    {
        if (eff != null && eff.giveExtraMana)
        {
            BuildingTemplate b = Entity.TemplateAsBuilding;
            // Only buildings whose template mana is above zero get the extra point.
            if (b != null && b.mana > 0)
            {
                ++current;
            }
        }

        return current;
    }
}
