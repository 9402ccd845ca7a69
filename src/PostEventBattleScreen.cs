/*
 * Event-battle results screen with two pages, points earned and a totaliser, on a draggable panel.
 * Show builds the battle result and adds the dialog with its world. Start pauses the world, plays
 * result sounds, wires drag and press listeners on both pages, registers the two page actions in
 * ScreenList and starts a timer that moves to the totaliser. Buttons and drags call NextScreen or
 * PreviousScreen, which invoke the action at screenPos. Each action springs the panel and sets
 * state, whose setter runs SetState to toggle the arrows and set up each page once. changeState
 * blocks button moves until the spring settles.
 */
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.model;
using UnityEngine;

public class PostEventBattleScreen : BaseDialog {
    /// <summary>
    /// Seconds the points page stays up before AutoNextScreen moves on.
    /// </summary>
    [SerializeField]
    private float delayBeforeScreenChange = 2f;

    [SerializeField]
    private ButtonSymbol continueButton;

    [SerializeField]
    private ButtonSymbol replayButton;

    [SerializeField]
    private GameObject eventHolder;

    [SerializeField]
    private PostBattleEventPoints eventPoints;

    [SerializeField]
    private PostBattleEventTotaliser eventTotaliser;

    [SerializeField]
    private GameObject ReadyTimeLabelPrefab;

    [SerializeField]
    private UIPanel dragPanel;

    [SerializeField]
    private GameObject LeftButton;

    [SerializeField]
    private GameObject RightButton;

    [SerializeField]
    private GameObject StopDragHolder;

    /// <summary>
    /// Panel x positions that SpringPanel moves to for the points page and the totaliser page.
    /// </summary>
    [SerializeField]
    private float pointsScreenXpos = 506f;

    [SerializeField]
    private float totaliserScreenXpos = -809f;

    [SerializeField]
    private float autoSwipeStrength = 10f;


    private TileWorld World;
    private BattleDirector director;
    private PVPWorldSetup pvpSetUp;
    /// <summary>
    /// Index 0 shows points and index 1 the totaliser; screenPos indexes this list.
    /// </summary>
    private List<System.Action> ScreenList = new List<System.Action>();

    private UIEventListener pointsListener;
    private UIEventListener totaliserListener;
    private bool eventPointsDisplayed;
    private bool totaliserDisplayed;
    private float dragStartXpos;
    private int screenPos;
    private bool dragging;

    /// <summary>
    /// Kept so OnDragStart can stop the exact timer instance that is running.
    /// </summary>
    private IEnumerator autoChangeScreen;
    private bool _changeState;

    /// <summary>
    /// True while a page change may start; StopDragHolder is active whenever it is false.
    /// </summary>
    private bool changeState {
        get { return _changeState; }
        set {
            _changeState = value;
            GameObjectUtils.SetActiveIfExists(StopDragHolder, !_changeState);
        }
    }

    protected override void Start() {
        base.Start();

        // World is assigned by Show before Start runs; without it the screen sets up nothing
        // beyond the base dialog.
        if (World != null) {
            World.Paused = true;
            if (WorldView.Current) {
                WorldView.Current.RevertTickRate();
            }

            this.director = World.FindComponent<BattleDirector>();
            if (director != null) {
                if (director.Setup != null) {
                    this.pvpSetUp = director.Setup as PVPWorldSetup;
                }

                Sound.PostEvent(director.DidUserOrAllyWin() ? "battle_won_sting" : "battle_lost_sting");

                if (director.UserWon) {
                    PushNotificationUtils.MaybeFirstTimeAskForPushNotification();
                }

                if (Session.HasProfile && Session.Instance.Profile.Records != null) {
                    Session.Instance.Profile.Records.LastBattleWonInCurrentSession = director.UserWon;
                }
            }

            if (Session.Exists && Session.Instance.Profile != null) {
                StartCoroutine(ResultVoice());
            }

            TryShowRateGamePrompt();


            // Setting state runs SetState, which shows and fills the points page, so director must
            // already be set here.
            state = PostEventBattleState.PointsEarned;

            pointsListener = UIEventListener.Get(eventPoints.gameObject);
            pointsListener.onDragStart = OnDragStart;
            pointsListener.onDragOut = OnDragEnd;
            pointsListener.onPress = OnPress;

            totaliserListener = UIEventListener.Get(eventTotaliser.gameObject);
            totaliserListener.onDragStart = OnDragStart;
            totaliserListener.onDragOut = OnDragEnd;
            totaliserListener.onPress = OnPress;

            ScreenList.Add(this.DisplayPointsEarned);
            ScreenList.Add(this.DisplayTotaliser);

            // Enables the buttons for the first page.
            changeState = true;
            dragging = false;
            autoChangeScreen = AutoNextScreen();
            StartCoroutine(autoChangeScreen);
        }
    }

    IEnumerator AutoNextScreen() {
        yield return new WaitForSeconds(delayBeforeScreenChange);
        // The Unity object check is false once the dialog is destroyed. The move only happens when
        // no drag is under way and the player is still on the points page.
        if (this && changeState && !dragging && state == PostEventBattleState.PointsEarned) {
            NextScreenButton();
        }
    }

    /// <summary>
    /// On a win the sound waits five seconds, then plays victory. On a loss it plays battle_lost,
    /// or battle_retreat if the user retreated.
    /// </summary>
    IEnumerator ResultVoice() {
        if (director != null) {
            if (director.DidUserOrAllyWin())
                yield return new WaitForSeconds(5);

            string sfxEvent = "battle_retreat";
            if (director.DidUserOrAllyWin()) {
                sfxEvent = "battle_victory";
            } else if (!director.UserRetreated) {
                sfxEvent = "battle_lost";
            }

            FactionUtils.PostSoundEvent(sfxEvent, true);
        }
    }

