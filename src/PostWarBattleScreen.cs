/*
 * Shows the result screen after a war battle, a completed raid or a failed raid. Three static
 * entry points load different dialog prefabs and all call Populate, which pauses the world,
 * records the outcome, starts the result sounds, wires the continue and replay buttons and fills
 * labels from the defender and the session's war contest. Continue either tries the XP sequence
 * before ending, or ends at once, depending on the flag the entry point passed. Replay builds a
 * ReplayWorldSetup from recorded input, and cancelling that replay can reopen this screen. The Esc
 * key is ignored, so the player must leave through a button.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;
using com.torvinex.wolf.ui;

/// <summary>
/// special dialog for post-war battles and failures
/// </summary>
public class PostWarBattleScreen : BaseDialog {
    [SerializeField]
    private ButtonSymbol continueButton;

    [SerializeField]
    private ButtonSymbol replayButton;

    [SerializeField]
    private PostBattleTroopXPGain TroopPrefab;

    [SerializeField]
    private UILabel allianceName;

    [SerializeField]
    private UILabel opponentName;

    [SerializeField]
    private UILabel victoryText;

    [SerializeField]
    private UILabel pointsDescText;

    [SerializeField]
    private UILabel nodePointsEarnedLabel;

    [SerializeField]
    private UILabel pointsValueText;

    [SerializeField]
    private UILabel totalPointsEarnedLabel;

    [SerializeField]
    private UILabel strikesText;

    [SerializeField]
    private RaidStrikeComponent strikeComponent;

    [SerializeField]
    private GameObject victoryVfx;

    [SerializeField]
    private GameObject lostVfx;

    /// <summary>
    /// These three fields are set by Populate. GetReplaySetup and TryShowXp read World without a
    /// null check, so they depend on Populate having run with a non-null world.
    /// </summary>
    private TileWorld World;
    private BattleDirector director;
    private bool didWin;

    public PostWarBattleScreen() {
    }

    /// <summary>
    /// Does nothing when world is null, which leaves the buttons unwired.
    /// </summary>
    private void Populate(TileWorld world, bool showXp) {
        World = world;

        if (null != World) {
            PauseWorld();
            director = world.BattleDirector;
            if (null != director) {
                // didWin counts an ally's win, while LastBattleWonInCurrentSession below uses
                // UserWon only and is false when there is no director.
                didWin = director.DidUserOrAllyWin();
                // Only started when a director exists, because ResultVoice reads director without
                // a check.
                StartCoroutine(ResultVoice());
            }
            if (Session.Exists && Session.Instance.Profile != null) {
                Session.Instance.Profile.Records.LastBattleWonInCurrentSession = director != null && director.UserWon;
            }

            if (continueButton != null) {
                // Show passes showXp as true. ShowLeaderDefeated and ShowRaidFailed pass false, so
                // their continue button goes straight to DoEnd.
                continueButton.ResetOnClick(delegate (ButtonSymbol a) {
                    if (showXp) {
                        ShowPostBattleXpSequenceOrGoHome();
                    } else {
                        DoEnd();
                    }
                });
            }

            if (replayButton != null) {
                replayButton.ResetOnClick(delegate (ButtonSymbol a) {
                    ReplayClicked();
                });
            }

            if (allianceName != null) {
                if (World != null && World.Setup != null && World.Setup.Defender != null && World.Setup.Defender.Alliance != null) {
                    allianceName.text = World.Setup.Defender.Alliance.Name;
                } else {
                    allianceName.text = string.Empty;
                }
            }

            if (opponentName != null) {
                if (World != null && World.Setup != null && World.Setup.Defender != null) {
                    opponentName.text = World.Setup.Defender.Name;
                } else {
                    opponentName.text = string.Empty;
                }
            }

            if (victoryText != null) {
                if (didWin) {
                    victoryText.text = Lang.Tran("war-battle-won", "Epic Victory!");
                } else {
                    victoryText.text = Lang.Tran("war-battle-lost", "Defeated!");
                }
            }
            if (pointsDescText != null) {
                if (didWin) {
                    pointsDescText.text = Lang.Tran("war-points-earned", "Points Earned");
                } else {
                    pointsDescText.text = Lang.Tran("war-points-remaining", "Points Remaining");
                }
            }
            if (Session.HasProfile && Session.Instance.Contests != null && Session.Instance.Contests.War != null) {
                var warContest = Session.Instance.Contests.War;
                // On a win this is the points the player has; on a loss it is the points still
                // possible. It matches the label text chosen just above.
                int points = didWin ? warContest.GetNumberOfPointsForPlayer(Session.Instance.Profile.Clide) : warContest.GetPossiblePointsRemainingForPlayer(Session.Instance.Profile.Clide);
                WarPlayerProgressTO playerProgress = warContest.FindPlayerProgress();
                // The point and strike displays are filled only when player progress is found. The
                // VFX below are toggled whenever the war contest exists.
                if(playerProgress != null) {
                    int strikesRemaining = warContest.GetNumberOfStrikesRemainingForPlayer(Session.Instance.Profile.Clide);
                    int maxStrikes = warContest.GetStrikeCap();
                    if(pointsValueText != null) {
                        pointsValueText.text = StringUtils.AddCommasToNumber(points);
                    }
                    // This uses Unity's object truth test, so an unassigned label is skipped.
                    if(nodePointsEarnedLabel) {
                        // The node comes from the battle setup's ContestNodeId, reached through an
                        // as-cast to PVPWorldSetup.
                        var pvpSetup = world.BattleSetup as PVPWorldSetup;
                        var nodeId = pvpSetup.ContestNodeId;
                        var pointsForNode = warContest.GetPointsPlayerEarnedForNode(Session.Instance.Profile.Clide, nodeId);
                        nodePointsEarnedLabel.text = StringUtils.AddCommasToNumber(pointsForNode);
                    }
                    if(totalPointsEarnedLabel) {
                        // This shows the player's progress total, which is separate from the
                        // points value chosen above.
                        totalPointsEarnedLabel.text = StringUtils.AddCommasToNumber(playerProgress.points);
                    }
                    if (didWin) { // the user will consume a strike when the post battle screen loads (signalled by the strike icon), if it's during a war battle, increment the number of strikes remaining by 1
                        strikesRemaining++;
                    }
                    if (strikesText != null) {
                        // The dictionary fills the [now] and [total] placeholders. For example,
                        // with 2 strikes remaining, a cap of 3 and a win, the fallback reads "3/3
                        // Strikes Remain".
                        strikesText.text = Lang.Tran("war-strike-remaining", new System.Collections.Generic.Dictionary<string, string> { { "now", string.Empty + strikesRemaining }, { "total", string.Empty + maxStrikes } }, "[now]/[total] Strikes Remain");
                    }
                    if(strikeComponent != null) {
                        strikeComponent.SetStrikes(strikesRemaining);
                    }
                }
                // Exactly one of the two effects ends up active.
                GameObjectUtils.SetActiveIfExists(lostVfx, !didWin);
                GameObjectUtils.SetActiveIfExists(victoryVfx, didWin);
            }
        }
    }

    /// <summary>
    /// Stops the simulation while the result screen is up and reverts the current view's tick rate
    /// if a view exists.
    /// </summary>
    private void PauseWorld() {
        World.Paused = true;
        if (WorldView.Current) {
            WorldView.Current.RevertTickRate();
        }
    }

    /// <summary>
    /// On a win, the sting is followed by a five-second wait before the second event; on a loss,
    /// the second event follows at once. The second event is victory when the user or an ally won,
    /// lost when they neither won nor retreated, and retreat otherwise.
    /// </summary>
    private System.Collections.IEnumerator ResultVoice() {
        if (didWin) {
            Sound.PostEvent("battle_won_sting", null, false);
            yield return new WaitForSeconds(5);
        } else {
            Sound.PostEvent("battle_lost_sting", null, false);
        }
        string sfxEvent = "battle_retreat";
        if (director.DidUserOrAllyWin()) {
            sfxEvent = "battle_victory";
        } else if (!director.UserRetreated) {
            sfxEvent = "battle_lost";
        }
        FactionUtils.PostSoundEvent(sfxEvent, true);
    }

    /// <summary>
    /// Does nothing when the world has no InputRecorder.
    /// </summary>
    private void ReplayClicked() {
        ReplayWorldSetup replayWorldSetup = GetReplaySetup();
        if (replayWorldSetup != null) {
            Session.Instance.Scenes.GoToWorldSetup(replayWorldSetup, null, null);
        }
    }

    private ReplayWorldSetup GetReplaySetup() {
        // The replay is built from the recorded inputs plus the defender's troop levels. The troop
        // levels stay null when the defender, its profile or its troops are missing.
        InputRecorder inputRecorder = World.FindComponent<InputRecorder>();
        if (inputRecorder != null) {
            BattleResultTO battleResultTO = new BattleResultTO();
            inputRecorder.PopulateToTO(battleResultTO);
            TroopLevelsTO troopLevels = null;
            if (World.Setup.Defender != null && World.Setup.Defender.Profile != null && World.Setup.Defender.Profile.Troops != null) {
                troopLevels = World.Setup.Defender.Profile.Troops.PopulateToTroopTO();
            }

            ReplayWorldSetup replayWorldSetup = new ReplayWorldSetup(World.Setup.Layout, battleResultTO, troopLevels);

            // Handle mission replays when the mission requires an intro dialog to setup
            if (World.Setup is ReplayWorldSetup) {
                ((ReplayWorldSetup)World.Setup).CopyTo(replayWorldSetup);
            } else {

                // PVP replay directly after match
                if (World.Setup is PVPWorldSetup) {
                    // Carries the PVP battle type over into the new replay.
                    replayWorldSetup.battleType = ((PVPWorldSetup)World.Setup).battleType;
                }

                // A setup that is already a replay is only copied, so these immediate-replay and
                // cancel settings apply only to a first replay.
                replayWorldSetup.ImmediateReplay = true;
                // The delegate captures the world reference as it is now.
                TileWorld finalWorld = World;
                // On cancel, this restores the primary world. It reopens the post-battle manager
                // when the user attacked and the battle gave XP; otherwise it reopens this screen
                // through Show, which repopulates with showXp true.
                replayWorldSetup.CancelledReplayOverride = delegate {

                    TileWorld.Primary = World;

                    // Return to post battle dialog if it was a successful attack -- otherwise show the post-mortem screen
                    if (director != null && director.UserOnAttack && TileWorldUtils.BattleGaveXP(World)) {
                        PostBattleManager.Show(finalWorld);
                    } else {
                        Show(finalWorld);
                    }
                };
            }
            return replayWorldSetup;
        }
        return null;
    }

    /// <summary>
    /// Follows the same path as continue when XP is allowed.
    /// </summary>
    public void HomeClicked() {
        ShowPostBattleXpSequenceOrGoHome();
    }

    private void ShowPostBattleXpSequenceOrGoHome() {
        if (!TryShowXp()) {
            DoEnd();
        }
    }

    /// <summary>
    /// Closes first, then ends the session of the global TileWorld.Primary rather than the World
    /// field.
    /// </summary>
    private void DoEnd() {
        Close();
        TileWorld.Primary.WorldSession.OnEndOfSession();
    }

    /// <summary>
    /// Shows the XP dialog only when the user attacked, the setup is an original battle or a
    /// replay, and the battle gave XP. It returns false otherwise so the caller ends the session.
    /// It looks up the BattleDirector with FindComponent rather than using the stored field.
    /// </summary>
    private bool TryShowXp() {
        bool showingXp = false;
        BattleDirector director = World.FindComponent<BattleDirector>();
        if (director != null && director.UserOnAttack && World.Setup.IsOriginalBattleOrReplay() && TileWorldUtils.BattleGaveXP(World)) {
            PostBattleXPDialog.Show(World);
            showingXp = true;
        }
        return showingXp;
    }

    /// <summary>
    /// Left empty so the Esc key cannot close the result screen.
    /// </summary>
    public override void CloseFromEscKey() {
        // no-op
    }

    public static PostWarBattleScreen Show(TileWorld world) { // don't show your xp quite yet...
        // A null instance from the loader is returned without calling Populate.
        var instance = RootUI.LoadShowDialog<PostWarBattleScreen>(c => c.uiConfig.postWarBattleScreen);

        if (instance != null) {
            instance.Populate(world, true);
        }
        return instance;
    }

    /// <summary>
    /// Uses the raid-complete prefab; continue ends without the XP sequence.
    /// </summary>
    public static PostWarBattleScreen ShowLeaderDefeated(TileWorld world) {
        var instance = RootUI.LoadShowDialog<PostWarBattleScreen>(c => c.uiConfig.raidCompleteDialog);

        if(instance != null) {
            instance.Populate(world, false);
        }
        return instance;
    }

    /// <summary>
    /// Uses the raid-failed prefab and, like ShowLeaderDefeated, passes showXp false.
    /// </summary>
    public static PostWarBattleScreen ShowRaidFailed(TileWorld world) {
        var instance = RootUI.LoadShowDialog<PostWarBattleScreen>(c => c.uiConfig.raidFailedDialog);

        if (instance != null) {
            instance.Populate(world, false);
        }
        return instance;
    }
}
