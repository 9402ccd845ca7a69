/*
 * Shows one entity stat as a title, a formatted current value and a secondary value, with an
 * optional tooltip and an arrow that is hidden once the stat already equals its max-level value.
 * The static PopulateStats and PopulateUpgradeStats build stat lists for a template, its next
 * level and its max level. They hand one stat to each bar by list index and deactivate bars left
 * without a stat. The per-bar Populate methods write the labels through SetValue,
 * SetSecondaryValue and SetValueString. SetValue and SetSecondaryValue redraw their labels through
 * the DisplayedMainValue and DisplayedSecondaryValue setters, so whichever call runs last decides
 * the main label's text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using com.torvinex.wolf.config;


/// <summary>
/// The labels, arrow and tooltip references are checked before each use, so any of them may be left
/// unassigned in the inspector.
/// </summary>
public class SimpleStatBarSymbol : MonoBehaviour, Symbolic
{
    public UILabel InternalTitleLabel;
    public UILabel InternalValueLabel;
    public UILabel InternalSecondaryValueLabel;
    public GameObject InternalInfo;
    public CustomTextTooltipAnchor InternalTooltip;
    public GameObject InternalArrow;
    /// <summary>
    /// A value of Auto leaves the tooltip anchor's own position untouched; any other value
    /// overrides it in Start.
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

            // The shared stat tooltip prefab replaces the anchor's tooltip only if it loads; if
            // the load fails, the anchor keeps the prefab it already had.
            GameObject statTooltipPrefab = ResourceLoader.Instance.Load<GameObject>(Config.UIConfig.statTooltipPrefab);
            if (statTooltipPrefab)
            {
                InternalTooltip.ToolTipPrefab = statTooltipPrefab.GetComponent<Tooltip>();
            }
        }
    }

    /// <summary>
    /// MainValue and SecondaryValue keep the last numbers passed to SetValue and SetSecondaryValue,
    /// apart from whatever text is later written into the labels.
    /// </summary>
    public float MainValue { get; private set; }

    public float SecondaryValue { get; private set; }

    public void Populate(EntityStat thisStat, EntityStat maxStat)
    {
        // A missing current stat counts as 0, while maxStat must be non-null because maxStat.value
        // is read directly below.
        float value = thisStat == null ? 0f : thisStat.value;
        Title = EntityStatDisplayUtils.GetLocalisedName(maxStat);
        // SetValue redraws the label as a plain number, so the localised string is written after it.
        SetValue(value, maxStat.value);
        SetValueString(thisStat == null ? string.Empty : EntityStatDisplayUtils.GetLocalisedValue(thisStat));
        // Here the secondary label repeats the current value; PopulateUpgrade shows the next
        // level's value there instead.
        SetSecondaryValue(value);

        SetTooltip(EntityStatDisplayUtils.GetTooltipString(thisStat));
        
        // If the current value is within 0.001 of the max-level value, for example 250 against
        // 250.0004, the arrow and the secondary label are deactivated.
        if (thisStat != null && maxStat != null && Math.Abs(thisStat.value - maxStat.value) < 0.001f)
        {
            if (InternalArrow != null)
                InternalArrow.gameObject.SetActive(false);

            if (InternalSecondaryValueLabel != null)
                InternalSecondaryValueLabel.gameObject.SetActive(false);
        }
    }

    public void PopulateUpgrade(EntityStat thisStat, EntityStat nextStat, EntityStat maxStat)
    {
        float value = thisStat == null ? 0f : thisStat.value;
        // Without a next level the secondary value falls back to the current one, so both numbers
        // match, for example 120 and 120.
        float newValue = nextStat == null ? value : nextStat.value;
        
        Title = EntityStatDisplayUtils.GetLocalisedName(maxStat);
        // SetValue below redraws the main label with the same comma-formatted number, so both
        // calls leave the same text.
        SetValueString(StringUtils.AddCommasToNumber(value));
        SetValue(value, maxStat.value);
        SetSecondaryValue(newValue);
        
        SetTooltip(EntityStatDisplayUtils.GetTooltipString(thisStat, nextStat));

        if (thisStat != null && maxStat != null && Math.Abs(thisStat.value - maxStat.value) < 0.001f)
        {
            if (InternalArrow != null)
                InternalArrow.gameObject.SetActive(false);

            if (InternalSecondaryValueLabel != null)
                InternalSecondaryValueLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Bars and stats are paired by index: the filtered max-level list decides which stat each bar
    /// shows, and the current and next stats are then looked up by that stat's name.
    /// </summary>
    public static void PopulateUpgradeStats(List<SimpleStatBarSymbol> bars, EntityTemplate template, EntityStatSettings settings = null, bool showChangesOnly = false)
    {
        var thisStats = EntityStatDisplayUtils.GenerateStats(template, settings);
        var nextStats = EntityStatDisplayUtils.GenerateStats(EntityConfigUtils.FindNextLevel(template), settings);
        var maxStats = EntityStatDisplayUtils.GenerateStats(EntityConfigUtils.FindMaxLevel(template), settings);

        // Stats with a textValue are dropped in both branches, so only numeric stats get a bar;
        // showChangesOnly further keeps only the names GetChangedStatNames reports between this
        // level and the next.
        if (showChangesOnly)
        {
            List<string> modifiedStats = EntityStatDisplayUtils.GetChangedStatNames(thisStats, nextStats);
            maxStats = maxStats.FindAll(s => string.IsNullOrEmpty(s.textValue) && modifiedStats.Contains(s.name));
        }
        else
        {
            maxStats = maxStats.FindAll(s => string.IsNullOrEmpty(s.textValue));
        }

        // Example: with four bars and two remaining stats, bars 0 and 1 are filled and bars 2 and
        // 3 are deactivated; stats beyond the bar count get no bar.
        for (int i = 0; i < bars.Count; i++)
        {
            var bar = bars[i];
            // Unity's boolean check skips null or destroyed bars without shifting the pairing, so
            // the stat at that index goes unused.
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
                var nextStat = EntityStatDisplayUtils.FindStat(nextStats, maxStat.name);
                bar.PopulateUpgrade(thisStat, nextStat, maxStat);
            }
        }
    }

    /// <summary>
    /// The max-level list is not filtered for text values here; a bar is hidden when its max-level
    /// stat is missing or its value is 0 or less.
    /// </summary>
    public static void PopulateStats(List<SimpleStatBarSymbol> bars, EntityTemplate template, EntityStatSettings settings = null)
    {
        var thisStats = EntityStatDisplayUtils.GenerateStats(template, settings);
        var maxStats = EntityStatDisplayUtils.GenerateStats(EntityConfigUtils.FindMaxLevel(template), settings);

        for (int i = 0; i < bars.Count; i++)
        {
            var bar = bars[i];
            if (!bar)
                continue;

            var maxStat = maxStats == null || maxStats.Count <= i ? null : maxStats[i];
            if (maxStat == null || maxStat.value <= 0)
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
        // Null and empty text both clear the tooltip content and deactivate InternalInfo.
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
                // The tooltip heading is the localised "stats-additional" string, with "Stats" as
                // its fallback.
                InternalTooltip.Set(Lang.Tran("stats-additional", "Stats"), text);
            }

            GameObjectUtils.SetActiveIfExists(InternalInfo, true);
        }
    }

    #region Shim access properties

    public string Title
    {
        // With no title label the getter returns null and the setter does nothing.
        get { return InternalTitleLabel ? InternalTitleLabel.text : null; }
        set { if (InternalTitleLabel) InternalTitleLabel.text = value; }
    }
    
    public void SetValueString(string value)
    {
        if (InternalValueLabel)
        {
            InternalValueLabel.text = value;
        }
    }

    public void SetValue(float value, float cap = 0f)
    {
        MainValue = value;
        // Assigning the property rather than its field is what redraws the value label.
        DisplayedMainValue = value;
    }

    public void SetSecondaryValue(float value, float cap = 0f)
    {
        SecondaryValue = value;
        DisplayedSecondaryValue = value;
    }

    /// <summary>
    /// The field starts at -1, and nothing is drawn from it until the setter is first assigned.
    /// </summary>
    float displayedMainValue = -1f;
    public float DisplayedMainValue
    {
        get { return displayedMainValue; }

        set
        {
            displayedMainValue = value;
            DrawValueString();
        }
    }
    
    float displayedSecondaryValue = -1f;
    public float DisplayedSecondaryValue
    {
        get { return displayedSecondaryValue; }

        set
        {
            displayedSecondaryValue = value;
            DrawSecondaryValueString();
        }
    }

    private void DrawValueString()
    {
        if (InternalValueLabel)
        {
            // Any text written by SetValueString is replaced by this comma-formatted number the
            // next time the displayed value is assigned.
            InternalValueLabel.text = StringUtils.AddCommasToNumber(displayedMainValue);
        }
    }

    private void DrawSecondaryValueString()
    {
        if (InternalSecondaryValueLabel)
        {
            InternalSecondaryValueLabel.text = StringUtils.AddCommasToNumber(displayedSecondaryValue);
        }
    }

    #endregion
}
