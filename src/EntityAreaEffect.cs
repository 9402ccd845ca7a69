/*
 * Keeps a set of effects on every entity near the host that its abilities can target. Every 0.25
 * seconds Tick rebuilds the target list and passes it to CustomEffectsManager, which removes the
 * effects from entities that dropped out and adds them to newcomers, keeping a per-target list of
 * what it added. Removing this effect removes all effects still tracked.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class EntityAreaEffect : EntityEffect
{
    private const float UpdateFreq = 0.25f;

    private AreaEffect areaEffect;

    private CustomEffectsManager manager;

    /// <summary>
    /// Starts at 0, so the first tick scans right away.
    /// </summary>
    private float delayLeft;

    public EntityAreaEffect(EffectTemplate effectTemplate)
        :
        base(effectTemplate)
    {
        this.areaEffect = effectTemplate.areaEffect;
    }

    public override void SetParent(TileEntity parent)
    {
        base.SetParent(parent);

        // The manager is only made once a parent is set, with the host as producer, so Tick and
        // OnRemoved need SetParent first.
        manager = new CustomEffectsManager(Entity);
        if (CastData != null)
        {
            manager.CastData.Modifier = CastData.Modifier;
        }
    }

    public override void Tick(float deltaTime)
    {
        delayLeft -= deltaTime;
        if (delayLeft <= 0 && areaEffect != null)
        {
            delayLeft = UpdateFreq;
            List<TileEntity> newTargets = new List<TileEntity>();
            Tiles.ForEachEntityInRange(
                                       CenterPosition,
                                       -areaEffect.range,
                                       areaEffect.range,
                                       (t, distance) =>
                                       {
                                           if (Entity.Abilities.CanCastToTarget(t, areaEffect.targets, areaEffect.targetableFlags, null))
                                           {
                                               newTargets.Add(t);
                                           }
                                           return true;
                                       });

            manager.Update(newTargets, areaEffect.effect);
        }

        base.Tick(deltaTime);
    }

    public override void OnRemoved()
    {
        base.OnRemoved();

        manager.RemoveAll();
    }
}

/// <summary>
/// Tracks which effects it added to each target so it removes only those, not others the target
/// holds.
/// </summary>
public class CustomEffectsManager
{
    private List<TileEntity> activeTargets = new List<TileEntity>();

    private Dictionary<TileEntity, List<EntityEffect>> effectsToTargetMap = new Dictionary<TileEntity,List<EntityEffect>>();

    public CustomEffectsManager(TileEntity entity)
    {
        CastData = new CastData(entity, entity, UnityEngine.Vector3.zero);
    }

    public CastData CastData
    {
        get;
        private set;
    }

    public void Update(List<TileEntity> newTargets, IEnumerable<EffectTemplate> effectTemplates)
    {
        // Walked backwards so RemoveAt does not skip entries; targets already removed from the
        // world are dropped from the bookkeeping without touching their effects.
        for (int i = activeTargets.Count - 1; i >= 0; --i)
        {
            TileEntity target = activeTargets[i];
            if (!newTargets.Contains(target))
            {
                if (!target.IsRemoved)
                {
                    foreach (var effect in effectsToTargetMap[target])
                    {
                        target.Effects.RemoveEffect(effect);
                    }
                }

                effectsToTargetMap.Remove(target);
                activeTargets.RemoveAt(i);
            }
        }

        for (int i = newTargets.Count - 1; i >= 0; --i)
        {
            TileEntity target = newTargets[i];
            if (!activeTargets.Contains(target))
            {
                // One CastData is reused, with its target and position pointed at each new target
                // before that target's effects are made.
                CastData.Target = target;
                CastData.TargetPosition = target.CenterPosition;

                List<EntityEffect> effects = new List<EntityEffect>();
                TileEntity producer = CastData.Producer;
                foreach (var effectTemplate in effectTemplates)
                {
                    // AddAndReturnList skips the resistance roll but keeps the stacking rule, so a
                    // full stack adds nothing for this target.
                    effects.AddRange(producer.EffectsCaster.AddAndReturnList(CastData, effectTemplate));
                }

                effectsToTargetMap[target] = effects;
                activeTargets.Add(target);
            }
        }
    }

    /// <summary>
    /// Removes every tracked effect from targets still present.
    /// </summary>
    public void RemoveAll()
    {
        for (int i = activeTargets.Count - 1; i >= 0; --i)
        {
            TileEntity target = activeTargets[i];
            if (!target.IsRemoved)
            {
                foreach (var effect in effectsToTargetMap[target])
                {
                    target.Effects.RemoveEffect(effect);
                }
            }
        }
    }
}
