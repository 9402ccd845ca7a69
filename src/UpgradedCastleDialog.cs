/*
 * Castle upgrade popup that, after the base texts and portraits, lists each building unlocked
 * between the previous and current castle level in a pooled table of CastleUnlockCell rows, and
 * plays the level-up sound when enabled.
 */
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.commands;

public class UpgradedCastleDialog : UpgradedBuildingDialog {
    [SerializeField]
    private CastleUnlockCell cellPrefab;
    [SerializeField]
    private SAPooledUITable table;

    protected override void StartPopulation() {
        base.StartPopulation();
        int level = Session.Instance.Profile.CastleLevel;
        var unlocks = TileWorldUtils.FindBuildingsUnlocked(level - 1, level);
        if (table) {
            table.KeepInvisible = true;
            table.Populate<CastleUnlockCell,BuildingCastleUnlock>(cellPrefab, unlocks, PopulateCell);
        }
    }

    void PopulateCell(CastleUnlockCell cell, BuildingCastleUnlock unlock) {
        cell.Populate(unlock);
    }

	void OnEnable() {
        Sound.PostEvent(TroopUtils.LEVEL_UP_SFX);
    }

}
