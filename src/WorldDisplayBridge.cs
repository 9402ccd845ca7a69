using System;
using com.torvinex.wolf.config;


/**
 *  Communicate events that are display related in the form of a directive
 */
public class WorldDisplayBridge : TileWorldComponent
{
    private SetHudAction _hud;
    private PanCameraAction _panning;
    private LockCameraAction _locking;
    private ZoomCameraAction _zooming;

    // Fired when a new hud event occurs
    public event Action<SetHudAction> HudChanged;

    // Fired when a new panning directive has been received
    public event Action<PanCameraAction> PanningChanged;

    // Fired when a new locking directive has been received
    public event Action<LockCameraAction> CameraLockingChanged;

    // Fired when a new zooming directive has been received
    public event Action<ZoomCameraAction> CameraZoomingChanged;

    /// <summary>
    /// Setting any of these directives always raises its event, even when the new value is the same
    /// as before.
    /// </summary>
    public SetHudAction Hud {
        get {
            return _hud;
        }
        set {
            _hud = value;
            if (HudChanged != null) {
                HudChanged (value);
            }
        }
    }

    /**
     *  Convenience to set the hud
     */
    public void SetHud (HudType type, bool canExit = true, bool hidden = false)
    {
        // Builds a new action on every call rather than changing the current one, so listeners
        // that kept the earlier action do not see it change.
        SetHudAction hud = new SetHudAction (Config.Root);
        hud.canExit = canExit;
        hud.type = type;
        hud.hidden = hidden;
        Hud = hud;
    }

    public PanCameraAction Panning {
        get {
            return _panning;
        }
        set {
            _panning = value;
            if (PanningChanged != null) {
                PanningChanged (value);
            }
        }
    }

    public LockCameraAction CameraLocking {
        get {
            return _locking;
        }
        set {
            _locking = value;
            if (CameraLockingChanged != null) {
                CameraLockingChanged (value);
            }
        }
    }

    public ZoomCameraAction CameraZooming {
        get {
            return _zooming;
        }
        set {
            _zooming = value;
            if (CameraZoomingChanged != null) {
                CameraZoomingChanged (value);
            }
        }
    }

}
