/*
 * Keeps one scene instance behind a dialog, stored in a static Instance for each concrete
 * subclass. Ensure loads or takes a prefab, destroys any previous instance, instantiates the new
 * one and calls Setup. Setup adds a DialogSceneHandle to the dialog so the scene lives only as
 * long as the dialog does. Awake either hands the subclass's cameras to a blur component or dims
 * the plain UI background. OnEnable hides the RootUI background and OnDestroy shows it again.
 * CameraKeyframe stores camera poses and replays them.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class DialogBackgroundSceneView<ConcreteView> : MonoBehaviour where ConcreteView : DialogBackgroundSceneView<ConcreteView>
{
    const float CAMERA_TWEEN_DURATION = 0.5f;

    [NonSerialized]
    public SABaseDialog BackgroundForDialog;
    DialogSceneHandle handle;
    CameraBackgroundUIBlur backgroundBlur;

    public class CameraKeyframe {
        public Quaternion rotation;
        public Vector3 position;
        public float fov;
        public float? translationDuration;
        public float? rotationDuration;

        public void Capture( Camera source ) {
            rotation = source.transform.localRotation;
            position = source.transform.position;
            fov = source.fieldOfView;
            source.gameObject.SetActive( false );
        }

        public void SetOn(Camera source, bool animate) {
            Logger.DebugCh( "anim", "Setup camera keyframe animate=" + animate, source );
            if (animate) {
                // Rotation and translation use their own duration when one is set, otherwise 0.5
                // s; the field of view tween always takes 0.5 s.
                var rotationTween = TweenRotationQuat.Begin(source.gameObject, rotationDuration ?? CAMERA_TWEEN_DURATION, rotation);
                rotationTween.method = UITweener.Method.EaseInOut;
                var translationTween = TweenPosition.Begin(source.gameObject, translationDuration ?? CAMERA_TWEEN_DURATION, position, true);
                translationTween.method = UITweener.Method.EaseInOut;
                var fovTween = TweenFOV.Begin(source.gameObject, CAMERA_TWEEN_DURATION, fov);
                fovTween.method = UITweener.Method.EaseInOut;
            }
            else {
                source.transform.localRotation = rotation;
                source.transform.position = position;
                source.fieldOfView = fov;
            }
        }
    }

    public static ConcreteView Instance { get; private set; }

    public static void Ensure( UnityAsset unityAsset, bool withDialogHandle = true ) {
        // Does nothing if an instance already exists or the asset does not load as a GameObject,
        // so unlike the GameObject overload it never replaces a live instance.
        if( !Instance && unityAsset != null ) {
            var loaded = ResourceLoader.Instance.Load( unityAsset ) as GameObject;

            if( loaded != null ) {
                Ensure( loaded, withDialogHandle );
            }
        }
    }

    public static void Ensure( GameObject loaded, bool withDialogHandle = true ) {
        if (Instance != null) {
            var alreadyInstanced = Instance;
            // Destroy takes effect at the end of the frame, so the old object's OnDestroy runs
            // after Instance already points to the new one; its Instance == this check keeps it
            // from clearing that new reference.
            alreadyInstanced.DestroyInstance();
        }

        // Awake and OnEnable run inside Instantiate, before Instance is assigned and before Setup.
        Instance = ((GameObject)Instantiate(loaded)).GetComponent<ConcreteView>();

        var concreteView = Instance;
        concreteView.Setup(withDialogHandle);
    }

    void Setup(bool withDialogHandle = true) {
        if (BackgroundForDialog == null) {
            BackgroundForDialog = RootUI.Instance.GetCurrentDialog();
        }

        if (BackgroundForDialog) {
            if (withDialogHandle) {
                handle = BackgroundForDialog.gameObject.AddComponent<DialogSceneHandle>();
                handle.Setup(gameObject, BackgroundForDialog);
            }
        }
    }

    protected virtual List<Camera> GetCameras()
    {
        return new List<Camera>();
    }

    protected virtual void Awake()
    {
        WorldDisabler.Attach(transform);

        var cameras = GetCameras();

        if (cameras.Count > 0)
        {
            backgroundBlur = gameObject.AddComponent<CameraBackgroundUIBlur>();
            backgroundBlur.SetCameras(cameras);
        }
        else
        {
            RootUI.Instance.BackgroundAlpha = 0.5f;
        }
    }

    void OnEnable() {
        RootUI.Instance.SetBackgroundVisible(false);
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;

            if (RootUI.HasInstance()) {
                RootUI.Instance.SetBackgroundVisible(true);
            }
            Resources.UnloadUnusedAssets();
        }
    }

    public void DestroyInstance()
    {
        if (Instance != null)
        {
            var instance = Instance;
            Destroy(instance.gameObject);     
        }        
    }

    public void RemoveDialogHandle() {

        if (handle != null)
        {
            // Unlink clears the handle's background reference first, so destroying the handle no
            // longer destroys this scene with it.
            handle.Unlink();
            Destroy(handle);
            handle = null;
        }
    }

}
