/*
 * Applies a charge's effects to the buildings touching the four sides of the charged building.
 * SetParent subscribes to the building's own moves, its work start and finish, and building
 * changes on the four neighbouring tiles. Each of these handlers only sets a dirty flag. The next
 * Tick then rescans the neighbours and passes the matching buildings, with the template's effects,
 * to a per-entity effects manager. While the building is Busy, the scan is skipped and an empty
 * list is passed instead. OnRemoved drops every subscription and calls RemoveAll on the manager.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

public class BuildingAdjacentEffectCharge : EntityBuildingCharge
{
    private BuildingChargeAdjacentEffect effectTemplate;
    private List<TileContainer> containers = new List<TileContainer>();
    private CustomEffectsManager manager;
    /// <summary>
    /// Starts true so the first Tick after SetParent runs a scan without waiting for an event.
    /// </summary>
    private bool invalidated = true;

    public BuildingAdjacentEffectCharge(BuildingChargeAdjacentEffect effectTemplate)
        : base(effectTemplate)
    {
        this.effectTemplate = effectTemplate;
    }

    public override void SetParent(TileEntity parent)
    {
        base.SetParent(parent);
        manager = new CustomEffectsManager(Entity);
        Position.Moved += HandleMoved;
        Building.WorkStarted += HandleBuildingWorkChange;
        Building.WorkFinished += HandleBuildingWorkChange;
        UpdateListeners();
    }

    public override void OnRemoved()
    {
        base.OnRemoved();
        Position.Moved -= HandleMoved;
        Building.WorkStarted -= HandleBuildingWorkChange;
        Building.WorkFinished -= HandleBuildingWorkChange;
        UnlistenContainers();
        manager.RemoveAll();
    }

    public override void Tick(float deltaTime)
    {
        base.Tick(deltaTime);
        if (invalidated)
        {
            Respawn();
        }
    }

    private void HandleBuildingWorkChange(BuildingTemplate template)
    {
        Invalidate();
    }

    private void Invalidate()
    {
        this.invalidated = true;
    }

    private void HandleMoved(EntityPosition obj)
    {
        invalidated = true;
        // A move changes which tiles are neighbours, so the tile listeners are rebuilt at once,
        // while the rescan waits for the next Tick.
        UpdateListeners();
    }
    
    private void Respawn()
    {
        // Cleared before scanning, so an event raised during the scan marks the list dirty again
        // for the following Tick.
        invalidated = false;
        var buildings = new List<TileEntity>();
        if (!Busy)
        {
            var topLeft = Position.TopLeft;
            var center = Position.Center;

            // Probes one tile beyond each edge, on the centre row or column. For example, with
            // topLeft (4,6), a 2x2 size and centre (5,7), it probes (3,7), (6,7), (5,5) and (5,8).
            FindBuilding(buildings, topLeft.x - 1, center.y);
            FindBuilding(buildings, topLeft.x + Position.TileWidth, center.y);
            FindBuilding(buildings, center.x, topLeft.y - 1);
            FindBuilding(buildings, center.x, topLeft.y + Position.TileHeight);
        }
        // Called even when Busy; the list is then empty.
        manager.Update(buildings, effectTemplate.effects);
    }

    private void FindBuilding(List<TileEntity> buildings, float x, float y)
    {
        // The int casts truncate toward zero, so a fractional centre selects the tile it lies in
        // for non-negative coordinates.
        var tcontainer = Tiles.Get((int)x, (int)y);
        if (tcontainer != null
            && tcontainer.GetContainedBuilding() != null
            && Entity.Abilities.MatchesTargetableTags(tcontainer.GetContainedBuilding(), effectTemplate.targetableFlags))
        {
            buildings.Add(tcontainer.GetContainedBuilding());
        }
    }

    private void UnlistenContainers()
    {
        for (int i = containers.Count - 1; i >= 0; i--)
        {
            containers[i].BuildingChanged -= HandleBuildingChanged;
        }
        containers.Clear();
    }

    private void UpdateListeners()
    {
        // Old subscriptions are removed first, so moving repeatedly never stacks handlers on the
        // same tile.
        UnlistenContainers();
        var topLeft = Position.TopLeft;
        var center = Position.Center;
        ListenTile(topLeft.x - 1, center.y);
        ListenTile(topLeft.x + Position.TileWidth, center.y);
        ListenTile(center.x, topLeft.y - 1);
        ListenTile(center.x, topLeft.y + Position.TileHeight);
    }

    private void ListenTile(float x, float y)
    {
        var tcontainer = Tiles.Get((int)x, (int)y);
        // Tiles outside the map come back null and are simply not watched.
        if (tcontainer != null)
        {
            tcontainer.BuildingChanged += HandleBuildingChanged;
            containers.Add(tcontainer);
        }
    }

    private void HandleBuildingChanged(TileContainer container)
    {
        invalidated = true;
    }
}
