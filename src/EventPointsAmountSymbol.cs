/*
 * Shows a points amount on a sprite-and-label widget, with the icon taken from the currently
 * visible points event. SetAmount stores the target in Amount and then either writes
 * DisplayedAmount at once or lets a HOTween tween drive DisplayedAmount toward it. Every write to
 * DisplayedAmount refreshes the label. When bound to a profile, each change of its event points
 * calls SetAmount with animation, and OnDestroy kills the tween and unbinds.
 */
using UnityEngine;
using Holoville.HOTween;
using com.torvinex.wolf.liveconfig;

/**
 *  Stripped down copy of ResourceAmountSymbol but only shows current amount and animates when changed.
 */
public class EventPointsAmountSymbol : MonoBehaviour, Symbolic
{
    [SerializeField] private UISprite InternalSprite;
    [SerializeField] private UILabel InternalLabel;

    /// <summary>
    /// When set, Start binds to the session profile, unless AutoUpdateFromProfile has already been
    /// called with a profile.
    /// </summary>
    [SerializeField] private bool AutomaticallyUpdateFromProfile = false;

    public int Amount {
        get { return _amount; }
        private set { if (value != _amount) { 
                _amount = value; 
            }
        }
    }

    private Tweener tweener;
    private UserProfile autoUpdatingProfile = null;

    private int _amount = 0;

    /// <summary>
    /// This is the value on the label, and it lags behind Amount while a tween runs; going from
    /// 1000 to 1500, it passes through values in between.
    /// </summary>
    private int displayedAmount = 0;

    void Start()
    {
        if (AutomaticallyUpdateFromProfile && autoUpdatingProfile == null && Session.HasProfile)
        {
            AutoUpdateFromProfile(Session.Instance.Profile);
        }

        PointsEvent current = Config.LiveHandle.GetCurrentVisiblePointsEvent();
        if(current != null && this.InternalSprite != null) {
            LiveConfigUtils.LoadIcon(current.pointsVisual, this.InternalSprite);
        }
    }
    
    void StopTween() {
        if (tweener != null)
        {
            tweener.Kill();
            tweener = null;
        }
    }

    public void SetAmount(int value, bool animated = false) {
        StopTween();

        Amount = value;

        if (animated)
        {
            // Kills every HOTween tween whose target is this object, not only the one held in
            // tweener, so at most one count animation runs.
            HOTween.Kill(this);
            TweenParms parms = new TweenParms();
            // Tweens the DisplayedAmount property itself, so its setter refreshes the label on
            // each step; the duration comes from the shared resource animation setting.
            parms.NewProp("DisplayedAmount", Amount);
            parms.Ease(EaseType.EaseOutQuad);
            tweener = HOTween.To(this, Config.UIConfig.resourceAnimation, parms);
        }
        else
        {
            DisplayedAmount = value;
        }
    }


    public int DisplayedAmount {
        get {
            return displayedAmount;
        }
        set {
            displayedAmount = value;
            UpdateLabelsInternal();
        }
    }

    void UpdateLabelsInternal()
    {
        if (InternalLabel)
        {
            string txt = StringUtils.AddCommasToNumber(displayedAmount);
            InternalLabel.text = txt;
            InternalLabel.gameObject.SetActive(true);
        }
    }

    public void AutoUpdateFromProfile(UserProfile profile) {
        // Unsubscribes from the previous profile first, so rebinding never leaves two handlers
        // firing.
        if (autoUpdatingProfile != null)
        {
            autoUpdatingProfile.EventPoints.Changed -= AutoUpdateProfileOnPointsChanged;
        }

        autoUpdatingProfile = profile;

        if (autoUpdatingProfile != null)
        {
            autoUpdatingProfile.EventPoints.Changed += AutoUpdateProfileOnPointsChanged;
            UpdateForAutoProfile(false);
        }
    }

    private void AutoUpdateProfileOnPointsChanged(int delta) {
            UpdateForAutoProfile(true);
    }

    void UpdateForAutoProfile(bool animated)
    {
        // The event handler can outlive the component, and Unity's bool check skips the update
        // once this object is destroyed.
        if (this && autoUpdatingProfile != null)
        {
            int amount = autoUpdatingProfile.EventPoints.eventPoints;
            SetAmount(amount, animated);
        }
    }

    public void OnDestroy()
    {
        StopTween();
        AutoUpdateFromProfile(null);
    }
}
