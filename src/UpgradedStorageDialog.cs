/*
 * Storage upgrade popup that shows the player's total capacity for the stored resource, counting
 * up from the cap before this upgrade to the current cap at animation marker 1, plus a per-path
 * description chosen from pathInfos.
 */
using UnityEngine;
using System;
using com.torvinex.wolf.config;

public class UpgradedStorageDialog : UpgradedBuildingDialog {
    int thisTotalCap;

    [SerializeField]
    private UILabel description;
    [SerializeField]
    UpgradePathInfo[] pathInfos; 

    protected override void StartPopulation() {
        base.StartPopulation();
        thisTotalCap = Session.Instance.Profile.Resources.GetCap(thisTemplate.resourceStorageType, false);
        int previousTotalCap = 0;
        if (previousTemplate != null) {
            // The earlier cap is the current cap minus what this upgrade added: with a cap of
            // 10,000, this level storing 4,000 and the previous 3,000, the count starts at 9,000;
            // a first build subtracts the whole 4,000.
            previousTotalCap = thisTotalCap - (thisTemplate.resourceStorageAmount - previousTemplate.resourceStorageAmount);
        } else {
            previousTotalCap = thisTotalCap - thisTemplate.resourceStorageAmount;
        }

        UpdatedValue = previousTotalCap;
        if (description && pathInfos != null) {
            UpgradePathInfo pathInfo = Array.Find<UpgradePathInfo>(pathInfos, (UpgradePathInfo pi) => { return pi.upgradePathKey == thisTemplate.buildingUpgradePath_id; });
            if (pathInfo != null) {
                description.text = Lang.Tran(pathInfo.textKey);
            }
        }
    }

    public override void OnAnimationMarker(int markIndex) {
        base.OnAnimationMarker(markIndex);
        if (markIndex == 1) {
            AnimateUpdatedValue(thisTotalCap);
        }
    }

    [System.Serializable]
    internal class UpgradePathInfo {
        [UnityReference("gameConfig", "UpgradePath"), SerializeField]
        internal string upgradePathKey;
        [UnityReference("langConfig", "Translation"), SerializeField]
        internal string textKey;
    }
}
