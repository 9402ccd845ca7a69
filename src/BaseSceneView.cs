/*
 * Base for scene views that own a HUD and a lazily created overlay panel under the root UI.
 * Enabling or disabling the view shows or hides both and raises OnVisibilityChange with the new
 * state. Destroying the view destroys both, because the overlay lives under the root UI rather
 * than under the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseSceneView : MonoBehaviour
{
    public IsoCamera Camera;
    public BaseHudUi HudUi;
    protected UIPanel _overlayUi;

    /// <summary>
    /// Created on first access at depth -20, hidden while dialogs show and tied to the bottom_hud
    /// channel; later accesses return the same panel.
    /// </summary>
    public UIPanel OverlayUi {
        get {
            if(!_overlayUi) {
                var childGo = NGUITools.AddChild(RootUI.Instance.gameObject);
                childGo.name = GetType().Name + "Overlay";
                _overlayUi = childGo.AddComponent<UIPanel>();
                _overlayUi.depth = -20;
                childGo.AddComponent<HideOnDialog>();

                var channelHidden = childGo.AddComponent<ChannelHidden>();
                channelHidden.SetChannel("bottom_hud");
            }
            return _overlayUi;
        }
    }

    public virtual GameObject AddOverlayUiPrefab(UnityEngine.Object prefab) {
        // A component passed as the prefab is swapped for its GameObject so that the clone is the
        // whole object.
        if(prefab is UnityEngine.Component)
            prefab = ((UnityEngine.Component)prefab).gameObject;
        return NGUITools.AddChild(OverlayUi.gameObject, (GameObject)prefab);
    }

    public virtual T AddOverlayUiPrefab<T>(UnityEngine.Object prefab) where T : Component {
        var go = AddOverlayUiPrefab(prefab);
        if (!go)
            return null;
        return go.GetComponent<T>();
    }

    public event Action<bool> OnVisibilityChange;
    public bool Visible
    {
        // The this check is false once the Unity object is destroyed, so a dead gameObject is
        // never touched.
        get { return this && gameObject.activeInHierarchy; }
    }

    public virtual IEnumerator OnViewArrival(SceneFlightPlan flightPlan)
    {
        yield break;
    }

    public virtual IEnumerator OnViewDeparture(SceneFlightPlan flightPlan)
    {
        yield break;
    }

    protected virtual void OnEnable()
    {
        GameObjectUtils.SetActiveIfExists(_overlayUi, true);
        GameObjectUtils.SetActiveIfExists(HudUi, true);
        if (OnVisibilityChange != null) {
            OnVisibilityChange(true);
        }
    }

    protected virtual void OnDisable()
    {
        GameObjectUtils.SetActiveIfExists(_overlayUi, false);
        GameObjectUtils.SetActiveIfExists(HudUi, false);
        if(OnVisibilityChange != null) {
            OnVisibilityChange(false);
        }
    }

    protected virtual void OnDestroy()
    {
        if(_overlayUi) {
            UnityEngine.Object.Destroy(_overlayUi.gameObject);
        }
        if (HudUi) {
            UnityEngine.Object.Destroy(HudUi.gameObject);
        }
    }
}
