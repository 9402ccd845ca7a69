/*
 * Shows a dialog for raising a troop's technique by one level. Show loads the dialog prefab from
 * the shared UI config, or from the baked config when the shared entry is null, adds it to the
 * root UI and calls SetTroopLevel. SetTroopLevel fills the icons, title, level label, stat
 * comparison, description, cost button and progress bar from the technique templates. A click pays
 * the cost through Requirements.Act, enqueues an upgrade command and compares the troop's
 * technique level before and after to decide whether to close or refresh. troopLevel and
 * upgradeCost are shared state set by SetTroopLevel and CalcUpgradeCost, so SetTroopLevel must run
 * before the button can act.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System.Collections.Generic;
using UnityEngine;

public class AbilityUpgradeDialog : BaseDialog {

    [SerializeField] private MultiCostButton UpgradeButton;
    [SerializeField] private UILabel CurrentLevelLabel;

    [SerializeField] private UIScalingSprite[] techSprites;

    [SerializeField] private ProgressBarChunker chunker;
    [SerializeField] private StatUpgradeSymbol stat;
    [SerializeField] private UILabel descLabel;
    [SerializeField] private GameObject abilityHeader;

    private TroopLevelTO troopLevel;
    private List<Resource> upgradeCost;

    private GameObject background;

    //Setup

    private void Awake() {
        // The frame's close button closes this dialog, and ResetOnClick replaces any handler the
        // prefab's upgrade button already had.
        Dialog.CloseClicked = Close;
        if (UpgradeButton != null) {
            UpgradeButton.ResetOnClick(UpgradeButtonClicked);
        }
    }

    private void UpgradeButtonClicked(ButtonSymbol button) {
        // CanUpgrade always returns true, so the guard comes down to a non-empty cost list, which
        // CalcUpgradeCost guarantees once SetTroopLevel has run.
        if (CanUpgrade() && upgradeCost != null && upgradeCost.Count > 0) {
             Requirements.Act(null, upgradeCost, result => {
                if (result.Success) {
                    // Read before the command is enqueued; UpgradeComplete compares it with the
                    // level afterwards to decide whether the upgrade took effect.
                    int previousLevel = troopLevel.techniqueLevel;
                    comms.UpgradeTechniqueCommand.CreateAndEnqueue(troopLevel);
                    UpgradeComplete(previousLevel);
                }
            });
        }
    }

    private bool CanUpgrade() {
        return true;
    }

    private void UpgradeComplete(int previousLevel) {
        // For example, level 3 before and 4 after shows the completion dialog and closes this one;
        // still 3 rebuilds this dialog with a freshly calculated cost.
        if (troopLevel != null && previousLevel != troopLevel.techniqueLevel) {// upgrade worked
        UpgradeTroopCompleteDialog.Show(TroopUtils.GetTemplate(troopLevel), false);
		Close();
        } else {//wasnt able to upgrade
			SetTroopLevel(troopLevel);
            UpdateButton();
        }
    }
    
    public void SetTroopLevel(TroopLevelTO troop) {
        troopLevel = troop;
        TroopTemplate template = TroopUtils.GetTemplate(troop);
        TechniqueTemplate technique = null;
        

        if (template != null) {
            technique = EntityConfigUtils.GetTechnique(template);
        }

        if (technique != null) {
            // Every sprite slot shows the same technique icon; when the technique has no icon,
            // each slot is deactivated instead.
            for (int i = 0; i < techSprites.Length; i++) {
                var sprite = techSprites[i];
                if (technique.icon != null && sprite != null) {
                    GameObjectUtils.SetActiveIfExists(sprite, true);
                    ResourceLoader.Instance.LoadInto(sprite, technique.icon, true);
                } else {
                    GameObjectUtils.SetActiveIfExists(sprite, false);
                }
            }

            string skillName = Lang.Tran(technique.name);
            if (Dialog != null) {
                // The localized title gets the technique's translated name substituted for its
                // name placeholder.
                Dialog.TitleLabel.text = Lang.Tran("tech-upgrade-screen-title", new Dictionary<string, string>() { { "name", skillName } }, "Upgrade [name]");
            }
            if (abilityHeader != null) {
                var label = abilityHeader.GetComponentInChildren<UILabel>();
                if (label != null) {
                    label.text = skillName;
                }
            }

            // Level 0 is shown as level 1 so a current template exists; level 0 loads templates 1
            // and 2, while level 3 loads 3 and 4.
            int techLevel = troop.techniqueLevel;
            if (techLevel == 0) {
                techLevel = 1;
            }
            TechniqueLevelTemplate currentTechLevel = EntityConfigUtils.GetTechniqueLevelTemplate(technique, techLevel);
            TechniqueLevelTemplate nextTechLevel = EntityConfigUtils.GetTechniqueLevelTemplate(technique, techLevel + 1);
            // The label shows the template's own level, so a troop at technique level 0 displays
            // 1.
            uint level = currentTechLevel.level;

            if (CurrentLevelLabel != null) {
                CurrentLevelLabel.text = level.ToString();
            }
            
            if (stat != null) {
                stat.SetStat(template, technique, currentTechLevel, nextTechLevel);
            }

            if (descLabel != null) {
                descLabel.text = EntityStatDisplayUtils.TranslateDescription(technique, currentTechLevel, template);
            }
			
            UpdateButton();
            UpdateExpBar(nextTechLevel);
        }
    }

    private void RemoveBackground() {
        if (background != null) {
            Destroy(background);
            background = null;
        }
    }
    
    //UpdateUi

    private void UpdateExpBar(TechniqueLevelTemplate nextLevel) {
        int total = 0;

        // Progress comes from the troop's technique step, or 0 when no troop has been set.
        int exp = (troopLevel == null) ? 0 : troopLevel.techniqueStep;

        if (chunker != null) {
            chunker.Setup(exp, total);
        }
    }
    
    private void UpdateButton() {
        // Recomputes upgradeCost first so the button costs and requirement checks below match the
        // current troop.
        CalcUpgradeCost();
        
        if (UpgradeButton != null) {
            if (upgradeCost != null && upgradeCost.Count > 0) {
                UpgradeButton.SetupCosts(upgradeCost.ToArray(), MultiCostButton.ButtonUse.Regular);
                UpgradeButton.SetText(Lang.Tran("button-upgrade"));
            }

            RequirementSymbol req = UpgradeButton.GetComponent<RequirementSymbol>();
            if (req != null) {
                req.ResetRequirements();

                // Only Spark entries become requirement predicates, one per entry; other resource
                // types are not checked here, and the zero-cost placeholder yields a Spark
                // requirement of 0.
                foreach (Resource res in upgradeCost) {
                    if (res.type == ResourceType.Spark) {
                        ResourcePredicate pred = ResourcePredicate.Create(ResourceType.Spark, res.amount);
                        req.SetRequirements(pred, false, true);
                    }
                }
            }
        }
    }

    private void CalcUpgradeCost() {
        // A null result is treated as empty, and an empty cost is replaced by a zero Gold and a
        // zero Spark entry so the button still has costs to display.
        upgradeCost = Session.Instance.Profile.Troops.GetCostApplyUpgradeTechnique(troopLevel);
        if (upgradeCost == null) {
            upgradeCost = new List<Resource>();
        }
        if (upgradeCost.Count == 0) {
            Resource goldres = new Resource();
            goldres.type = ResourceType.Gold;
            goldres.amount = 0;
            upgradeCost.Add(goldres);

            Resource cashres = new Resource();
            cashres.type = ResourceType.Spark;
            cashres.amount = 0;
            upgradeCost.Add(cashres);
        }
    }

    /// <summary>
    /// Returns null when level is null, neither config has the dialog asset, the prefab fails to
    /// load or the dialog cannot be added; otherwise the returned dialog is already filled in.
    /// </summary>
    public static AbilityUpgradeDialog Show(TroopLevelTO level) {
        if (level != null) {
            UnityAsset asset = Config.Shared.uiConfig.upgradeAbilityDialog;
            if (asset == null) {
                asset = Config.SharedBaked.uiConfig.upgradeAbilityDialog;
            }

            if (asset != null) {
                UnityEngine.Object prefab = ResourceLoader.Instance.Load(asset);
                if (prefab != null) {
                    AbilityUpgradeDialog dlg = RootUI.AddDialogPrefab<AbilityUpgradeDialog>(prefab);
                    if (dlg != null) {
                        dlg.SetTroopLevel(level);
                        return dlg;
                    }
                }
            }
        }

        return null;
    }
}
