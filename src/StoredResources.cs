/*
 * Holds an integer amount per resource type. Each write through Set(type, value) is clamped to a
 * cap from CapDelegate, which is skipped for soft-capped types, and to zero unless
 * NegativeAllowed. Changed is raised with the total and delta only when the value really changes.
 * Add and Spend turn into deltas that go through that Set, and Add returns the amount actually
 * applied. Set(IEnumerable) writes directly, skipping clamps and events.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using com.torvinex.wolf.config;

// This class is the in-memory representation of the store of resource types and quantities.
public class StoredResources
{
    public readonly Dictionary<ResourceType, int> ResourcesByType = new Dictionary<ResourceType, int>();
    public HashSet<ResourceType> SoftCappedResources = new HashSet<ResourceType>();
    public bool NegativeAllowed;

    public Action<int, EntityBuilding> XpEarned;

    // Others can register for notification when resources change
    public delegate void ResourceChangedDelegate(ResourceType type, int total, int delta);

    private ResourceChangedDelegate _changed;
    public event ResourceChangedDelegate Changed
    {
        add
        {
            _changed += value;
        }
        remove
        {
            _changed -= value;
        }
    }

    public delegate int ResourceCapDelegate(ResourceType type);
    public ResourceCapDelegate CapDelegate;

    public void SetFrom(IEnumerable<Resource> resources)
    {
        ResourcesByType.Clear();

        foreach (Resource resource in resources)
        {
            Set(resource);
        }
    }

    public int Get(ResourceType resourceType)
    {
        int value;
        // Types that were never stored read as 0.
        ResourcesByType.TryGetValue(resourceType, out value);
        return value;
    }

    public bool CanAfford(Resource res)
    {
        return res == null || CanAfford(res.type, res.amount);
    }

    public bool CanAfford(IEnumerable<Resource> reses)
    {
        // A null list and an empty list both count as affordable.
        return reses == null || reses.All((res) => CanAfford(res.type, res.amount));
    }

    public bool CanAfford(ResourceType type, int amount)
    {
        // The NA type (no resource) always counts as affordable, whatever its stored amount.
        return type == ResourceType.NA
            || Get(type) >= amount;
    }

    public void Spend(StoredResources resources)
    {
        // Zero amounts are skipped; each other amount is subtracted with the usual clamping.
        foreach (var stockPile in resources.ResourcesByType)
        {
            if (stockPile.Value != 0)
            {
                Spend(stockPile.Key, stockPile.Value);
            }
        }
    }


    public void Spend(IEnumerable<Resource> resources)
    {
        foreach (var resource in resources)
            if (resource != null)
                Spend(resource);
    }

    public void Spend(Resource resource)
    {
        if (resource != null)
            Add(resource.type, -resource.amount);
    }

    public void Spend(ResourceType resourceType, int value)
    {
        Add(resourceType, -value);
    }

    public void Add(IEnumerable<Resource> resources)
    {
        foreach (var resource in resources)
            Add(resource);
    }

    public void Add(StoredResources resources)
    {
        foreach (var stockPile in resources.ResourcesByType)
            Add(stockPile.Key, stockPile.Value);
    }

    public int Add(Resource resource)
    {
        return resource == null ? 0 : Add(resource.type, resource.amount);
    }

    // Returns the change in resources, as you may not have gotten all of that which you lost.
    public int Add(ResourceType resourceType, int value)
    {
        int currentValue = Get(resourceType);
        int targetValue = currentValue + value;
        Set(resourceType, targetValue);
        // Example: with 90 stored and a cap of 100, Add(20) sets 110, which is clamped to 100, so
        // it returns 10. Spending 30 from 10 without NegativeAllowed gives 0 and returns -10.
        return Get(resourceType) - currentValue;
    }

    public void Set(Resource resource)
    {
        Set(resource.type, resource.amount);
    }

    public void Set(ResourceType resourceType, int value)
    {
        int currentValue = Get(resourceType);

        int cap = GetCap(resourceType);

        // A negative cap means no limit, while a cap of 0 clamps every value to zero.
        if (cap >= 0 && value > cap)
            value = cap;

        if (value < 0 && !NegativeAllowed)
            value = 0;

        // An unchanged value neither writes nor raises Changed.
        if (value == currentValue)
            return;

        ResourcesByType[resourceType] = value;

        if (_changed != null)
            _changed(resourceType, value, value - currentValue);
    }

    // Return the maximum amount that can be stored for this resource.
    // If it's a soft-cap, will return -1 if hardCap == false
    public int GetCap(ResourceType type, bool hardCap = false)
    {
        // A soft-capped type returns -1, meaning no limit, unless hardCap is true; with no
        // CapDelegate every type returns -1.
        if (CapDelegate != null && (!SoftCappedResources.Contains(type) || hardCap)) {
            return CapDelegate(type);
        }
        return -1;
    }


    public void Set(IEnumerable<Resource> resources)
    {
        foreach(var resource in resources)
        {
            // This overwrites amounts with no cap, no zero floor and no Changed event.
            ResourcesByType[resource.type] = resource.amount;
        }
    }

    public void AddTo(StoredResources target)
    {
        foreach (var kvp in ResourcesByType) {
            // Each amount goes through the target's Add, so the target's caps, floor and Changed
            // event apply.
            target.Add(kvp.Key, Get(kvp.Key));
        }
    }

    public List<Resource> GetList()
    {
        var retList = new List<Resource>();
        foreach (var resource in ResourcesByType)
        {
            Resource r = ConfigUtils.CreateResource(resource.Key, resource.Value);
            retList.Add(r);
        }
        return retList;
    }

    public IEnumerable<Resource> CreateTos()
    {
        // Select is lazy, so the Resources reflect the dictionary at the time they are enumerated,
        // not when this is called.
        return ResourcesByType.Select(resource =>
            new Resource {
                type = resource.Key,
                amount = resource.Value
            }
        );
    }

    public void RecordEarnedXpForDisplay(int xpRewarded, EntityBuilding building)
    {
        if (XpEarned != null) {
            XpEarned(xpRewarded, building);
        }
    }

    public bool CanAdd(Resource purchase)
    {
        if (purchase != null) {
            int cap = GetCap(purchase.type);
            int existing = Get(purchase.type);
            // Example: cap 100 with 80 stored leaves room for 20, so 20 fits and 21 does not; a
            // null purchase returns false.
            return (cap - existing) >= purchase.amount;
        }
        return false;
    }
}
