/*
 * Owns the grid of TileContainer cells for a TileWorld and answers spatial queries over it: bounds
 * checks with diagonal corner cuts, range and spiral searches for entities, line rasterising and
 * walkability tests. The grid is padded by OriginOffset cells on every side, so world coordinates
 * from -8 to Width+7 map to cells while InRange describes only the playable area. SetWorld must
 * run before any lookup, since it builds the grid and the WolfPathFinder. Per-tick budgets for
 * path finding and entity searches are charged by FindPath and SearchedEntity and reset in Tick.
 */
using System;
using System.Collections.Generic;


public class TileMap : TileWorldComponent
{
    /// <summary>
    /// Cost charged by FindPath since the last Tick, compared against the per-tick budget.
    /// </summary>
    public int PathFindCostsThisTick;
    /// <summary>
    /// Entity searches since the last Tick; HasCycleToSearchEntity allows six per tick.
    /// </summary>
    public int EntitySearchesThisTick;
    
    private int Width;
    private int Height;
    private int fullWidth;
    private int fullHeight;
    private TileContainer[,] tiles;

    private int cutTopLeft;
    private int cutTopRight;
    private int cutBottomLeft;
    private int cutBottomRight;
    /// <summary>
    /// Padding in cells on each side of the playable area; set to 8 in SetWorld.
    /// </summary>
    private int _origin;
    /// <summary>
    /// Reused by ForEachEntityInRange to report each entity once; a callback must not start another
    /// range search, since that would clear this set mid-scan.
    /// </summary>
    private readonly System.Collections.Generic.HashSet<TileEntity> searchListCache = new System.Collections.Generic.HashSet<TileEntity>();

    public int OriginOffset
    {
        get { return _origin; }
    }

    public WolfPathFinder PathFinder { get; private set; }

    public override void SetWorld(TileWorld world)
    {
        base.SetWorld(world);

        Width = world.Setup.Width;
        Height = world.Setup.Height;
        cutTopLeft = world.Setup.CutTopLeft;
        cutTopRight = world.Setup.CutTopRight;
        cutBottomLeft = world.Setup.CutBottomLeft;
        cutBottomRight = world.Setup.CutBottomRight;
        _origin = 8;
        fullWidth = Width + _origin + _origin;
        fullHeight = Height + _origin + _origin;

        this.tiles = new TileContainer[fullWidth, fullHeight];

        for (int i = 0; i < fullWidth; i++)
        {
            for (int j = 0; j < fullHeight; j++)
            {
                // Each cell stores its world coordinate, the array index minus the padding, so
                // tiles[0,0] is cell (-8,-8).
                this.tiles[i, j] = new TileContainer(i - this.OriginOffset, j - this.OriginOffset);
            }
        }

        this.PathFinder = new WolfPathFinder(this);
    }

    public override void Tick(float deltaTime)
    {
        PathFindCostsThisTick = 0;
        EntitySearchesThisTick = 0;
    }

    public bool HasCycleToPathFind()
    {
        return PathFindCostsThisTick < GameFeatures.Instance.GamePlay_PathFindBudgetPerTick;
    }

    /// <summary>
    /// Charges the budget by the straight-line distance, truncated, but at least the configured
    /// minimum. The pathfinder is seeded with the tick number, so searches within one tick use the
    /// same seed.
    /// </summary>
    public List<UnityEngine.Vector2> FindPath(UnityEngine.Vector2 start, UnityEngine.Vector2 end, PathFinderControls controls)
    {
        var d = (start - end).magnitude;
        PathFindCostsThisTick += UnityEngine.Mathf.Max((int)d, GameFeatures.Instance.GamePlay_PathFindMinCost);
        var startTime = System.DateTime.Now;
        PathFinder.Seed = (int) World.TickNumber;
        var ret = PathFinder.FindPath(start, end, controls);
        TileLogger.Log(() => string.Format("Pathfinder: {0} to {1} ({2}) took {3}ms", start, end,
            UnityEngine.Vector2.Distance(start, end), (System.DateTime.Now - startTime).TotalMilliseconds));
        return ret;
    }

    /// <summary>
    /// Playable-area test: inside Width by Height and outside the four corner triangles cut off
    /// diagonally. Example with cutBottomLeft 3: (1,1) has x+y of 2 and is out, while (2,1) has 3
    /// and is in.
    /// </summary>
    public bool InRange(int x, int y)
    {
        bool inRange = x >= 0 && x < this.Width && y >= 0 && y < this.Height;
        
        if (inRange)
        {
            if (x + y < cutBottomLeft)
                inRange = false;
            else if ((this.Width - x - 1) + y < cutBottomRight)
                inRange = false;
            else if (x + ((this.Height - y - 1)) < cutTopLeft)
                inRange = false;
            else if ((this.Width - x - 1) + ((this.Height - y - 1)) < cutTopRight)
                inRange = false;
        }
  
        return inRange;
    }

