/*
 * Keeps an entity asleep until an enemy comes within awake range or it is attacked, then casts a
 * wake ability and removes itself. The first Tick starts sleep by casting the sleeping ability or,
 * without one, adding a busy lock; while asleep it scans for enemies once per second when an awake
 * range is set.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public class EntitySleepingGuardEffect : EntityEffect {
    private SleepingGuardEffect template;

    private bool started;

    private bool isawake;

    private float scanDelay = 1f;

    public EntitySleepingGuardEffect(EffectTemplate effectTemplate) : base(effectTemplate) {
        template = effectTemplate.sleepingGuardEffect;
    }

    public override void Tick(float deltaTime) {
        base.Tick(deltaTime);

        if (!started) {
            this.started = true;
            if (template.sleepingAbility != null) {
                Abilities.CastCustomAbility(template.sleepingAbility, CastData.CreateSelfCast(Entity));
            } else {
                Status.AddBusyLocker(this);
            }
        }

        // Removal happens on the Tick after waking, not inside Wake, so a wake caused by an attack
        // leaves the effect attached until the next tick.
        if (this.isawake) {
            Remove();
        } else if (this.template.awakeRange > 0f) {
            this.scanDelay -= deltaTime;
            if (!(this.scanDelay > 0f)) {
                this.scanDelay = 1f;
                // Returning false stops the scan at the first enemy found within range.
                World.Tiles.ForEachEntityInRange(CenterPosition, 0f, this.template.awakeRange, delegate(TileEntity entity, float distance) {
                    if (distance <= this.template.awakeRange && Owner.IsEnemy(entity)) {
                        this.Wake();
                        return false;
                    }
                    return true;
                });
            }
        }
    }

    public override void ReceiveAttack(AttackData attackData) {
        base.ReceiveAttack(attackData);
        this.Wake();
    }

    private void Wake() {
        // The flag makes repeated attacks or scans wake only once.
        if (!this.isawake) {
            Status.RemoveBusyLocker(this);
            if (template.awakingAbility != null) {
                Debug.Log(this.template.awakingAbility.id);
                Abilities.CastCustomAbility(template.awakingAbility, CastData.CreateSelfCast(Entity));
            }

            this.isawake = true;
        }
    }
}
