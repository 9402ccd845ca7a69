/*
 * Keeps a stack of NGUI dialogs and a HUD layer under one UIRoot. Awake creates a "HUD" holder,
 * and both dialogs and HUD elements are created as its children. AddDialog puts the new dialog on
 * top and pushes the previous one onto queuedDialogs, whose last entry is the next to come back.
 * LateUpdate polls the top dialog each frame. Once that dialog is closed or destroyed, it raises
 * DialogClosed, promotes the newest open queued dialog, and raises the last-dialog events when
 * nothing is left. Helpers also convert between screen, world and UI coordinates, toggle UI input,
 * and clear non-persisted UI after a scene load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(UIRoot))]
public class SARootUI : MonoBehaviour
{
    public static string LogChannel = "UI";

    public UICamera Camera;
    /// <summary>
    /// The top dialog; it is not kept in queuedDialogs while it is on top.
    /// </summary>
    protected SABaseDialog currentDialog;
    /// <summary>
    /// Used as a stack: the last element is the most recently covered dialog and the first to be
    /// promoted. Entries may already be closed or destroyed and are skipped when popped.
    /// </summary>
    protected List<SABaseDialog> queuedDialogs = new List<SABaseDialog>();

    protected GameObject HudsHolder;
    /// <summary>
    /// Game object of the last dialog to close when no other dialog remains. LateUpdate keeps
    /// HasDialog true until this object is destroyed or inactive, so its close can finish before
    /// LastDialogClosed fires.
    /// </summary>
    private GameObject closingDialog;
    /// <summary>
    /// Set while waiting on closingDialog. It is cleared by LateUpdate, or earlier when a new
    /// dialog is added first.
    /// </summary>
    private bool isClosingLastDialog;

    /// <summary>
    /// FirstDialogOpened fires when a dialog is added while none is on top. LastDialogCloseStarted
    /// and LastDialogClosed bracket the wait on closingDialog.
    /// </summary>
    public event Action FirstDialogOpened;
    public event Action<SABaseDialog> DialogOpened;
    public event Action<SABaseDialog> DialogRevealed;
    public event Action DialogClosed;
    public event Action LastDialogCloseStarted;
    public event Action LastDialogClosed;

    public UIRoot NguiRoot { get; private set; }

    public bool HasDialog { get; protected set; }

    protected bool persistBetweenScenes { get; private set; }

    protected virtual void Awake()
    {
        NguiRoot = GetComponent<UIRoot>();
        // RemoveElementsForSceneLoad scans this holder's children.
        HudsHolder = NGUITools.AddChild(gameObject);
        HudsHolder.name = "HUD";
    }

    public virtual void PersistBetweenScenes()
    {
        // The flag makes OnLevelWasLoaded clear every element not marked persisted, while
        // DontDestroyOnLoad keeps the root itself.
        persistBetweenScenes = true;
        DontDestroyOnLoad(gameObject);
    }

    public bool HasBlockingDialog()
    {
        // Covered dialogs count too, so a blocking dialog under a non-blocking one still makes
        // this true.
        return 
            (currentDialog != null && currentDialog.IsBlocking) ||
            queuedDialogs.Any(d => d != null && d.IsBlocking);
    }

    private int _height;
    private int _screenHeight;

    public int Height
    {
        get
        {
            // The cache is refreshed when it was never set or the screen height has changed.
            if (_height <= 0 || _screenHeight != Screen.height)
            {
                _screenHeight = Screen.height;
                _height = NguiRoot.activeHeight;
            }
            return _height;
        }
    }

    private int _width;
    private int _screenWidth;

    public int Width
    {
        get
        {
            if (_width <= 0 || _screenWidth != Screen.width)
            {
                _screenWidth = Screen.width;
                // Keeps the screen's aspect ratio at the UI height, in integer math: height 768 on
                // a 1920x1080 screen gives 768*1920/1080 = 1365 after truncation.
                _width = Height * Screen.width / Screen.height;
            }
            return _width;
        }
    }

    protected virtual void OnLevelWasLoaded(int level)
    {
        if (persistBetweenScenes)
        {
            Logger.LogCh(LogChannel, "Scene was loaded, removing all UI elements.");
            RemoveElementsForSceneLoad();
        }
    }

    /// <summary>
    /// Destroys the top dialog, the queued dialogs and the HUD children that lack
    /// SAUISceneLoadPersisted. The fields are left as they are; LateUpdate later sees destroyed
    /// dialogs as null and runs the usual close path.
    /// </summary>
    protected virtual void RemoveElementsForSceneLoad()
    {
        // remove non-persisted dialogs...
        if (currentDialog &&
            currentDialog.GetComponent<SAUISceneLoadPersisted>() == null)
        {
            Destroy(currentDialog.gameObject);
        }
        // remove queued...
        for (int i = queuedDialogs.Count - 1; i >= 0; i--)
        {
            var dialog = queuedDialogs[i];
            if (dialog &&
                dialog.GetComponent<SAUISceneLoadPersisted>() == null)
            {
                Destroy(dialog.gameObject);
            }
        }
        // others...
        var hudHolderT = HudsHolder.transform;
        var hudCount = hudHolderT.childCount;
        for (int i = hudCount - 1; i >= 0; i--)
        {
            var hud = hudHolderT.GetChild(i);
            if (hud &&
                hud.GetComponent<SAUISceneLoadPersisted>() == null)
            {
                Destroy(hud.gameObject);
            }
        }
    }

    protected virtual void LateUpdate()
    {
        if (HasDialog)
        {
            // A destroyed dialog compares equal to null in Unity, so both a normal close and an
            // outside destruction land here.
            if (currentDialog == null || currentDialog.IsClosed)
            {
                if (currentDialog != null)
                {
                    closingDialog = currentDialog.gameObject;
                }
                currentDialog = null;
                // Since we're checking in LateUpdate and removal is done on each frame, we may trigger 
                // removal even if no actual closing was done if current dialog is destroyed due to external event
                // (app going background, sd card removal, etc...)
                if (DialogClosed != null)
                {
                    DialogClosed();
                }
                // Pops queued dialogs from the end, destroying closed ones, until an open one
                // becomes currentDialog.
                PromoteQueuedDialog();
                if (currentDialog == null)
                {
                    // No dialog is left. If the closed dialog's object is already gone, the close
                    // finishes now; otherwise the check below waits until it is destroyed or
                    // deactivated.
                    OnLastDialogCloseStarted();
                    if (closingDialog == null)
                    {
                        HasDialog = false;
                        OnLastDialogQueueClosed();
                    }
                    else
                    {
                        isClosingLastDialog = true;
                    }
                }
                else
                {
                    if (DialogRevealed != null)
                    {
                        DialogRevealed(currentDialog);
                    }
                    // Another dialog is showing, so the closed one is no longer tracked.
                    closingDialog = null;
                }
            }
        }
        if (isClosingLastDialog)
        {
            // Finishes the delayed last close once the object is destroyed or no longer active in
            // the hierarchy.
            if (closingDialog == null || !closingDialog.activeInHierarchy)
            {
                closingDialog = null;
                isClosingLastDialog = false;
                HasDialog = false;
                OnLastDialogQueueClosed();
            }
        }
    }

    protected virtual void OnFirstDialogQueue()
    {
        EndClosingLastDialogIfNeeded();
        if (FirstDialogOpened != null)
        {
            FirstDialogOpened();
        }
    }

    /// <summary>
    /// If a dialog is added while the last one is still finishing its close, LastDialogClosed is
    /// raised at once. Listeners then see that close before the next FirstDialogOpened.
    /// </summary>
    private void EndClosingLastDialogIfNeeded()
    {
        if (isClosingLastDialog)
        {
            isClosingLastDialog = false;
            closingDialog = null;
            if (LastDialogClosed != null)
            {
                LastDialogClosed();
            }
        }
    }

    protected virtual void OnLastDialogCloseStarted()
    {
        if (LastDialogCloseStarted != null)
        {
            LastDialogCloseStarted();
        }
    }

    protected virtual void OnLastDialogQueueClosed()
    {
        if (LastDialogClosed != null)
        {
            LastDialogClosed();
        }
    }

    /// <summary>
    /// HUD elements are plain children of the holder and are not tracked as dialogs. The cast
    /// throws if prefab is not a GameObject.
    /// </summary>
    public virtual GameObject Add(UnityEngine.Object prefab)
    {
        return NGUITools.AddChild(HudsHolder, (GameObject)prefab);
    }

    public virtual GameObject AddDialog(UnityEngine.Object prefab)
    {
        EndClosingLastDialogIfNeeded();
        // A dialog still closing as the last one does not count here, because LateUpdate has
        // already cleared currentDialog.
        var needPause = currentDialog == null;
        if (needPause)
        {
            OnFirstDialogQueue();
        }
        var go = Add(prefab);
        if (go)
        {
            return ProcessAddedDialog(go);
        }
        return null;
    }

    protected GameObject ProcessAddedDialog(GameObject go)
    {
        HasDialog = true;
        // The previous top dialog is pushed before the new one takes its place, so closing the new
        // one later reveals it.
        MoveCurrentDialogToQueue();
        currentDialog = go.GetComponent<SABaseDialog>();
        // Adds the base component when missing, so the stack can still poll IsClosed.
        if (currentDialog == null)
        {
            Logger.WarnCh(LogChannel, "Dialog does not have SABaseDialog component. It will work, but better to have that component or extend from it.");
            currentDialog = go.AddComponent<SABaseDialog>();
        }
        currentDialog.DialogShown();
        if (DialogOpened != null)
        {
            DialogOpened(currentDialog);
        }
        return go;
    }

    protected virtual void MoveCurrentDialogToQueue()
    {
        if (currentDialog)
        {
            queuedDialogs.Add(currentDialog);
            currentDialog.MovedToDialogQueue();
        }
    }

    /// <summary>
    /// Pops from the end, so the most recently covered dialog returns first. Closed entries popped
    /// on the way are destroyed, and null entries are dropped.
    /// </summary>
    protected virtual void PromoteQueuedDialog()
    {
        while (queuedDialogs.Count > 0)
        {
            var dialog = queuedDialogs[queuedDialogs.Count-1];
            queuedDialogs.RemoveAt(queuedDialogs.Count-1);
            if (dialog && !dialog.IsClosed)
            {
                currentDialog = dialog;
                dialog.MovedDialogToTop();
                break;
            }
            if (dialog != null)
            { 
                Destroy(dialog.gameObject);
            }
        }
    }

    /// <summary>
    /// Closes the top dialog and every open queued dialog, emptying the queue without destroying
    /// those entries. The top dialog stays current until LateUpdate sees it report IsClosed; with
    /// the queue empty, the last-dialog path follows.
    /// </summary>
    public virtual void CloseAllDialogs()
    {
        if (currentDialog && !currentDialog.IsClosed)
        {
            currentDialog.Close();
        }

        while (queuedDialogs.Count > 0)
        {
            var dialog = queuedDialogs[queuedDialogs.Count-1];
            queuedDialogs.RemoveAt(queuedDialogs.Count-1);
            if (dialog && !dialog.IsClosed)
            { 
                dialog.Close();
            }
        }
    }

    /// Destroy all dialogs that are inactive.
    /// This is needed to work around a rendering issue with NGUI where 
    /// widgets that are both active and enabled will be drawn. For such
    /// situations (e.g. player closing iap dialog while iap is processing),
    /// we need to destory entirely. Reactivation can then re-set the UI on
    /// the dialog.
    public void DestroyAllInactiveDialogs()
    {
        // Destroy inactive object - their widgets could have been enabled,
        // which previously would render them on top of everything.
        SABaseDialog[] dialogs = GetComponentsInChildren<SABaseDialog>(true);
        foreach (SABaseDialog d in dialogs)
        {
            if (d != null
                && d.gameObject.activeInHierarchy == false)
            {
                // Removed from the queue so promotion cannot return to it. If it was
                // currentDialog, LateUpdate treats it as closed once it is destroyed.
                queuedDialogs.Remove(d);
                Destroy(d.gameObject);
            }
        }
    }

    /// <summary>
    /// Toggles only the NGUI event camera component, so input stops while the UI keeps rendering.
    /// </summary>
    public bool TouchControlsEnabled
    {
        get
        {
            return Camera.enabled;
        }
        set
        {
            Camera.enabled = value;
        }
    }

    /// <summary>
    /// Unlike TouchControlsEnabled, this also toggles the Unity camera, hiding the UI as well as
    /// its input.
    /// </summary>
    public void SetDebugVisible(bool visible)
    {
        Camera.enabled = visible;
        Camera.GetComponent<UnityEngine.Camera>().enabled = visible;
    }

    public Vector3 ScreenPositionToUIPosition(Vector3 screenPos)
    {
        // Scales pixels to UI units: with Height 768 on a 1536-pixel-high screen, (100, 200, 0)
        // becomes (50, 100, 0).
        var result = (screenPos * Height) / Screen.height;
        return result;
    }

    public Vector3 ScaleWorldToUI(Vector3 worldPos)
    {
        // Uses only the root's x scale, so a uniform root scale is assumed.
        var result = worldPos / transform.localScale.x;
        return result;
    }

    public Vector3 ScreenToUIWorldPosition(Vector3 screenPos)
    {
        var camera = Camera.GetComponent<UnityEngine.Camera>();
        var result = camera.ScreenToWorldPoint(screenPos);
        // Depth is flattened onto the root's plane.
        result.z = transform.position.z;
        return result;
    }

    /// <summary>
    /// With ignorePassThrough, a hit on an object carrying SAUITouchHitPassThough does not count. A
    /// hit with no hovered object still counts.
    /// </summary>
    public static bool IsTouchHittingUI(bool ignorePassThrough=false)
    {
        return UICamera.Raycast(Input.mousePosition) &&
            (!ignorePassThrough || !UICamera.hoveredObject ||
                !UICamera.hoveredObject.GetComponent<SAUITouchHitPassThough>());
    }

    public bool HasQueuedDialogs()
    {
        return queuedDialogs.Count > 0;
    }
}
