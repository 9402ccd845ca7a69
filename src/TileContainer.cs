/*
 * Holds the state of one grid cell: which entities overlap it, which of them are walls, the single
 * building that claims it, any obstacle whose one-tile margin reaches it, and per-cell data for
 * line of sight and robot path cost. Callers feed it entity positions through
 * UpdateCollidableEntity and RemoveEntity, and it raises Added, Removed and BuildingChanged as
 * membership changes. Pathing queries then read the cell through the Get methods, which rank walls
 * ahead of buildings ahead of obstacles. For large buildings the cell also records whether it
 * blocks paths and a nudge toward the footprint edge, which GetXWithOffset and GetYWithOffset add
 * to the cell centre.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;


public class TileContainer
{
    /// <summary>
    /// Distance in tiles that edge cells of a large building shift their reported centre outward.
    /// </summary>
    private const float edgeOffset = 0.3f;
    public const float ONE_OVER_SQRT2 = 0.70710677f;
    /// <summary>
    /// Every entity whose footprint or radius covers this cell, in the order added.
    /// </summary>
    public readonly List<TileEntity> EntitiesByBlock = new List<TileEntity>();
    /// <summary>
    /// Wall entities in this cell; GetWallSegment skips entries flagged IsRemoved, but they stay
    /// listed until RemoveEntity is called.
    /// </summary>
    private List<TileEntity> walls = new List<TileEntity>();
    private TileEntity buildingEntity;
    private TileEntity obstacleEntity;
    private int xPos;
    private int yPos;
    private float xOffset;
    private float yOffset;
    private bool doesBuildingBlockPath;
    private float robotPathCost;

    /// <summary>
    /// Entities with line of sight to this cell paired with their range, kept sorted by ascending
    /// range.
    /// </summary>
    private List<KeyValuePair<TileEntity, int>> linesOfSight = new List<KeyValuePair<TileEntity, int>>();
    /// <summary>
    /// Result buffer reused by every call to GetEntitiesWithLineOfSight.
    /// </summary>
    private List<TileEntity> losEntities = new List<TileEntity>();

    public TileContainer(int x, int y)
    {
        this.xPos = x;
        this.yPos = y;
    }

    private Action<TileContainer> buildingChangedHandler;
    /// <summary>
    /// The event accessors combine delegates by hand; subscribers are invoked in subscription
    /// order.
    /// </summary>
    public event Action<TileContainer> BuildingChanged
    {
        add
        {
            buildingChangedHandler = (Action<TileContainer>) Delegate.Combine(buildingChangedHandler, value);
        }
        remove
        {
            buildingChangedHandler = (Action<TileContainer>) Delegate.Remove(buildingChangedHandler, value);
        }
    }

    private Action<TileEntity> addedHandler;
    public event Action<TileEntity> Added
    {
        add
        {
            addedHandler = (Action<TileEntity>) Delegate.Combine(addedHandler, value);
        }
        remove
        {
            addedHandler = (Action<TileEntity>) Delegate.Remove(addedHandler, value);
        }
    }

    private Action<TileEntity> removedHandler;
    public event Action<TileEntity> Removed
    {
        add
        {
            removedHandler = (Action<TileEntity>) Delegate.Combine(removedHandler, value);
        }
        remove
        {
            removedHandler = (Action<TileEntity>) Delegate.Remove(removedHandler, value);
        }
    }

    /// <summary>
    /// True only when the claiming building has no PlacementParent, so a building that does have
    /// one can be displaced by the next building added.
    /// </summary>
    public bool HasPlacedBuilding
    {
        get { return this.buildingEntity != null && this.buildingEntity.Building.PlacementParent == null; }
    }

    /// <summary>
    /// Wall-slave walls are tracked as walls but never claim the cell as its building.
    /// BuildingChanged fires for every added building, even when an already placed building keeps
    /// the claim, and Added fires for every entity.
    /// </summary>
    private void AddBlockEntity(TileEntity entity)
    {
        bool nonBuildingWall = false;

        this.EntitiesByBlock.Add(entity);

        if (entity.TemplateAsBuilding != null && entity.IsWall())
        {
            if (!this.walls.Contains(entity))
                this.walls.Add(entity);

            if (entity.TemplateAsBuilding.id == Constants.WALL_SLAVE_ID)
                nonBuildingWall = true;
        }

        if (entity.Building != null && !nonBuildingWall)
        {
            if (!this.HasPlacedBuilding)
                this.SetBuildingEntity(entity);

            if (this.buildingChangedHandler != null)
                this.buildingChangedHandler.Invoke(this);
        }

        if (this.addedHandler != null)
            this.addedHandler.Invoke(entity);
    }

    /// <summary>
    /// Decides whether the claiming building blocks paths. Obstacles never block. In buildings
    /// wider and taller than 2 the outer ring of cells stays open and is nudged outward by
    /// edgeOffset, so only interior cells block. Example: for a 3x3 at top-left (10,10), cell
    /// (10,11) gets xOffset -0.3 and reports x 10.2, cell (12,11) gets +0.3 and reports 12.8, and
    /// only (11,11) blocks. Smaller buildings block every cell with no offset.
    /// </summary>
    private void SetBuildingEntity(TileEntity entity)
    {
        this.buildingEntity = entity;
        this.xOffset = 0f;
        this.yOffset = 0f;
        this.doesBuildingBlockPath = true;

        if (entity.TemplateAsBuilding.type == BuildingType.Obstacle)
        {
            this.doesBuildingBlockPath = false;
        }
        else if (entity.TemplateAsBuilding != null && entity.TemplateAsBuilding.width > 2 &&
                 entity.TemplateAsBuilding.height > 2)
        {
            if (this.xPos == entity.Position.TopLeft.x)
            {
                this.doesBuildingBlockPath = false;
                this.xOffset = -edgeOffset;
            }

            if (this.yPos == entity.Position.TopLeft.y)
            {
                this.doesBuildingBlockPath = false;
                this.yOffset = -edgeOffset;
            }

            if (this.xPos == entity.Position.TopLeft.x + entity.TemplateAsBuilding.width - 1.0)
            {
                this.doesBuildingBlockPath = false;
                this.xOffset = edgeOffset;
            }

            if (this.yPos == entity.Position.TopLeft.y + entity.TemplateAsBuilding.height - 1.0)
            {
                this.doesBuildingBlockPath = false;
                this.yOffset = edgeOffset;
            }
        }
    }

    /// <summary>
    /// Decides whether the entity covers this cell, adds it to or removes it from EntitiesByBlock
    /// to match, and returns what changed; distanceSquared is not read.
    /// </summary>
    public TileContainer.UpdateCollidableResult UpdateCollidableEntity(TileEntity entity, float distanceSquared,
                                                                                          bool addOnly,
                                                                                          float physicalRadius)
    {
        bool old = false;
        bool now = false;

        BuildingTemplate buildingTemplate = entity.TemplateAsBuilding;
        bool inRange;
        bool isObstacle = false;

        if (buildingTemplate != null)
        {
            if (buildingTemplate.type == BuildingType.Obstacle)
            {
                // Obstacles also claim a one-tile ring around their footprint as obstacleEntity;
                // this class only ever overwrites that field and never clears it.
                isObstacle = this.xPos >= entity.Position.TopLeft.x - 1 && this.yPos >= entity.Position.TopLeft.y - 1 &&
                             this.xPos < entity.Position.TopLeft.x + buildingTemplate.width + 1 &&
                             this.yPos < entity.Position.TopLeft.y + buildingTemplate.height + 1;
            }

            inRange = this.xPos >= entity.Position.TopLeft.x && this.yPos >= entity.Position.TopLeft.y &&
                      this.xPos < entity.Position.TopLeft.x + buildingTemplate.width &&
                      this.yPos < entity.Position.TopLeft.y + buildingTemplate.height;
        }
        else
        {
            // Non-building entities cover the square of cells spanned by their centre plus or
            // minus physicalRadius, inclusive. Example: centre (5.5, 5.5) with radius 0.6 floors
            // to 4 through 6 on each axis, nine cells.
            inRange = this.xPos >= Mathf.FloorToInt(entity.CenterPosition.x - physicalRadius) &&
                      this.yPos >= Mathf.FloorToInt(entity.CenterPosition.y - physicalRadius) &&
                      this.xPos <= Mathf.FloorToInt(entity.CenterPosition.x + physicalRadius) &&
                      this.yPos <= Mathf.FloorToInt(entity.CenterPosition.y + physicalRadius);
        }

        if (isObstacle)
            this.obstacleEntity = entity;

        // In add-only mode the entity is never removed, and Added is returned even when nothing
        // was added.
        if (addOnly)
        {
            if (inRange && !this.EntitiesByBlock.Contains(entity))
                this.AddBlockEntity(entity);
            return UpdateCollidableResult.Added;
        }

        int i = this.EntitiesByBlock.IndexOf(entity);

        if (i != -1)
            old = true;

        if (inRange)
        {
            now = true;

            if (i == -1)
                this.AddBlockEntity(entity);
        }
        else if (i != -1)
        {
            this.EntitiesByBlock.RemoveAt(i);
            if (this.removedHandler != null)
                this.removedHandler.Invoke(entity);
        }

        // NoChange when membership is the same before and after the update.
        return now == old ? UpdateCollidableResult.NoChange : (now ? UpdateCollidableResult.Added : UpdateCollidableResult.Removed);
    }

    /// <summary>
    /// Clearing the building does not hand the cell to another overlapping building; the cell stays
    /// unclaimed until a later add claims it.
    /// </summary>
    public void RemoveEntity(TileEntity entity)
    {
        if (this.EntitiesByBlock.Remove(entity) && this.removedHandler != null)
        {
            this.removedHandler.Invoke(entity);
        }

        if (this.buildingEntity == entity)
        {
            this.buildingEntity = null;

            if (this.buildingChangedHandler != null)
                this.buildingChangedHandler.Invoke(this);
        }

        if (entity.IsWall() && this.walls.Contains(entity))
            this.walls.Remove(entity);
    }

    /// <summary>
    /// Returns the first wall not flagged IsRemoved, or null.
    /// </summary>
    public TileEntity GetWallSegment()
    {
        int count = this.walls.Count;

        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                TileEntity current = this.walls[i];
                if (!current.IsRemoved)
                    return current;
            }
        }

        return null;
    }

    public TileEntity GetContainedBuilding()
    {
        return this.buildingEntity;
    }

    /// <summary>
    /// Edge cells of large buildings and obstacle cells return null here even though GetBuilding
    /// returns the building.
    /// </summary>
    public TileEntity GetBuildingIfBlocking()
    {
        return !this.doesBuildingBlockPath ? null : this.buildingEntity;
    }

    /// <summary>
    /// A wall comes first, then the building only if it blocks paths.
    /// </summary>
    public TileEntity GetWallOrBlockingBuilding()
    {
        TileEntity wallSegment = this.GetWallSegment();
        if (wallSegment == null && this.doesBuildingBlockPath)
            return this.buildingEntity;
        return wallSegment;
    }

    public int X
    {
        get { return this.xPos; }
    }

    public int Y
    {
        get { return this.yPos; }
    }

    /// <summary>
    /// Cell centre plus the building-edge offset; equals xPos + 0.5 when no large-building edge
    /// claims the cell.
    /// </summary>
    public float GetXWithOffset()
    {
        return this.xPos + this.xOffset + 0.5f;
    }

    public float GetYWithOffset()
    {
        return this.yPos + this.yOffset + 0.5f;
    }

    public override string ToString()
    {
        return string.Concat(new object[]
        {
            "TileContainer: ",
            this.xPos,
            ", ",
            this.yPos
        });
    }

    /// <summary>
    /// Removes only the first entry for the entity.
    /// </summary>
    public void UnsetLineOfSight(TileEntity entity)
    {
        for (int i = 0; i < this.linesOfSight.Count; i++)
        {
            if (this.linesOfSight[i].Key == entity)
            {
                this.linesOfSight.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Inserts before the first entry with a larger range, so equal ranges keep arrival order.
    /// Example: ranges 2, 5, 7 plus a new 5 become 2, 5, 5, 7. The entity is not checked for, so it
    /// can appear twice.
    /// </summary>
    public void SetLineOfSight(TileEntity entity, int range)
    {
        for (int i = 0; i < this.linesOfSight.Count; i++)
        {
            if (this.linesOfSight[i].Value > range)
            {
                this.linesOfSight.Insert(i, new KeyValuePair<TileEntity, int>(entity, range));
                return;
            }
        }

        this.linesOfSight.Add(new KeyValuePair<TileEntity, int>(entity, range));
    }

    /// <summary>
    /// Returns the shared losEntities list, which the next call clears; copy it to keep the
    /// results.
    /// </summary>
    public List<TileEntity> GetEntitiesWithLineOfSight(int range)
    {
        this.losEntities.Clear();

        foreach (KeyValuePair<TileEntity, int> keyValue in linesOfSight)
        {
            if (keyValue.Value <= range)
                this.losEntities.Add(keyValue.Key);
        }

        return this.losEntities;
    }

    /// <summary>
    /// Priority is an active wall, then the claiming building whether it blocks or not, then the
    /// obstacle whose margin covers the cell.
    /// </summary>
    public TileEntity GetWallOrBuildingOrObstacle()
    {
        TileEntity wallSegment = this.GetWallSegment();

        if (wallSegment != null)
        {
            return wallSegment;
        }

        if (this.buildingEntity != null)
        {
            return this.buildingEntity;
        }

        return this.obstacleEntity;
    }

    public TileEntity GetObstacle()
    {
        return this.obstacleEntity;
    }

    public TileEntity GetBuilding()
    {
        return this.buildingEntity;
    }

    /// <summary>
    /// Null when the cell is free or its occupant's template is missing or flagged
    /// walkableOnCanvas.
    /// </summary>
    public TileEntity GetNonCanvasWalkableBuilding()
    {
        var e = GetWallOrBuildingOrObstacle();
        return (e == null || e.TemplateAsBuilding == null || e.TemplateAsBuilding.walkableOnCanvas) ? null : e;
    }

    /// <summary>
    /// Each robot path through the cell adds a fixed cost from GameFeatures; RemoveRobotPathStep
    /// subtracts it and clamps at 0, so unmatched removals cannot push it negative.
    /// </summary>
    public void AddRobotPathStep()
    {
       robotPathCost += GameFeatures.Instance.GamePlay_PathCostPerRobotPath;
    }

    public void RemoveRobotPathStep()
    {
        robotPathCost -= GameFeatures.Instance.GamePlay_PathCostPerRobotPath;
        if (robotPathCost < 0)
            robotPathCost = 0;
    }

    public float GetRobotPathCost()
    {
        return robotPathCost;
    }

    public enum UpdateCollidableResult
    {
        NoChange,
        Added,
        Removed
    }
}
