/*
 * A slide-in side panel whose horizontal position follows a single Visibility value, where 0 is
 * closed and 1 is fully open. A tween (Open, Close, Start) or the pointer dragging the collider
 * moves that value; SetLock sets it directly. Each change repositions the container and raises
 * VisibilityChanged. Open and Close keep the Opened flag, push or remove a dialog context and
 * raise SideStateChanged. A drag raises SideStateChanged early, when it crosses 0.1.
 */
using System;
using com.torvinex.wolf.config;
using Holoville.HOTween;
using UnityEngine;

public class SideBar : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared by Remove; components such as HideOnSideBar read it in order to
    /// subscribe.
    /// </summary>
    public static SideBar Current { get; private set; }

    void Awake()
    {
        Current = this;
        // The backing field starts at -1, so this assignment passes the change check and places
        // the container at its closed position.
        this.Visibility = 0;
        if (this.slideDragger)
        {
            // The collider drives the bar: press and release feed the drag logic, and a click
            // toggles between open and closed.
            ButtonSymbolMessage buttonSB = this.slideDragger.gameObject.AddComponent<ButtonSymbolMessage>();
            buttonSB.OnPressAction = this.OnDragTapPressed;
            buttonSB.OnClickAction = this.ToggleOpenClose;
        }
    }

    [SerializeField] private UIWidget slidableContainer;
    [SerializeField] private UnityEngine.Collider slideDragger;
    [SerializeField] private SideBarContent content;

    /// <summary>
    /// Per-frame change in Visibility, decayed each frame in Update and used on release to choose
    /// open or closed.
    /// </summary>
    private float dragVelocityEstimate = 0;
    private Vector3 dragStartPosition;
    private float dragStartVisibility;
    public Action<bool> SideStateChanged;

    /// <summary>
    /// Created on the first Open and then reused, so the same object is pushed on open and removed
    /// on close.
    /// </summary>
    private DialogTypeContext context;

    public event Action<float> VisibilityChanged;
    public SideBarContent Content
    {
        get
        {
            return this.content;
        }
    }

    public bool Opened { get; private set; }

    public bool Dragging { get; private set; }

    public bool Locked { get; private set; }

    /// <summary>
    /// The state last announced through SideStateChanged during a drag, so that each crossing is
    /// announced once.
    /// </summary>
    private bool openedWhileDragging = false;

    void Start()
    {
        UIUtils.MakeUISceneLoadPersisted(this.gameObject);

        this.gameObject.AddMissingComponent<HideOnDialog>();

        Session.Instance.Stopped += this.HandleSessionStopped;
        // Starts slightly past closed and eases back to 0 over two seconds; while unlocked, the
        // position and the event value are clamped to -0.12.
        this.Visibility = -0.2f;
        this.AnimationToVisibility(0, 2);
    }

    /// <summary>
    /// Locking turns off the content and sets Visibility to -1, which moves the container a full
    /// width left of its closed spot, because the -0.12 clamp applies only while unlocked.
    /// Unlocking puts it back open at once if Opened, and otherwise animates it closed.
    /// </summary>
    public void SetLock(bool value)
    {
        if (this.Locked == value)
        {
            return;
        }
        this.Locked = value;
        if (value)
        {
            this.content.SetInteractable(false);
            this.Visibility = -1;
        }
        else
        {
            if (this.Opened)
            {
                this.Visibility = 1;
                this.content.SetInteractable(true);
            }
            else
            {
                this.Close();
            }
        }
    }

    public void Open()
    {
        // Interaction stays off until the open tween completes, and the completion callback turns
        // it back on.
        if (this.Visibility != 1)
        {
            this.content.SetInteractable(false);
            this.AnimationToVisibility(1, -1, () =>
            {
                this.content.SetInteractable(true);
            });
        }
        else
        {
            this.content.SetInteractable(true);
        }
        // The flag guard means repeated Open calls announce and push the context only once, while
        // the tween still runs again.
        if (!this.Opened)
        {
            this.Opened = true;

            if (this.content != null)
            {
                this.content.Show();
            }
            this.AnnounceSideChanged(true);
			if (context == null) context = new DialogTypeContext(Config.Root) { dialogClass = GetType().Name };
            Session.Instance.Context.PushContext(context);            
        }
    }

    public void Close()
    {
        this.content.SetInteractable(false);
        // Content is hidden only after the slide-out completes; if the bar is already at 0, no
        // tween runs and Hide is not called here.
        if (this.Visibility != 0)
        {
            this.AnimationToVisibility(0, -1, () =>
            {
                if (this.content != null)
                {
                    this.content.Hide();
                }
            });
        }
        if (this.Opened)
        {
            this.Opened = false;
            this.AnnounceSideChanged(false);
			if (context != null) Session.Instance.Context.RemoveContext(context);
        }
    }

    /// <summary>
    /// Tweens the property by its name, so the property must stay called "Visibility". Any negative
    /// time means the 0.5 second default, and the optional callback runs on completion.
    /// </summary>
    public void AnimationToVisibility(float value, float time = -1, Action callback = null)
    {
        HOTween.Kill(this); // kill last animation before starting new
        TweenParms parms = new TweenParms()
            .NewProp("Visibility", value)
            .Ease(EaseType.EaseOutCirc);
        if (callback != null)
        {
            parms = parms.OnComplete(p_callbackData => { callback(); }); // http://forum.demigiant.com/index.php?topic=1121.0
        }
        HOTween.To(this, time < 0 ? 0.5f : time, parms);
    }

    void ToggleOpenClose()
    {
        if (this.Locked)
        {
            return;
        }
        if (this.Opened)
        {
            this.Close();
        }
        else
        {
            this.Open();
        }
    }

    void OnDragTapPressed(bool pressed)
    {
        if (this.Locked)
        {
            return;
        }
        this.Dragging = pressed;
        if (pressed)
        {
            // Records the announced state, the pointer position and the starting visibility, so
            // Update can measure motion from them. The running tween is killed so it does not
            // fight the pointer.
            this.openedWhileDragging = this.Opened;
            this.content.SetInteractable(false);
            HOTween.Kill(this);
            if (this.content != null)
            {
                this.content.Show();
            }
            this.dragVelocityEstimate = 0;
            this.dragStartPosition = RootUI.Instance.ScreenPositionToUIPosition(Input.mousePosition);
            this.dragStartVisibility = this.Visibility;
        }
        else
        {
            // A nearly still release, under 0.01 visibility per frame, snaps to the nearer end;
            // otherwise the direction of the last motion wins. For example, a release at 0.4
            // moving +0.03 per frame opens the bar.
            if (Mathf.Abs(this.dragVelocityEstimate) < 0.01f)
            {
                if (this.Visibility >= 0.5f)
                {
                    this.Open();
                }
                else
                {
                    this.Close();
                }
            }
            else
            {
                if (this.dragVelocityEstimate > 0)
                {
                    this.Open();
                }
                else
                {
                    this.Close();
                }
            }
            // Re-announce the final state if the drag left listeners with a different one.
            if (this.openedWhileDragging != this.Opened)
            {
                this.openedWhileDragging = this.Opened;
                this.AnnounceSideChanged(this.Opened);
            }
        }
    }

    void Update()
    {
        if (this.Dragging)
        {
            // Multiplying by 0.1 before adding this frame's change keeps the estimate close to the
            // latest frame: 0.05 followed by a still frame gives 0.005, so release snaps by
            // position.
            this.dragVelocityEstimate *= 0.1f;
            Vector3 p = RootUI.Instance.ScreenPositionToUIPosition(Input.mousePosition);
            Vector3 delta = p - this.dragStartPosition;

            float oldVisibility = this.Visibility;
            // Dragging one container width to the right goes from closed to open: with width 400,
            // a 200 unit drag from 0 gives 0.5.
            this.Visibility = this.dragStartVisibility + delta.x / this.slidableContainer.width;
            this.dragVelocityEstimate += this.Visibility - oldVisibility;

            if (this.openedWhileDragging)
            {
                // The 0.1 threshold announces opened as soon as the bar is pulled slightly out,
                // and closed once it is pushed almost back.
                if (this.Visibility < 0.1f)
                {
                    this.openedWhileDragging = false;
                    this.AnnounceSideChanged(false);
                }
            }
            else
            {
                if (this.Visibility > 0.1f)
                {
                    this.openedWhileDragging = true;
                    this.AnnounceSideChanged(true);
                }
            }
        }
    }

    private float _visibility = -1;

    public float Visibility
    {
        get
        {
            return this._visibility;
        }
        set
        {
            if (this._visibility != value)
            {
                this._visibility = value;
                if (this.slidableContainer)
                {
                    Vector3 newPosition = this.slidableContainer.transform.localPosition;
                    // Overshoot past 1 is damped: 1.5 becomes 1.09, and 2 or more becomes 1.12.
                    // The field keeps the raw value; only the position and the VisibilityChanged
                    // argument use the adjusted one.
                    if (value > 1)
                    {
                        float diff = Mathf.Min(2, value) - 1;
                        value = 1 - diff * (diff - 2) * 0.12f;
                    }
                    if (!this.Locked)
                    {
                        // let the bar go a bit hidden
                        value = Mathf.Max(value, -0.12f);
                    }

                    // At 0 the x position is minus half the root UI width, and each unit of
                    // visibility shifts it one container width to the right.
                    newPosition.x = this.slidableContainer.width * value - RootUI.Instance.Width * 0.5f;
                    this.slidableContainer.transform.localPosition = newPosition;
                }
                if (this.VisibilityChanged != null)
                {
                    this.VisibilityChanged(value);
                }
            }
        }
    }

    void HandleSessionStopped()
    {
        if (this) // check component is not destroyed
        {
            Destroy(this.gameObject);
        }
    }

    void AnnounceSideChanged(bool opened)
    {
        if (SideStateChanged != null)
        {
            this.SideStateChanged(opened);
        }
    }

    void OnDestroy()
    {
        if (Session.Exists)
        {
        Session.Instance.Stopped -= this.HandleSessionStopped;
    }
    }

    public static GameObject LoadBakedPrefab()
    {
        return ResourceLoader.Instance.Load(Config.SharedBaked.uiConfig.messengerPanel) as GameObject;
    }

	/// <summary>
	/// Returns the current bar if there is one; otherwise it adds the panel prefab under the root
	/// UI and returns null on that path.
	/// </summary>
	public static SideBar EnsureInit(GameObject parent = null) 
	{
		if (Current) return Current;
		var prefab = ResourceLoader.Instance.Load(Config.UIConfig.messengerPanel) as GameObject;
		if (prefab) RootUI.AddPrefab(prefab);
		return null;
	}

    public static void Remove()
    {
        if (Current)
        {
            // Clearing Current at once stops later EnsureInit calls from returning an instance
            // that is still pending destruction.
            UnityEngine.Object.Destroy(Current.gameObject);
            Current = null;
        }
    }
}
