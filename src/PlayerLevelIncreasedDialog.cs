/*
 * Shows the player-level-up popup: ShowLevelIncrease loads the prefab and calls Setup, which
 * writes the header, subtitle and level number, shows up to two level-up rewards, and looks for a
 * castle building unlocked at exactly the new level. The claim button only closes the dialog, and
 * a level-up sound plays whenever the dialog is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

public class PlayerLevelIncreasedDialog : BasicDialog {
    [SerializeField]
    protected UILabel titleLabel;
    [SerializeField]
    protected UILabel subTitleLabel;
    [SerializeField]
    protected UILabel numberLabel;
    [SerializeField]
    private ButtonSymbol claimButton;
    [SerializeField]
    private PortraitPanelSymbol unlockPanel;
    [SerializeField]
    private PortraitPanelSymbol prizePanel1;
    [SerializeField]
    private PortraitPanelSymbol prizePanel2;
    [SerializeField]
    private GameObject prizeContainer;

    private PlayerLevel thisLevel;

    public static PlayerLevelIncreasedDialog ShowLevelIncrease(PlayerLevel oldLevel, PlayerLevel newLevel) {
        // If either level is missing no dialog is shown; the session context is invalidated
        // instead and the caller receives null.
        if (oldLevel != null && newLevel != null) {
            PlayerLevelIncreasedDialog dialog = RootUI.AddDialogPrefab((GameObject)ResourceLoader.Instance.Load(Config.Shared.uiConfig.playerLevelUpDialog)).GetComponent<PlayerLevelIncreasedDialog>();
            dialog.Setup(oldLevel, newLevel);
            return dialog;
        }
        Session.Instance.Context.InvalidateContext();
        return null;
    }

    public void Setup(PlayerLevel oldLevel, PlayerLevel newLevel) {
        thisLevel = newLevel;
        if (titleLabel != null) {
            titleLabel.text = Lang.Tran("playerlevelup-dialog-header", "Player Level Up!");
        }
        if (subTitleLabel != null) {
            subTitleLabel.text = Lang.Tran("playerlevelup-dialog-subtitle", new Dictionary<string, string>() {
                { "level", this.thisLevel.level.ToString().ToUpper()}
            },"YOU ARE NOW LEVEL [level]!");
        }
        if (numberLabel != null) {
            numberLabel.text = string.Empty + this.thisLevel.level;
        }
        if (claimButton != null) {
            claimButton.OnClick += (ButtonSymbol b) => { ClaimLevel(); };
		}
        // Set Prizes (Chance at Multiple Prizes)
        if (newLevel.levelupRewards.Length > 0) {
            if (prizeContainer != null) {
                prizeContainer.SetActive(true);
            }
            if (prizePanel1 != null) {
                prizePanel1.gameObject.SetActive(true);
                prizePanel1.SetTemplate(newLevel.levelupRewards[0], 1, true);
            }
            if (newLevel.levelupRewards.Length > 1) {
                prizePanel2.gameObject.SetActive(true);
                prizePanel2.SetTemplate(newLevel.levelupRewards[1], 1, true);
            } else {
                prizePanel2.gameObject.SetActive(false);
            }
        } else if (prizeContainer != null) {
            prizeContainer.SetActive(false);
        }
        // Set Unlocked Building
        BuildingTemplate unlockTemplate = null;
        BuildingTemplate[] buildings = Config.Shared.buildings;
        foreach (BuildingTemplate building in buildings) {
            if (building.type == BuildingType.Castle && building.requirement != null && building.requirement is PlayerLevelRequirement) {
                PlayerLevelRequirement levelRequirement = building.requirement as PlayerLevelRequirement;
                if (levelRequirement.minPlayerLevel == newLevel.level) {
                    unlockTemplate = building;
                    break;
                }
            }
        }
        if (unlockTemplate != null) {
            if (unlockPanel != null) {
                unlockPanel.gameObject.SetActive(true);
                unlockPanel.SetTemplate(unlockTemplate, 1, false, false);
            }
        } else if (unlockPanel != null) {
            unlockPanel.gameObject.SetActive(false);
        }
    }

    void OnEnable() {
        // Runs each time the dialog object becomes active, including when the prefab is first
        // added.
        Sound.PostEvent(TroopUtils.LEVEL_UP_SFX);
    }

    void ClaimLevel() {
        Close();
    }
}
