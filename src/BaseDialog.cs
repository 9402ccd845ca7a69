/*
 * Base dialog that adds sounds, fade and scale transitions, analytics, session context and
 * sub-dialogs on top of SABaseDialog. TransitionDialogIn plays the open sound, fades the panel in
 * and pushes DialogContext. TransitionDialogOut removes that context, then either hides a dialog
 * that isn't closed, or plays the close sound and fades out before destroying it. Time shown runs
 * from OnEnable or DialogShown until OnDisable or close, and it is sent with the close event.
 * Close shuts the sub-dialogs first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

public class BaseDialog : SABaseDialog, IUIActionHandler
{
    private const string GRAND_OPEN_SFX = "window_grand_open";
    private const string GRAND_CLOSE_SFX = "window_grand_close";
    private const string DEFAULT_OPEN_SFX = "window_open";
    private const string DEFAULT_CLOSE_SFX = "window_close";

    private UIPanel panel;
    private bool transitionedIn;

    DialogTypeContext _dialogContext;
    /// <summary>
    /// Built on first read and kept, so ApplyContext pushes the same instance that RemoveContext
    /// later removes.
    /// </summary>
    protected DialogTypeContext DialogContext
    {
        get
        {
            if (_dialogContext == null)
            {
                _dialogContext = new DialogTypeContext(Config.Root);
                _dialogContext.dialogClass = GetDialogContextClassName();
            }
            return _dialogContext;
        }
    }

    public DialogContainer SubDialogs = new DialogContainer();

    /// <summary>
    /// Subclasses return false to skip the automatic app.view and app.dialog.close events and the
    /// timer reset in DialogShown.
    /// </summary>
    protected virtual bool TrackEventsAutomatically { get { return true; } }
    public virtual bool PlaySounds { get { return true; } }

    public virtual bool HasBlurredBackground { get { return true; } }

    protected override void Start()
    {
        base.Start();
        panel = GetComponent<UIPanel>();
    }

    public override void DialogShown()
    {
        base.DialogShown();

        if (TrackEventsAutomatically)
        {
            TrackEvent("app.view");
            timeShownFor = null;
            timeOpened = DateTime.Now;
        }

        AppCrashDetection.MarkAppScreen("dlg" + gameObject.name);
    }

    #region IUIActionHandler Functions
    void OnEnable()
    {
        // Each enable clears the tile editor's selection and restarts the shown-time timer.
        ClearSelection();
        timeShownFor = null;
        timeOpened = DateTime.Now;
    }

    void OnDisable()
    {
        CaptureTimeShownFor();
    }

    private TimeSpan? timeShownFor = null;
    private DateTime? timeOpened = null;

    /// <summary>
    /// timeOpened is cleared after capture, so a later call leaves the first duration in place. For
    /// example, OnDisable firing after TrackCloseEvent keeps the duration already captured.
    /// </summary>
    private void CaptureTimeShownFor()
    {
        if (timeOpened != null)
        {
            timeShownFor = (DateTime.Now - timeOpened);
            timeOpened = null;
        }
    }

    protected void TrackEvent(string eventName, Dictionary<string, string> parameters = null)
    {
        if (parameters == null)
            parameters = new Dictionary<string, string>();

        AddTrackingParameters(parameters);

        Analytics.TrackEvent(eventName, parameters);
    }

    protected virtual string GetTrackingAppFunnelPage()
    {
        return GetDialogContextClassName();
    }

    protected virtual void AddTrackingParameters(Dictionary<string, string> parameters)
    {
        string page = GetTrackingAppFunnelPage();
        // A value the caller already passed for app_funnel_page wins, and a null or empty page is
        // never added.
        if (string.IsNullOrEmpty(page) == false && !parameters.ContainsKey("app_funnel_page"))
        {
            parameters["app_funnel_page"] = page;
        }
    }

    protected virtual string GetDialogContextClassName()
    {
        return GetType().Name;
    }

    protected virtual void ApplyContext()
    {
        Session.Instance.Context.PushContext(DialogContext);
    }

    protected void RemoveContext()
    {
        // Only a context that was actually created is removed, so the lazy getter isn't triggered
        // just to remove something.
        if (_dialogContext != null)
        {
            Session.Instance.Context.RemoveContext(_dialogContext);
        }
    }

    string GetOpenSound()
    {
        string msg = DEFAULT_OPEN_SFX;
        // The "grand" sound is used only when RootUI exists and has no dialogs queued.
        if (RootUI.HasInstance() && !RootUI.Instance.HasQueuedDialogs())
            msg = GRAND_OPEN_SFX;

        return msg;
    }
    string GetCloseSound()
    {
        string msg = DEFAULT_CLOSE_SFX;
        if (RootUI.HasInstance() && !RootUI.Instance.HasQueuedDialogs())
            msg = GRAND_CLOSE_SFX;

        return msg;
    }
    protected void PlaySoundEvent(string sfxId)
    {
        if (PlaySounds && !string.IsNullOrEmpty(sfxId))
            Sound.PostEvent(sfxId, null, false);
    }

    protected override void TransitionDialogIn()
    {
        // The open sound plays only on the first transition in; transitionedIn is never reset, so
        // showing a dialog again after TransitionDialogOut hid it is silent.
        if (!transitionedIn)
        {
            PlaySoundEvent(GetOpenSound());
        }
        transitionedIn = true;
        ResourceLoader.Instance.BlockSlowLoads(2);
        gameObject.SetActive(true);
        UIPanel panel = GetComponent<UIPanel>();

        if (panel)
        {
            var root = RootUI.Instance;

            float slideInTime = root.DialogFadeIn;
            // A non-positive fade skips the tweens and runs the OnTransitionedIn callback and
            // ApplyContext at once.
            if (slideInTime <= 0f)
            {
                OnTransitionedIn();
                ApplyContext();
                return;
            }

            // The panel starts fully transparent and OnTransitionedIn runs when the alpha tween
            // ends. ApplyContext below runs at once rather than after the fade, and without a
            // UIPanel OnTransitionedIn is never called.
            panel.alpha = 0f;
            var tweenAlpha = TweenAlpha.Begin(panel.gameObject, slideInTime, 1f);
            tweenAlpha.ignoreTimeScale = true;
            tweenAlpha.method = UITweener.Method.EaseOut;
            tweenAlpha.SetOnFinished(OnTransitionedIn);

            float fadeInScale = root.DialogFadeInScale;
            // Scaling runs only for positive values other than 1. For example, 0.9 starts the
            // panel at 90% and grows it to full size over the same time as the fade.
            if (fadeInScale > 0f && fadeInScale != 1f)
            {
                panel.transform.localScale = Vector3.one * fadeInScale;
                var tweenScale = TweenScale.Begin(panel.gameObject, slideInTime, Vector3.one);
                tweenScale.method = UITweener.Method.EaseOut;
            }
        }

        ApplyContext();
    }

    protected virtual void OnTransitionedIn()
    {
    }

    protected override void Update()
    {
        base.Update();

        // While this dialog is not blocking, one item is popped from the non-battle queue every
        // frame.
        if (!IsBlocking)
        {
            Session.Instance.Queues.PopNonBattleQueue();
        }

        // Block loading to give time for the dialog to show
        if (panel && !IsClosed && panel.alpha < 1.0f && WolfDevice.IsLowPerformance)
        {
            // On low-performance devices the block is renewed each frame until the fade-in reaches
            // full alpha.
            ResourceLoader.Instance.BlockSlowLoads(2);
        }
    }

    protected override void TransitionDialogOut()
    {
        RemoveContext();
        // A dialog that is not closed is only hidden, with no sound or fade, and it keeps its
        // object so it can be shown again.
        if (!IsClosed)
        {
            gameObject.SetActive(false);
        }
        else
        {
            PlaySoundEvent(GetCloseSound());
            UIPanel panel = GetComponent<UIPanel>();
            if (panel)
            {
                var root = RootUI.Instance;

                float slideOutTime = root.DialogFadeOut;
                // A non-positive fade-out time skips the tweens and destroys the dialog at once.
                if (slideOutTime <= 0f)
                {
                    gameObject.SetActive(false);
                    Destroy(gameObject);
                    return;
                }

                float fadeOutScale = root.DialogFadeOutScale;
                if (fadeOutScale > 0f && fadeOutScale != 1f)
                {
                    var tweenScale = TweenScale.Begin(panel.gameObject, slideOutTime, Vector3.one * fadeOutScale);
                    tweenScale.method = UITweener.Method.EaseOut;
                }

                var tweenAlpha = TweenAlpha.Begin(panel.gameObject, slideOutTime, 0f);
                tweenAlpha.method = UITweener.Method.EaseOut;
                // The object is destroyed only after the alpha tween ends; the scale tween runs
                // for the same time.
                tweenAlpha.SetOnFinished(() => Destroy(gameObject));
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }

    protected void TrackCloseEvent()
    {
        var parameters = new Dictionary<string, string>();
        // Capturing here fills timeShownFor before OnDisable runs, and the value is sent as a
        // string of seconds in ig_time_taken.
        CaptureTimeShownFor();
        if (timeShownFor != null)
            parameters["ig_time_taken"] = timeShownFor.Value.TotalSeconds.ToString();

        TrackEvent("app.dialog.close", parameters);
    }

    public override void Close()
    {
        // The guard makes repeated Close calls do nothing. Sub-dialogs close before this dialog,
        // and the close event is sent after base.Close.
        if (!IsClosed)
        {
            SubDialogs.Close();

            base.Close();

            if (TrackEventsAutomatically)
                TrackCloseEvent();
        }
    }

    public ComponentType OpenSubDialog<ComponentType>(GameObject prefab) where ComponentType : BaseDialog
    {
        ComponentType subDialog = RootUI.AddDialogPrefab<ComponentType>(prefab);
        // Registering the sub-dialog in SubDialogs lets Close on this dialog close it too.
        SubDialogs.AddDialog(subDialog);
        return subDialog;
    }

    public ComponentType OpenSubDialog<ComponentType>(ComponentType componentPrefab) where ComponentType : BaseDialog
    {
        return OpenSubDialog<ComponentType>(componentPrefab.gameObject);
    }

    virtual protected void ClearSelection()
    {
        var tileWorld = TileWorld.Primary;
        if (tileWorld != null && tileWorld.Editor != null)
        {
            tileWorld.Editor.ClearSelection();
        }
    }

    /// <summary>
    /// Base dialogs ignore background clicks, while the Escape key closes them through Close.
    /// </summary>
    public override void CloseFromBackground()
    {
    }

    public override void CloseFromEscKey()
    {
        Close();
    }
    #endregion
}
