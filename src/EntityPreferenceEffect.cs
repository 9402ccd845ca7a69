/*
 * Overrides the entity's navigation preferences with the template's list while attached and clears
 * the override on removal.
 */
using com.torvinex.wolf.config;

public class EntityPreferenceEffect : EntityEffect {
    public EntityPreferenceEffect(EffectTemplate effectTemplate) : base(effectTemplate) {
    }

    public override void SetParent(TileEntity parent) {
        base.SetParent(parent);
        if (Navigation != null && EffectTemplate.preferenceEffect != null) {
            Navigation.OverridePreferences = EffectTemplate.preferenceEffect.preferences;
        }
    }

    public override void OnRemoved() {
        base.OnRemoved();
        if (Navigation != null) {
            // Sets null rather than restoring any override that existed before this effect.
            Navigation.OverridePreferences = null;
        }
    }

    public static bool CanApply(CastData castData) {
        return castData.Target.Abilities.HasAbilities;
    }
}
