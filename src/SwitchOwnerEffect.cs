/*
 * Makes the entity act for the cast producer's owner while attached, then reverts to its real
 * owner; both changes clear the navigation target.
 */
using com.torvinex.wolf.config;

public class SwitchOwnerEffect : EntityEffect {
    private EntityOwner TargetOwner;

    public SwitchOwnerEffect(EffectTemplate effectTemplate) : base(effectTemplate) {
    }

    public override void SetParent(TileEntity parent) {
        base.SetParent(parent);
        TargetOwner = CastData.Producer.Owner;
        if (TargetOwner != null) {
            Entity.AssumedOwner = TargetOwner;
            // Clearing the target drops any target chosen under the previous owner.
            Navigation.SetTargetEntity(null);
        }
    }

    public override void OnRemoved() {
        base.OnRemoved();
        if (TargetOwner != null) {
            Entity.AssumedOwner = Entity.Owner;
            Navigation.SetTargetEntity(null);
        }
    }

    public static bool CanApply(CastData castData) {
        return castData.Target.Abilities.HasAbilities;
    }
}
