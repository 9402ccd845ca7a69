/*
 * Deals a share of incoming damage back to its enemy source when the damage type matches and the
 * source is targetable and within range.
 */
using com.torvinex.wolf.config;

public class EntityReflectDmgEffect : EntityEffect {
    private ReflectDmgEffect template;

    public EntityReflectDmgEffect(EffectTemplate effectTemplate) : base(effectTemplate) {
        template = effectTemplate.reflectDmgEffect;
    }

    public override void ReceiveAttack(AttackData attackData) {
        base.ReceiveAttack(attackData);
        if (template != null && template.percentage != 0f && (template.damageTypes.Length == 0 || ArrayUtils.Contains(template.damageTypes, attackData.Type))) {
            TileEntity attacker = attackData.Attacker;
            // Damage from a projectile is reflected onto the projectile's parent entity instead.
            if (attacker != null && attacker.Template is ProjectileTemplate && attacker.ParentEntity != null) {
                attacker = attacker.ParentEntity;
            }
            // A maxDistance of zero or less means no range limit.
            if (attacker != null && attacker.Targetable && Owner.IsEnemy(attacker) && (template.maxDistance <= 0f || Position.IsInRange(attacker, template.maxDistance))) {
                // Example: 40 damage at percentage 0.25 reflects 10, and a troop damageMultiplier
                // of 2 below reduces that to 5.
                float reflectedDamage = attackData.Damage * template.percentage;
                if (Entity != null && Entity.TemplateAsTroop != null && Entity.TemplateAsTroop.damageMultiplier != 0f) {
                    reflectedDamage /= Entity.TemplateAsTroop.damageMultiplier;
                }
                CastData common = new CastData(Entity, attacker, attacker.CenterPosition);
                Caster.DoDamage(common, reflectedDamage, attackData.Type, 0f);
                TileLogger.Log(this, new TileLogger.TileLogHandler(delegate {
                    return "Reflect " + reflectedDamage + " dmg back to " + attacker;
                }));
            }
        }
    }
}
