/*
 * Plays configured sound events in response to a ButtonSymbol's press, click and enable-state
 * events. Awake finds the button, using the serialized one or the nearest parent, and subscribes
 * the handlers. OnDestroy removes the same handlers. Each handler passes its id to PostSound,
 * which skips empty ids, so an unset id simply means silence.
 */
using UnityEngine;

public class ButtonSounds : MonoBehaviour, Symbolic {
    [SymbolInternal, SerializeField]
    private ButtonSymbol button;
    [SymbolInternal, SerializeField]
    private string OnPressId;
    [SerializeField, SymbolInternal]
    private string OnClickId;
    [SerializeField, SymbolInternal]
    private string OnEnabled;
    [SerializeField, SymbolInternal]
    private string OnDisabled;

    public ButtonSounds() {
    }

    private void Awake() {
        if (button == null) {
            // Falls back to the nearest ButtonSymbol on this object or its parents when none was
            // assigned in the inspector.
            button = base.GetComponentInParent<ButtonSymbol>();
        }
        if (button != null) {
            button.OnClickReset += new System.Action<ButtonSymbol>(ClickReset);
            button.OnClick += new System.Action<ButtonSymbol>(Click);
            button.OnPress += new System.Action<ButtonSymbol, bool>(Press);
            button.EnableChanged += new System.Action<ButtonSymbol, bool>(EnableChanged);
        }
    }

    private void OnDestroy() {
        if (button != null) {
            // Removing with a freshly created delegate works because delegate equality compares
            // target and method.
            button.OnClickReset -= new System.Action<ButtonSymbol>(ClickReset);
            button.OnClick -= new System.Action<ButtonSymbol>(Click);
            button.OnPress -= new System.Action<ButtonSymbol, bool>(Press);
            button.EnableChanged -= new System.Action<ButtonSymbol, bool>(EnableChanged);
        }
    }

    private void PostSound(string soundId) {
        if (!string.IsNullOrEmpty(soundId)) {
            Sound.PostEvent(soundId, null, false);
        }
    }

    private void Click(ButtonSymbol btn) {
        PostSound(OnClickId);
    }

    private void Press(ButtonSymbol btn, bool pressed) {
        // Only the press-down edge plays a sound, and release is silent.
        if (pressed) {
            PostSound(OnPressId);
        }
    }

    private void EnableChanged(ButtonSymbol btn, bool enabled) {
        // A false flag selects the disabled sound and true the enabled one.
        PostSound(!enabled ? OnDisabled : OnEnabled);
    }

    /// <summary>
    /// On the button's OnClickReset notification, Click is subscribed again to the button that
    /// raised it.
    /// </summary>
    private void ClickReset(ButtonSymbol btn) {
        if (btn != null) {
            btn.OnClick += new System.Action<ButtonSymbol>(Click);
        }
    }
}
