/*
 * Populates a visited base with a display of the base owner's troops and builder drones. Unlike
 * the home controller, it reads troops from the defensive owner's player profile and subscribes to
 * no events, so the set is fixed after initial population. Troop selection shuffles the list, puts
 * outpost troops first, keeps one troop per identity and stops at the device cap. Drone setup then
 * creates drones at idle builder buildings and assigns them round-robin to buildings under
 * construction.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class VisitModeTroopController : TileWorldComponent
{
    public readonly List<CanvasTroopNav> canvasTroops = new List<CanvasTroopNav>();
    private readonly List<DroneNav> drones = new List<DroneNav>();
    private int nextDrone = 0;


    public override void InitialEntitiesPopulated()
    {
        InitTroops();
    }

    private void InitTroops()
    {
        // Troop data stays null when any link from the world to the owner's profile is missing;
        // then no troops are spawned, though drones still are.
        PlayerTroops troopData = null;
        if(World != null && World.DefensiveOwner != null && World.DefensiveOwner.PlayerInfo != null && World.DefensiveOwner.PlayerInfo.Profile != null)
        {
            troopData = World.DefensiveOwner.PlayerInfo.Profile.Troops;
        }

        if (troopData != null)
        {
            List<TroopTemplate> troops = troopData.GetTroopsUnlocked();

            // Ten times, a random entry is moved to the end; an index equal to Count is discarded.
            for (int shuffle = 0; shuffle < 10; shuffle++)
            {
                int nextIndex = (int)(World.UnSyncedRandom.GetFloat() * troops.Count);

                if(nextIndex >= 0 && nextIndex < troops.Count)
                {
                    TroopTemplate nextTroop = troops[nextIndex];
                    troops.Remove(nextTroop);
                    troops.Add(nextTroop);
                }

            }

            // Outpost-assigned troops are moved to the front so they are placed before the cap is
            // reached. Removing and then inserting at 0 keeps index i+1 on the next unchecked
            // item.
            for(int i = 0; i < troops.Count; i++)
            {
                TroopTemplate template = troops[i];

                if(troopData.IsAssignedToOutpost(template))
                {
                    troops.Remove(template);
                    troops.Insert(0, template);
                }
            }

            HashSet<TroopIdentityTemplate> identitiesPlaced = new HashSet<TroopIdentityTemplate>();

            int length = 0;
            foreach(TroopTemplate t in troops)
            {
                if(t.troopUpgradePath != null && t.troopUpgradePath.troopIdentity != null)
                {
                    if(identitiesPlaced.Contains(t.troopUpgradePath.troopIdentity))
                    {
                        continue;
                    }
                    else
                    {
                        identitiesPlaced.Add(t.troopUpgradePath.troopIdentity);
                    }
                }

                // The cap is checked after the identity filter, so duplicates skipped above do not
                // count toward it.
                if (length >= WolfDevice.DeviceProfile.maxCanvasTroops)
                {
                    break;
                }

                UnityEngine.Vector2 desiredPos = GetFreePositionNear(new UnityEngine.Vector3(10f + World.UnSyncedRandom.GetFloat() * 30f, 10f + World.UnSyncedRandom.GetFloat() * 30f, 0));

                TileEntity entity = World.Factory.Add(t, World.DefensiveOwner, length, desiredPos.x, desiredPos.y, 0);
                CanvasTroopNav troop = entity.FindComponent<CanvasTroopNav>();

                if(troop != null)
                {
                    canvasTroops.Add(troop);
                }

                length++;
            }
        }

        WorldEntities entities = World.Entities;         
        List<EntityBuilding> constructionList = new List<EntityBuilding>();

        for (int i = 0; i < entities.Entities.Count; i++)
        {
            TileEntity entity = entities.Entities[i];
            
            if (entity.Building != null)
            {
                // A building under construction only receives work here. Because of the else, it
                // never gets its own drone, even if it provides builders.
                if (entity.Building.BeingUpgraded || entity.Building.BeingBuilt)
                {
                    constructionList.Add(entity.Building);
                }
                else if (entity.Building.TemplateAsBuilding.providesBuilder > 0)
                {
                    AddDrone(entity);
                }
            }
        }

        // Drones are handed out in the order the buildings were found.
        while (constructionList.Count > 0)
        {
            EntityBuilding nextBuilding = constructionList[0];
            constructionList.RemoveAt(0);

            AssignDrone(nextBuilding);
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
    /// The same round-robin search as the home drone controller: from the cursor to the end, then
    /// wrapping to the start. It returns false when no drone is idle.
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
    
    /// <summary>
    /// Expands square rings around the point until it finds a tile with no blocker, or with a
    /// building that is walkable on the canvas. It gives up at twice the larger world dimension and
    /// returns the last tested position.
    /// </summary>
    private UnityEngine.Vector2 GetFreePositionNear(UnityEngine.Vector2 desiredPos)
    {
        int range = 0;
        UnityEngine.Vector2 modifiedPos = desiredPos;
        float maxRange = UnityEngine.Mathf.Max(World.Setup.Width, World.Setup.Height) * 2f;

        while (range < maxRange)
        {
            for (int x = -range; x <= range; x++)
            {
                for (int y = -range; y <= range; y++)
                {
                    if (x >= 2 && y >= 2 && x <= World.Setup.Width - 2 && y <= World.Setup.Height - 2)
                    {
                        modifiedPos.x = desiredPos.x + x;
                        modifiedPos.y = desiredPos.y + y;

                        TileContainer container = World.Tiles.Get(modifiedPos.x, modifiedPos.y);

                        if (container != null)
                        {
                            TileEntity blocker = container.GetWallOrBuildingOrObstacle();

                            if (blocker == null || (blocker.TemplateAsBuilding != null && blocker.TemplateAsBuilding.walkableOnCanvas))
                            {
                                return modifiedPos;
                            }
                        }
                    }
                }
            }

            range += 1;
        }

        return modifiedPos;
    }
}
