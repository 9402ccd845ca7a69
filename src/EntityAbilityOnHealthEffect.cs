/*
 * Casts abilities when the host's health lies in a configured range after being attacked.
 * ReceiveAttack only marks the effect invalidated; the next Tick checks health, casts on self,
 * toward the producer and from the producer, spends one ammo, and removes the effect once ammo
 * runs out.
 */
using com.torvinex.wolf.config;

public class EntityAbilityOnHealthEffect : EntityEffect
{
    private AbilityOnHealthEffect template;

    private bool invalidated = false;
    private uint ammoLeft;

    public EntityAbilityOnHealthEffect(EffectTemplate effectTemplate)
        :
        base(effectTemplate)
    {
        this.template = effectTemplate.abilityOnHealthEffect;

        // An ammo of 0 is taken as no limit and becomes int.MaxValue.
        this.ammoLeft = this.template.ammo;
        if (this.ammoLeft == 0)
        {
            this.ammoLeft = int.MaxValue;
        }
    }

    public override void Tick(float deltaTime)
    {
        base.Tick(deltaTime);

        if (invalidated)
        {
            TryCast();

            if (ammoLeft == 0)
            {
                Remove();
            }
        }
    }

    private void TryCast()
    {
        // Clearing the flag first means several attacks in one tick give a single attempt.
        invalidated = false;
        if (ammoLeft == 0)
        {
            return;
        }

        // With percentage set the range is read against the health ratio, else against absolute
        // health; a null range matches any health.
        float health = template.percentage ? Status.HealthRatio : Status.Health;
        if (template.healthRange == null || (health >= template.healthRange.min && health <= template.healthRange.max))
        {
            TileEntity effectParent = CastData.Producer;
            TileLogger.Log(this, () => "AbilityOnHealthEffect triggered: " + this.EffectTemplate.id + " ammoLeft=" + ammoLeft + " health=" + health + " effectParent=" + effectParent);

            if (this.template.abilities != null && this.template.abilities.Length > 0)
            {
                CastData castData = CastData.CreateSelfCast(this.Entity);
                foreach (var ability in this.template.abilities)
                {
                    Caster.Cast(ability, castData);
                }
            }

            if (template.abilityToParent != null)
            {
                TileLogger.Log(this, () => "AbilityOnHealthEffect abilityToParent: " + template.abilityToParent);
                Abilities.TryCastAbility(template.abilityToParent, new CastData(Entity, effectParent, Entity.CenterPosition));
            }

            if (template.abilityFromParent != null)
            {
                TileLogger.Log(this, () => "AbilityOnHealthEffect abilityFromParent: " + template.abilityFromParent);
                effectParent.Abilities.TryCastAbility(template.abilityFromParent, new CastData(effectParent, Entity, effectParent.CenterPosition));
            }

            // Ammo is only spent when health was in range, so out-of-range hits cost nothing.
            --ammoLeft;
        }
    }

    public override void OnRemoved()
    {
        // A hit not yet handled when the entity itself is gone still gets one last attempt.
        if (invalidated && Entity.IsRemoved)
        {
            TryCast();
        }

        base.OnRemoved();
    }

    public override void ReceiveAttack(AttackData attackData)
    {
        base.ReceiveAttack(attackData);

        invalidated = true;
    }
}
