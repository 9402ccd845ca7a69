/*
 * Manages one static loading overlay that stays up while any code holds a Lock on it. Show reuses
 * the current overlay unless it is missing or already fading out. In those cases it creates the
 * prefab for the requested type, keeps it across scene loads and makes it the static instance;
 * every Show adds a lock. Releasing the last lock runs the WhenReleased queue, and on the next
 * LateUpdate the overlay starts fading out, then destroys itself once faded. State reports
 * FadedOut when no overlay exists, and Transitioning relies on that.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class Transition : MonoBehaviour {

    private static Transition instance;

    // Cached label into for logging.
    private static string prevText;

    public Animation FadingAnimation;
    public AnimationClip FadeOutClip;
    public UITweener tweener;
    

    [SerializeField]
    private UILabel mainLabel;
    
    [SerializeField]
    private UILabel appLabel;
    
    [SerializeField]
    private UIProgressBar progress;
    
    [SerializeField]
    private GameObject[] hideOnFadeOut;

    /// <summary>
    /// Moves from FadingIn or FadedIn to FadingOut and then FadedOut; TryShow and LateUpdate treat
    /// both fading-out states as no longer usable.
    /// </summary>
    private TranstionState state;

    // Transition lock token.
    public class Lock {
        private Transition parent;

        /// <summary>
        /// Each holder gets its own token, and the lock set tracks tokens by identity, so each Show
        /// needs its own Release.
        /// </summary>
        public Lock(Transition parent) {
            this.parent = parent;
        }

        /// <summary>
        /// Equivalent to calling parent.Release(this).
        /// </summary>
        public void Release() {
            // The Unity null check makes a release after the overlay has been destroyed do
            // nothing.
            if (parent) {
                parent.Release(this);
            }
        }
    }

    /// <summary>
    /// Callers that show at the same time share one overlay, and it only hides after every lock
    /// they received has been released.
    /// </summary>
    public static Lock Show(TransitionType type = TransitionType.Default) {
        // Returns a new lock object tied to the current overlay instance.
        return TryShow(type).Retain();
    }

    public static void ReleaseAllLocks()
    {
        if (instance)
        {
            instance.ReleaseAll();
        }
    }

    public static TranstionState State {

        get
        {
            return instance ? instance.state : TranstionState.FadedOut;
        }
    }

    public static bool Transitioning {
        get {
            // Are we active, retained, or are we still fading out.
            return State != TranstionState.FadedOut;
        }
    }

    public static void SetText(string text) {

        // Logs only when the text changes; TryShow resets prevText for each new overlay, so that
        // overlay's first text is logged again.
        if (prevText != text) {
            prevText = text;
            Logger.InfoCh("UI", "Transition label: " + text);
        }

        if (instance && instance.mainLabel) {
            instance.mainLabel.text = text;
        }
    }


    /// <summary>
    /// This is so we can track Transitions on the Dialog Stack
    /// DO NOT REMOVE
    /// </summary>
    /// <returns></returns>
    public static bool IsTransitionActive() {
        return instance != null;
    }
    public static string TransitionTrackingName(){
        return instance.name;
    }



    public static void SetProgress(float ratio) {
        if (instance && instance.progress) {
            instance.LogProgress();
            
            // A negative ratio hides the bar; any other value shows the bar at that value, e.g.
            // 0.5 for half.
            if (ratio < 0) {
                instance.progress.gameObject.SetActive(false);
                instance.progress.value = ratio;
                
            } else {
                instance.progress.gameObject.SetActive(true);
                instance.progress.value = ratio;
            }
        }
    }

    private static Transition TryShow(TransitionType type = TransitionType.Default) {

        
        // An overlay that is fading out is not reused. A new one replaces the static reference,
        // while the old one, skipped by its own LateUpdate check, finishes fading and destroys
        // itself.
        if (instance && State != TranstionState.FadingOut && State != TranstionState.FadedOut) {

            return instance;
        }
        
       
        Logger.InfoCh("UI", "Transition: Started Fading IN " + type);
        prevText = null;

        GameObject obj = GetPrfab(type);

        instance = RootUI.AddPrefab<Transition>(obj);
        instance.gameObject.SetActive(true);

        UIUtils.MakeUISceneLoadPersisted(instance.gameObject);
        
        return instance;
    }

    private static GameObject GetPrfab(TransitionType type){

     string loadLocation;
        // UiScene and any type not listed load the same default prefab.
        switch(type) {

            //wolf
            case TransitionType.Wolf:
            loadLocation = "Transition/TransitionWolf";
            break;

            //blank no wolf
            case TransitionType.QuickLoad:
            loadLocation = "Transition/TransitionTransparent";
            break;

            //battle transition
            case TransitionType.Battle:
            loadLocation = "Transition/TransitionBattle";
            break;

            case TransitionType.UiScene:
            loadLocation = "Transition/Transition";
            break;

            default:
            loadLocation = "Transition/Transition";
            break;
        }

        return Resources.Load(loadLocation) as GameObject;
    }

    private void LogProgress() {
    }

    void Awake() {
        LogProgress();

        GameObjectUtils.SetActiveIfExists(progress, false);

        // Without an auto-playing fade animation there is no fade-in to wait for, so the state
        // starts at FadedIn.
        state = TranstionState.FadingIn;

        if (FadingAnimation == null || !FadingAnimation.playAutomatically) {
            state = TranstionState.FadedIn;
        }

        GameObjectUtils.SetActiveIfExists(appLabel, false);

        bool showOnLoadScreen = PrivacyPolicy.ShouldShowOnLoadScreen();

        if (PrivacyButton != null) {
            if (showOnLoadScreen) {
                PrivacyButton.ResetOnClick(OnPrivacyClicked); 
                PrivacyPolicy.MarkShownOnLoadScreen();
            }
        }


        // The holder's visibility follows the policy check even when PrivacyButton is unset.
        GameObjectUtils.SetActiveIfExists(PrivacyHolder, showOnLoadScreen);

        
    }

    void OnDestroy() {
    }

    private void OnPrivacyClicked(ButtonSymbol obj)
    {                
        PrivacyPolicy.PrivacyPolicyButtonClicked();
    }

    /// When there are no locks remaining anymore on this prefab, your 'then' action will be called immediately.
    public static void WhenReleased(Action act) {
        // With no overlay or no locks the action runs right away; otherwise it waits in a
        // first-in-first-out queue for the last Release.
        if (instance == null || instance.locks.Count == 0) {
            act.Invoke();
        } else {
            instance.onReleaseActions.Enqueue(act);
        }
    }

    // Transition interface.
    public Lock Retain() {
        // Retain a new lock object.
        Lock l = new Lock(this);
        // Each call adds a distinct lock, so the set size is the number of outstanding holders.
        locks.Add(l);

        Logger.InfoCh("UI", "Transition.Retain. currently has " + locks.Count + " locks");

        return l;
    }

    /// <summary>
    /// Locks that are unknown or already released have no effect. Reaching zero locks does not hide
    /// the overlay here; LateUpdate does that on the next frame unless a new lock is taken first.
    /// </summary>
    public void Release(Lock unlock) {
        // Release the target if it is still held.
        if (locks.Contains(unlock)) {
            locks.Remove(unlock);

            Logger.InfoCh("UI", "Transition.Release now has " + locks.Count + " locks. (will transition out on next update if no new)");

            // No locks remain, perform onRelease actions.
            if (locks.Count == 0) {
                // Drains until the queue is empty, so actions queued while this loop runs are also
                // executed; null entries are skipped.
                while (onReleaseActions.Count > 0) {
                    Action act = onReleaseActions.Dequeue();
                    if (act != null) {
                        act.Invoke();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Drops every lock and starts the fade-out immediately instead of waiting for LateUpdate.
    /// </summary>
    public void ReleaseAll() {
        int hadNumLocks = locks.Count;

        locks.Clear();

        Logger.InfoCh("UI", "Transition.ReleasedAll. had " + hadNumLocks + " locks.");

        Out(false);

    }

    /// <summary>
    /// Skipped while fading out, so an overlay on its way out is neither destroyed early nor faded
    /// twice. An overlay that is not the current instance destroys itself; the current one starts
    /// fading once no locks remain.
    /// </summary>
    void LateUpdate() {

        if (state != TranstionState.FadingOut) {

            // Is this the same instance?
            if (instance != this) {
                // Nope.
                Destroy(gameObject);
                Logger.WarnCh("UI", "Invalid transition state, Transition object is not the same as the static instance. destroying self");
            }
            else if (locks.Count == 0) {
                // Retain count is 0? Hide.
                Out();
            }
        }
    }

    public void OnFadedIn() {

        Logger.InfoCh("UI", "Transition: Faded IN. is shared instance = " + (instance == this));
        state = TranstionState.FadedIn;

    }

    public void OnFadedOut() {

        // Unity null check: returns when this object was already destroyed.
        if (!this) {
            return;
        }

        // Ran through the 'fade out' animation clip.
        Logger.InfoCh("UI", "Transition: Faded OUT. is shared instance = " + (instance == this));

        state = TranstionState.FadedOut;

        // Destroy self for now.
        Destroy(gameObject);
    }

    private void Out(bool instantly = false){

        bool enterStateFadingOut = true;

            // Only the first Out after entering the fading-out state hides objects and plays or
            // completes the fade; later calls just log.
            enterStateFadingOut = !(state == TranstionState.FadingOut);
        state = TranstionState.FadingOut;


            // Output debug text.
            Logger.InfoCh("UI", "Transition: Started Fading OUT, animate: " + enterStateFadingOut + ". is shared instance = " + (instance == this));

            if (enterStateFadingOut) {


           
            GameObjectUtils.SetAllActive(false, hideOnFadeOut);

                // When the animation or clip is missing, or an instant exit is requested, it
                // counts as faded out at once and the object is destroyed.
                if(!instantly && FadingAnimation && FadeOutClip) {
                    FadingAnimation.Play(FadeOutClip.name);
                }else{
                    OnFadedOut();
                }
   
        }

    }

    /// <summary>
    /// Outstanding lock tokens; the overlay stays up while this set is non-empty.
    /// </summary>
    private HashSet<Lock> locks = new HashSet<Lock>();

    private Queue<Action> onReleaseActions = new Queue<Action>();

    public ButtonSymbol PrivacyButton;

    public GameObject PrivacyHolder;

}
