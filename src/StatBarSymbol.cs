/*
 * Drives a BarSymbol with entity stat data: a title, a value string, a main and a secondary bar
 * value, and an optional tooltip with an info object. Populate shows current values, while
 * PopulateUpgrade and PopulateBarsUpgrade show current values against next-level ones.
 * AnimateToNextStat tweens the displayed main value toward the stored secondary value. The static
 * PopulateStats and PopulateUpgradeStats generate stat lists for a template, its next level and
 * its max level, fill bars by index, and deactivate bars left without a stat.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using Holoville.HOTween;
using UnityEngine;

public class StatBarSymbol : BarSymbol
{
    public GameObject InternalInfo;
    public CustomTextTooltipAnchor InternalTooltip;
    /// <summary>
    /// Auto keeps the tooltip anchor's own position; any other value is applied to the anchor in
    /// Start.
    /// </summary>
    public TooltipAnchor.TooltipPosition ToolTipPosition;

    protected void Start()
    {
        if (InternalTooltip != null)
        {
            if (ToolTipPosition != TooltipAnchor.TooltipPosition.Auto)
            {
                InternalTooltip.Position = ToolTipPosition;
            }

            // If the prefab fails to load, the anchor keeps its existing tooltip prefab.
            GameObject statTooltipPrefab = ResourceLoader.Instance.Load<GameObject>(Config.UIConfig.statTooltipPrefab);
            if (statTooltipPrefab)
            {
                InternalTooltip.ToolTipPrefab = statTooltipPrefab.GetComponent<Tooltip>();
            }
        }
    }

    public void Populate(EntityStat thisStat, EntityStat maxStat)
    {
        float value = thisStat == null ? 0f : thisStat.value;
        Title = EntityStatDisplayUtils.GetLocalisedName(maxStat);
        SetValueString(thisStat == null ? string.Empty : EntityStatDisplayUtils.GetLocalisedValue(thisStat));
        // The main value is set to 0 with the max-level value as its cap, and the current value
        // goes into the secondary value.
        SetValue(0f, maxStat.value);
        SetSecondaryValue(value);

        SetTooltip(EntityStatDisplayUtils.GetTooltipString(thisStat));
    }

    public void PopulateUpgrade(EntityStat thisStat, EntityStat nextStat, EntityStat maxStat)
    {
        float value = thisStat == null ? 0f : thisStat.value;
        float newValue = nextStat == null ? value : nextStat.value;
        
        Title = EntityStatDisplayUtils.GetLocalisedName(maxStat);
        // The value text comes from GenerateDiffValueString on the current and next stats, while
        // the numbers still go to SetValue and SetSecondaryValue.
        SetValueString(EntityStatDisplayUtils.GenerateDiffValueString(thisStat, nextStat));
        SetValue(value, maxStat.value);
        SetSecondaryValue(newValue);
        
        SetTooltip(EntityStatDisplayUtils.GetTooltipString(thisStat, nextStat));
    }

    /// <summary>
    /// Takes the same inputs as PopulateUpgrade, but the value text is only the comma-formatted
    /// current value instead of a diff string.
    /// </summary>
    public void PopulateBarsUpgrade(EntityStat thisStat, EntityStat nextStat, EntityStat maxStat)
    {
        float value = thisStat == null ? 0f : thisStat.value;
        // Without a next level the secondary value equals the current one, for example 300 and
        // 300.
        float newValue = nextStat == null ? value : nextStat.value;

        Title = EntityStatDisplayUtils.GetLocalisedName(maxStat);
        SetValueString(StringUtils.AddCommasToNumber(value));
        SetValue(value, maxStat.value);
        SetSecondaryValue(newValue);

        SetTooltip(EntityStatDisplayUtils.GetTooltipString(thisStat, nextStat));
    }

    /// <summary>
    /// HOTween looks up the property named DisplayedMainValue by name, so that string must match a
    /// property on this object; over 0.75 seconds it moves from whatever the property holds at the
    /// call to SecondaryValue, for example from 120 to 150 after PopulateUpgrade.
    /// </summary>
    public void AnimateToNextStat()
    {
        HOTween.To(this, 0.75f, "DisplayedMainValue", SecondaryValue);
    }

    /// <summary>
    /// Only stats without a textValue are paired with bars, and with showChangesOnly only those
    /// GetChangedStatNames lists between the current and next level; the i-th remaining max-level
    /// stat goes to the i-th bar.
    /// </summary>
    public static void PopulateUpgradeStats(List<StatBarSymbol> bars, EntityTemplate template, EntityStatSettings settings = null, bool showChangesOnly = false)
    {
        var thisStats = EntityStatDisplayUtils.GenerateStats(template, settings);
        var nextStats = EntityStatDisplayUtils.GenerateStats(EntityConfigUtils.FindNextLevel(template), settings);
        var maxStats = EntityStatDisplayUtils.GenerateStats(EntityConfigUtils.FindMaxLevel(template), settings);

        if (showChangesOnly)
        {
            List<string> modifiedStats = EntityStatDisplayUtils.GetChangedStatNames(thisStats, nextStats);
            maxStats = maxStats.FindAll(s => string.IsNullOrEmpty(s.textValue) && modifiedStats.Contains(s.name));
        }
        else
        {
            maxStats = maxStats.FindAll(s => string.IsNullOrEmpty(s.textValue));
        }

        for (int i = 0; i < bars.Count; i++)
        {
            var bar = bars[i];
            if (!bar)
                continue;

            // A null list, or one shorter than the bar list, leaves the extra bars with no stat,
            // so they are deactivated.
            var maxStat = maxStats == null || maxStats.Count <= i ? null : maxStats[i];
            if (maxStat == null)
            {
                bar.gameObject.SetActive(false);
            }
            else
            {
                bar.gameObject.SetActive(true);
                var thisStat = EntityStatDisplayUtils.FindStat(thisStats, maxStat.name);
                var nextStat = EntityStatDisplayUtils.FindStat(nextStats, maxStat.name);
                bar.PopulateUpgrade(thisStat, nextStat, maxStat);
            }
        }
    }

    /// <summary>
    /// The max-level list is used unfiltered here, so every stat in it gets a bar in list order,
    /// including text-valued or zero-valued ones.
    /// </summary>
    public static void PopulateStats(List<StatBarSymbol> bars, EntityTemplate template, EntityStatSettings settings = null)
    {
        var thisStats = EntityStatDisplayUtils.GenerateStats(template, settings);
        var maxStats = EntityStatDisplayUtils.GenerateStats(EntityConfigUtils.FindMaxLevel(template), settings);

        for (int i = 0; i < bars.Count; i++)
        {
            var bar = bars[i];
            if (!bar)
                continue;

            var maxStat = maxStats == null || maxStats.Count <= i ? null : maxStats[i];
            if (maxStat == null)
            {
                bar.gameObject.SetActive(false);
            }
            else
            {
                bar.gameObject.SetActive(true);
                var thisStat = EntityStatDisplayUtils.FindStat(thisStats, maxStat.name);
                bar.Populate(thisStat, maxStat);
            }
        }
    }

    public void SetTooltip(string text)
    {
        // Null or empty text clears the tooltip and hides InternalInfo; any other text sets the
        // tooltip and shows InternalInfo.
        if (string.IsNullOrEmpty(text))
        {
            if (InternalTooltip)
            {
                InternalTooltip.Set(null, null);
            }

            GameObjectUtils.SetActiveIfExists(InternalInfo, false);
        }
        else
        {
            if (InternalTooltip)
            {
                InternalTooltip.Set(Lang.Tran("stats-additional", "Stats"), text);
            }

            GameObjectUtils.SetActiveIfExists(InternalInfo, true);
        }
    }
}
