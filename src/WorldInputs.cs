/*
 * Decides where troops, techniques and boosts may be deployed and turns screen input into deploy
 * positions. A point must first lie inside TroopDeployRect, which a deploy zone narrows and which
 * otherwise spans a large default square. Troops then need a free, deployable tile within the map
 * plus an edge margin, unless tagged deployAnywhere, which needs only the margin. Failed spots
 * fall back to nearby offsets, and screen points slightly past the margin are pulled onto it.
 */
using System;
using UnityEngine;
using com.torvinex.wolf.config;

public class WorldInputs : TileWorldComponent
{
    public Rect TroopDeployRect;

    public WorldInputs()
    {
        SetDeployRect(null);
    }

    /// <summary>
    /// Coordinates are rounded first (Mathf.RoundToInt sends .5 to even, so 2.5 becomes 2).
    /// Rect.Contains includes the min edge and excludes the max edge.
    /// </summary>
    public bool CanDeployTroop(float xFloat, float yFloat, TroopTemplate troop)
    {
        int x = Mathf.RoundToInt(xFloat);
        int y = Mathf.RoundToInt(yFloat);
        if (!TroopDeployRect.Contains(new Vector2(x, y)))
            return false;
        if (troop == null || !ArrayUtils.Contains(EntityTemplateCommonUtils.GetTags(troop), "deployAnywhere"))
            return CanDeployAt(x, y);
        return WithinEdge(x, y);
    }

    public bool CanDeployTechniqueAt(float xFloat, float yFloat)
    {
        int x = Mathf.RoundToInt(xFloat);
        int y = Mathf.RoundToInt(yFloat);
        if (!TroopDeployRect.Contains(new Vector2(x, y)))
            return false;
        return true;
    }

    public Vector2? GetDeployablePositionNear(float x, float y, TroopTemplate troop)
    {
        // The unrounded input is returned when it already works. Otherwise offsets of 3 and then 6
        // around the rounded point are tried, straight before diagonal, for at most 16 checks: a
        // blocked (10.4, 7) tries (7,7), (13,7), (10,10), (10,4) and then the diagonals.
        if (CanDeployTroop(x, y, troop))
            return new Vector2(x, y);
        x = Mathf.RoundToInt(x);
        y = Mathf.RoundToInt(y);
        for (int dist = 3; dist <= 6; dist += 3)
        {
            if (CanDeployTroop(x - dist, y, troop))
                return new Vector2(x - dist, y);
            if (CanDeployTroop(x + dist, y, troop))
                return new Vector2(x + dist, y);
            if (CanDeployTroop(x, y + dist, troop))
                return new Vector2(x, y + dist);
            if (CanDeployTroop(x, y - dist, troop))
                return new Vector2(x, y - dist);
            if (CanDeployTroop(x - dist, y - dist, troop))
                return new Vector2(x - dist, y - dist);
            if (CanDeployTroop(x + dist, y - dist, troop))
                return new Vector2(x + dist, y - dist);
            if (CanDeployTroop(x - dist, y + dist, troop))
                return new Vector2(x - dist, y + dist);
            if (CanDeployTroop(x + dist, y + dist, troop))
                return new Vector2(x + dist, y + dist);
        }
        return null;
    }

    public Vector2? GetDeployablePositionNear(float x, float y, BattleBoost boost)
    {
        // A boost with no troop to spawn only has to stay within the map margin and needs no free
        // tile.
        var troop = World.Inputs.GetBoostSpawnedTroop(boost);
        if (troop != null)
        {
            return GetDeployablePositionNear(x, y, troop);
        }
        else
        {
            return WithinEdge(Mathf.RoundToInt(x), Mathf.RoundToInt(y)) ? new Vector2(x, y) : (Vector2?)null;
        }
    }

    public void SetDeployRect(SetDeployZone zone)
    {
        // Needs both axis ranges; e.g. x from 2 to 20 gives a rect starting at 2 with width 18.
        if (zone != null && zone.x != null && zone.y != null)
            TroopDeployRect = new Rect(zone.x.min, zone.y.min, zone.x.max - zone.x.min, zone.y.max - zone.y.min);
        else
            TroopDeployRect = new Rect(-5000, -5000, 10000, 10000);
    }

    private bool WithinEdge(int x, int y)
    {
        int edge = Constants.TROOP_DEPLOY_BOUND_BOUND;
        // Bounds are inclusive: the map grows by edge tiles on every side.
        return x >= -edge
            && x <= Setup.Width + edge
            && y >= -edge
            && y <= Setup.Height + edge;
    }

    public bool CanDeployAt(int x, int y)
    {
        if (!WithinEdge(x, y))
            return false;
        if (World.HasDeployedAt(x, y))
            return false;
        return World.DeployMap.CanDeployAt(x, y);
    }

    public Vector3 GetDeployPositionFromView(WorldView view, Vector3 screenPosition, bool withOffset)
    {
        if (withOffset)
        {
            screenPosition.y += GameFeatures.Instance.Battle_DeployRadiusOffsetY;
        }

        Vector3 rawPosition = view.GetGroundPointFromScreen(screenPosition);
        Vector3 limitedPosition = rawPosition;
        // On each axis, a point up to 3 units past the margin is clamped onto it, and beyond that
        // the raw point is returned. E.g. x = -edge - 2 becomes -edge, while x = -edge - 4 returns
        // rawPosition, dropping any clamp already made on x.
        int edge = Constants.TROOP_DEPLOY_BOUND_BOUND;
        if (limitedPosition.x < -edge)
        {
            if (limitedPosition.x < -edge - 3)
                return rawPosition;
            limitedPosition.x = -edge;
        }
        else
        {
            int max = Setup.Width + edge;
            if (limitedPosition.x > max)
            {
                if (limitedPosition.x > max + 3)
                    return rawPosition;
                limitedPosition.x = max;
            }
        }
        if (limitedPosition.y < -edge)
        {
            if (limitedPosition.y < -edge - 3)
                return rawPosition;
            limitedPosition.y = -edge;
        }
        else
        {
            int max = Setup.Height + edge;
            if (limitedPosition.y > max)
            {
                if (limitedPosition.y > max + 3)
                    return rawPosition;
                limitedPosition.y = max;
            }
        }
        return limitedPosition;
    }

    public TroopTemplate GetBoostSpawnedTroop(BattleBoost boost)
    {
        // Only the first listed troop counts; null when the list is missing or empty.
        if (boost.ability.spawnTroops != null && boost.ability.spawnTroops.Length > 0)
        {
            return boost.ability.spawnTroops[0];
        }
        return null;

    }
}
