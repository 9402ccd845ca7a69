/*
 * Shows the experience each troop earned after a battle, one troop at a time, then ends the world
 * session and closes. The static Show loads a background scene and the dialog prefab and hands it
 * the world. Start runs DoSetup, which waits for the fade-in, pauses the world, builds the battle
 * result and queues each troop's earned XP. ProcessQueue handles one entry per pass, and the bar's
 * OnFinishedUpdate callback calls it again until the queue is empty. Update turns taps into bar
 * skips and, once finished is set, runs StartEnd, which may show a war screen before FinishEnd
 * closes the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;
using com.torvinex.wolf.ui;

public class PostBattleXPDialog : BaseDialog {
    public Action OnConfirm;

    [SerializeField]
    private PostBattleTroopXPGain TroopXP;

    [SerializeField]
    private UILabel XPRecieved;

    [SerializeField]
    private GameObject Footer;

    /// <summary>
    /// Filled once in SetupTroops and drained one entry per ProcessQueue call; the entry at the
    /// front is the next troop to be shown.
    /// </summary>
    private Queue<TroopExperienceEarnedTO> XPQueue;

    private BattleResultTO battleResult;

    public TileWorld world;

    public bool Confirmed {
        get;
        private set;
    }

    private bool finishedSetup;
    /// <summary>
    /// The one 3D container shown for every troop; ShowTroopXP reconfigures it for each dequeued
    /// entry instead of creating new ones.
    /// </summary>
    private Troop3DContainer trackedTroopContainer;
    private SkipType skipType;

    protected override void Start() {
        base.Start();

        Setup();
        Sound.SwitchMusic(Sound.Music.TroopSelect);
    }

    private void Setup() {
        StartCoroutine(DoSetup());
    }

    IEnumerator DoSetup() {
        // Hooked before any troop starts, so each bar completion pulls the next troop; ClearQueue
        // removes this handler.
        TroopXP.OnFinishedUpdate += ProcessQueue;
        var transition = Transition.Show(TransitionType.UiScene);
        yield return null;

        // Setup waits for the UI-scene fade-in to finish, and the transition is released only
        // after the world is paused and the troops are set up.
        while (Transition.State == TranstionState.FadingIn) {
            yield return null;
        }

        // The label amount comes from the first entry only; with entries earning 40 and 25 it
        // reads "+40".
        var xp = 0;
        if (world != null) {
            world.Paused = true;
            if (WorldView.Current) {
                WorldView.Current.RevertTickRate();
            }

            var director = world.FindComponent<BattleDirector>();

            battleResult = director.Setup.PopulateToBattleResult(director.World);
            var xpEarned = battleResult.troopsExperienceEarned;
            // SetupTroops reads troops[0], so it is only called when at least one entry exists.
            if (xpEarned.Length > 0) {
                xp = xpEarned[0].xpEarned;
                SetupTroops(xpEarned, director.UserWon);
            }
        }

        GameObjectUtils.SetActiveIfExists(Footer, false);
        GameObjectUtils.SetActiveIfExists(XPRecieved, xp > 0);
        if (XPRecieved != null) {
            var replacements = new Dictionary<string, string>();
            replacements["xp"] = xp.ToString();
            XPRecieved.text = Lang.Tran("xp-recieved", replacements, "+[xp] Experience Recieved");
        }

        transition.Release();

        // Gates both Update and ConfirmSelectionIfLegal until the coroutine above has completed.
        finishedSetup = true;
    }

    public void OnDestroy() {
    }

    void ConfirmSelection() {
    }

    /// <summary>
    /// Before closing, ClearQueue detaches the bar callback so a late bar completion does not start
    /// another troop.
    /// </summary>
    public void ConfirmSelectionIfLegal() {
        if (finishedSetup) {
            ClearQueue();
            Close();
        }
    }

    /// <summary>
    /// The world is assigned after AddDialogPrefab returns, which is before Unity calls Start, so
    /// DoSetup can read it.
    /// </summary>
    public static void Show(TileWorld world) {
        ResourceLoader.Instance.LoadAsyncWithTransition(
            (config) => config.uiConfig.postBattleTroopView,
            (backgroundPrefab) => {
                // Makes sure the TroopSelectView background exists; SetupTroops takes its troop
                // container from it.
                DialogBackgroundSceneView<TroopSelectView>.Ensure(backgroundPrefab as GameObject, true);

                var prefab = ResourceLoader.Instance.LoadWithFallback((config) => config.uiConfig.postBattleXPDialog) as GameObject;
                var dlg = RootUI.AddDialogPrefab<PostBattleXPDialog>(prefab);
                dlg.world = world;
            });
    }

    public override void CloseFromEscKey() {
    }

    /// <summary>
    /// Handler for the bar's completion event; it ignores the finished bar and waits the
    /// between-troops delay before the next one.
    /// </summary>
    private void ProcessQueue(PostBattleTroopXPGain item) {
        ProcessQueue(GameFeatures.Instance.PostBattle_DelayBetweenTroops);
    }

    /// <summary>
    /// With an empty or missing queue it hides the footer, starts the closing wait and sets
    /// hasFinishedSequence, which Update turns into finished.
    /// </summary>
    private void ProcessQueue(float delay) {
        if (this.XPQueue != null && this.XPQueue.Count > 0) {
            TroopExperienceEarnedTO troopXP = this.XPQueue.Dequeue();
            StartCoroutine(ShowTroopXP(trackedTroopContainer, troopXP, delay));
        } else {
            GameObjectUtils.SetActiveIfExists(Footer, false);
            StartCoroutine(WaitAndClose());
            hasFinishedSequence = true;
        }
    }

    /// <summary>
    /// Counts unscaled delta time, so the wait lasts the same real time whatever Time.timeScale is.
    /// </summary>
    IEnumerator WaitLogic(Troop3DContainer container, float delay) {
        float time = 0f;
        while (time < delay) {
            time += Time.unscaledDeltaTime;
            yield return null;
        }
    }

    IEnumerator WaitAndClose() {
        yield return StartCoroutine(WaitLogic(trackedTroopContainer, GameFeatures.Instance.PostBattle_DelayAfterLastTroop));
        finished = true;
    }

    /// <summary>
    /// After the delay it shows the troop and feeds the bar its pre-battle level and earned XP; the
    /// tap state is reset so taps from the previous troop do not carry over.
    /// </summary>
    IEnumerator ShowTroopXP(Troop3DContainer container, TroopExperienceEarnedTO troop, float delay) {
        yield return StartCoroutine(WaitLogic(container, delay));
        container.Setup(Config.Shared.GetTroopById(troop.troopId), false, false, false, false, false);
        container.NumIdleAnims = 1;

        TroopXP.Troop3DContainer = container;
        // List.Find returns null when no pre-battle level has this troopId.
        TroopXP.Setup(world.BattleDirector.Setup.PreBattleTroopLevels.Find(a => a.troopId == troop.troopId), troop.xpEarned, true);
        TroopXP.StartUpdate();
        skippedThisTroop = false;
        tapDown = false;
        tapCount = 0;

        GameObjectUtils.SetActiveIfExists(Footer, CanSkip());
    }

    private void ClearQueue() {
        if (XPQueue != null && XPQueue.Count > 0) {
            XPQueue.Dequeue();
        }

        TroopXP.OnFinishedUpdate -= ProcessQueue;
    }

    private void SetupTroops(TroopExperienceEarnedTO[] troops, bool victory) {
        DialogBackgroundSceneView<TroopSelectView>.Instance.SetUp(1);
        // SetUp(1) asks for a single container, which is then taken at index 0.
        trackedTroopContainer = DialogBackgroundSceneView<TroopSelectView>.Instance.GetActiveTroopContainers()[0];

        // setup the first container with the first troop info
        var firstTroop = Config.Shared.GetTroopById(troops[0].troopId);
        trackedTroopContainer.TapIntercept = () => { };
        trackedTroopContainer.Setup(firstTroop, false, false, false, false, false);

        // The null check keeps a second call from queuing the same troops twice.
        if (troops.Length > 0 && XPQueue == null) {
            XPQueue = new Queue<TroopExperienceEarnedTO>();
            foreach (var toro in troops) {
                XPQueue.Enqueue(toro);
            }
        }

        // Upgrade checks are handed to the session queue rather than run here. The flag is passed
        // along, so after one troop gets a workshop prompt, later troops do not try to show one.
        Session.Instance.Queues.QueueNonBattle(() => {
            bool hasQueuedWorkshopPrompt = false;
            foreach (var toro in troops) {
                if (Session.HasProfile && (Session.Instance.Profile.Troops != null)) {
                    //needed as there is an intermediate saved locally after battle that has xp earned set, but profile is update after this screen
                    var profileToro = Session.Instance.Profile.Troops.GetTroopLevelByTroopId(toro.troopId, true);
                    if (profileToro != null) {
                        hasQueuedWorkshopPrompt = TryUpgrade(profileToro, hasQueuedWorkshopPrompt);
                    }
                }
            }
        });

        // With no troops there is nothing to animate, so Update ends the screen on its next pass.
        finished = troops.Length == 0;
        ProcessQueue(GameFeatures.Instance.PostBattle_DelayBeforeFirstTroop);

    }


    /// <summary>
    /// Walks up the troop's levels while its XP covers the next requirement. For example, with 250
    /// XP and next levels needing 100, 200 and 300, the levels at 100 and 200 are checked and 300
    /// stops the loop. Levels without a stage have their requirement predicate evaluated, and an
    /// instant upgrade command is enqueued on success. The first staged level ends the walk and may
    /// show a workshop prompt. It returns whether a prompt has been queued so far.
    /// </summary>
    public bool TryUpgrade(TroopLevelTO ownedTroop, bool hasQueuedWorkshopPrompt) {
        if (ownedTroop != null) {
            var troopTemplate = ownedTroop.GetTemplate();
            var nextLevel = TroopUtils.GetNextLevel(troopTemplate);
            while (nextLevel != null && nextLevel.xpRequired <= ownedTroop.xp) {
                if (nextLevel.troopStage == null) {
                    var predicate = Requirements.GetTroopPredicate(nextLevel, Session.Instance.Profile, true, false);
                    Requirements.Eval(predicate).Act(result => {
                        if (result.Success) {
                            var profileTroop = ownedTroop.GetTemplate();
                            if (profileTroop != null) {
                                comms.UpgradeTroopInstantCommand.CreateAndEnqueue(ownedTroop);
                            }
                        }
                    });

                } else {
                    // The prompt is only considered when no stage upgrade has started and no
                    // earlier troop has queued one.
                    if (ownedTroop.upgradeStageStartTime == 0 && !hasQueuedWorkshopPrompt) {
                        hasQueuedWorkshopPrompt = WorkshopPrompt.ConsiderShowing(troopTemplate);
                    }
                    break;
                }

                nextLevel = TroopUtils.GetNextLevel(nextLevel);
            }
        }

        return hasQueuedWorkshopPrompt;
    }

    //Wait for scene to load before jumping into anything, like closing
    bool hasFinished;
    /// <summary>
    /// Once set, further taps are ignored until ShowTroopXP clears it for the next troop.
    /// </summary>
    bool skippedThisTroop;
    bool hasFinishedSequence;
    bool finished;
    bool tapDown;
    /// <summary>
    /// Counts completed taps, each a press then release of the primary mouse button, for the
    /// current troop.
    /// </summary>
    int tapCount;

    protected override void Update() {
        if (finishedSetup && !hasFinished) {

            base.Update();

            if (Input.GetMouseButton(0)) {
                tapDown = true;
            } else if (tapDown) {
                tapDown = false;
                tapCount++;
            }

            if (tapCount > 0 && !skippedThisTroop) {

                // With OneTapSkipBarTwoTapSkipTroop, the first release calls SkipBar and the
                // second finishes the troop. The other two modes act on the first tap.
                switch (skipType) {
                    case PostBattleXPDialog.SkipType.OneTapSkipBarTwoTapSkipTroop:
                        if (tapCount == 1) {
                            TroopXP.SkipBar();
                        } else if (tapCount == 2) {
                            TroopXP.DoFinish();
                            skippedThisTroop = true;
                        }
                        break;

                    case PostBattleXPDialog.SkipType.SkipImmediateWithCooldown:
                        TroopXP.SkipBar(0.25f);
                        skippedThisTroop = true;
                        break;

                    case PostBattleXPDialog.SkipType.SpeedUpUntilNext:
                        TroopXP.SpeedUpBar();
                        skippedThisTroop = true;
                        break;
                }

                // Hides the footer once the troop has been skipped, or when the skip feature is
                // off.
                GameObjectUtils.SetActiveIfExists(Footer, CanSkip());
            }

            if (hasFinishedSequence) {
                finished = true;
            }

            // hasFinished makes StartEnd run only once, and it also stops this whole block on
            // later frames.
            if (finished && !hasFinished) {
                hasFinished = true;
                StartEnd();
            }
        }
    }

    /// <summary>
    /// Hides the troop and stops every coroutine on this dialog. For PvP contest battles, a war
    /// result screen may be shown, and its Closed event calls FinishEnd. Otherwise FinishEnd runs
    /// directly.
    /// </summary>
    void StartEnd() {
        if (trackedTroopContainer != null) {
            trackedTroopContainer.SetSpeed(1f);
            trackedTroopContainer.gameObject.SetActive(false);
        }

        StopAllCoroutines();

        var battleDirector = world.BattleDirector;
        var pvpSetUp = world.Setup as PVPWorldSetup;
        //some special pvp animations
        if (battleDirector != null && pvpSetUp != null && !string.IsNullOrEmpty(pvpSetUp.ContestNodeId)) {
            var war = Session.Instance.Contests.War;

            if (battleDirector.UserWon && Session.Instance.MyAlliance != null) {
                var progress = war.GetProgressOfAlliance(Session.Instance.Profile.Alliance.Id);
                // The alliance's capital is taken as the last node in its war progress; beating
                // that defender means the war is won.
                var capitalNode = progress.nodes[progress.nodes.Length - 1];
                if (pvpSetUp.Defender.Clide == capitalNode.clide) {
                    //Player has won the war!
                    var postWarBattleScreen = PostWarBattleScreen.ShowLeaderDefeated(world);
                    postWarBattleScreen.Closed += FinishEnd;
                    return;
                }
            } else {
                // On a loss, the raid-failed screen appears only when the player has no strikes
                // left.
                var remaining = war.GetNumberOfStrikesRemainingForPlayer(Session.Instance.Profile.Clide);
                if (remaining <= 0) {
                    var postWarBattleScreen = PostWarBattleScreen.ShowRaidFailed(world);
                    postWarBattleScreen.Closed += FinishEnd;
                    return;
                }
            }
        }

        FinishEnd();
    }

    /// <summary>
    /// The optional parameter lets this method serve both as the Closed handler and as a direct
    /// call.
    /// </summary>
    void FinishEnd(object unused = null) {
        TileWorld.Primary.WorldSession.OnEndOfSession();
        if (TroopXP != null) {
            TroopXP.gameObject.SetActive(false);
        }
        ConfirmSelectionIfLegal();
    }

    /// <summary>
    /// Skipping is allowed when the feature entry is missing from config, otherwise it follows the
    /// flag. Either way it becomes false once this troop has been skipped.
    /// </summary>
    private bool CanSkip() {
        var skipXPFlag = Config.Shared.GetClientFeatureById(((int)ClientFeatureFlags.ClientFeatureType.CanSkipOnTroopXPScreen).ToString());
        var showSkip = skipXPFlag == null || ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.CanSkipOnTroopXPScreen);
        return showSkip && !skippedThisTroop;
    }

    enum SkipType {
        SkipImmediateWithCooldown = 0,
        SpeedUpUntilNext = 1,
        OneTapSkipBarTwoTapSkipTroop = 2
    }
}
