using System;
using UnityEngine;

/// 
/// Switches the target object to be active
/// based on a boolean result. Can be used to set the value as well
/// in Unity UI.
/// 
public class BooleanSwitcher : MonoBehaviour {
    /// <summary>
    /// The current state; its serialized value is applied in Awake.
    /// </summary>
    public bool Enabled;

    public GameObject[] enabledWhenTrue = new GameObject[0];
    public GameObject[] enabledWhenFalse = new GameObject[0];

    private Action<bool> chb;
    public event Action<bool> StateChanged {
        add {
            chb += value;
        }
        remove {
            chb -= value;
        }
    }

    //Disables / Enables the respective game objects on initial display
    void Awake() {
        SetSwitch(this.Enabled);
    }

    public void SetSwitch(bool enabled) {
        this.Enabled = enabled;
        foreach(var gameObj in this.enabledWhenTrue) {
            if(gameObj) {
                gameObj.SetActive(enabled);
            }
        }
        foreach(var gameObj in this.enabledWhenFalse) {
            if(gameObj) {
                gameObj.SetActive(!enabled);
            }
        }
        // Listeners are told on every call, even when the state did not change.
        if(chb != null) {
            chb(enabled);
        }
    }

    public static void SetSwitch(GameObject root, bool enabled) {
        foreach(var bs in root.GetComponentsInChildren<BooleanSwitcher>()) {
            if(bs) {
                bs.SetSwitch(enabled);
            }
        }
    }

    #region Event Listeners

    public void DisableSwitcher() {
        this.SetSwitch(false);
    }

    public void EnableSwitcher() {
        this.SetSwitch(true);
    }

    public void ToggleSwitcher() {
        this.SetSwitch(!Enabled);
    }

    #endregion Event Listeners
}