    /// <summary>
    /// Null outside the playable area, unlike Get, which also returns padding cells.
    /// </summary>
    public TileContainer GetBounded(int x, int y)
    {
        if (this.InRange(x, y))
            return this.tiles[x + this.OriginOffset, y + this.OriginOffset];
        return null;
    }

    /// <summary>
    /// Floors rather than truncates, so -0.5 maps to cell -1.
    /// </summary>
    public TileContainer Get(float x, float y)
    {
        return Get(UnityEngine.Mathf.FloorToInt(x), UnityEngine.Mathf.FloorToInt(y));
    }

    public TileContainer Get(int x, int y)
    {
        x += this.OriginOffset;
        y += this.OriginOffset;

        if (x >= 0 && x < this.fullWidth && y >= 0 && y < this.fullHeight)
        {
            return this.tiles[x, y];
        }
        
        return null;
    }

    /// <summary>
    /// Takes raw array indices, with no padding offset and no bounds check.
    /// </summary>
    public TileContainer GetRaw(int x, int y)
    {
        return this.tiles[x, y];
    }

    public bool HasCycleToSearchEntity()
    {
        return EntitySearchesThisTick < 6;
    }

    public void SearchedEntity()
    {
        EntitySearchesThisTick++;
    }

    public void ForEachEntityInRange(UnityEngine.Vector3 center, com.torvinex.wolf.config.FloatRange range, ForEachEntityDelegate callback, bool usePhysicalRadius = true, float additionalPhysicalRadius = 0)
    {
        ForEachEntityInRange(center, range == null ? 0 : range.min, range == null ? 0 : range.max, callback, usePhysicalRadius, additionalPhysicalRadius);
    }

