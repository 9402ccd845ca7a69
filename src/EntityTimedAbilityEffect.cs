/*
 * Runs an effect's timed abilities. Timings, sorted by minimum time, become active as the effect
 * ages. An active timing fires its abilities once its enemy-count condition holds, and the effect
 * then removes itself. If the effect is removed before any timing was taken, the fallback
 * abilities are cast instead; if it is removed while a timing waits unfired, that timing fires.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class EntityTimedAbilityEffect : EntityEffect
{
    private float time;
    private float nextTimingTime;
    private bool stopped;
    private TimedAbilityEffect template;
    private List<TimedAbilityEffectTiming> timings;
    private TimedAbilityEffectTiming activeTiming;

    public EntityTimedAbilityEffect(EffectTemplate effectTemplate) : base(effectTemplate)
    {
        template = effectTemplate.timedAbilityEffect;
        // The template's array is copied, so timings can be taken off this list while OnRemoved
        // still compares the list's length against the original.
        timings = new List<TimedAbilityEffectTiming>(template.timings);
        timings.Sort((TimedAbilityEffectTiming t1, TimedAbilityEffectTiming t2) => { return (int)(t1.minTime - t2.minTime); });
        
    }

    public override void Tick(float deltaTime)
    {
        base.Tick(deltaTime);

        time += deltaTime;

        // At most one timing is taken per tick. Until the first remaining timing is due,
        // nextTimingTime skips this check; once no timings remain, stopped ends it.
        if (!stopped && time >= nextTimingTime)
        {
            if (timings.Count > 0)
            {
                var timing = timings[0];
                if (time >= timing.minTime)
                {
                    // A newly reached timing replaces one still waiting on its condition. With
                    // timings at 2 and 5, the first becomes active at 2; if its condition is never
                    // met, the second takes over at 5.
                    activeTiming = timing;
                    timings.RemoveAt(0);

                    TileLogger.Log(this, () => {
                        return "ActiveTiming time = " + activeTiming.minTime;
                    });
                }
                else
                {
                    nextTimingTime = timing.minTime;
                }
            } else
            {
                stopped = true;
            }
        }

        ProcessActiveTiming();
    }

    private void ProcessActiveTiming()
    {
        if (activeTiming == null)
        {
            return;
        }

        uint prefCountReq = activeTiming.targetableCount;
        string[] targetableFlags = activeTiming.targetableFlags;
        // A timing with a required count and target flags waits for enough matching enemies within
        // its range; any other timing fires at once.
        if (prefCountReq > 0 && targetableFlags.Length > 0)
        {
            int count = 0;
            Tiles.ForEachEntityInRange(CenterPosition, 0, activeTiming.targetableRange, (TileEntity target, float distance) =>
            {
                if (Owner.IsEnemy(target) &&
                Abilities.MatchesTargetableTags(target, targetableFlags))
                {
                    count++;
                }
                // The callback returns true only while the count is below the requirement, so the
                // scan can end once the requirement is met.
                return count < prefCountReq;
            });

            if (count >= prefCountReq)
            {
                TileLogger.Log(this, () => {
                    return "TriggerTiming due to going above pref count, minTime=" + this.activeTiming.minTime;
                });
                TriggerTiming();
                // Removing the effect runs OnRemoved after TriggerTiming has cleared activeTiming;
                // the fallback stays out because a timing was taken off the list.
                Effects.RemoveEffect(this);
            }
        }
        else
        {
            TileLogger.Log(this, () => {
                return "TriggerTiming due to no pref, minTime=" + this.activeTiming.minTime;
            });
            TriggerTiming();
            Effects.RemoveEffect(this);
        }
    }

    private void TriggerTiming()
    {
        // Clearing activeTiming and setting stopped keep Tick from taking another timing and keep
        // OnRemoved from firing this one again.
        if (activeTiming != null)
        {
            TriggerAbilities(activeTiming.abilities);
            activeTiming = null;
            stopped = true;
        }
    }

    public override void OnRemoved ()
	{
        base.OnRemoved();

        if (activeTiming == null && timings.Count == template.timings.Length)
        {
            TriggerAbilities(template.fallbackAbility);
        } else if (!stopped) {
            TileLogger.Log(this, () => {
                return "TriggerTiming due to death. time = " + this.activeTiming.minTime;
            });
            TriggerTiming();
        }
	}

	private void TriggerAbilities(AbilityTemplate[] abilities)
    {
        // One self-cast data object is shared by every ability in the list; an empty list casts
        // nothing.
        if (abilities.Length == 0)
        {
            return;
        }
        CastData customData = CastData.CreateSelfCast(Entity);
        foreach (AbilityTemplate ability in abilities)
        {
            Abilities.CastCustomAbilityImmediately(ability, customData);
        }
    }
}
