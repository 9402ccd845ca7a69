/*
 * Builds one EntityOwner per world player when the world is set, keeping the list ordered so that
 * a player's index is also its position in AllOwners. It then answers lookups and enemy totals
 * over that list. During setup, perks can scale the defender's max-health multiplier. When the
 * matching game feature flags are on, player index 1 receives damage-modifier effects built from
 * templates this component creates once and caches.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class WorldEntityOwners : TileWorldComponent
{
    /// <summary>
    /// Filled in player-index order by SetWorld; UserOwner and GetOwner rely on position i holding
    /// the owner of player i.
    /// </summary>
    public List<EntityOwner> AllOwners = new List<EntityOwner>();

    public WorldEntityOwners()
    {
    }

    public override void SetWorld(TileWorld world)
    {
        base.SetWorld(world);

        var godMode = GameFeatures.Instance.GamePlay_WhosYourDaddy;
        var powerMode = GameFeatures.Instance.GamePlay_PowerOverwhelming;
        var powerDownMode = GameFeatures.Instance.GamePlay_PowerUnderwhelming;

        // players is the same list object as world.Setup.Players, so the sort reorders the setup's
        // own list and the loop below walks it in sorted order.
        List<WorldPlayerInfo> players = world.Setup.Players;
        players.Sort((p1, p2) => p1.Index - p2.Index); // Ensure sorting by index to ensure proper player order
        foreach (WorldPlayerInfo info in world.Setup.Players)
        {
            // Indices must run 0, 1, 2 with no gaps or repeats, because each must equal the number
            // of owners added so far: for 0, 2 the second throws (2 != 1), and for 0, 0 it throws
            // too (0 != 1).
            if (info.Index != AllOwners.Count)
            {
                throw new Exception("Player index and infos order did not match for index: " + info.Index);
            }

            EntityOwner owner = world.Factory.CreatePlayerEntity(info);
            AllOwners.Add(owner);

            if (info.Perks != null && info.Index == WorldSetup.DEFENDER_IDX)
            {
                // The perk multiplies the owner's current MaxHealthMultiplier and the result
                // replaces it; only a result other than 1 is logged.
                float multi = info.Perks.GetMultipliedValue(PerkModifierType.DefensiveHpMultiplier, owner.MaxHealthMultiplier);
                owner.MaxHealthMultiplier = multi;
                if (multi != 1)
                {
                    world.WorldSession.RecordLog("Def HealthMultiplier:{0}", multi.ToString("0.000"));
                }
            }

            // God and power effects can stack; if both power flags are set, the power-up branch
            // wins.
            if (info.Index == 1)
            {
                if (godMode)
                {
                    AttachGodModeEffects(owner.Entity);
                    world.WorldSession.RecordLog("CHEAT:GOD");
                }

                if (powerMode)
                {
                    AttachPowerModeEffects(owner.Entity, 1000);
                    world.WorldSession.RecordLog("CHEAT:POWER");
                }
                else if (powerDownMode)
                {
                    AttachPowerModeEffects(owner.Entity, 0.1f);
                    world.WorldSession.RecordLog("CHEAT:UNPOWER");
                }
            }
        }
    }

    public EntityOwner UserOwner
    {
        get
        {
            // Null when the setup has no user player; otherwise this relies on the index ordering
            // enforced in SetWorld.
            return World.Setup.UserPlayer == null ? null : AllOwners[World.Setup.UserPlayer.Index];
        }
    }

    public EntityOwner GetOwner(int index)
    {
        return AllOwners != null && AllOwners.Count > index ? AllOwners[index] : null;
    }

    /// <summary>
    /// Adds TroopCount of each owner whose IsEnemy(owner) is true; 0 when none qualify.
    /// </summary>
    public int GetEnemyTroopCount(EntityOwner owner)
    {
        int count = 0;
        for (int i = AllOwners.Count - 1; i >= 0; i--)
        {
            EntityOwner entityOwner = AllOwners[i];
            if (entityOwner.IsEnemy(owner))
            {
                count += entityOwner.TroopCount;
            }
        }
        return count;
    }

    public int GetEnemyBuildingMana(EntityOwner owner)
    {
        int mana = 0;
        for (int i = AllOwners.Count - 1; i >= 0; i--)
        {
            EntityOwner entityOwner = AllOwners[i];
            if (entityOwner.IsEnemy(owner))
            {
                mana += entityOwner.BuildingsMana;
            }
        }
        return mana;
    }

    /// <summary>
    /// Count is read once, so owners added by the callback are not visited in this pass.
    /// </summary>
    public void ForEachOwner(Action<EntityOwner> callback)
    {
        for (int i = 0, count = AllOwners.Count; i < count; i++)
        {
            callback(AllOwners[i]);
        }
    }

    public int GetEnemyEntitiesCount(EntityOwner owner)
    {
        return GetEnemyTroopCount(owner) + GetEnemyBuildingMana(owner);
    }

    /// <summary>
    /// Walks backward so a removal does not shift unvisited entries, and matches by template
    /// reference.
    /// </summary>
    private void RemoveGodModeEffects(TileEntity entity)
    {
        List<EntityEffect> entityEffects = entity.Effects.List;
        for (int i = entityEffects.Count - 1; i >= 0; i--)
        {
            if (entityEffects[i].EffectTemplate == godModeEffect)
            {
                entity.Effects.RemoveEffect(entityEffects[i]);
            }
        }
    }

    /// <summary>
    /// The template, with a damage-receiving modifier of value 0, is built on the first call and
    /// cached; later calls cast that same instance.
    /// </summary>
    private void AttachGodModeEffects(TileEntity entity)
    {
        if (godModeEffect == null)
        {
            var setup = new EffectTemplate(Config.Root);
            var godMode = new DamageModifierEffect(Config.Root);
            godMode.value = 0;
            setup.dmgReceivingModifier = godMode;
            godModeEffect = setup;
        }
        EffectsCaster.SelfCast(entity, godModeEffect);
    }

    private EffectTemplate godModeEffect;

    private void RemovePowerModeEffects(TileEntity entity)
    {
        List<EntityEffect> entityEffects = entity.Effects.List;
        for (int i = entityEffects.Count - 1; i >= 0; i--)
        {
            if (entityEffects[i].EffectTemplate == powerModeEffect)
            {
                entity.Effects.RemoveEffect(entityEffects[i]);
            }
        }
    }

    /// <summary>
    /// The multiplier is read only when the cached template is first built; later calls cast that
    /// template unchanged.
    /// </summary>
    private void AttachPowerModeEffects(TileEntity entity, float multiplier)
    {
        if (powerModeEffect == null)
        {
            var setup = new EffectTemplate(Config.Root);
            var powerMode = new DamageModifierEffect(Config.Root);
            powerMode.value = multiplier;
            setup.dmgProductionModifier = powerMode;
            powerModeEffect = setup;
        }
        EffectsCaster.SelfCast(entity, powerModeEffect);
    }

    private EffectTemplate powerModeEffect;
}
