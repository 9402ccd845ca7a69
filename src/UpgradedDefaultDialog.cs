/*
 * Upgrade popup for buildings without a specialised dialog, adding stat bars that compare the
 * previous and new templates after the base population.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

public class UpgradedDefaultDialog : UpgradedBuildingDialog {
    [SerializeField]
    private List<SimpleStatBarSymbol> statBars;

    protected override void StartPopulation() {
        base.StartPopulation();
        StatBarsSequence(previousTemplate, thisTemplate);
    }

    protected void StatBarsSequence(EntityTemplate fromTemplate, EntityTemplate toTemplate) {
        // A level-0 previous template shows the plain stats of the new template; any other case,
        // including no previous template, goes through PopulateUpgradeStats with the previous one.
        if (fromTemplate != null && fromTemplate.level == 0) {
            SimpleStatBarSymbol.PopulateStats(statBars, toTemplate, null);
        } else {
            SimpleStatBarSymbol.PopulateUpgradeStats(statBars, fromTemplate, null);
        }
    }

    private float GetValue(List<EntityStat> stats, EntityStat maxStat) {
        EntityStat stat = EntityStatDisplayUtils.FindStat(stats, maxStat.name, true);
        if (stat == null) {
            return 0f;
        }
        return stat.value;
    }
}
