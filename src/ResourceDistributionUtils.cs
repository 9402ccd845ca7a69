/*
 * Spreads an amount of one resource type across buildings that can hold it, either into live
 * storage components of a TileWorld or into a RaidableTO record built from a village layout, and
 * works out raid results and XP from destroyed buildings. Both distribution methods use the same
 * round-robin scheme: each pass offers every remaining target an equal share of what is left,
 * capped by its free room, and drops a target once it is full. Any amount that cannot be placed is
 * logged as a warning instead of being thrown.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public static class ResourceDistributionUtils  {

    /// <summary>
    /// Allocations are tallied in valueSet and written only at the end, so each qualifying storage
    /// ends with exactly its share of this type, replacing what it held before, and gets 0 if it
    /// received nothing.
    /// </summary>
    public static void Distribute(TileWorld world, ResourceType type, int amount)
    {
        var l = new List<EntityResourceStorage>();
        var valueSet = new Dictionary<EntityResourceStorage, int>();

        foreach (var entity in world.Entities.Entities)
        {
            var template = entity.TemplateAsBuilding;

            // Only finished buildings with a positive Uid whose template stores this type with a
            // positive capacity take part; a storage component is created on the spot when one is
            // missing.
            if (entity.Uid > 0 && template != null && template.resourceStorageType == type && template.resourceStorageAmount > 0 && !entity.Building.BeingBuilt)
            {
                var storage = entity.FindComponent<EntityResourceStorage>();

                if (storage == null)
                {
                    storage = new EntityResourceStorage();
                    entity.AddComponent(storage);
                }
                l.Add(storage);
                valueSet[storage] = 0;
            }
        }

        while (amount > 0 && l.Count > 0)
        {
            // The share per pass is the remainder divided by the remaining targets, but at least 1
            // so small remainders still move. Example: 10 over caps 5, 5 and 2 gives a share of 3;
            // the cap-2 storage takes 2 and drops out, the other two take 3 each, and the next
            // pass splits the last 2 as 1 and 1, ending at 4, 4 and 2.
            var portion = Mathf.Max(1, amount / l.Count);

            // Walks backwards so removing a full storage at index i does not shift the entries
            // still to be visited.
            for (var i = l.Count - 1; i >= 0; i--)
            {
                var s = l[i];

                var maxContain = s.TemplateAsBuilding.resourceStorageAmount;
                var currentValue = valueSet[s];

                // Takes the smallest of the remainder, the share and the free room, so no storage
                // overfills and the remainder never drops below zero.
                var add = Mathf.Min(amount, Mathf.Min(portion, maxContain - currentValue));

                if (add > 0)
                {
                    valueSet[s] += add;
                    currentValue += add;

                    amount -= add;
                }


                if (currentValue >= maxContain)
                    l.Remove(s);
                
            }
        }

        if (amount > 0)
            Logger.WarnCh("tileworld", ErrorCodes.ResourceDistribution, "Failed to distribute resource, " + amount + " left over.");

        foreach (var storage in valueSet.Keys)
        {
            storage.Resources.Set(type, valueSet[storage]);
        }
    }
    
    /// <summary>
    /// Returns a RaidableTO listing only buildings that received some amount, each with one
    /// Resource entry of this type at index 0. With includeMines, buildings that produce the type
    /// with a positive production cap are targets as well.
    /// </summary>
    public static RaidableTO CreateDistributedRaidable(VillageLayout layout, ResourceType type, int amount, bool includeMines = false)
    {
        var allStorage = new List<LayoutEntity>();
        foreach (var t in layout.entities)
        {
            if (t.type == LayoutEntityType.Building)
            {
                var building = Config.Shared.GetBuildingById(t.entityId);

                if (building.resourceStorageType == type && building.resourceStorageAmount > 0)
                {
                    allStorage.Add(t);
                }
                else if(includeMines && building.productionResource == type && building.productionResourceCap > 0)
                {
                    allStorage.Add(t);
                }
            }
        }
        var r = new RaidableTO();
        var allBuildingsTo = new List<RaidableBuildingTO>();

        while (amount > 0 && allStorage.Count > 0)
        {
            var portion = Mathf.Max(1, amount / allStorage.Count);

            for (var i = allStorage.Count - 1; i >= 0; i--)
            {
                var entity = allStorage[i];
                var building = Config.Shared.GetBuildingById(entity.entityId);
                // Lookups match on the layout entity id, which becomes buildingId on the output
                // record.
                var assigned = allBuildingsTo.Find(b => b.buildingId == entity.id);
                var current = assigned == null ? 0 : assigned.resource[0].amount;
                // A target's room is the larger of its storage capacity and its production cap,
                // each less what it already has, so a producer that stores nothing can still fill
                // up to its production cap.
                var add = Mathf.Min(amount, Mathf.Max(Mathf.Min(portion, building.resourceStorageAmount - current), Mathf.Min(portion, building.productionResourceCap - current)));

                if (add == 0)
                    continue;

                var ro = allBuildingsTo.Find(b => b.buildingId == entity.id);
                Resource reso;

                if (ro == null)
                {
                    ro = new RaidableBuildingTO();
                    allBuildingsTo.Add(ro);
                    ro.buildingId = (int)entity.id;
                    reso = new Resource();
                    reso.type = type;
                    ArrayUtils.AddToArray(ref ro.resource, reso);
                }
                else
                {
                    reso = ro.resource[0];
                }

                reso.amount += add;
                amount -= add;

                // A building drops out only once its amount reaches both its storage capacity and
                // its production cap.
                if (reso.amount >= building.resourceStorageAmount && reso.amount >= building.productionResourceCap)
                    allStorage.Remove(entity);
            }
        }
        r.buildings = allBuildingsTo.ToArray();

        if (amount > 0)
            Logger.WarnCh("tileworld", ErrorCodes.ResourceDistribution, "Failed to distribute raidable resource, " + amount + " left over.");

        return r;
    }

    /// <summary>
    /// Sums xpReward over layout buildings with a positive reward whose world entity is gone or
    /// flagged IsRemoved; buildings still standing add nothing.
    /// </summary>
    public static int CalculateDestructionXP(this TileWorld world)
    {
        int xp = 0;

        foreach (var te in world.Setup.Layout.entities)
        {
            if (te.building == null)
                continue;
            var t = Config.Shared.GetBuildingById(te.entityId);

            if (t == null || t.xpReward <= 0)
                continue;

            var entity = world.Entities.GetEntityById(te.id);
            if (entity == null || entity.IsRemoved)
                xp += t.xpReward;
        }

        Logger.LogCh("troops", "Total xp from buildings: " + xp);
        return xp;
    }

    /// <summary>
    /// Copies each building record from the raid plan and adds a stolen entry per resource: the
    /// planned amount minus what the matching world entity's storage still holds, or the whole
    /// planned amount when the entity or its storage is gone. A null plan gives an empty result
    /// with no buildings array set.
    /// </summary>
    public static RaidableTO CreateRaided(RaidableTO raidable, TileWorld world)
    {
        var newRaidable = new RaidableTO();
        if (raidable == null)
            return newRaidable;

        var allBuildingsTo = new List<RaidableBuildingTO>();
        foreach (var r in raidable.buildings)
        {
            var rNew = new RaidableBuildingTO();
            allBuildingsTo.Add(rNew);
            rNew.buildingId = r.buildingId;
            rNew.type = r.type;
            ArrayUtils.AddToArray(ref rNew.resource, r.resource);
            var id = r.buildingId;
            var entity = world.Entities.Entities.Find(e => e.Id == id);
            var store = entity == null ? null : entity.FindComponent<EntityResourceStorage>();
            foreach (var t in r.resource)
            {
                var resoTo = new Resource();
                ArrayUtils.AddToArray(ref rNew.stolen, resoTo);
                resoTo.type = t.type;
                resoTo.amount = t.amount;

                if (store != null)
                {
                    resoTo.amount -= store.Resources.Get(t.type);
                }
            }
        }

        newRaidable.buildings = allBuildingsTo.ToArray();
        return newRaidable;
    }

}
