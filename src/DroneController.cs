/*
 * Spawns builder drones at buildings that provide them and hands the drones out to buildings under
 * construction. At start it scans all world entities, adding one drone per builder-providing
 * building, and then assigns drones to buildings already being built or upgraded. Afterwards it
 * listens to the defensive owner's upgrade-start event. Drones are kept in a list and assigned
 * round-robin from a shared cursor.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class DroneController : TileWorldComponent
{
    private readonly List<DroneNav> drones = new List<DroneNav>();
    /// <summary>
    /// Round-robin cursor into drones, marking where the next search for a free drone begins.
    /// </summary>
    private int nextDrone = 0;

    public override void InitialEntitiesPopulated()
    {
        InitDrones();

        EntityOwner owner = World.DefensiveOwner;
        owner.OwnedBuildingStartUpgrade += HandleOwnedBuildingStartConstruction;
    }

    private void InitDrones()
    {
        WorldEntities entities = World.Entities;

        List<EntityBuilding> constructionList = new List<EntityBuilding>();

        for (int i = 0; i < entities.Entities.Count; i++)
        {
            TileEntity entity = entities.Entities[i];

            if (entity.Building != null)
            {
                if (entity.Building.BeingUpgraded || entity.Building.BeingBuilt)
                {
                    constructionList.Add(entity.Building);
                }
                if (entity.Building.TemplateAsBuilding.providesBuilder > 0)
                {
                    AddDrone(entity);
                }
            }
        }

        // Assignment waits until the scan is finished, so drones homed at any building, including
        // ones later in the list, are available.
        while (constructionList.Count > 0)
        {
            EntityBuilding nextBuilding = constructionList[0];
            constructionList.RemoveAt(0);

            AssignDrone(nextBuilding);
        }
    }

    /// <summary>
    /// A newly built building adds providesBuilder drones homed at it. Jobs with more than 10
    /// seconds left get requiresBuilder drones assigned; shorter jobs get none.
    /// </summary>
    private void HandleOwnedBuildingStartConstruction(EntityBuilding building)
    {
        if (building.BeingBuilt)
        {
            for (int i = 0; i < building.TemplateAsBuilding.providesBuilder; i++)
            {
                AddDrone(building.Entity);
            }
        }

        if (building.GetTimeRemainingToFinish().TotalSeconds > 10)
        {
            for (uint i = 0, length = building.TemplateAsBuilding.requiresBuilder; i < length; i++)
            {
                AssignDrone(building);
            }
        }
    }

    private void AddDrone(TileEntity tileEntity)
    {
        TroopTemplate droneTemplate = Config.Globals.defaultDroneTemplate;

        if (droneTemplate != null)
        {
            UnityEngine.Vector3 center = tileEntity.Position.Center;

            TileEntity entity = World.Factory.Add(droneTemplate, World.DefensiveOwner, 0, center.x, center.y, 0);
            DroneNav drone = entity.FindComponent<DroneNav>();

            if (drone != null)
            {
                drone.SetHome(tileEntity.Building);
                drones.Add(drone);
            }
        }
    }

    /// <summary>
    /// Looks for an idle drone from the cursor to the end, then from the start back to the cursor.
    /// Example: with 4 drones, the cursor at 2 and drones 2 and 3 busy, idle drone 0 gets the work.
    /// Returns false when no drone is idle or the list is empty; callers ignore the result.
    /// </summary>
    private bool AssignDrone(EntityBuilding target)
    {
        if (nextDrone >= drones.Count)
        {
            nextDrone = 0;
        }

        for (int i = nextDrone; i < drones.Count; i++)
        {
            DroneNav drone = drones[i];

            if (!drone.HasValidWork())
            {
                drone.SetWork(target);
                nextDrone++;
                return true;
            }
        }

        // wrap
        for (int i = 0; i < nextDrone; i++)
        {
            DroneNav drone = drones[i];

            if (!drone.HasValidWork())
            {
                drone.SetWork(target);
                nextDrone++;
                return true;
            }
        }

        return false;
    }
    
}
