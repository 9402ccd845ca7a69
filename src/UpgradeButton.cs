/*
 * Drives a building's multi-cost button. Work in progress shows a skip price recalculated every
 * frame until the finish time, and then a claim state. Otherwise it shows the next level's costs,
 * the removal cost for an obstacle or a max-level label. It hides at level 1 or below when none of
 * those apply. finishTime set to DateTime.MinValue means no countdown is running.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using com.torvinex.wolf.config;

[RequireComponent (typeof (MultiCostButton))]
public class UpgradeButton : MonoBehaviour, Symbolic {
    private Resource[] skipTimeCosts;
    /// <summary>
    /// MinValue is the idle value. Update refreshes only when finishTime is later.
    /// </summary>
    private DateTime finishTime = DateTime.MinValue;

    /// <summary>
    /// Looked up on each access. RequireComponent guarantees the component is present.
    /// </summary>
    public MultiCostButton MultiButton { get { return GetComponent<MultiCostButton>(); } }

    public void UpdateForBuilding (EntityBuilding building, bool animated) {
        gameObject.SetActive (true);
        var nextLevel = building.FindNextLevel (false);

        // Work in progress is checked first, so a busy building shows skip costs even if a next
        // level exists.
        if (building.WorkInProgress) {

            HighlightsManager.SetHighlightKeyForObject (gameObject, "upgrade:" + building.TemplateAsBuilding.buildingUpgradePath.id);
            SetUpgrading (building.WorkFinishTime, animated);

        } else if (nextLevel != null) {

            HighlightsManager.SetHighlightKeyForObject (gameObject, "upgrade:" + building.TemplateAsBuilding.buildingUpgradePath.id);
            SetUpgradable (nextLevel.costs, nextLevel.level, animated);

        } else if (building.IsRemovableObstacle ()) {

            // Level 0 makes SetUpgradable show the remove text instead of a level.
            SetUpgradable (building.Template.costs, 0, animated);

        } else if (building.Template.level <= 1) {

            // Reached only when the building is not busy, has no next level, is not a removable
            // obstacle and is at level 1 or below.
            gameObject.SetActive (false);

        } else {

            SetEmpty (animated);
        }
    }

    public void SetEmpty (bool animated) {
        finishTime = DateTime.MinValue;
        MultiButton.SetupCosts (null, MultiCostButton.ButtonUse.Regular);
        MultiButton.SetText (Lang.Tran ("upgrade-maxlevel", "Max level"));
    }

    public void SetUpgradable (IEnumerable<Resource> costs, int level, bool animated) {
        finishTime = DateTime.MinValue;

        MultiButton.SetupCosts (costs.ToArray (), MultiCostButton.ButtonUse.Regular);
        // This text is always replaced below by the upgrade or remove label.
        MultiButton.SetText (Lang.Tran ("upgrade-maxlevel", "Max level"));

        if (level > 0) {
            MultiButton.SetText (Lang.Tran ("upgradeToLevel", new Dictionary<string, string> { { "level", level.ToString () } }, "UPGRADE TO LEVEL [level]"));
        } else {
            MultiButton.SetText (Lang.Tran ("removeObsticle", "REMOVE"));
        }
    }

    public void SetUpgrading (DateTime finishTime, bool animated) {
        this.finishTime = finishTime;
        UpdateSkipTime ();
    }

    void Update () {
        if (finishTime > DateTime.MinValue) {
            UpdateSkipTime ();
        }
    }

    void UpdateSkipTime () {
        // Remaining time is measured against server time, not the device clock.
        var timeSpan = finishTime.Subtract (ServerTime.Instance.GetCurrentTime ());

        if (timeSpan.TotalSeconds > 0.0) {

            var timeCost = TimeCost.GetCostForTime (timeSpan);

            // A zero cost means the remaining time can be skipped for free.
            if (timeCost > 0) {

                // The one-element premium cost array is created once and reused, and only its
                // amount changes each frame.
                if (skipTimeCosts == null) skipTimeCosts = new Resource[] { new Resource { type = ResourceType.Premium } };
                skipTimeCosts[0].amount = timeCost;
                MultiButton.SetupCosts (skipTimeCosts, MultiCostButton.ButtonUse.Skip);
                MultiButton.SetText (Lang.Tran ("skip-time", "time", DateUtils.CreateFriendlyTimeSpanString (timeSpan), "SKIP [time]"));

            } else {

                MultiButton.SetupCosts (null, MultiCostButton.ButtonUse.Free);
                MultiButton.SetText (Lang.Tran ("skip-free", "time", DateUtils.CreateFriendlyTimeSpanString (timeSpan), "SKIP [time] FOR FREE"));
            }

        } else {

            // Once the finish time has passed, the button switches to claim. finishTime stays set,
            // so Update keeps reapplying this state.
            MultiButton.SetupCosts (null, MultiCostButton.ButtonUse.Claim);
            MultiButton.SetText (Lang.Tran ("upgrade-complete", "UPGRADE COMPLETE"));
        }
    }
}
