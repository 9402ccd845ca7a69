/*
 * Upgrade popup for production and troop-upgrade buildings: the UpdatedValue label starts at the
 * previous level's value and is tweened to the new level's value when animation marker 1 arrives.
 * Troop-upgrade buildings also get texts naming a faction other than the player's.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
public class UpgradedProductionDialog : UpgradedBuildingDialog {
    
    public UILabel TopLabel;
    public UILabel BottomLabel;

    protected override void StartPopulation() {
        base.StartPopulation();
        UpdatedValue = GetValue(previousTemplate);
        if (thisTemplate != null && thisTemplate.type == BuildingType.TroopUpgrade) {
            if (TopLabel != null) {
                TopLabel.text = Lang.Tran("workshop-building-upgrade-top", "MAXIMUM WEAPON LEVEL");
            }
            if (BottomLabel != null) {
                PlayerFaction playerFaction = Session.Instance.Profile.Faction;
                FactionConfig enemyFaction = null;
                foreach (FactionConfig fc in Config.Shared.factionConfigs) {
                    if (fc != playerFaction.Faction) {
                        // The loop does not stop at a match, so with several other factions the
                        // last one in the config list is used.
                        enemyFaction = fc; // The not-player is within all factions other than the player's!
                    }
                }
                BottomLabel.text = Lang.Tran("workshop-building-upgrade-bottom", new Dictionary<string, string>() { 
                    { "faction", enemyFaction == null ? string.Empty : Lang.Tran(enemyFaction.name) } 
                }, "Maximum Weapon level increased! Increase a [faction]'s weapon to increase their maximum level cap and make them more effective in battle!");
            }
        }
    }

    int GetValue(BuildingTemplate buildingTemplate) {
        if (buildingTemplate != null) {
            if (buildingTemplate.type == BuildingType.TroopUpgrade) {
                // Troop-upgrade buildings show a weapon cap of (level + 1) × 10, so level 2 shows
                // 30; others show hourly production, so 0.5 per second gives 1800. A null
                // template, as before a first build, gives 0.
                return (1 + buildingTemplate.level) * 10;
            } else {
                return (int) (buildingTemplate.productionResourcePerSec * 3600);
            }
        }
        return 0;
    }

    public override void OnAnimationMarker(int markIndex) {
        base.OnAnimationMarker(markIndex);
        if (markIndex == 1) {
            AnimateUpdatedValue(GetValue(thisTemplate));
        }
    }
}
