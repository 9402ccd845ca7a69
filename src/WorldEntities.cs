/*
 * Holds the world's entity list and drives per-tick updates, removal and lookups. Add attaches an
 * entity to the world and queues buildings whose position does not match Setup. After the initial
 * population, ValidateBuildingPositions moves queued buildings to their expected position or to a
 * free spot and records each move as a MoveBuildingTO, which SyncValidatedBuildings sends through
 * EditVillageCommand. Tick walks the list backwards, removing entities flagged IsRemoved and
 * firing Removed, and ticks the rest. Query helpers find the castle, workshop, shuttle and space
 * bridge, and let callers iterate over buildings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using com.torvinex.wolf.model;

public class WorldEntities : TileWorldComponent
{
    /// <summary>
    /// Plain delegate fields, not events, so any caller can replace or invoke them.
    /// </summary>
    public Action<TileEntity> Added;
    public Action<TileEntity> Removed;
    public readonly List<TileEntity> Entities = new List<TileEntity> ();
    /// <summary>
    /// Found on the first FindCastle call and never cleared afterwards.
    /// </summary>
    private TileEntity castle = null;

    /// <summary>
    /// Buildings that Add found out of position, waiting for ValidateBuildingPositions.
    /// </summary>
    private List<TileEntity> invalidBuildings = new List<TileEntity> ();

    /// <summary>
    /// Moves already applied locally but not yet sent; SyncValidatedBuildings clears this list
    /// after enqueuing.
    /// </summary>
    private List<MoveBuildingTO> validatedBuildings = new List<MoveBuildingTO> ();

    /// <summary>
    /// Callbacks return false to stop the iteration early.
    /// </summary>
    public delegate Boolean ForEachBuildingDelegate (EntityBuilding building);

    public delegate Boolean ForEachEntityDelegate (TileEntity entity);

    public override void Tick (float deltaTime)
    {
        // Walking backwards keeps RemoveAt from skipping the next entity. An entity added during
        // this loop lands past index i and is first ticked on the next call.
        int i = Entities.Count - 1;
        for (; i >= 0; i--) {
            TileEntity entity = Entities [i];
            if (entity.IsRemoved) {
                // The entity leaves the list before OnRemoved and Removed run.
                Entities.RemoveAt (i);
                entity.OnRemoved ();
                if (Removed != null) {
                    Removed (entity);
                }
            } else {
                entity.Tick (deltaTime);
            }
        }
    }

    public void Add (TileEntity entity)
    {
        Entities.Add (entity);
        entity.SetParent (World);

        // Only building templates get their position checked.
        if (entity.Template is com.torvinex.wolf.config.BuildingTemplate) {
            CheckBuildingValidity (entity);
        }

        if (Added != null) {
            Added (entity);
        }
    }

    public TileEntity GetEntityById (uint id)
    {
        // Linear search that returns null when no entity has the id.
        return Entities.Find (entity => entity.Id == id);
    }

    /**
     * Similar to forEachBuilding, but skips objects that you cannot attack
     */
    public void ForEachTargetableBuilding (ForEachBuildingDelegate callback)
    {
        for (int i = Entities.Count - 1; i >= 0; i--) {
            EntityBuilding building = Entities [i].Building;

            // Filters on Targetable but, unlike ForEachBuilding, not on IsRemoved; a false return
            // from the callback stops the loop.
            if (building != null && building.Entity.Targetable && !callback (building)) {
                return;
            }
        }
    }

    public void ForEachBuilding (ForEachBuildingDelegate callback)
    {
        for (int i = Entities.Count - 1; i >= 0; i--) {
            EntityBuilding building = Entities [i].Building;
            if (building != null && !building.Entity.IsRemoved && !callback (building)) {
                return;
            }
        }
    }

    public int CountBuildings (com.torvinex.wolf.config.BuildingSelector selector)
    {
        return Entities.Count (e => e.Matches (selector));
    }

    public TileEntity FindCastle ()
    {
        if (castle == null) {
            castle = Entities.Find (delegate(TileEntity e) {
                // The castle is identified by its "castle" template tag.
                return ArrayUtils.Contains (EntityTemplateCommonUtils.GetTags (e.Template), "castle");
            });
        }
        return castle;
    }

    public TileEntity FindWorkshop ()
    {
        return Entities.Find (delegate(TileEntity e) {
            // The workshop is matched by upgrade path id and, unlike the castle, is searched again
            // on every call.
            return e != null && e.TemplateAsBuilding != null
            && e.TemplateAsBuilding.buildingUpgradePath_id == "uti-workshop";
        });

    }

    /**
    * Apply callback to all entities
    */
    public void ForEachEntity (ForEachEntityDelegate callback)
    {
        for (int i = Entities.Count - 1; i >= 0; i--) {
            TileEntity e = Entities [i];
            // Despite the summary, only Targetable entities reach the callback.
            if (e.Targetable && !callback (e)) {
                return;
            }
        }
    }

    /// <summary>
    /// A lazy forward iteration, so adding or removing entities while it is enumerated makes List
    /// throw InvalidOperationException.
    /// </summary>
    public IEnumerable<EntityBuilding> IterateBuildings ()
    {
        foreach (TileEntity entity in Entities) {
            EntityBuilding building = entity.Building;
            if (building != null) {
                yield return building;
            }
        }
    }

    public override void InitialEntitiesPopulated ()
    {
        base.InitialEntitiesPopulated ();
        ValidateBuildingPositions ();
    }

    private bool IsValidBuildingPosition (TileEntity entity)
    {
        // Obstacles count as valid wherever they are.
        if (entity.TemplateAsBuilding != null &&
            entity.TemplateAsBuilding.type == com.torvinex.wolf.config.BuildingType.Obstacle) {
            return true;
        }

        Vector3 position = entity.CenterPosition;
        Vector2? expectedPosition = Setup.GetValidPosition (entity);
        if (expectedPosition != null) {
            // With a fixed position, the center must match it exactly. Otherwise the truncated
            // center only has to lie inside Tiles.
            return (position.x == expectedPosition.Value.x && position.y == expectedPosition.Value.y);
        } else {
            return Tiles.InRange ((int)position.x, (int)position.y);
        }
    }

    private void ValidateBuildingPositions ()
    {
        // Each entity is checked again because it may have moved since it was queued.
        foreach (TileEntity entity in invalidBuildings) {

            if (IsValidBuildingPosition (entity)) {
                continue;
            }

            EntityPosition position = entity.Position;
            var moveBuildingTo = new MoveBuildingTO ();
            moveBuildingTo.id = entity.Uid;
            moveBuildingTo.previousX = position.TopLeft.x;
            moveBuildingTo.previousY = position.TopLeft.y;

            Vector2? correctPosition = Setup.GetValidPosition (entity);
            if (correctPosition == null) {
                // Searches for a free area of the building's footprint, starting at a quarter of
                // the map size, e.g. (10,10) on a 40x40 map.
                TilePosition newPosition = TileWorldUtils.FindFreeSpaceToFit (World,
                    new TilePosition (Setup.Width / 4, Setup.Height / 4),
                    new Vector2 (position.TileWidth, position.TileHeight));

                Logger.WarnCh (LogChannels.TileWorld, "Found invalid building : " + entity + "... Moved to: " + newPosition);
                // Negative coordinates mean no spot was found; the building then stays where it is
                // and no move is recorded, although the warning above was still logged.
                if (newPosition.x >= 0 && newPosition.y >= 0) {
                    moveBuildingTo.newX = newPosition.x;
                    moveBuildingTo.newY = newPosition.y;
                    validatedBuildings.Add (moveBuildingTo);
                    position.SetTopLeftPosition (newPosition.x, newPosition.y);
                }
            } else {
                Logger.WarnCh (LogChannels.TileWorld, "Found building in incorrect position : " + entity +
                    "... Moved to: [" + correctPosition.Value.x + ", " + correctPosition.Value.y + "]");
                // The center is set, then the top-left is read back, so newX/newY use the same
                // top-left convention as previousX/previousY.
                position.SetCenterPosition (correctPosition.Value.x, correctPosition.Value.y);
                moveBuildingTo.newX = position.TopLeft.x;
                moveBuildingTo.newY = position.TopLeft.y;
                validatedBuildings.Add (moveBuildingTo);
            }
        }
        // All queued buildings are dropped, including any that could not be moved.
        invalidBuildings.Clear ();
    }

    public void SyncValidatedBuildings ()
    {
        // Validates first so moves still pending are included in the same command.
        ValidateBuildingPositions ();
        if (validatedBuildings.Count > 0) {
            comms.EditVillageCommand.CreateAndEnqueue (validatedBuildings);
            validatedBuildings.Clear ();
        }
    }

    public TileEntity CreateShuttle (com.torvinex.wolf.config.ShuttleTemplate template, EntityOwner shuttleOwner)
    {
        // The nested shuttleTemplate is the entity template passed to the factory.
        if (template == null || template.shuttleTemplate == null) {
            Logger.Warn ("Shuttle template does not exist");
            return null;
        }

        World.WorldSession.RecordLog ("CreateShuttle");

        TileEntity shuttle = World.Factory.Create (template.shuttleTemplate, shuttleOwner, World.Factory.GenerateWeakId (), template);
        shuttle.Position.SetCenterPosition (GameFeatures.Instance.Shuttle_SpawnPointX, GameFeatures.Instance.Shuttle_SpawnPointY, GameFeatures.Instance.Shuttle_SpawnPointZ);   
        // Goes through Add so the new shuttle is attached to the world and Added fires.
        World.Entities.Add (shuttle);
        return shuttle;
    }

    public TileEntity FindShuttle (com.torvinex.wolf.config.ShuttleTemplate template)
    {
        foreach (TileEntity entity in Entities) {
            // Matches troop entities whose shuttle template has the same id.
            if (entity.TemplateAsTroop != null && entity.ShuttleTemplate != null
                && entity.ShuttleTemplate.id == template.id) {
                return entity;
            }
        }
        return null;
    }

    public TileEntity FindSpaceBridge ()
    {
        foreach (TileEntity entity in Entities) {
            if (entity.TemplateAsBuilding != null
                && entity.TemplateAsBuilding.type == com.torvinex.wolf.config.BuildingType.SpaceBridge) {
                return entity;
            }
        }
        return null;
    }

    private void CheckBuildingValidity (TileEntity entity)
    {
        if (!IsValidBuildingPosition (entity)) {
            invalidBuildings.Add (entity);
        }

        // A building with a fixed position that is still tagged movable is only warned about, not
        // changed.
        if (Setup.GetValidPosition (entity) != null) {
            EntitySelectable selectable = entity.Selectable;
            if (selectable != null && selectable.HasMovableTag) {
                Logger.WarnCh (LogChannels.TileWorld, "Found building in with a set position, but is still set to be movable: " + entity);
            }
        }
    }
}
