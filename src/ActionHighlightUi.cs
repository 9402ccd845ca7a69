/*
 * Marks a UI object as a highlight target, registered with the session's highlight registry under
 * a key, and shows an arrow overlay while the registry's active highlight matches that key. Start
 * fills in a default key from the object and parent names, registers the object and evaluates its
 * state. OnEnable and ActiveHighlightChanged re-evaluate, while OnDisable and OnDestroy force the
 * unhighlighted state. State changes pass through SetHighlighted and SetUnhighlighted, which act
 * only on real transitions by creating or hiding the overlay and raising HighlightStateChanged.
 * ActivateUI events whose key matches turn the whole GameObject on or off.
 */
using UnityEngine;
using System;

public class ActionHighlightUi : MonoBehaviour {
    public ActionHighlightType HighlightType = ActionHighlightType.RotatingArrow;

    /// <summary>
    /// The key of the highlight in Session.Highlights.
    /// </summary>
    [SerializeField]
    public string HighlightKey;

    /// <summary>Determines whether to allow incoming overrides. For example, due to UI Action Priority.</summary>
    public bool AllowOverride = true;
    
    public Vector2 HighlightOffset;

    public bool Highlighted { get; private set; }

    /// <summary>Called when the object's highlight state changes.</summary>
    public Action<bool> HighlightStateChanged;

    ActionHighlightOverlay highlightOverlay;

    /// <summary>
    /// Keeps Start from running twice. On first enable, OnEnable runs before Start, so this flag
    /// skips evaluation until the key is settled.
    /// </summary>
    protected bool started;

    protected virtual void Awake() {
        if (Session.Exists) {
            // Subscribed in Awake and kept until OnDestroy, so an ActivateUI event can re-enable
            // this object while it is disabled.
            Session.Instance.Highlights.ActivateUI += HandleActivateUI;
        }
    }

    protected virtual void Start() {
        if (started) {
            return;
        }
        started = true;

        // If no highlight name specified, use our GameObject name
        if (string.IsNullOrEmpty(HighlightKey)) {
            // For example, an object named Button under a parent named Panel gets the key
            // Panel/Button.
            HighlightKey = gameObject.name;
            var parent = transform.parent;
            if (parent) {
                HighlightKey = parent.gameObject.name + "/" + HighlightKey;
            }
        }
        
        if (Session.Exists) {
            Session.Instance.Highlights.RegisterHighlight(this);
        }
        
        UpdateHighlight();
    }

    protected virtual void OnDestroy() {
        SetUnhighlighted();

        if (Session.Exists) {
            Session.Instance.Highlights.ActivateUI -= HandleActivateUI;
            Session.Instance.Highlights.ActiveHighlightChanged -= HandleActiveHighlightChanged;
            Session.Instance.Highlights.UnregisterHighlight(this);
        }
    }

    protected virtual void OnEnable() {
        if (started) {
            UpdateHighlight();
        }

        if (Session.Exists) {
            // This subscription lasts only while the object is enabled; OnDisable removes it.
            Session.Instance.Highlights.ActiveHighlightChanged += HandleActiveHighlightChanged;
        }
    }

    protected virtual void OnDisable() {
        SetUnhighlighted();

        if (Session.Exists && Session.Instance.Highlights != null) {
            Session.Instance.Highlights.ActiveHighlightChanged -= HandleActiveHighlightChanged;
        }
    }

    // Activate/Deactivate UI

    void HandleActivateUI(com.torvinex.wolf.config.ActivateUiAction action) {
        if (action.uiKey == HighlightKey) {
            gameObject.SetActive(action.show);
        }
    }

    private void HandleActiveHighlightChanged() {
        UpdateHighlight();
    }

    public void SetHighlightKey(string value)
    {
        if(HighlightKey != value)
        {
            Logger.InfoCh("actions", "Updating highlight key from " + HighlightKey + " to " + value);
            HighlightKey = value;
            // Registers again under the new key, then re-checks whether the new key matches.
            Session.Instance.Highlights.RegisterHighlight(this);
            UpdateHighlight();
        }
    }

    // Highlighting

    void UpdateHighlight() {
        if (Session.Exists && Session.Instance.Highlights.MatchesKey(HighlightKey)) {
            SetHighlighted();
        } else {
            SetUnhighlighted();
        }
    }

    void SetHighlighted() {
        // The guard keeps repeated calls from recreating the overlay or raising the event again.
        if (!Highlighted) {
            Highlighted = true;

            OnHighlightStateChange(true);
        }
    }

    void SetUnhighlighted() {
        if (Highlighted) {
            Highlighted = false;

            OnHighlightStateChange(false);
        }
    }

    protected virtual void OnHighlightStateChange(bool highlighted) {
        var dbgString = "OnHighlightStateChange " + HighlightKey + " [" + gameObject.name + "] => " + highlighted;
        dbgString += " (" + gameObject.name + ")" ;
        Logger.LogCh("UI", dbgString);

        if (highlighted) {
            CreateOverlay();
        } else {
            if (highlightOverlay) {
                highlightOverlay.Hide();
                highlightOverlay = null;
            }
        }

        if (HighlightStateChanged != null) {
            HighlightStateChanged(highlighted);
        }
    }

    public Vector3 GetWorldPosition() {
        // The offset scales with the world scale. For example, an offset of (0,20) at lossyScale
        // 0.5 lands 10 units above the transform.
        return transform.position + new Vector3(HighlightOffset.x * transform.lossyScale.x, HighlightOffset.y * transform.lossyScale.y, 0);
    }
    
    private void CreateOverlay() {
        // At most one overlay exists at a time; further calls return early.
        if (highlightOverlay) {
            return;
        }

        // Both arrow types follow this transform and only the rotating one turns. Any other type
        // creates no overlay.
        if (HighlightType == ActionHighlightType.DownArrow) {
            highlightOverlay = ActionHighlightOverlay.CreateForUi(transform, HighlightOffset);
        } else if (HighlightType == ActionHighlightType.RotatingArrow) {
            highlightOverlay = ActionHighlightOverlay.CreateForUi(transform, HighlightOffset);
            if (highlightOverlay) {
                highlightOverlay.CanRotate = true;
            }
        }
    }
}
