/*
 * Hands stored resources to the offensive owner as the entity takes damage, and passes the
 * remainder on removal.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class ResourceStealableEffect : EntityEffect {
    private EntityResourceStorage storage;

    public ResourceStealableEffect() : base(null) {
    }

    public override void SetParent(TileEntity parent) {
        base.SetParent(parent);
        storage = Entity.FindComponent<EntityResourceStorage>();
    }

    public override int Priority {
        get {
            return -1000;
        }
    }

    public override void ReceiveAttack(AttackData attackData) {
        if (storage != null) {
            // The share is damage over current health, clamped to 0..1; 30 damage against 120
            // health transfers 25 percent.
            float share = Mathf.Clamp(attackData.Damage / (float)Status.Health, 0f, 1f);
            storage.TransferResourcePercent(share, World.OffensiveOwner);
        }
    }

    public override void OnRemoved() {
        base.OnRemoved();
        if (storage != null) {
            storage.TransferResourcePercent(1f, World.OffensiveOwner);
        }
    }
}
