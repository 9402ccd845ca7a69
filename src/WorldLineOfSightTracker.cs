/*
 * Keeps each tile's line-of-sight record for threatening, targetable buildings, with wall tiles
 * blocking sight. Entities wait in a queue without repeats. It is filled with every qualifying
 * entity once the initial entities exist, and again with those near a wall the defending owner
 * loses. Each tick drains up to ten. For one entity, tiles are visited ring by ring out to range
 * eight: a blocked tile records the arc of angles it covers, and a later open tile inside any
 * recorded arc loses sight of the entity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldLineOfSightTracker : TileWorldComponent
{
    private const int entitiesPerTick = 10;
    private const int maxRange = 8;

    private List<TileEntity> entitiesToUpdate = new List<TileEntity>();

    public WorldLineOfSightTracker()
    {
    }

    public override void InitialEntitiesPopulated()
    {
        base.InitialEntitiesPopulated();

        QueueUpdateAllEntities();

        if (World.DefensiveOwner != null)
        {
            // Only the defensive owner's removals trigger rescans.
            World.DefensiveOwner.OwnedEntityRemoved += EntityRemoved;
        }
    }

    private void QueueUpdateAllEntities()
    {
        foreach (TileEntity entity in World.Entities.Entities)
        {
            QueueEntityToUpdate(entity);
        }
    }

    public override void Tick(float deltaTime)
    {
        base.Tick(deltaTime);

        // How it works: We're going to update *entitiesPerTick entities each tick, throughout
        // the course of the battle.
        for (int i = 0; i < entitiesPerTick && entitiesToUpdate.Count > 0; i++)
        {
            TileEntity entityToUpdate = entitiesToUpdate[0];

            UpdateLineOfSightForEntity(entityToUpdate);

            // Removes the single occurrence; QueueEntityToUpdate refuses duplicates.
            entitiesToUpdate.Remove(entityToUpdate);
        }
    }

    private void EntityRemoved(TileEntity entity)
    {
        if (entity != null)
        {
            // Only a removed wall reopens sight lines, so entities within maxRange of its center
            // are queued again, filtered by QueueEntityToUpdate.
            if (EntityConfigUtils.IsWall(entity.Template))
            {
                World.Tiles.ForEachEntityInRange(
                    entity.CenterPosition,
                    0,
                    maxRange,
                    delegate (TileEntity tileEntity, float distance)
                {
                    QueueEntityToUpdate(tileEntity);

                    return true;
                },
                    true);
            }
        }
    }

    private void QueueEntityToUpdate(TileEntity building)
    {
        if (building != null && building.Building != null && building.Targetable && building.Status.Threat > 0f &&
            !entitiesToUpdate.Contains(building))
        {
            entitiesToUpdate.Add(building);
        }
    }

    private void UpdateLineOfSightForEntity(TileEntity entity)
    {
        // Arcs persist across rings and tiles, so an inner wall hides outer tiles, and an arc
        // found earlier in a ring also applies to later tiles of that ring.
        List<KeyValuePair<float, float>> blockedRanges = new List<KeyValuePair<float, float>>();

        if (entity != null)
        {
            for (int range = 0; range < maxRange /* equivalent to supercover */; range++)
            {
                int x = (int)entity.CenterPosition.x;
                int y = (int)entity.CenterPosition.y;

                // Ring range is the square perimeter at that distance. Range 0 visits only the
                // center; range 1 visits 8 tiles, going along the top row, down the right, back
                // along the bottom, then up the left, with no corner repeated.
                int left = x - range;
                int bottom = y - range;
                int right = x + range;
                int top = y + range;

                // A null tile is passed over, so the part of a ring outside the map is
                // skipped.
                for (int curX = Math.Max(left, 0); curX <= right; curX++)
                {
                    TileContainer tile = Tiles.Get(curX, top);
                    if (tile != null)
                    {
                        ProcessTile(tile, entity, blockedRanges, range);
                    }
                    else
                    {
                        continue;
                    }
                }
                for (int curY = top - 1; curY >= bottom; curY--)
                {
                    TileContainer tile = Tiles.Get(right, curY);
                    if (tile != null)
                    {
                        ProcessTile(tile, entity, blockedRanges, range);
                    }
                    else
                    {
                        continue;
                    }
                }
                for (int curX = right - 1; curX >= left; curX--)
                {
                    TileContainer tile = Tiles.Get(curX, bottom);
                    if (tile != null)
                    {
                        ProcessTile(tile, entity, blockedRanges, range);
                    }
                    else
                    {
                        continue;
                    }
                }
                for (int curY = bottom + 1; curY < top; curY++)
                {
                    TileContainer tile = Tiles.Get(left, curY);
                    if (tile != null)
                    {
                        ProcessTile(tile, entity, blockedRanges, range);
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }
    }

    private void ProcessTile(TileContainer tile, TileEntity entity, List<KeyValuePair<float, float>> blockedRanges, int range)
    {
        bool isVisible = true;

        float angle = CalculateAngle(entity.CenterPosition, new Vector2(tile.X, tile.Y));

        if (TileIsBlocked(tile, entity))
        {
            isVisible = false;

            float minBlocked = angle;
            float maxBlocked = angle;

            // Offsets -0.51 and 0.51 on each axis give four corner points just outside the tile's
            // half-width.
            for (float offsetX = -.51f; offsetX < 1; offsetX += 1.02f)
            {
                for (float offsetY = -.51f; offsetY < 1; offsetY += 1.02f)
                {
                    float angle2 = CalculateAngle(entity.CenterPosition, new Vector2(tile.X + offsetX, tile.Y + offsetY));
                    // Keeps each corner on the arc's side of the ±π seam. For a tile straight
                    // left, the center is π and a lower corner gives about -3.1; π - (-3.1)
                    // exceeds π, so 2π is added, giving about 3.18.
                    if (angle2 - minBlocked > Math.PI)
                    {
                        angle2 -= (float)(2 * Math.PI);
                    }
                    if (maxBlocked - angle2 > Math.PI)
                    {
                        angle2 += (float)(2 * Math.PI);
                    }

                    if (angle2 < minBlocked)
                    {
                        minBlocked = angle2;
                    }
                    if (angle2 > maxBlocked)
                    {
                        maxBlocked = angle2;
                    }
                }
            }

            // A span still above π is replaced by the arc from the old max to the old min plus 2π,
            // e.g. [-2, 2] becomes [2, about 4.28].
            if (maxBlocked - minBlocked > Math.PI) //This is almost a hack
            {
                float wrappedMinBlocked = minBlocked + 2 * (float)Math.PI;
                float temp = maxBlocked;
                maxBlocked = wrappedMinBlocked;
                minBlocked = temp;
            }

            blockedRanges.Add(new KeyValuePair<float, float>(minBlocked, maxBlocked));
        }
        else
        {
            // The second test catches arcs running past π, e.g. -3.13 + 2π ≈ 3.15 lies in [3.1,
            // 3.18].
            foreach (KeyValuePair<float, float> range2 in blockedRanges)
            {
                if (angle >= range2.Key && angle <= range2.Value)
                {
                    isVisible = false;
                    break;
                }
                else if (angle + 2 * Math.PI >= range2.Key && angle + 2 * Math.PI <= range2.Value)
                {
                    isVisible = false;
                    break;
                }
            }
        }

        // Blocked tiles always lose sight; visible ones store the ring where they were reached.
        if (isVisible)
        {
            tile.SetLineOfSight(entity, range);
        }
        else
        {
            tile.UnsetLineOfSight(entity);
        }
    }

    private float CalculateAngle(Vector2 origin, Vector2 point)
    {
        return Mathf.Atan2(point.y - origin.y, point.x - origin.x);
    }

    private bool TileIsBlocked(TileContainer tile, TileEntity entity)
    {
        // Besides a wall on the tile, a diagonal tile is blocked when both neighbours on the
        // entity's side hold walls. E.g. center (5, 5) and tile (7, 8) check (6, 8) and (7, 7). A
        // tile whose X or Y equals the center's is never blocked this way.
        if (tile.GetWallSegment() != null)
        {
            return true;
        }
        else
        {
            int relXOfEntityCenterToTile = 0;
            int relYOfEntityCenterToTile = 0;
            if (tile.X > entity.CenterPosition.x)
            {
                relXOfEntityCenterToTile = 1;
            }
            else if (tile.X < entity.CenterPosition.x)
            {
                relXOfEntityCenterToTile = -1;
            }

            if (tile.Y > entity.CenterPosition.y)
            {
                relYOfEntityCenterToTile = 1;
            }
            else if (tile.Y < entity.CenterPosition.y)
            {
                relYOfEntityCenterToTile = -1;
            }

            if (relXOfEntityCenterToTile != 0 && relYOfEntityCenterToTile != 0)
            {
                TileContainer tileBetweenTargetAndEntityByXPos = Tiles.Get(tile.X - relXOfEntityCenterToTile, tile.Y);
                TileContainer tileBetweenTargetAndEntityByYPos = Tiles.Get(tile.X, tile.Y - relYOfEntityCenterToTile);

                if (tileBetweenTargetAndEntityByXPos != null && tileBetweenTargetAndEntityByXPos.GetWallSegment() != null &&
                    tileBetweenTargetAndEntityByYPos != null && tileBetweenTargetAndEntityByYPos.GetWallSegment() != null)
                {
                    return true;
                }
            }
        }

        return false;
    }
}
