/*
 * Fills the troop detail view from a template: portrait, technique, stat rows or a locked-mode
 * chest prompt, upgrade controls, list position, backstory and level label. SetTemplate reads the
 * player's owned level for the template's path, derives a state from it and switches between the
 * locked and unlocked widget sets on that state. It also subscribes to upgrade-finished events,
 * and when one arrives for the same path, HandleTroopUpgraded calls SetTemplate again with the
 * upgraded template. OnDestroy removes that subscription.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Troop detail panel.
/// </summary>
public class TroopDetailPanel : MonoBehaviour
{
    public UILabel LevelLabel;
    public PortraitPanelSymbol Portrait;

    [SerializeField]
    private TroopTechniquePanel techniquePanel = null;

    public SAPooledUITable StatsTable;

    [SerializeField]
    private UIGrid statsGrid = null;

    [SerializeField]
    private TroopSwitchableStatPair statPrefab = null;

    public GameObject TextsContainer;

    // Locked Mode widgets
    [SerializeField]
    private GameObject statsLockedContainer = null;

    [SerializeField]
    private UIGrid statsLockedGrid = null;

    [SerializeField]
    private PortraitPanelSymbol chestPromptPortrait = null;

    // Unlocked Mode widgets
    [SerializeField]
    private GameObject statsUnlockedContainer = null;

    [SerializeField]
    private UILabel scrollPositionLabel = null;

    [SerializeField]
    private UILabel backstoryLabel = null;

    [SerializeField]
    private TroopUpgradeControl upgradeControl = null;

    /// <summary>
    /// Pool of stat rows that ContentFiller reuses under statsGrid from one call to the next.
    /// </summary>
    private List<TroopSwitchableStatPair> statsList = new List<TroopSwitchableStatPair>();

    /// <summary>
    /// When false, the text container is hidden and no stats or chest prompt are set up.
    /// </summary>
    public bool ShowTexts = true;

    public TroopTemplate Troop { get; private set; }

    public void SetTemplate(TroopTemplate troop, List<TroopUpgradePath> troopUpgradePaths = null, int index = -1, bool hasJustUpgraded = false)
    {
        this.Troop = troop;

        // Stays null when there is no troop or no profile, and the state is then derived from
        // null.
        TroopLevelTO troopLevel = null;
        if(troop != null && Session.HasProfile)
        {
            PlayerTroops playerTroops = Session.Instance.Profile.Troops;
            troopLevel = playerTroops.GetTroopLevelByUpgradePathId(troop.troopUpgradePath_id);
        }

        TroopUtils.TroopState currentState = TroopUtils.GetTroopState(troopLevel);

        if(Portrait)
        {
            // An exact comparison, so only a state equal to MissingInAction alone hides the
            // template, while the other checks test flags with HasState.
            if(currentState != TroopUtils.TroopState.MissingInAction)
            {
                Portrait.SetTemplate(troop);
            }
            else
            {
                this.Portrait.Title = Lang.Tran("troop-unknown", "?????");

                // If player has stasis removed they should be shown the appropriate faction by default.
                if(Session.HasProfile)
                {
                    Portrait.SetFaction(Session.Instance.Profile.Faction.Faction);
                }
            }
        }

        if(techniquePanel)
        {
            // Passes troopLevel, which is null when there is no profile.
            techniquePanel.Setup(EntityConfigUtils.GetTechnique(troop), troopLevel);
        }

        if(this.ShowTexts)
        {
            if(this.TextsContainer)
            {
                this.TextsContainer.SetActive(true);
            }

            if(TroopUtils.HasState(currentState, TroopUtils.TroopState.Unlocked))
            {
                // Switch from Locked-widgets to Unlocked-widgets
                GameObjectUtils.SetActiveIfExists(this.statsLockedContainer, false);
                GameObjectUtils.SetActiveIfExists(this.statsUnlockedContainer, true);

                if(this.statPrefab != null)
                {
                    // Stats are built only when a row prefab exists, and the same list fills both
                    // the pooled table and the grid if both are assigned.
                    List<EntityStatWithMinMax> stats = EntityStatDisplayUtils.GenerateStatsWithMinMaxLevels(troop, EntityStatNames.GetDefaultStats(troop));

                    if(this.StatsTable != null)
                    {
                        this.StatsTable.Populate(this.statPrefab, stats, (ui, stat) => ui.Setup(stat));
                    }

                    if(this.statsGrid)
                    {
                        ContentFiller.ContentFill(this.statsGrid.gameObject, this.statPrefab, this.statsList, stats, (ui, stat) => ui.Setup(stat)); //not using StatsTable here because it has not Reposition method
                        // Reposition lays the rows out again after their count may have changed.
                        this.statsGrid.Reposition();
                    }
                }
            }
            else
            {
                // Switch from Unlocked-widgets to Locked-widgets
                GameObjectUtils.SetActiveIfExists(this.statsUnlockedContainer, false);
                GameObjectUtils.SetActiveIfExists(this.statsLockedContainer, true);

                if(this.chestPromptPortrait)
                {
                    // A null troop has no chest suggestion.
                    ClientChestTemplate chestTemplate = troop != null ? troop.troopUpgradePath.troopUnlockSuggestedChest : null;
                    bool haveChestSuggestion = chestTemplate != null;
                    // The prompt portrait is hidden when there is no suggested chest.
                    this.chestPromptPortrait.gameObject.SetActive(haveChestSuggestion);
                    if(haveChestSuggestion)
                    {
                        this.chestPromptPortrait.SetTemplate(chestTemplate);
                    }
                }

                if(this.statsLockedGrid != null)
                {
                    this.statsLockedGrid.Reposition();
                }
            }
        }
        else if(this.TextsContainer) //lots of labels
        {
            this.TextsContainer.SetActive(false);
        }

        if(troop != null)
        {
            if(this.upgradeControl)
            {
                this.upgradeControl.Setup(troop.troopUpgradePath);

                this.upgradeControl.ShowButtons(TroopUtils.HasState(currentState, TroopUtils.TroopState.Unlockable | TroopUtils.TroopState.Unlocked));
            }

            // Position, backstory and the level label are set up only when there is a troop.
            this.SetupPosition(troop.troopUpgradePath, troopUpgradePaths, index);
            this.SetupBackstory(troop);

            // With the fallback text, a level 5 troop whose path tops out at level 40 reads "Level
            // 5/40".
            PopulateUtil.Populate(this.LevelLabel, Lang.Tran("level-number-of-number",
                                                            new Dictionary<string, string> {
                                                                { "Numerator", StringUtils.AddCommasToNumber(troop.level) },
                                                                { "Denominator", StringUtils.AddCommasToNumber(TroopUtils.GetMaxTroopLevel(troop.troopUpgradePath).level) }
                                                            },
                                                            "Level [Numerator]/[Denominator]"));
        }

        if(Session.HasProfile)
        {
            PlayerTroops troops = Session.Instance.Profile.Troops;

            // Removing before adding leaves one handler however often SetTemplate is called.
            troops.UpgradeFinished -= this.HandleTroopUpgraded;
            troops.UpgradeFinished += this.HandleTroopUpgraded;
        }
    }

    public void ShowUpgradeButtons(bool show)
    {
        if(this.upgradeControl != null)
        {
            this.upgradeControl.ShowButtons(show);
        }
    }

    /// <summary>
    /// Hides the label when the list is null or empty; an index of -1 is resolved with IndexOf, and
    /// a path that is not in the list stays at -1 and also hides it. Otherwise the display is
    /// one-based: index 2 in a list of 7 shows 3 of 7.
    /// </summary>
    private void SetupPosition(TroopUpgradePath upgradePath, List<TroopUpgradePath> troopUpgradePaths, int index)
    {
        if(this.scrollPositionLabel)
        {
            if(troopUpgradePaths != null && troopUpgradePaths.Count > 0)
            {
                if(index == -1)
                {
                    index = troopUpgradePaths.IndexOf(upgradePath);
                }

                bool show = index != -1;
                GameObjectUtils.SetActiveIfExists(this.scrollPositionLabel, show);

                if(show)
                {
                    this.scrollPositionLabel.text = Lang.Tran("number-of-number", new Dictionary<string, string> {
                        { "Numerator", StringUtils.AddCommasToNumber(index+1)},
                        { "Denominator", StringUtils.AddCommasToNumber(troopUpgradePaths.Count)}},
                                                              null);
                }
            }
            else
            {
                GameObjectUtils.SetActiveIfExists(this.scrollPositionLabel, false);
            }
        }
    }

    /// <summary>
    /// Whitespace-only backstories count as missing and get the fallback text.
    /// </summary>
    private void SetupBackstory(TroopTemplate troop)
    {
        if(this.backstoryLabel)
        {
            string backstory = TroopUtils.GenerateTranslatedBackstory(troop);

            if(backstory.Trim().Length > 0)
            {
                this.backstoryLabel.text = backstory;
            }
            else
            {
                this.backstoryLabel.text = Lang.Tran("backstory-fallback", "Backstory Missing");
            }
        }
    }

    private void OnDestroy()
    {
        if(Session.HasProfile)
        {
            PlayerTroops troops = Session.Instance.Profile.Troops;
            troops.UpgradeFinished -= this.HandleTroopUpgraded;
        }
    }

    /// <summary>
    /// Remeasure the detail panel.
    /// </summary>
    /// <param name="slotIndex">Slot index.</param>
    /// <param name="troopLevel">Troop level.</param>
    private void HandleTroopUpgraded(int slotIndex, TroopLevelTO troopLevel)
    {
        // Refreshes only while the component is alive and the upgraded troop is on the same path
        // id as the shown one. Because no list is passed, SetupPosition hides the position label
        // on this refresh.
        TroopTemplate upgraded = TroopUtils.GetTemplate(troopLevel);
        if(this && this.Troop != null && upgraded != null && upgraded.troopUpgradePath_id == this.Troop.troopUpgradePath_id)
        {
            this.SetTemplate(upgraded, null, -1, true);
        }
    }

    public void HandleTryBuyChest()
    {
        // Requires a template set through SetTemplate, since Troop's path is read directly; logs
        // an error when the path has no suggested chest.
        ClientChestTemplate chestTemplate = this.Troop.troopUpgradePath.troopUnlockSuggestedChest;

        if(chestTemplate != null)
        {
            ConfigUtils.TryBuy(chestTemplate);
        }
        else
        {
            Logger.Error(-1, "No chest");
        }
    }
}
