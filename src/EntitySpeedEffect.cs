/*
 * Scales walk and cast speed multipliers while attached and divides them back out on removal.
 * Since multiplication commutes, other effects applied in between do not change the restored value
 * beyond float rounding.
 */
using com.torvinex.wolf.config;

public class EntitySpeedEffect : EntityEffect {
    private SpeedEffect speedEffect;

    public EntitySpeedEffect(EffectTemplate effectTemplate) : base(effectTemplate) {
        speedEffect = effectTemplate.speedEffect;
    }

    public override void SetParent(TileEntity parent) {
        base.SetParent(parent);
        if (speedEffect != null) {
            // A zero factor means the setting is unused; skipping it also keeps the division on
            // removal from dividing by zero.
            if (speedEffect.walkSpeedMulti != 0f) {
                Navigation.WalkSpeedMultiplier *= speedEffect.walkSpeedMulti;
            }
            if (speedEffect.castSpeedMulti != 0f) {
                Abilities.CastSpeedMultiplier *= speedEffect.castSpeedMulti;
            }
        }
    }

    public override void OnRemoved() {
        base.OnRemoved();
        if (speedEffect != null) {
            if (speedEffect.walkSpeedMulti != 0f) {
                Navigation.WalkSpeedMultiplier /= speedEffect.walkSpeedMulti;
            }
            if (speedEffect.castSpeedMulti != 0f) {
                Abilities.CastSpeedMultiplier /= speedEffect.castSpeedMulti;
            }
        }
    }

    public static bool CanApply(CastData castData) {
        return castData.Target.Abilities.HasAbilities;
    }

    /// <summary>
    /// Mirrors the same factors into the stat settings.
    /// </summary>
    public override void ApplyToEntityStatSetting(EntityStatSettings settings) {
        base.ApplyToEntityStatSetting(settings);
        if (speedEffect == null) {
            return;
        }
        if (speedEffect.castSpeedMulti != 0f) {
            settings.EffCastSpeedMulti *= speedEffect.castSpeedMulti;
        }
        if (speedEffect.walkSpeedMulti != 0f) {
            settings.EffWalkSpeedMulti *= speedEffect.walkSpeedMulti;
        }
    }
}
