/*
 * Sets up and runs the on-screen display for a battle. The static Show loads the HUD prefab, adds
 * it to the root UI and fills the village and alliance labels from the primary tile world. Start
 * then fills the same labels again from the director's setup, sets up the honour panel for PVP
 * setups, hides the stats panel and button, and subscribes to the director's stage and castle
 * events. Stage changes switch the music, update building info and, on Finished, hide the HUD.
 * Update checks the castle each frame and, once it has fallen, replaces the HUD with the win
 * indicator.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class BattleHud : BaseBattleHud {
    [SerializeField] public UILabel VillageName;
    public UILabel AllianceName;
    public EmblemSymbol playerEmblem;
    
    [SerializeField] private FastForwardButton fasterButton;
    
	// attacker stats
    public UILabel StatsQueue;
    public UILabel StatsAttackerOffensivePower;
    public UILabel StatsAttackerOffensiveEFfPower;
    public UILabel StatsAttackerOffensiveScore;
    public UILabel StatsAttackerOffensiveRating;
    public UILabel StatsAttackerDefensiveScore;
    public UILabel StatsAttackerDefensiveRating;
    public UILabel StatsAttackerDefensivePower;
    public UILabel StatsDifficulty;
    public UILabel StatsDesiredDifficulty;
    public UILabel StatsPower;
    public ButtonSymbol StatsButton;
    // defender stats
    public UILabel StatsDefenderDefensivePower;
    public UILabel StatsDefenderDefensiveEffPower;
    public UILabel StatsDefenderDefensiveRating;
    public UILabel StatsDefenderDefensiveScore;
    public UILabel StatsStreak;
    public UILabel StatsGhost;
    public GameObject StatsPanel;
    public BattleWonIndicator WinIndicator;
    public GameObject[] ElementsToHideOnVictory;

    [SerializeField] private BuildingInfoTip buildingInfo;

    /// <summary>
    /// hasDestroyedCastle is set after the first detection, so the win indicator is shown only
    /// once. castle caches the found entity, so the search runs only until it succeeds.
    /// </summary>
    private bool hasDestroyedCastle;
    private TileEntity castle;
    
    protected override void Start() {
        base.Start();
        // This component is destroyed again in HandleStageChanged when the battle reaches
        // Finished, just before the HUD deactivates itself.
        gameObject.AddComponent<HideOnDialog>();

        // The grid is shown only when a current world view exists, it has a grid and the feature
        // flag is on. Checking all three means a missing view or grid is skipped rather than
        // dereferenced.
        if (WorldView.Current && WorldView.Current.DeployabilityGrid && GameFeatures.Instance.Display_DeployabilityGrid) {
            WorldView.Current.DeployabilityGrid.Show();
        }
        
        if (Director != null) {
            Director.StageChanged += HandleStageChanged;
            Director.OnCastleDestroyed += HandleCastleDestroyed;
        }

        // pvpSetup is null for setups that are not PVPWorldSetup, and then the honour section
        // below is skipped.
        var pvpSetup = Director.Setup as PVPWorldSetup;
        var village = Director.Setup.Defender.Profile;

        if(playerEmblem && village != null) {
            playerEmblem.Setup(village);
        }

        if (VillageName && village != null) {
            VillageName.text = village.Name;
        }

        if (AllianceName && village != null) {
            // A village with no alliance gets an empty label instead of keeping the prefab's text.
            AllianceName.text = village.Alliance == null ? string.Empty : village.Alliance.Name;
        }

        // The honour amounts come from the winning and losing reward tables. The panel appears if
        // either amount is non-zero, so a win of 12 with a loss of 0 still shows it.
        if (pvpSetup != null && Config.Shared.feature.delphineHonourTransfer.Resolve()) {
            var isWinningHonourValue = pvpSetup.Rewards.WinningResources.Get(ResourceType.Honour);
            var isLosingHonourValue = pvpSetup.Rewards.LosingResources.Get(ResourceType.Honour);

            if (HonourPanel != null)
                HonourPanel.SetActive(isWinningHonourValue != 0 || isLosingHonourValue != 0);

            if (HonorBar != null) {
                HonorBar.ShowCapInValueLabel = true;
                HonorBar.SetAmount(isWinningHonourValue, isLosingHonourValue, false);
            }
        }

        var showDifficultyStats = false;

        if (showDifficultyStats) {
            if (pvpSetup != null && pvpSetup.MatchMakingPickStats != null) {
                var stats = pvpSetup.MatchMakingPickStats;

                StatsAttackerOffensiveRating.text = stats.attackerOffensiveRating.ToString();
                StatsAttackerOffensivePower.text = stats.attackerOffensivePower.ToString();
                if (StatsAttackerOffensiveEFfPower != null) StatsAttackerOffensiveEFfPower.text = stats.attackerOffensiveEffPower.ToString();
                StatsAttackerOffensiveScore.text = stats.attackerOffensiveScore.ToString();

                StatsAttackerDefensiveScore.text = stats.attackerDefensiveScore.ToString();
                StatsAttackerDefensiveRating.text = stats.attackerDefensiveRating.ToString();
                StatsAttackerDefensivePower.text = stats.attackerDefensivePower.ToString();

                StatsPower.text = stats.power.ToString();
                if (StatsDifficulty != null) StatsDifficulty.text = stats.difficulty.ToString("0.00");
                if (StatsDesiredDifficulty != null) {
                    // Difficulties print with two decimals. When the battle zone has a desired win
                    // percentage range, the range is appended, giving for example "0.55 (0.40 -
                    // 0.60)".
                    string desiredDifficulty = stats.desiredDifficulty.ToString("0.00");
                    var battleZoneTemplate = pvpSetup.battleZone;
                    if (battleZoneTemplate != null && battleZoneTemplate.desiredWinPercentageRange != null) {
                        desiredDifficulty += " (" + battleZoneTemplate.desiredWinPercentageRange.min.ToString("0.00") + " - " + battleZoneTemplate.desiredWinPercentageRange.max.ToString("0.00") + ")";
                    }
                    StatsDesiredDifficulty.text = desiredDifficulty;
                }

                StatsDefenderDefensiveRating.text = stats.defenderDefensiveRating.ToString();
                StatsDefenderDefensivePower.text = stats.defenderDefensivePower.ToString();
                if (StatsDefenderDefensiveEffPower != null) StatsDefenderDefensiveEffPower.text = stats.defenderDefensiveEffPower.ToString();
                StatsDefenderDefensiveScore.text = stats.defenderDefensiveScore.ToString();
                StatsStreak.text = stats.streak.ToString();
                StatsGhost.text = stats.ghost.ToString();
                StatsQueue.text = stats.queue;
            }

            // The panel starts closed, and the button is dimmed to 0.3 alpha, the value
            // ToggleStats uses for the closed state.
            GameObjectUtils.SetActiveIfExists(StatsPanel, false);
            GameObjectUtils.SetActiveIfExists(StatsButton, true);
            if (StatsButton != null) {
                WolfButton button = StatsButton.GetComponent<WolfButton>();
                if (button != null && button.Background != null) {
                    button.Background.alpha = 0.3f;
                }
            }
        } else {
            GameObjectUtils.SetActiveIfExists(StatsPanel, false);
            GameObjectUtils.SetActiveIfExists(StatsButton, false); 
        }

        // Both stage checks run once here for the current stage, because StageChanged reports only
        // later changes. This covers a HUD created after the battle has already started.
        if (Director != null) {
            this.CheckBattleMusic(Director.Stage);
            this.CheckBuildingInfo(Director.Stage);
        }

        // The indicator stays hidden until Update finds that the castle is no longer alive.
        if (WinIndicator != null) WinIndicator.gameObject.SetActive(false);
    }

    /// <summary>
    /// Handles the director's castle-destroyed event by deactivating each element in
    /// ElementsToHideOnVictory. Null entries in the array are skipped.
    /// </summary>
    void HandleCastleDestroyed()
    {
        foreach (var go in ElementsToHideOnVictory)
        {
            if (go != null)
                go.SetActive(false);
        }
    }
    /// <summary>
    /// Flips the panel's active state, then reads the new state to set the button background alpha:
    /// 1.0 when open, 0.3 when closed.
    /// </summary>
    public void ToggleStats() {
        NGUITools.SetActive(StatsPanel, !NGUITools.GetActive(StatsPanel));
        if (StatsButton != null) {
            WolfButton button = StatsButton.GetComponent<WolfButton>();
            if (button != null && button.Background != null) {
                button.Background.alpha = NGUITools.GetActive(StatsPanel) ? 1.0f : 0.3f;
            }
        }
    }

    /// <summary>
    /// Only the Started stage changes the music; every other stage leaves the current track
    /// playing.
    /// </summary>
    private void CheckBattleMusic(BattleDirectorStage stage) {
        
        if(stage == BattleDirectorStage.Started) {
            Sound.SwitchMusic(Sound.Music.Battle);

        } 
    }

    /// <summary>
    /// Runs for every stage change. Music and building availability are checked each time, and only
    /// Finished gets extra handling.
    /// </summary>
    private void HandleStageChanged(BattleDirectorStage stage) {
        CheckBattleMusic(stage);
        CheckBuildingInfo(stage);

        switch(stage) {
            case BattleDirectorStage.Finished:
                // The HideOnDialog added in Start is removed before the whole HUD object is turned
                // off.
                var hideOnDialog = gameObject.GetComponent<HideOnDialog>();
                if (hideOnDialog != null) {
                    Destroy(hideOnDialog);
                }
            
                gameObject.SetActive(false);
                break;
        }
    }

    private void CheckBuildingInfo(BattleDirectorStage stage) {
        // Building info is available only while the stage is Started and the director is not
        // restoring. Any other stage, or a restore in progress, turns it off.
        if(buildingInfo) buildingInfo.SetAvailable(stage == BattleDirectorStage.Started && !Director.IsRestoring);
    }

    /// <summary>
    /// Both exit strings pass an English default alongside the translation key.
    /// </summary>
    public override string GetExitText() {
        return Lang.Tran("question-retreat", "Retreat?");
    }

    public override string GetExitButtonText() {
        return Lang.Tran("button-retreat", "Retreat!");
    }

    /// <summary>
    /// Loads the prefab named in uiConfig.battleHud and adds it under the root UI. If the defending
    /// owner's player info and profile exist, its name and alliance fill the labels. Otherwise the
    /// setup's defender name is used, or "Unknown" when that name is null or empty, and the
    /// alliance label is cleared.
    /// </summary>
    public static BattleHud Show() 
    {
        GameObject prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.battleHud) as GameObject;
        BattleHud hud = RootUI.AddPrefab<BattleHud>(prefab);
        TileWorld world = TileWorld.Primary;
        WorldPlayerInfo defender = world.DefensiveOwner.PlayerInfo;
        if (defender != null && defender.Profile != null) {
            if (hud.VillageName != null) {
                hud.VillageName.text = defender.Name;
            }

            if (hud.AllianceName != null) {
                hud.AllianceName.text = defender.Alliance == null ? string.Empty : defender.Alliance.Name;
            }
            
        } else 
        {
            if (string.IsNullOrEmpty(world.Setup.Defender.Name)){
                hud.VillageName.text = "Unknown";
            } else {
                hud.VillageName.text = world.Setup.Defender.Name;
            }
            
            if (hud.AllianceName)
                hud.AllianceName.text = string.Empty;
        }
        return hud;
    }
    
    /// <summary>
    /// Adds 5 mana with no giver entity, and only when a primary world and its state exist.
    /// </summary>
    public void AddManaDebugClicked()
    {
        if (TileWorld.Primary != null && TileWorld.Primary.AttackerState != null)
        {
            TileWorld.Primary.AttackerState.AddMana(5, null);
        }
    }

    protected override void Update()
    {
        base.Update();

        // Polling stops once the castle's fall has been handled, or when there is no win
        // indicator.
        if (WinIndicator != null && !hasDestroyedCastle)
        {
            // The castle is searched for each frame until it is found, then reused from the cache.
            if (castle == null && World != null && World.Entities != null)
            {
                castle = World.Entities.FindCastle();
            }
            if (castle != null && castle.Status != null && !castle.Status.Alive)
            {
                hasDestroyedCastle = true;
                // The HUD hides itself first, then the win indicator is activated and its show is
                // started.
                gameObject.SetActive(false);
                WinIndicator.gameObject.SetActive(true);
                WinIndicator.StartShow();
            }
        }
    }
}
