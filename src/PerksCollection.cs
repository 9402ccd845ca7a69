/*
 * Holds a set of perk templates without duplicates and sums the values of its ValueModifierPerk
 * entries per modifier type, so callers can apply those totals to base numbers. The sums are
 * cached lazily: any add, remove or clear drops the cache and raises Invalidated, and the next
 * lookup rebuilds it from Perks. Subclasses can limit which perks count through IsEligible or
 * supply their own Perks list.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;
using Object=UnityEngine.Object;

public class PerksCollection
{
    protected List<PerkTemplate> _perks;
    public event Action Invalidated;
    private Dictionary<PerkModifierType, float> modifierValues;

    public PerksCollection(PerkTemplate[] initialPerks = null)
    {
        _perks = new List<PerkTemplate>();
        if (initialPerks != null)
        {
            Add(initialPerks);
        }
    }

    public PerksCollection(string[] initialPerks)
    {
        _perks = new List<PerkTemplate>();
        if (initialPerks != null)
        {
            Add(initialPerks);
        }
    }

    public void Add(PerksCollection perksCollection)
    {
        Add(perksCollection.Perks);
    }

    public void Add(string[] perkIds)
    {
        ArrayUtils.ForEach(perkIds, Add);
    }

    public void Add(string perkId)
    {
        // Ids with no matching config perk are skipped silently.
        PerkTemplate perkTemplate = Config.Shared.GetPerkById(perkId);
        if (perkTemplate != null)
        {
            Add(perkTemplate);
        }
    }

    public void Add(PerkTemplate[] perksToAdd)
    {
        ArrayUtils.ForEach(perksToAdd, Add);
    }

    public void Add(List<PerkTemplate> perksToAdd)
    {
        perksToAdd.ForEach(Add);
    }

    public void Add(PerkTemplate perk)
    {
        // Null or already present perks are ignored and cause no invalidation.
        if ((null != perk) && !_perks.Contains(perk))
        {
            _perks.Add(perk);
            Invalidate();
        }
    }

    public void Remove(PerkTemplate[] perks)
    {
        ArrayUtils.ForEach(perks, Remove);
    }

    public void Remove(PerkTemplate perk)
    {
        _perks.Remove(perk);
        // Invalidates even when the perk was not in the list.
        Invalidate();
    }

    public void Clear()
    {
        _perks.Clear();
        Invalidate();
    }

    public virtual void Invalidate()
    {
        modifierValues = null;
        if (Invalidated != null)
        {
            Invalidated();
        }
    }

    protected virtual void EnsureModifiersExists()
    {
        if (modifierValues == null)
        {
            RebuildModifiers();
        }
    }

    private void RebuildModifiers()
    {
        modifierValues = new Dictionary<PerkModifierType, float>();
        PerkTemplate perk;
        // Reads the virtual Perks property, so an override decides which perks are summed.
        for (int i = 0; i < Perks.Count; i++)
        {
            perk = Perks[i];
            if (IsEligible(perk) == false)
            {
                continue;
            }

            // Only ValueModifierPerk entries contribute; other perk kinds leave the sums
            // unchanged.
            if (perk is ValueModifierPerk)
            {
                ApplyModifierPerk((ValueModifierPerk) perk);
                continue;
            }
        }
    }

    protected virtual bool IsEligible(PerkTemplate perk)
    {
        return true;
    }

    private void ApplyModifierPerk(ValueModifierPerk modifier)
    {
        if (modifierValues.ContainsKey(modifier.perkType))
        {
            // Perks of the same type add up: modifiers of 0.1 and 0.2 give 0.3.
            modifierValues[modifier.perkType] += modifier.value;
        }
        else
        {
            modifierValues[modifier.perkType] = modifier.value;
        }
    }

    public float GetModifierValue(PerkModifierType type, float defaultValue = 0f)
    {
        EnsureModifiersExists();

        // Types with no eligible modifier return defaultValue rather than 0.
        return !modifierValues.ContainsKey(type) ? defaultValue : modifierValues[type];
    }

    public float GetMultipliedValue(PerkModifierType type, float currentValue)
    {
        // The modifier is a fraction added to 1, so a total of 0.3 turns 100 into 130.
        float mutltiplier = 1 + GetModifierValue(type);
        return currentValue*mutltiplier;
    }

    public float GetAddedValue(PerkModifierType type, float currentValue)
    {
        float addition = GetModifierValue(type);
        return currentValue + addition;
    }

    public int GetAddedValue(PerkModifierType type, int currentValue)
    {
        // The float total is truncated toward zero before it is added, so a modifier of 2.7 adds
        // 2.
        int addition = (int)GetModifierValue(type);
        return currentValue + addition;
    }

    public uint GetAddedValue(PerkModifierType type, uint currentValue)
    {
        uint addition = (uint)GetModifierValue(type);
        return currentValue + addition;
    }

    public List<string> GetIds()
    {
        return Perks.ConvertAll(((PerkTemplate t) => t.id));
    }

    public virtual List<PerkTemplate> Perks
    {
        get { return _perks; }
    }
}
