/*
 * Tracks one player's side of the world: its faction, cached lookups of key buildings, builder
 * counts, resource storage caps, troop count and building mana, and it relays ownership events to
 * subscribers. Storage caps live in a dictionary where -1 marks an entry to recompute. The
 * constructor seeds those entries, building add, remove and finish handlers mark them stale, and
 * Tick or GetResourceCap rebuilds them by scanning world entities. Builder counts use the same -1
 * marker but are only reset through InvalidateBuilderCounts. Building lookups stay cached until
 * the cached entity reports IsRemoved.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class EntityOwner : EntityComponent
{
    public WorldPlayerInfo PlayerInfo { get; private set; }

    /// <summary>
    /// Resolved once and cached; without PlayerInfo the faction is chosen by side alone.
    /// </summary>
    public FactionConfig Faction
    {
        get
        {
            if (_faction == null) {
                DeriveFaction();
            }
            return _faction;
        }
    }

    /// <summary>
    /// The player's own faction entry wins. Without one, the user player takes the profile's
    /// faction and every other owner takes the profile's opposite faction.
    /// </summary>
    private void DeriveFaction()
    {
        if (PlayerInfo != null && PlayerInfo.Faction != null) {
            _faction = PlayerInfo.Faction.Faction;
        }
        else if (IsUserPlayer()) {
            _faction = Session.Instance.Profile.GetFactionConfig();
        }
        else {
            _faction = Session.Instance.Profile.GetOppositeFactionConfig();
        }
    }

    /// <summary>
    /// Owners are compared by reference, so every owner other than this one counts as an enemy.
    /// There is no neutral case, and IsFriendly is the exact negation.
    /// </summary>
    public bool IsEnemy(EntityOwner other)
    {
        return other != this;
    }

    /// <summary>
    /// An entity whose Owner is null is an enemy here; a null entity throws.
    /// </summary>
    public bool IsEnemy(TileEntity entity)
    {
        return entity.Owner != this;
    }

    public bool IsFriendly(EntityOwner other)
    {
        return other == this;
    }

    public bool IsFriendly(TileEntity entity)
    {
        return entity.Owner == this;
    }

    /// <summary>
    /// Compared by reference against the world setup's user player. This result drives the faction
    /// fallback in DeriveFaction.
    /// </summary>
    public bool IsUserPlayer()
    {
        return PlayerInfo == World.Setup.UserPlayer;
    }

    /// <summary>
    /// Each of these is raised by the matching On* method below, which checks for null first so
    /// having no subscribers is fine.
    /// </summary>
    public event Action<ResourceType, int> ResourceGained;
    public event Action StorageCapChanged;
    public event Action StoneCapChanged;
    public event Action<TileEntity> OwnedEntityAdded;
    public event Action<TileEntity> OwnedEntityKilled;
    public event Action<TileEntity> OwnedEntityRemoved;
    public event Action<AttackData> OwnedEntityReceivedAttack;
    public event Action<TileEntity> OwnedEntityDodgedAttack;
    public event Action<EntityBuilding> OwnedBuildingStartUpgrade;
    public event Action<EntityBuilding> OwnedBuildingFinished;
    public event Action<TroopAssignableBuilding> OutpostUpdated;

    public int CastleLevel
    {
        // Falls back to level 1 when no castle building is found.
        get { return Castle == null ? 1 : Castle.TemplateAsBuilding.level; }
    }

    public TileEntity Castle
    {
        // The cached entity is refreshed when it is null or removed. While no match exists, every
        // read repeats the full world scan.
        get
        {
            if (castle == null || castle.IsRemoved)
            {
                castle = FindBuildingType(BuildingType.Castle);
            }
            return castle;
        }
    }

    public TileEntity Workshop
    {
        get
        {
            if (workshop == null || workshop.IsRemoved)
            {
                workshop = FindBuildingType(BuildingType.TroopUpgrade);
            }
            return workshop;
        }
    }

    public TileEntity TitanBattleRoost
    {
        get
        {
            if (titanBattleRoost == null || titanBattleRoost.IsRemoved)
            {
                titanBattleRoost = FindBuildingType(BuildingType.TitanBattleTroop);
            }
            return titanBattleRoost;
        }
    }

    public TileEntity Blacksmith
    {
        get
        {
            if (blacksmith == null || blacksmith.IsRemoved)
            {
                blacksmith = FindBuildingType(BuildingType.TroopUpgrade);
            }
            return blacksmith;
        }
    }

    public TileEntity Barrack
    {
        get
        {
            if (barrack == null || barrack.IsRemoved)
            {
                barrack = FindBuildingType(BuildingType.TroopUnlock);
            }
            return barrack;
        }
    }

    public TileEntity AlliancePortal
    {
        get
        {
            if (alliancePortal == null || alliancePortal.IsRemoved)
            {
                alliancePortal = FindBuildingType(BuildingType.AlliancePortal);
            }
            return alliancePortal;
        }
    }

    /// <summary>
    /// Walks targetable buildings in the world without checking ownership. The callback returns
    /// false on a type match and true otherwise. The captured local holds the matched building's
    /// entity, or null if nothing matched.
    /// </summary>
    private TileEntity FindBuildingType(BuildingType type)
    {
        TileEntity entity = null;
        World.Entities.ForEachTargetableBuilding(
            delegate(EntityBuilding building)
            {
                if (building.TemplateAsBuilding.type == type)
                {
                    entity = building.Entity;
                    return false;
                }
                else
                    return true;
            }
        );
        return entity;
    }

    /// <summary>
    /// Collects every building of the type into a new list. The flag picks between the
    /// targetable-only walk and the walk over all buildings.
    /// </summary>
    private List<TileEntity> FindBuildingsOfType(BuildingType type, bool targetable)
    {
        List<TileEntity> entities = new List<TileEntity>();
        if (targetable) {
            World.Entities.ForEachTargetableBuilding(
                delegate (EntityBuilding building) {
                    if (building.TemplateAsBuilding.type == type) {
                        entities.Add(building.Entity);
                    }
                    return true;
                }
            );
        }
        else {
            World.Entities.ForEachBuilding(
                delegate (EntityBuilding building) {
                    if (building.TemplateAsBuilding.type == type) {
                        entities.Add(building.Entity);
                    }
                    return true;
                }
            );
        }
        return entities;
    }

    public int NumBuildersInUse
    {
        get
        {
            // Recounted only while the cache holds -1. It sums requiresBuilder over all buildings
            // with work in progress; for example, two upgrades needing one builder each give 2.
            if (numBuildersInUse < 0)
            {
                numBuildersInUse = 0;
                World.Entities.ForEachBuilding(
                    delegate(EntityBuilding building)
                    {
                        if (building.WorkInProgress) {
                            numBuildersInUse += (int)building.TemplateAsBuilding.requiresBuilder;
                        }
                        return true;
                    }
                );
            }
            return numBuildersInUse;
        }
    }

    public int NumBuilders
    {
        get
        {
            // Sums the unsigned providesBuilder over targetable buildings only, then casts to int;
            // three buildings providing one builder each give 3.
            if (numBuilders < 0)
            {
                uint count = 0;
                World.Entities.ForEachTargetableBuilding(
                    delegate(EntityBuilding building)
                    {
                        count += building.TemplateAsBuilding.providesBuilder;
                        return true;
                    }
                );
                numBuilders = (int)count;
            }
            return numBuilders;
        }
    }

    /// <summary>
    /// The add and remove handlers here never reset builder counts, so this is the only place that
    /// marks them stale; both are recounted on their next read.
    /// </summary>
    public void InvalidateBuilderCounts()
    {
        numBuilders = -1;
        numBuildersInUse = -1;
    }

    /// <summary>
    /// Only types in CappedResources are refreshed each frame, and only when flagged -1. Other
    /// seeded types, such as Spark or shards that are not capped, are rebuilt lazily by
    /// GetResourceCap.
    /// </summary>
    public override void Tick(float deltaTime)
    {
        foreach(ResourceTemplate template in CappedResources) {
            if (IsCapInvalid(template.type)) {
                RefreshStorageCap(template.type);
            }
        }
    }

    /// <summary>
    /// Stones use their own rule. Spark and shard types take the global maximumSpark and raise no
    /// StorageCapChanged. Every other type is the sum of resourceStorageAmount over live, finished
    /// buildings that store it: storages of 1000 and 500 give 1500, and one still being built is
    /// skipped.
    /// </summary>
    private void RefreshStorageCap(ResourceType type)
    {
        if(type == ResourceType.Stones)
        {
            RefreshStoneCap();
            return;
        }
        if(type == ResourceType.Spark)
        {
            storageCaps[type] = Config.Shared.globals.maximumSpark;
            return;
        }

        ResourceTemplate template = ConfigUtils.GetResourceTemplateByType(type);
        if(template != null && template.isShard)
        {
            storageCaps[type] = Config.Shared.globals.maximumSpark;
            return;

        }

        int amount = 0;
        BuildingTemplate building;
        // Scans every world entity, not just this owner's. The Building component is read only
        // after TemplateAsBuilding proved non-null.
        foreach (TileEntity entity in World.Entities.Entities)
        {
            building = entity.TemplateAsBuilding;
            if (building != null &&
                building.resourceStorageType == type &&
                building.resourceStorageAmount > 0 &&
                !entity.IsRemoved &&
                !entity.Building.BeingBuilt)
            {
                amount += building.resourceStorageAmount;
            }
        }

        storageCaps[type] = amount;
        if (StorageCapChanged != null)
        {
            StorageCapChanged();
        }
    }

    /// <summary>
    /// Only keys seeded by the constructor can be flagged. Any other type stays untracked, and
    /// GetResourceCap reports -1 for it.
    /// </summary>
    private void InvalidateCap(ResourceType type)
    {        
        if(storageCaps.ContainsKey(type))
        {
            storageCaps[type] = -1;
        }
    }

    private bool IsCapInvalid(ResourceType type)
    {
        return storageCaps.ContainsKey(type) && storageCaps[type] == -1;
    }

    /// <summary>
    /// A stale entry is recomputed before it is returned. A type with no entry yields -1.
    /// </summary>
    public int GetResourceCap(ResourceType type)
    {
        if(storageCaps.ContainsKey(type))
        {
            if(storageCaps[type] == -1)
            {
               RefreshStorageCap(type);
            }
            return storageCaps[type];
        }
        return -1;
    }

    /// <summary>
    /// Returns the stored value as is, so a stale entry comes back as -1 without being recomputed.
    /// </summary>
    private int GetCap(ResourceType type)
    {
        if(storageCaps.ContainsKey(type))
        {
            return storageCaps[type];
        }
        return -1;
    }
    
    /// <summary>
    /// The player's name comes first, then the translated singular faction name, then the
    /// translated "Unknown" default. Reading Faction here may trigger DeriveFaction.
    /// </summary>
    public string GetName()
    {
        string name = Lang.TranWithoutDebug("name-unknown", "Unknown");
        if(this != null)
        {
            if (PlayerInfo != null)
                name = PlayerInfo.Name;
            else if(Faction != null)
                name = Lang.TranWithoutDebug(Faction.nameSingular);
        }
        return name;

    }

    /// <summary>
    /// Starts from the global stonesCap and adds extraStoneCap for each live, finished building.
    /// With a base of 10 and one finished building adding 5, the cap is 15.
    /// </summary>
    private void RefreshStoneCap()
    {
        int amount = (int)Config.Shared.globals.stonesCap;
        foreach (TileEntity entity in World.Entities.Entities)
        {
            BuildingTemplate building = entity.TemplateAsBuilding;
            if(building != null && building.extraStoneCap > 0 && !entity.IsRemoved && !entity.Building.BeingBuilt)
            {
                amount += building.extraStoneCap;
            }
        }

        storageCaps[ResourceType.Stones] = amount;
        if (StoneCapChanged != null)
        {
            StoneCapChanged();
        }
    }

    /// <summary>
    /// Buildings add their mana and flag the caps they affect. Troops are counted only when their
    /// template hp is positive, the same test the removal handler uses, so TroopCount stays
    /// balanced.
    /// </summary>
    public void OnOwnedEntityAdded(TileEntity entity)
    {
        if(entity.Template is BuildingTemplate)
        {
            BuildingTemplate building = (BuildingTemplate)entity.Template;
            BuildingsMana += building.mana;
            CheckBuildingCaps(building);
        }
        else if ( entity.Template is TroopTemplate && entity.Template.hp > 0 )
        {
            ++TroopCount;
        }
        
        if (OwnedEntityAdded != null)
            OwnedEntityAdded(entity);
    }

    /// <summary>
    /// Flags the storage type a building holds and the Stones cap if it raises it. The next Tick or
    /// GetResourceCap sums again.
    /// </summary>
    private void CheckBuildingCaps(BuildingTemplate building)
    {
        if(building.resourceStorageAmount > 0)
        {
            InvalidateCap(building.resourceStorageType);
        }
        if(building.extraStoneCap > 0)
        {
            InvalidateCap(ResourceType.Stones);
        }
    }

    public void OnOwnedBuildingStartUpgrade(EntityBuilding entity)
    {
        if (OwnedBuildingStartUpgrade != null)
            OwnedBuildingStartUpgrade(entity);
    }

    public void OnOwnedBuildingStartRemove(EntityBuilding entity)
    {
        if (OwnedBuildingStartUpgrade != null)
            OwnedBuildingStartUpgrade(entity);
    }

    /// <summary>
    /// Caps are flagged again here because buildings being built were left out of the sums until
    /// now.
    /// </summary>
    public void OnOwnedBuildingFinishedBuild(EntityBuilding entityBuilding)
    {
        BuildingTemplate building = entityBuilding.TemplateAsBuilding;
        CheckBuildingCaps(building);

        if (OwnedBuildingFinished != null)
            OwnedBuildingFinished(entityBuilding);
    }

    public void OnOwnedOutpostUpdated(TroopAssignableBuilding entityBuilding)
    {
        if (OutpostUpdated != null)
            OutpostUpdated(entityBuilding);
    }

    /// <summary>
    /// Subscribers receive the replacement entity's building, not the one that finished. The event
    /// fires only when a replacement with a Building component exists.
    /// </summary>
    public void OnOwnedBuildingFinishedUpgrade(EntityBuilding entityBuilding)
    {
        TileEntity entity = entityBuilding.ReplacedBy;
        if (OwnedBuildingFinished != null && entity != null && entity.Building != null) {
            OwnedBuildingFinished(entity.Building);
        }
    }

    public void OnOwnedBuildingFinishedRemove(EntityBuilding entityBuilding)
    {
    }

    public void OnOwnedEntityKilled(TileEntity entity)
    {
        if (OwnedEntityKilled != null)
            OwnedEntityKilled(entity);
    }

    /// <summary>
    /// Mirrors OnOwnedEntityAdded by subtracting mana, flagging caps and decrementing the troop
    /// count under the same hp test.
    /// </summary>
    public void OnOwnedEntityRemoved(TileEntity entity)
    {
        if(entity.Template is BuildingTemplate)
        {
            BuildingTemplate building = (BuildingTemplate)entity.Template;
            BuildingsMana -= building.mana;
            CheckBuildingCaps(building);
        }
        else if(entity.Template is TroopTemplate)
        {
            if (entity.Template.hp > 0)
                --TroopCount;

            // Dead troops with a positive Uid are logged with their id and center x and y at two
            // decimals.
            if (entity.Uid > 0 && entity.Status.Dead)
            {
                Vector3 pos = entity.CenterPosition;
                World.WorldSession.RecordLog("TD:{0} {1},{2}", entity.Id, pos.x.ToString("0.00"), pos.y.ToString("0.00"));
            }
        }

        if (OwnedEntityRemoved != null)
            OwnedEntityRemoved(entity);
    }

    public void OnResourceGained(ResourceType type, int amount)
    {
        if (ResourceGained != null)
            ResourceGained(type, amount);
    }

    public void OnOwnedEntityReceivedAttack(AttackData attackData)
    {
        if (OwnedEntityReceivedAttack != null)
            OwnedEntityReceivedAttack(attackData);
    }

    public void OnOwnedEntityDodgedAttack(TileEntity entity)
    {
        if (OwnedEntityDodgedAttack != null)
            OwnedEntityDodgedAttack(entity);
    }

    public override void PopulateViewComponents(GameObject go)
    {
        // An ability view is attached to the game object only while Abilities is null.
        if(Abilities == null)
            go.AddComponent<EntityAbilityView>();
    }

    /// <summary>
    /// Cache for the Faction property, filled by DeriveFaction.
    /// </summary>
    private FactionConfig _faction;
    /// <summary>
    /// Kept in step by the entity add and remove handlers rather than by a recount.
    /// </summary>
    public int TroopCount;
    public int BuildingsMana;
    private List<ResourceTemplate> CappedResources;
    public float MaxHealthMultiplier = 1f;
    /// <summary>
    /// A value of -1 means the cap must be recomputed; a missing key means the type is not tracked.
    /// </summary>
    private Dictionary<ResourceType, int> storageCaps = new Dictionary<ResourceType, int>();
    /// <summary>
    /// -1 makes the matching property recount on its next read.
    /// </summary>
    private int numBuildersInUse = -1;
    private int numBuilders = -1;
    /// <summary>
    /// Building lookup caches, each refreshed by its property once the held entity is null or
    /// removed.
    /// </summary>
    private TileEntity castle;
    private TileEntity workshop;
    private TileEntity titanBattleRoost;
    private TileEntity blacksmith;
    private TileEntity barrack;
    private TileEntity alliancePortal;

    /// <summary>
    /// Seeds -1 for Stones, every capped type, Spark and every shard type, so each cap is built on
    /// first use. Shared config must already be loaded, since the template list is read here.
    /// </summary>
    public EntityOwner(WorldPlayerInfo playerInfo)
    {
        PlayerInfo = playerInfo;

        storageCaps[ResourceType.Stones] = -1;

        CappedResources = Config.Shared.resourceTemplates.Where(t => t != null && t.capped).ToList();
        foreach (ResourceTemplate template in CappedResources) {
            storageCaps[template.type] = -1;
        }

        storageCaps[ResourceType.Spark] = -1;
        List<ResourceTemplate> itemTemplates = Config.Shared.resourceTemplates.Where(t => t != null && t.isShard).ToList();
        foreach(ResourceTemplate template in itemTemplates)
            storageCaps[template.type] = -1;

    }
}
