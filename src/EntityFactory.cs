/*
 * Creates entities from templates, gives them ids and adds them to the world, and converts between
 * the world's entities and a village layout. Create builds an entity and hands it to the
 * subclass's SetupEntity for its components; Add also places it and inserts it into the world.
 * Unique ids count up from 1 and weak ids count down from -1000. A weak id is used whenever an id
 * of 0 is passed.
 */
using System.Collections.Generic;
using System;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

public abstract class EntityFactory : TileWorldComponent
{
    private EntityTemplate OwnerTemplate;
    private BuildingTemplate _slaveTemplate;
    public abstract void SetupEntity(TileEntity entity, ShuttleTemplate shuttle);

    public EntityFactory ()
    {
        OwnerTemplate = new EntityTemplate(Config.Root);
	}

    public TileEntity Add(EntityTemplate template, EntityOwner owner, int id, float x, float y, float z = 0)
    {
		var entity = Create(template, owner, id);

		entity.Position.SetCenterPosition(new UnityEngine.Vector3(x, y, z));

        World.Entities.Add(entity);

		return entity;
	}

    public TileEntity Create(EntityTemplate template, EntityOwner owner, int id, ShuttleTemplate shuttle = null)
    {
        // An id of 0 means no id was given, so a weak negative id is used. Any other id, including
        // a negative one, is kept.
        if (id == 0)
        id = GenerateWeakId();

        var entity = new TileEntity(template, owner, id);
        entity.ParentEntity = owner.Entity;
        SetupEntity(entity, shuttle);
		return entity;
    }

    private int nextUniqueIndex = 1;
    public int GenerateId()
    {
        return nextUniqueIndex++;
    }

    private int nextWeakIndex = -1000;
    public int GenerateWeakId()
    {
        return nextWeakIndex--;
    }

    /// <summary>
    /// These return the last id issued by each counter; before any id is issued they give 0 and
    /// -999.
    /// </summary>
    public int GetLastUniqueIndex()
    {
        return nextUniqueIndex - 1;
    }

    public int GetLastWeakIndex()
    {
        return nextWeakIndex + 1;
    }

    public virtual EntityOwner CreatePlayerEntity(WorldPlayerInfo player)
    {
        var owner = new EntityOwner(player);

        // The owner entity sits off the map at (-5, -5) and gets a weak id because it is passed id
        // 0. The owner is then attached to its own entity as a component.
        var entity = Add(OwnerTemplate, owner, 0, -5, -5);
        entity.AddComponent(owner);

        return owner;
    }

    public virtual void PopulateFromLayoutTO(VillageLayout layout)
    {
        var config = Config.Shared;
        // Starting at 1 means the next unique id is at least 2, even for an empty layout.
        var maxEntityId = (uint)1;
        var seenEntityIds = new HashSet<uint>();
        foreach (var item in layout.entities)
        {
            if (maxEntityId < item.id)
            {
                maxEntityId = item.id;
            }
        }
        foreach (var item in layout.entities)
        {
            // A duplicate layout id gets a new id above every layout id, so it cannot collide
            // with another layout id.
            if (!seenEntityIds.Add(item.id))
            {
                uint newId = ++maxEntityId;
                seenEntityIds.Add(newId);
                Logger.ErrorCh("tileworld", "Conflicting entity index " + item.id + " reassigned to -> " + newId + " for a " + item.entityId);
                item.id = newId;
            }
            if (item.type == LayoutEntityType.Building)
            {
                var buildingTemplate = config.GetBuildingById(item.entityId);
                // A building whose id is not found in the shared config, or that the subclass
                // ignores, is not created.
                if (buildingTemplate != null && !ShouldIgnoreBuilding(buildingTemplate))
                {
                    var owner = Owners.GetOwner(item.owner);
                    var entity = Add(buildingTemplate, owner, (int)item.id, item.x, item.y);
                    entity.PopulateFromLayoutTO(item);
                }
            }
            else if (item.type == LayoutEntityType.Troop)
            {
                var troopTemplate = config.GetTroopById(item.entityId);
                if (troopTemplate != null)
                {
                    var owner = Owners.GetOwner(item.owner);
                    var entity = Add(troopTemplate, owner, (int)item.id, item.x, item.y);
                    entity.PopulateFromLayoutTO(item);
                }
            }
        }

        // Ids are reserved even for items skipped because of a missing or ignored template, since
        // the maximum covers every item. Example: ids 3, 5, 3 give a maximum of 5, the second 3
        // becomes 6, and the next unique id is 7.
        nextUniqueIndex = (int)maxEntityId + 1;
    }

    public bool ShouldIncludeEntityInLayoutTO(TileEntity entity)
    {
        return entity.Template is TroopTemplate || entity.Template is BuildingTemplate;
    }

    public virtual VillageLayout PopulateLayoutTO(Func<TileEntity, bool> includePredicate = null)
    {
        var village = new VillageLayout();
        // With no predicate, troops and buildings are included; only entities that report they can
        // be written to a layout are considered.
        if (includePredicate == null)
            includePredicate = ShouldIncludeEntityInLayoutTO;

        var entities = new List<LayoutEntity>();
        foreach (TileEntity entity in World.Entities.Entities)
        {
            if (entity.CanPopulateLayoutTO() && includePredicate(entity))
            {
                var layoutEntity = new LayoutEntity();
                entity.PopulateToLayoutTO(layoutEntity);
                entities.Add(layoutEntity);
            }
        }
        village.entities = entities.ToArray();
        return village;
    }

    public virtual void ApplyRaidableResources(RaidableTO raidable)
    {
        foreach (var raidableBuilding in raidable.buildings)
        {
            var id = raidableBuilding.buildingId;

            // Each listed building is looked up by entity id; a missing one is logged and skipped,
            // and the rest are still processed.
            var entity = World.Entities.Entities.Find(e => e.Id == id);
            if (entity != null)
            {
                var resourceStorage = entity.FindComponent<EntityResourceStorage>();
                // A building without storage gets one here so its listed amounts can be set. Each
                // listed type is set to its amount, and the building is marked stealable.
                if (resourceStorage == null)
                {
                    resourceStorage = new EntityResourceStorage();
                    entity.AddComponent(resourceStorage);
                }
                foreach (var resource in raidableBuilding.resource)
                {
                    resourceStorage.Resources.Set(resource.type, resource.amount);
                }
                entity.Effects.AddEffect(new ResourceStealableEffect());
            }
            else
            {
                Logger.ErrorCh("tileworld", "Failed to find raidable building id: " + id);
            }
        }
    }

    public BuildingTemplate GetLargeWallSlaveTempate(BuildingTemplate parent)
    {
        // One template is built on the first call, and the same instance is returned for every
        // parent: a 2 by 2 slave wall with level -1.
        if (_slaveTemplate == null)
        {
            _slaveTemplate = new BuildingTemplate(Config.Root);
            _slaveTemplate.id = Constants.WALL_SLAVE_ID;
            _slaveTemplate.level = -1;
            _slaveTemplate.width = 2;
            _slaveTemplate.height = 2;
        }
        return _slaveTemplate;
    }

    protected virtual bool ShouldIgnoreBuilding(BuildingTemplate template)
    {
        return false;
    }
}