    /// <summary>
    /// Scans the square of cells around center out to max, then filters by distance. With
    /// usePhysicalRadius the distance runs to the entity's outer edge less
    /// additionalPhysicalRadius; negatives clamp to 0, so overlapping entities pass a min of 0.
    /// Each entity is checked once even if it spans many cells, and a false from the callback ends
    /// the search.
    /// </summary>
    public void ForEachEntityInRange(UnityEngine.Vector3 center, float min, float max, ForEachEntityDelegate callback, bool usePhysicalRadius = true, float additionalPhysicalRadius = 0)
    {
        int minX = UnityEngine.Mathf.FloorToInt(center.x - max);
        int minY = UnityEngine.Mathf.FloorToInt(center.y - max);
        int maxX = UnityEngine.Mathf.CeilToInt(center.x + max);
        int maxY = UnityEngine.Mathf.CeilToInt(center.y + max);

        this.searchListCache.Clear();

        for (int x = minX; x <= maxX; x++)
        {
            for (int y = minY; y <= maxY; y++)
            {
                var c = this.Get(x, y);

                if (c != null)
                {
                    var list = c.EntitiesByBlock;

                    for (int i = list.Count - 1; i >= 0; i--)
                    {
                        var entity = list[i];

                        if (!this.searchListCache.Contains(entity))
                        {
                            this.searchListCache.Add(entity);

                            float distance;
                            if (usePhysicalRadius)
                            {
                                distance = entity.Position.GetDistanceFromOuter(center) - additionalPhysicalRadius;
                            }
                            else
                            {
                                distance = entity.Position.GetDistance(center);
                            }
                            
                            if (distance < 0)
                                distance = 0;

                            if (distance >= min && distance <= max)
                            {
                                if (!callback.Invoke(entity, distance))
                                    return;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Visits cells in square rings of growing radius around the truncated centre, up to max(Width,
    /// Height) rings, offering every entity on each cell to callback until it returns false. Ring 0
    /// is the centre cell; ring 1 is its 8 neighbours: top row left to right, right column
    /// downward, bottom row right to left, left column upward. Entities spanning several cells are
    /// offered once per cell.
    /// </summary>
    public void ForEachEntityInSpiralSearch(UnityEngine.Vector3 center, System.Predicate<TileEntity> callback)
    {
        int i = 0;
        int minX = (int) center.x;
        int minY = (int) center.y;

        TileContainer tile;
        
        int width = this.World.Setup.Width;
        int height = this.World.Setup.Height;

        for (var count = Math.Max(width, height); i < count; i++)
        {
            var leftX = minX - i;
            var bottomY = minY - i;
            var rightX = minX + i;
            var topY = minY + i;
            
            var x = Math.Max(leftX, 0);
            var y = topY;

            // Each side stops at its first null cell, and the ring moves on to the next side.
            for (; x <= rightX; x++)
            {
                tile = this.Get(x, y);

                if (tile != null)
                {
                    if (!ForEachEntityInTile(tile, callback))
                        return;
                }
                else break;
            }

            x = rightX;
            y = Math.Min(topY - 1, height);

            for (; y >= bottomY; y--)
            {
                tile = this.Get(x, y);

                if (tile != null)
                {
                    if (!ForEachEntityInTile(tile, callback))
                        return;
                }
                else break;
            }

            y = bottomY;
            x = Math.Min(rightX - 1, width);

            for (; x >= leftX; x--)
            {
                tile = this.Get(x, y);

                if (tile != null)
                {
                    if (!ForEachEntityInTile(tile, callback))
                        return;
                }
                else break;
            }

            x = leftX;
            y = Math.Max(bottomY + 1, 0);

            for (; y < topY; y++)
            {
                tile = this.Get(x, y);

                if (tile != null)
                {
                    if (!ForEachEntityInTile(tile, callback))
                        return;
                }
                else break;
            }
        }
    }

    /// <summary>
    /// Iterates backwards so a callback that removes the current entity from the cell does not skip
    /// the next one.
    /// </summary>
    private bool ForEachEntityInTile(TileContainer tile, System.Predicate<TileEntity> callback)
    {
        var list = tile.EntitiesByBlock;

        for (int k = list.Count - 1; k >= 0; k--)
        {
            if (!callback(list[k]))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Bounds are inclusive; cells outside the padded grid are skipped, and a false from callback
    /// stops the walk.
    /// </summary>
    public void ForEachTileContainerInArea(int minX, int minY, int maxX, int maxY, ForEachTileContainerDelegate callback)
    {
        for (int x = minX; x <= maxX; x++)
        {
            for (int y = minY; y <= maxY; y++)
            {
                var c = this.Get(x, y);

                if (c != null)
                {
                    if (!callback.Invoke(c))
                        return;
                }
            }
        }
    }

    public delegate bool ForEachEntityDelegate(TileEntity entity, float distance);
    public delegate bool ForEachTileContainerDelegate(TileContainer container);

    /// <summary>
    /// Edge cells of large buildings count as clear here, because only blocking buildings and
    /// active walls are checked.
    /// </summary>
    public bool TileIsClearForDriving(int x, int y)
    {
        var container = Get(x, y);
        return container != null && container.GetBuildingIfBlocking() == null && container.GetWallSegment() == null;
    }

    /// <summary>
    /// Stricter: any wall, claiming building or obstacle margin makes the cell unclear.
    /// </summary>
    public bool TileIsClearForConga(int x, int y)
    {
        var container = Get(x, y);
        return container != null && container.GetWallOrBuildingOrObstacle() == null;
    }

    /// <summary>
    /// Bresenham line from (x0,y0) to (x1,y1), both ends included, produced lazily. Each step moves
    /// on one axis only, so the path has no diagonal steps: (0,0) to (1,1) yields (0,0), (1,0),
    /// (1,1).
    /// </summary>
    public IEnumerable<TilePosition> VisitAllOnLine(int x0, int y0, int x1, int y1)
    {
        int dx = Math.Abs(x1 - x0);
        int sx = (x0 >= x1) ? -1 : 1;
        int dy = -Math.Abs((y1 - y0));
        int sy = (y0 >= y1) ? -1 : 1;

        int err = dx + dy;
        for (;;)
        {
            yield return new TilePosition(x0, y0);
            if (x0 == x1 && y0 == y1) break;
            int e2 = err + err;
            if (e2 > dy)
            {
                err += dy;
                x0 += sx;
            }
            else if (e2 < dx)
            {
                err += dx;
                y0 += sy;
            }
        }
    }

    /// <summary>
    /// Returns true for every cell; x and y are not read.
    /// </summary>
    public bool IsTileWalkable(int x, int y)
    {
        return true;
    }

    /// <summary>
    /// Tests the map border against per-edge walk flags. Only the first straight edge matched is
    /// checked, in the order left, right, bottom, top, so (0,0) consults WalkLeft but not
    /// WalkBottom. Each diagonal cut is then checked, using &lt;= so the cell just inside a cut
    /// also counts as that cut edge.
    /// </summary>
    public bool IsTileWithinWalkableBoundsForCanvas(int x, int y)
    {
        if (x <= 0)
        {
            if (!this.Setup.WalkLeft)
                return false;
        }
        else if (x >= (Width - 1))
        {
            if (!this.Setup.WalkRight)
                return false;
        }
        else if (y <= 0)
        {
            if (!this.Setup.WalkBottom)
                return false;
        }
        else if (y >= (Height - 1))
        {
            if (!this.Setup.WalkTop)
                return false;
        } 
        //bottom left edge
        if (x + y <= cutBottomLeft)
        {
            if (!this.Setup.WalkBottomLeft)
                return false;
        }
        // bottom right edge
        if ((Width - x - 1) + y <= cutBottomRight)
        {
            if (!this.Setup.WalkBottomRight)
                return false;
        }
        // top left edge
        if (x + (Height - y - 1) <= cutTopLeft)
        {
            if (!this.Setup.WalkTopLeft)
                return false;
        }
        // top right edge
        if ((Width - x - 1) + (Height - y - 1) <= cutTopRight)
        {
            if (!this.Setup.WalkTopRight)
                return false;
        }
            


        return true;
    }
}
