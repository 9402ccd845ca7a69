/*
 * Makes the entity busy, collider-free and untargetable while attached, and restores all three on
 * removal if the entity is still set.
 */
using com.torvinex.wolf.config;

public class EntitySleepEffect : EntityEffect {
    public EntitySleepEffect(EffectTemplate effectTemplate) : base(effectTemplate) {
    }

    public override void SetParent(TileEntity parent) {
        base.SetParent(parent);
        // The busy lock is keyed on the status component itself, not on this effect.
        parent.Status.AddBusyLocker(parent.Status);
        Entity.Position.ReleaseCollider();
        parent.Status.ReleaseTargetable();
    }

    public override void OnRemoved() {
        base.OnRemoved();
        if (Entity != null) {
            Entity.Status.RemoveBusyLocker(Entity.Status);
            Entity.Position.RetainCollider();
            Entity.Status.RetainTargetable();
        }
    }
}
