/*
 * Casts a battle boost's ability through the cast's producer, and lists the targets the world's
 * ability caster finds eligible for that ability.
 */
using com.torvinex.wolf.config;
using System.Collections.Generic;

public class BattleBoostHelper
{
    public static void Cast(CastData castData, BattleBoost boost)
    {
        castData.Producer.Abilities.CastCustomAbility(boost.ability, castData, null, null);
    }

    public static List<TileEntity> FindEligibleTargets(CastData castData, BattleBoost boost)
    {
        List<TileEntity> allMatches = new List<TileEntity>();
        List<TileEntity> found = castData.World.AbilitiesCaster.FindEligibleTargets(boost.ability, castData);
        foreach (TileEntity target in found)
        {
            // Drops duplicate targets and keeps the first-found order. The check uses a linear
            // Contains.
            if (!allMatches.Contains(target))
            {
                allMatches.Add(target);
            }
        }
        return allMatches;
    }
}
