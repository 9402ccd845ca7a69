/*
 * Adds the template's tags to the entity while attached and removes the same tags on removal;
 * without a modify-tag block it does nothing.
 */
using com.torvinex.wolf.config;

public class EntityModifyTagEffect : EntityEffect {
    private ModifyTagEffect template;

    public EntityModifyTagEffect(EffectTemplate effectTemplate) : base(effectTemplate) {
        template = effectTemplate.modifyTagEffect;
    }

    public override void SetParent(TileEntity parent) {
        base.SetParent(parent);
        if (template != null) {
            foreach (string addTag in template.addTags) {
                Entity.AddTag(addTag);
            }
        }
    }

    public override void OnRemoved() {
        base.OnRemoved();
        if (template != null) {
            // Iterates the same addTags list as attachment, keeping the two steps symmetric.
            foreach (string addTag in template.addTags) {
                Entity.RemoveTag(addTag);
            }
        }
    }
}
