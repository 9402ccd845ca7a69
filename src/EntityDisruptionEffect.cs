/*
 * Disables an entity while the effect is attached and fires configured abilities when it ends.
 * Attaching adds a busy lock, drops collider and targetability and tells any nav obstacle; removal
 * reverses those three and casts each destroy-effect ability with the entity as both producer and
 * target.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class EntityDisruptionEffect : EntityEffect {
    private AbilityTemplate[] abilities;

    public EntityDisruptionEffect(EffectTemplate template) : base(template) {
        // abilities stays null without a destroy-effect block, so removal casts nothing.
        if (template != null && (object)template.abilityOnDestroyEffect != null) {
            abilities = template.abilityOnDestroyEffect.abilities;
        }
    }

    public override void SetParent(TileEntity parent) {
        base.SetParent(parent);
        Status.AddBusyLocker(this);
        Position.ReleaseCollider();
        Status.ReleaseTargetable();
        EntityNavObstacle entityNavObstacle = parent.FindComponent<EntityNavObstacle>();
        if (entityNavObstacle != null) {
            entityNavObstacle.OnDisrupted();
        }
    }

    public override void OnRemoved() {
        base.OnRemoved();
        Status.RemoveBusyLocker(this);
        Position.RetainCollider();
        Status.RetainTargetable();
        if (abilities != null) {
            CastData castData = new CastData(Entity, Entity, CenterPosition);
            foreach (AbilityTemplate template in abilities) {
                Caster.Cast(template, castData);
            }
        }
    }
}