    private void Replay() {
        var replaySetup = PostBattleManager.GetReplaySetup(World);
        if (replaySetup != null) {
            Session.Instance.Scenes.GoToWorldSetup(replaySetup);
        }
    }

    /// <summary>
    /// For a battle the user defended, the battle log opens instead of starting a replay.
    /// </summary>
    public void ReplayClicked() {
        if (director.UserOnDefense) {
            BattleLogDialog.Show(true);
        }
        else {
            Replay();
        }
    }

    public void HomeClicked() {
        PostBattleManager.ShowPostBattleXpSequenceOrGoHome(this.World);
        Close();
    }

    private enum PostEventBattleState {
        PointsEarned,
        Totaliser
    }

    private PostEventBattleState _state;
    private PostEventBattleState state {
        get { return _state; }
        set {
            _state = value;
            SetState();
        }
    }

    /// <summary>
    /// A drag cancels the pending auto-advance and records the page's x position to compare against
    /// when it ends.
    /// </summary>
    private void OnDragStart(GameObject go) {
        StopCoroutine(autoChangeScreen);
        dragging = true;
        dragStartXpos = go.transform.position.x;
    }

    /// <summary>
    /// The direction comes from comparing x values: a start of 100 and an end of 40 means a move
    /// left and goes to the next page.
    /// </summary>
    private void OnDragEnd(GameObject go) {
        if (dragPanel != null) {
            if (dragStartXpos > go.transform.position.x) {
                NextScreen();
            } else {
                PreviousScreen();
            }
        }
        dragging = false;
    }

    /// <summary>
    /// A release with no drag under way counts as the end of a swipe, and changeState comes back
    /// one second later.
    /// </summary>
    private void OnPress(GameObject go, bool press) {
        if (!press && !dragging) {
            StartCoroutine(AllowDrag());
            OnDragEnd(go);
        }
    }

    private IEnumerator AllowDrag() {
        yield return new WaitForSeconds(1f);
        changeState = true;
    }

    public void NextScreenButton() {
        if (changeState) {
            changeState = false;
            NextScreen();
        }
    }

    /// <summary>
    /// Clamped at the end: on the last page, for example screenPos 1 of 2, the last action is
    /// invoked again rather than moving past it.
    /// </summary>
    private void NextScreen() {
        if (screenPos + 1 < ScreenList.Count) {
            screenPos++;
            ScreenList[screenPos].Invoke();
        } else {
            ScreenList[ScreenList.Count - 1].Invoke();
        }
    }

    public void PreviousScreenButton() {
        if (changeState) {
            changeState = false;
            PreviousScreen();
        }
    }

    /// <summary>
    /// Clamped at the start the same way: on page 0 the first action is invoked again.
    /// </summary>
    private void PreviousScreen() {
        if (screenPos - 1 >= 0) {
            screenPos--;
            ScreenList[screenPos].Invoke();
        } else {
            ScreenList[0].Invoke();
        }
    }

    /// <summary>
    /// Re-arms the auto-advance timer each time the points page is shown. changeState returns only
    /// when the spring finishes.
    /// </summary>
    public void DisplayPointsEarned() {
        autoChangeScreen = AutoNextScreen();
        StartCoroutine(autoChangeScreen);
        SpringPanel.Begin(dragPanel.gameObject, new Vector3(pointsScreenXpos, 0f, 0f), autoSwipeStrength).onFinished = () => { changeState = true; };
        state = PostEventBattleState.PointsEarned;
    }

    public void DisplayTotaliser() {
        SpringPanel.Begin(dragPanel.gameObject, new Vector3(totaliserScreenXpos, 0f, 0f), autoSwipeStrength).onFinished = () => { changeState = true; };
        state = PostEventBattleState.Totaliser;
    }

    /// <summary>
    /// Does nothing unless both page components are set. Each page is activated and filled once, on
    /// its first visit; later visits only switch which arrow is shown.
    /// </summary>
    private void SetState() {
        if (eventTotaliser != null && eventPoints != null) {
            if (director != null && !director.UserWon) {
                GameObjectUtils.SetActiveIfExists(LeftButton, false);
                GameObjectUtils.SetActiveIfExists(RightButton, false);
            }

            if (state == PostEventBattleState.PointsEarned) {
                GameObjectUtils.SetActiveIfExists(LeftButton, false);
                GameObjectUtils.SetActiveIfExists(RightButton, true);
                if (!eventPointsDisplayed) {
                    eventPointsDisplayed = true;
                    eventPoints.gameObject.SetActive(true);
                    eventPoints.SetUpWon(director);
                }
            } else if (state == PostEventBattleState.Totaliser) {
                GameObjectUtils.SetActiveIfExists(RightButton, false);
                GameObjectUtils.SetActiveIfExists(LeftButton, true);
                if (!totaliserDisplayed) {
                    totaliserDisplayed = true;
                    eventTotaliser.gameObject.SetActive(true);
                    eventTotaliser.SetUpWon(director, pvpSetUp);
                }
            }
        }
    }

    private void TryShowRateGamePrompt() {
        RateGameDialog.ConsiderShowing(director);
    }

    public override void CloseFromEscKey() {
    }

    /// <summary>
    /// Builds the battle result on the world's setup before the dialog exists, then assigns World,
    /// which Start reads on a later frame.
    /// </summary>
    public static void Show(TileWorld world) {
        world.Setup.PopulateToBattleResult(world);
        var prefab = ResourceLoader.Instance.LoadWithFallback((config) => config.uiConfig.postEventBattle) as GameObject;
        var dlg = RootUI.AddDialogPrefab<PostEventBattleScreen>(prefab);
        dlg.World = world;

    }
}
