/*
 * Turns asset ids into Unity objects and places them into sprites, UI textures, materials,
 * prefabs, audio and scenes. It chooses between the live config, the baked fallback config, the
 * Resources folder and asset bundles through the attached BundleLoader. Synchronous Load goes
 * through LoadInternal. LoadAsync and the LoadInto helpers run LoadAsyncTask as coroutines on this
 * component, and that task checks a weak-reference cache and the ResourcePool before loading. A
 * per-frame budget of slow loads, taken by TrySlowLoad and drained in Update, spreads costly work
 * such as JPEG decoding and URL textures across frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using com.torvinex.wolf.config;

using Bounds = com.torvinex.wolf.config.Bounds;

using Object = UnityEngine.Object;

using UnityEngine;

/// <summary>
/// The bundle loader must sit on the same object. Because the component also runs in edit mode,
/// Awake and Update fire outside play mode too, which is why Awake guards DontDestroyOnLoad.
/// </summary>
[RequireComponent(typeof(BundleLoader))]
[ExecuteInEditMode]
public sealed class ResourceLoader : MonoBehaviour {

    /// <summary>
    /// Folder under Resources where ResourceLink assets are looked up by id; for example, id "abc"
    /// resolves to "Managed/abc".
    /// </summary>
    public const string MANAGED_PATH = "Managed";
    public const string BUNDLES_PATH = "BundlesStaging";
    public const string LEGACY_CORE_ID = "extra";

    /// <summary>
    /// Raised by LoadInternal with the id, but only when the load returned a non-null object; loads
    /// unpacked from bundles in LoadAsyncTask do not raise it.
    /// </summary>
    public static event Action<string> OnLoaded;

    /// <summary>
    /// Forwarded from Unity's OnLevelWasLoaded message with the loaded scene index.
    /// </summary>
    public static event Action<int> OnLevelLoaded;

    private static ResourceLoader instance;
    /// <summary>
    /// Finds or creates the shared object on first use, then re-activates and re-enables it if
    /// needed, so that later StartCoroutine calls run on an active object.
    /// </summary>
    public static ResourceLoader Instance {
        get {
            if (instance == null) {
                instance = AppUtils.GetOrCreateStaticGameObject<ResourceLoader>("ResourceLoader");
            }
            if (instance != null) {
                if (!instance.isActiveAndEnabled) {
                    instance.enabled = true;
                    instance.gameObject.SetActive(true);
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Reads the static field without creating the object, unlike Instance.
    /// </summary>
    public static bool HasInstance() {
        return instance != null;
    }

    /// <summary>
    /// Slow loads allowed per frame, never below 1. A missing device profile gives 1, and a profile
    /// value of 0 or less is raised to 1.
    /// </summary>
    private int MaxSlowLoadsPerTick {
        get {
            return Mathf.Max(1, WolfDevice.DeviceProfile == null ? 1 : WolfDevice.DeviceProfile.maxSlowLoadsPerTick);
        }
    }

    /// <summary>
    /// Weak cache from asset id to loaded object. Its entries do not keep objects alive, so a hit
    /// only happens while something else still holds the object.
    /// </summary>
    private IObjectCache<string,Object> cache = new HashedObjectCache<string, Object>();

    /// <summary>
    /// Creates the bundle loader before any load can use it. DontSave keeps this object out of
    /// saved scenes in the editor.
    /// </summary>
    void Awake() {
        bundleLoader = NGUITools.AddMissingComponent<BundleLoader>(this.gameObject);
        if (Application.isPlaying) {
            DontDestroyOnLoad(this);
        }
        this.gameObject.hideFlags = HideFlags.DontSave;
    }

    private BundleLoader bundleLoader;

    /// <summary>
    /// Clears the static so the next Instance access creates a fresh object instead of returning a
    /// destroyed one.
    /// </summary>
    void OnDestroy() {
        instance = null;
    }

    private int resourceLoadFailedCount;
    /// <summary>
    /// Slow loads spent and not yet drained. BlockSlowLoads can push it above one frame's budget,
    /// which makes TrySlowLoad fail for several frames.
    /// </summary>
    private int slowLoadsThisTick;
    /// <summary>
    /// Running auto-download coroutine, kept so that a second request can stop the first.
    /// </summary>
    private Coroutine autodownloadCoroutine;

    /// <summary>
    /// Takes one unit of this frame's slow-load budget; callers that get false yield a frame and
    /// retry, as the URL texture tasks do. For example, with a budget of 2 the third call in the
    /// same frame returns false.
    /// </summary>
    public bool TrySlowLoad() {
        bool res = slowLoadsThisTick < MaxSlowLoadsPerTick;
        if (res) {
            ++slowLoadsThisTick;
        }
        return res;
    }

    /// <summary>
    /// Raises the counter to budget times numFrames so TrySlowLoad fails until Update has drained
    /// it. With budget 2 and numFrames 3 the counter becomes at least 6, which takes three Updates
    /// to clear; a higher existing count is kept.
    /// </summary>
    public void BlockSlowLoads(int numFrames = 1) {
        slowLoadsThisTick = Mathf.Max(slowLoadsThisTick, MaxSlowLoadsPerTick * numFrames);
    }

    /// <summary>
    /// Drains one frame's budget per frame, clamped so the counter stops at zero; for example,
    /// counter 5 with budget 2 leaves 3.
    /// </summary>
    void Update() {
        if (slowLoadsThisTick > 0) {
            slowLoadsThisTick -= Mathf.Min(slowLoadsThisTick, MaxSlowLoadsPerTick);
        }
    }

    private ResourcePool _pool;
    /// <summary>
    /// Created on first use; it holds objects retained by asset id, such as the decoded JPEG
    /// textures from UnpackResourceLink.
    /// </summary>
    public ResourcePool Pool {
        get {
            if (_pool == null) {
                _pool = new ResourcePool();
            }
            return _pool;
        }
    }

    public void InitializeBundleStates() {
        bundleLoader.InitializeBundleStates();
    }

    /// <summary>
    /// Stops any earlier auto-download run first, so at most one run started here is active at a
    /// time.
    /// </summary>
    public Coroutine LoadAutoDownloadBundles(Action<float> onProgress, Action<string> onError) {
        if (autodownloadCoroutine != null) {
            StopCoroutine(autodownloadCoroutine);
        }
        autodownloadCoroutine = StartCoroutine(bundleLoader.LoadAutoDownloadBundles(onProgress, onError));
        return autodownloadCoroutine;
    }

    /// <summary>
    /// Null or empty ids return null without touching the config or Resources.
    /// </summary>
    public Object Load(string id) {
        if (string.IsNullOrEmpty(id)) {
            return null;
        } else {
            return LoadInternal(id);
        }
    }

    /// <summary>
    /// Resolves against the live config first. If that gives no asset, or the load returns null, it
    /// resolves again against the baked config, and it returns null when both fail.
    /// </summary>
    public Object LoadWithFallback(Func<GameConfig, UnityAsset> assetResolver) {
        UnityAsset asset = assetResolver(Config.Shared);
        Object res = null;
        if (asset != null) {
            res = this.Load(asset);
        }

        // fall back on bundled content
        if (res == null) {
            UnityAsset fallbackAsset = assetResolver(Config.SharedBaked);
            if (fallbackAsset != null) {
                res = this.Load(fallbackAsset);
            }
        }
        return res;
    }

    /// <summary>
    /// Unlike LoadWithFallback, this falls back to the baked config only when the resolver returns
    /// null for the live config, not when loading fails. With no asset at all, onLoaded receives
    /// null at once and no coroutine is returned.
    /// </summary>
    public Coroutine LoadAsyncWithTransition(Func<GameConfig, UnityAsset> assetResolver, Action<Object> onLoaded, Action<float> onProgress = null, Action<string> onError = null) {
        UnityAsset asset = assetResolver(Config.Shared) ?? assetResolver(Config.SharedBaked);
        Coroutine res = null;
        if (asset != null) {
            Transition.Lock transition = Transition.Show(TransitionType.QuickLoad);
            res = this.LoadAsync(asset.id, (obj) => {
                if (onLoaded != null) {
                    onLoaded(obj);
                }
                // The transition is released after onLoaded, so it also covers whatever work that
                // callback does.
                transition.Release();
            }, onProgress, (errorMessage) => {
                transition.Release();
                if (onError != null) {
                    onError(errorMessage);
                }
            });
        } else if (onLoaded != null) {
            onLoaded(null);
        }
        return res;
    }

    /// <summary>
    /// A null asset gives null; otherwise the asset's id goes through the string overload.
    /// </summary>
    public Object Load(UnityAsset asset) {
        return asset == null ? null : this.Load(asset.id);
    }

    /// <summary>
    /// The cast with as returns null instead of throwing when the loaded object has another type.
    /// </summary>
    public T Load<T>(UnityAsset asset)
        where T : Object {
        return this.Load(asset) as T;
    }

    public T Load<T>(string assetId)
        where T : Object {
        return this.Load(assetId) as T;
    }

    /// <summary>
    /// Runs on this component rather than on the sprite, so the task null-checks the sprite after
    /// each wait.
    /// </summary>
    public Coroutine LoadUrlOrAssetInto(UIScalingSprite sprite, string url, string assetId, Bounds bounds) {
        return this.StartCoroutine(this.LoadUrlOrAssetIntoTask(sprite, url, assetId, bounds));
    }

    /// <summary>
    /// The URL wins over the asset id. If the image is, or becomes, loaded, it is applied and
    /// assetId is ignored; only an empty or failed URL falls through to assetId.
    /// </summary>
    private IEnumerator LoadUrlOrAssetIntoTask(UIScalingSprite sprite, string url, string assetId, Bounds bounds) {
        if (!string.IsNullOrEmpty(url)) {
            if (!CachedURLImageLoader.Instance.IsLoaded(url)) {
                yield return CachedURLImageLoader.Instance.LoadCoroutine(url);
            }
            if (CachedURLImageLoader.Instance.IsLoaded(url)) {
                // Waits for a frame with spare slow-load budget before creating texture work from
                // the downloaded image.
                while (!ResourceLoader.Instance.TrySlowLoad()) {
                    yield return null;
                }
                if (sprite != null) {
                    AutoReleaseTextureSprite autoReleaser = NGUITools.AddMissingComponent<AutoReleaseTextureSprite>(sprite.gameObject);
                    Texture2D texture = CachedURLImageLoader.Instance.GetTexture(url);
                    // Null bounds leave the sprite's center rectangle as it is; otherwise min and
                    // size set it.
                    if (bounds != null) {
                        sprite.Center.Set(bounds.min.x, bounds.min.y, bounds.size.x, bounds.size.y);
                    }
                    autoReleaser.Set(texture);
                    sprite.ApplyMask();
                }
                yield break;
            }
        }
        if (assetId != null && sprite != null) {
            WeakTextureUISpriteLink weakLink = sprite.GetComponent<WeakTextureUISpriteLink>();
            if (weakLink != null) {
                weakLink.enabled = false;
            }
            yield return this.LoadInto(sprite, assetId, bounds, canLoadAsync: true);
        }
    }

    public Coroutine LoadUrlOrAssetInto(UISprite sprite, string url, string assetId) {
        return this.StartCoroutine(this.LoadUrlOrAssetIntoTask(sprite, url, assetId));
    }

    /// <summary>
    /// Same order as the scaling overload, but it stops if the sprite was destroyed while waiting
    /// and skips applying when GetTexture returns null.
    /// </summary>
    private IEnumerator LoadUrlOrAssetIntoTask(UISprite sprite, string url, string assetId) {
        if (!string.IsNullOrEmpty(url)) {
            if (!CachedURLImageLoader.Instance.IsLoaded(url)) {
                yield return CachedURLImageLoader.Instance.LoadCoroutine(url);
            }
            if (CachedURLImageLoader.Instance.IsLoaded(url)) {
                while (!ResourceLoader.Instance.TrySlowLoad()) {
                    yield return null;
                }
                if (sprite == null) {
                    yield break;
                }
                Texture2D texture = CachedURLImageLoader.Instance.GetTexture(url);
                if (texture != null) {
                    AutoReleaseTextureSprite autoReleaser = NGUITools.AddMissingComponent<AutoReleaseTextureSprite>(sprite.gameObject);
                    autoReleaser.Set(texture);
                    WeakTextureUISpriteLink weakTextureLink = sprite.GetComponent<WeakTextureUISpriteLink>();
                    if (weakTextureLink != null) {
                        weakTextureLink.enabled = false;
                    }
                    if (sprite is UIScalingSprite) {
                        var scalingSprite = (UIScalingSprite)sprite;
                        scalingSprite.ApplyMask();
                    }
                }
                yield break;
            }
        }
        // Reached when url is empty or its download did not end in a loaded state.
        if (!string.IsNullOrEmpty(assetId)) {
            yield return this.LoadInto(sprite, assetId, canLoadAsync: true);
        }
        yield break;
    }

    public Coroutine LoadInto(UISprite sprite, UnityAsset asset, bool canLoadAsync = true) {
        return this.LoadInto(sprite, asset == null ? null : asset.id, canLoadAsync);
    }

    /// <summary>
    /// Returns null when there is nothing to load. Otherwise it starts LoadAsyncTask and applies
    /// the result when it arrives, which can be within the same frame on a cache hit or a
    /// non-bundle load. JPEG ids first get an AutoReleaseTextureSprite marked as loading, which
    /// then receives the texture.
    /// </summary>
    public Coroutine LoadInto(UISprite sprite, string assetId, bool canLoadAsync = true) {
        if (sprite == null || string.IsNullOrEmpty(assetId)) {
            return null;
        }

        // The start frame lets the finish callback tell whether the load took at most one frame,
        // which is passed as the last argument of FinishLoadingAssetId.
        int frameStarted = Time.frameCount;
        AutoReleaseTextureSprite autoReleaseTextureSprite = null;
        if (this.IsJPEG(assetId)) {
            autoReleaseTextureSprite = sprite.GetComponent<AutoReleaseTextureSprite>();
            if (autoReleaseTextureSprite == null) {
                autoReleaseTextureSprite = sprite.gameObject.AddComponent<AutoReleaseTextureSprite>();
            }
            if (autoReleaseTextureSprite != null) {
                autoReleaseTextureSprite.StartLoadingAssetId(assetId);
            }
        }

        // Only invoked when autoReleaseTextureSprite is non-null, which happens only for JPEG ids.
        Action<Texture> finishLoadingAutoReleaseTextureSprite =
            (Texture texture) => {
                int numFramesLoading = (Time.frameCount - frameStarted);
                Logger.DebugCh("resource", "Took " + numFramesLoading + " frames to load " + texture + " (" + assetId + ") into " + sprite.name);
                autoReleaseTextureSprite.FinishLoadingAssetId(assetId, texture, numFramesLoading <= 1);
            };

        return this.StartCoroutine(this.LoadAsyncTask(assetId, (resource) => {
            if (resource != null) {
                // When the link carries JPEG data, a new texture is created from it here.
                // Otherwise the link is treated as an atlas plus SpriteName.
                if (resource is ResourceLink) {
                    ResourceLink link = resource as ResourceLink;
                    if (link.HasJpegData()) {
                        Texture2D tex2d = TextureUtils.CreateTexture2D(link);
                        if (autoReleaseTextureSprite != null) {
                            finishLoadingAutoReleaseTextureSprite(tex2d);
                        }
                    } else {
                        string spriteName = resource.name;
                        bool found = false;
                        // The sprite is changed only if the link's resource is an atlas that
                        // contains SpriteName; otherwise an error is logged and the sprite keeps
                        // its old atlas.
                        UIAtlas atlas = link.Resource as UIAtlas;
                        if (atlas != null) {
                            spriteName = link.SpriteName;
                            found = atlas.GetSprite(spriteName) != null;
                        } else {
                            Logger.ErrorCh("resource", ErrorCodes.ResourceMissing, "Atlas component missing: " + assetId);
                        }
                        if (found) {
                            sprite.atlas = atlas;
                            sprite.spriteName = spriteName;
                        } else {
                            Logger.ErrorCh("resource", ErrorCodes.SpriteMissing, "Sprite missing: " + assetId);
                        }
                    }
                } else if (resource is Texture2D) {
                    // A non-JPEG texture gets a one-sprite atlas parented under this object, built
                    // with the sprite's material and using the texture name as the sprite name.
                    Texture2D tex2d = resource as Texture2D;
                    if (autoReleaseTextureSprite != null) {
                        finishLoadingAutoReleaseTextureSprite(tex2d);
                    } else {
                        UIAtlas atlas = AtlasUtils.CreateAtlasForTexture(tex2d, resource.name, sprite.material, this.transform);
                        sprite.atlas = atlas;
                        sprite.spriteName = resource.name;
                    }
                }
                // Unity's overloaded bool test skips the mask when the sprite was destroyed during
                // the load.
                if (sprite && sprite.gameObject && sprite is UIScalingSprite) {
                    var scalingSprite = (UIScalingSprite)sprite;
                    scalingSprite.ApplyMask();
                }
            }
        }));
    }

    /// <summary>
    /// A null template yields null and leaves the sprite untouched.
    /// </summary>
    public Coroutine LoadInto(UIScalingSprite sprite, ScalingSprite template, bool canLoadAsync = true) {
        if (template == null) {
            return null;
        }
        return this.LoadInto(sprite, template.sprite_id, template.bounds, canLoadAsync);
    }

    /// <summary>
    /// Bounds are applied at once, before the asset arrives.
    /// </summary>
    public Coroutine LoadInto(UIScalingSprite sprite, string assetId, Bounds bounds, bool canLoadAsync = true) {
        if (bounds != null) {
            if (sprite != null) {
                sprite.Center.Set(bounds.min.x, bounds.min.y, bounds.size.x, bounds.size.y);
            }
        }
        return this.LoadInto(sprite as UISprite, assetId, canLoadAsync);
    }

    /// <summary>
    /// Loads the prefab synchronously and spawns it at offset relative to the parent's world
    /// position. For example, a parent at (10,0,0) with offset (1,2,0) spawns at (11,2,0); setting
    /// transform.parent afterwards keeps that world position. Returns null when the load fails or
    /// the object is not a GameObject.
    /// </summary>
    public GameObject LoadInto(Transform parent, UnityAsset asset, Vector3 offset) {
        GameObject instance = null;
        if (asset != null) {
            Object prefab = this.Load(asset);
            if (prefab) {
                if (parent) {
                    offset += parent.transform.position;
                }
                instance = Instantiate(prefab, offset, Quaternion.identity) as GameObject;
                if (parent && instance) {
                    instance.transform.parent = parent;
                }
            } else {
                Debug.LogWarning("Failed to load prefab: " + asset.path + " id:" + asset.id);
            }
        }
        return instance;
    }

    /// <summary>
    /// If the component is missing, the error is logged and null is returned, while the
    /// instantiated object stays in the scene.
    /// </summary>
    public T LoadInto<T>(Transform parent, UnityAsset asset, Vector3 position) where T : MonoBehaviour {
        T instance = null;
        GameObject go = this.LoadInto(parent, asset, position);
        if (go) {
            instance = go.GetComponent<T>();
            if (instance == null) {
                Logger.ErrorCh("resource", ErrorCodes.ResourceMissing, "Instantiated a prefab resource, but it does not have the expected component attached: " + typeof(T));
            }
        }
        return instance;
    }

    /// <summary>
    /// JPEG textures are handed to AutoReleaseUITexture; any other result is assigned directly as
    /// mainTexture.
    /// </summary>
    public void LoadInto(UITexture parent, string assetId) {
        if (string.IsNullOrEmpty(assetId)) {
            return;
        }
        this.StartCoroutine(this.LoadAsyncTask(assetId, (obj) => {
            Texture tex = (Texture)obj;
            if (tex && tex is Texture2D && IsJPEG(assetId)) {
                var tex2d = tex as Texture2D;
                var autoReleaser = parent.GetComponent<AutoReleaseUITexture>();
                if (autoReleaser == null)
                    autoReleaser = parent.gameObject.AddComponent<AutoReleaseUITexture>();
                autoReleaser.Set(tex2d);
            } else {
                parent.mainTexture = tex;
            }
        }));
    }

    /// <summary>
    /// Registers the loaded object with Sound under audioVOId once it arrives; a missing asset or
    /// id does nothing.
    /// </summary>
    public void LoadAudio(string audioVOId, UnityAsset asset, bool isVO) {
        string assetId = asset == null ? null : asset.id;
        if (string.IsNullOrEmpty(assetId)) {
            return;
        }
        this.LoadAsync(assetId, (prefab) => {
            Sound.AddAudioPrefab(audioVOId, prefab, isVO);
        });
    }

    /// <summary>
    /// Adds the prefab as a child of uiParent; a load that is not a GameObject logs a warning and
    /// returns null.
    /// </summary>
    public GameObject LoadUIPrefabInto(GameObject uiParent, UnityAsset asset) {
        GameObject uiInstance = null;
        if (asset != null) {
            Object prefab = this.Load(asset);
            if (prefab is GameObject) {
                uiInstance = NGUITools.AddChild(uiParent, prefab as GameObject);
            } else {
                Logger.WarnCh("resource", "Failed to load UI prefab: " + asset);
            }
        }
        return uiInstance;
    }

    public T LoadUIPrefabInto<T>(GameObject parent, UnityAsset asset) where T : MonoBehaviour {
        T ui = null;
        GameObject uiInstance = this.LoadUIPrefabInto(parent, asset);
        if (uiInstance) {
            ui = uiInstance.GetComponent<T>();
            if (ui == null) {
                Logger.ErrorCh("resource", ErrorCodes.ResourceMissing, "Instantiated a ui prefab resource, but it does not have the expected component attached: " + typeof(T));
            }
        }
        return ui;
    }

    /// <summary>
    /// Picks the best bundle for the id from the live config, else from the baked config, and
    /// starts loading just that bundle; it returns null when neither maps to a bundle.
    /// </summary>
    public Coroutine PreloadBySingleAssetId(Func<GameConfig, string> configToGuid, Action<float, float, string> onProgress = null) {
        var bundleName = this.GetBestMatchAssetBundleName(configToGuid(Config.Shared));
        if (string.IsNullOrEmpty(bundleName)) {
            bundleName = ResourceLoader.Instance.GetBestMatchAssetBundleName(configToGuid(Config.SharedBaked));
        }
        Coroutine req = null;
        if (!string.IsNullOrEmpty(bundleName)) {
            req = ResourceLoader.Instance.LoadBundlesAsync(new string[] { bundleName }, onProgress);
        }
        return req;
    }

    public Coroutine LoadSceneAsync(string scenePath, Action<float> onProgress = null, Action<string> onError = null) {
        return this.StartCoroutine(this.LoadSceneAsyncTask(scenePath, onProgress, onError));
    }

    /// <summary>
    /// With asset bundles, the scene bundle download counts as the first 75% of progress and the
    /// level load fills the last 25%. For example, level progress 0.5 reports 0.75 + 0.125 = 0.875.
    /// </summary>
    public IEnumerator LoadSceneAsyncTask(string scenePath, Action<float> onProgress = null, Action<string> onError = null) {
        if (BundleLoader.UseAssetBundles()) {
            // Bundle names are built from the lowercase file name; for "Scenes/Town.unity" the
            // first candidate is "scene_town-lod.assetbundle.high".
            string shortSceneName = Path.GetFileNameWithoutExtension(scenePath).ToLower();

            string bundleName = "scene_" + shortSceneName + "-lod.assetbundle.high";
            BundleLoader.AssetBundleStatus bundleStatus = BundleLoader.GetBundleStatus(bundleName);
            // If no LOD variant is known, the plain bundle name is used; otherwise the bundle
            // loader picks the matching LOD name.
            if (bundleStatus == null) {
                bundleName = "scene_" + shortSceneName + ".assetbundle";
                bundleStatus = BundleLoader.GetBundleStatus(bundleName);
            } else {
                bundleName = this.bundleLoader.GetLodCorrectBundleName(bundleName);
                bundleStatus = BundleLoader.GetBundleStatus(bundleName);
            }

            Action<float> onProgress2 = null;
            if (onProgress != null) {
                onProgress2 = (progress) => {
                    onProgress(progress * 0.75f); // progress for scene asset bundle download is the first 75%
                };
            }
            // Errors go to onError, but the level load below is still attempted afterwards.
            yield return this.LoadBundleAsync(bundleName, onProgress2, onError);

            if (bundleStatus != null && bundleStatus.AssetBundle != null) {
                string[] scenePaths = bundleStatus.AssetBundle.GetAllScenePaths();
                Logger.InfoCh("asset", "Bundle " + bundleName + " scene paths:\n\t" + string.Join("\n\t", scenePaths));

                // We want to load the scene path from the asset bundle because the scene won't load if the case is not correct
                string actualScenePath = scenePaths.FirstOrDefault();
                // An empty scene list in the bundle keeps the caller's path.
                if (!string.IsNullOrEmpty(actualScenePath)) {
                    scenePath = actualScenePath;
                }
            }
        } // AssetBundles

        // LoadLevelAsync is given the bare scene name, so the directories and the extension are
        // stripped.
        string sceneName = Path.GetFileNameWithoutExtension(scenePath);
        AsyncOperation async = Application.LoadLevelAsync(sceneName);
        if (async != null) {
            while (!async.isDone) {
                if (onProgress != null) {
                    onProgress(0.75f + (async.progress * 0.25f)); // progress for level loading is the last per centage
                }
                yield return null;
            }
        } else if (onError != null) {
            onError("Failed to Application.LoadLevelAsync " + sceneName);
        } else {
            Logger.ErrorCh("asset", ErrorCodes.SceneLoadFail, "Failed to Application.LoadLevelAsync ", sceneName);
        }
        yield break;
    }

    /// <summary>
    /// Adapts the one-value progress callback to the three-argument form, forwarding only the
    /// overall progress.
    /// </summary>
    public Coroutine LoadBundleAsync(string bundleName, Action<float> onProgress = null, Action<string> onError = null) {
        Action<float, float, string> onProg2 = null;
        if (onProgress != null) {
            onProg2 = (overallProgress, bundleProgress, message) => {
                onProgress(overallProgress);
            };
        }
        return this.LoadBundlesAsync(new string[] { bundleName }, onProg2, onError);
    }
    public bool HaveBundleNamed(string bundleName) {
        return bundleLoader.HaveBundleNamed(bundleName);
    }

    public Coroutine LoadBundlesAsync(IEnumerable<string> bundleNames, Action<float, float, string> onProgress = null, Action<string> onError = null) {
        return this.StartCoroutine(bundleLoader.LoadBundles(bundleNames, onProgress, onError));
    }

    public Coroutine LoadAsync(string assetId, Action<Object> onLoaded, Action<float> onProgress = null, Action<string> onError = null) {
        return this.StartCoroutine(this.LoadAsyncTask(assetId, onLoaded, onProgress, onError));
    }

    /// <summary>
    /// A cache hit needs both the weak cache and the pool to hold the id. Otherwise bundle ids load
    /// through the bundle loader and are unpacked, and other ids go through LoadInternal
    /// synchronously. In both cases the elapsed time is stored as the cache cost. If the bundle
    /// load fails, onLoaded is not called and only onError hears of it.
    /// </summary>
    private IEnumerator LoadAsyncTask(string assetId, Action<Object> onLoaded, Action<float> onProgress = null, Action<string> onError = null) {
        Object cachedAsset = this.cache.Get(assetId);
        Object result = this.Pool.FindRetained(assetId);
        if (cachedAsset != null && result != null) {
            this.Pool.Retain(assetId, result, false); // bump it's age because it's on screen now
            onLoaded(cachedAsset);
        } else {
            if (bundleLoader.IsInAssetBundle(assetId)) {
                ResourceLink resourceLink = null;
                bool failed = false;

                yield return this.StartCoroutine(bundleLoader.LoadAsync(assetId, (rl) => {
                    resourceLink = rl;
                }, onProgress, (errorMsg) => {
                    failed = true;
                    if (onError != null) {
                        onError(errorMsg);
                    }
                }));
                // Keeps polling until the bundle loader reports either a link or a failure.
                while (resourceLink == null && !failed) {
                    yield return null;
                }
                if (resourceLink != null) {
                    // Timing starts before the possible one-frame wait, so that wait is included
                    // in the recorded cost.
                    float startTime = Time.realtimeSinceStartup;

                    // try again for a slow load if we loaded a jpeg
                    if (resourceLink.HasJpegData() && !TrySlowLoad()) {
                        // Waits a single frame when the budget is spent; the decode then proceeds
                        // without checking the budget again.
                        yield return null;
                    }
                    Object asset = this.UnpackResourceLink(resourceLink, assetId);

                    float endTime = Time.realtimeSinceStartup;
                    this.cache.Set(assetId, asset, (endTime - startTime));

                    onLoaded(asset);
                }
            } else {
                float startTime = Time.realtimeSinceStartup;
                Object asset = LoadInternal(assetId);
                float endTime = Time.realtimeSinceStartup;
                this.cache.Set(assetId, asset, (endTime - startTime));
                onLoaded(asset);
            }
        }
    }

    /// <summary>
    /// Ids unknown to the baked config are looked up first as a ResourceLink under Managed, then as
    /// a plain Resources path without its extension. Known ids go through GetResourceLink. For
    /// example, an unknown id "ui/icon.png" with no link loads the Resources path "ui/icon".
    /// </summary>
    private Object LoadInternal(string id) {
        Object prefab = null;
        UnityAsset asset = Config.SharedBaked.GetUnityAssetById(id);
        ResourceLink link = null;
        if (asset == null) {
            // Without CMS, we can't really guess the path in any meaningful way given where resources ended up.
            link = Resources.Load<ResourceLink>(MANAGED_PATH + "/" + id);
            if (link != null) {
                Logger.WarnCh("resource", "Could not find UnityAsset id " + id + " in CMS. Most likely due to old CMS. We found a ResourceLink in core bundle's default LOD so we'll just use that.");
            } else {
                // Get rid of file extension because all assets under Resource directory is removed.
                string extension = Path.GetExtension(id);
                string path = extension == string.Empty ? id : id.Replace(extension, string.Empty);
                prefab = LoadUnmanaged(path);
            }
        } else {
            link = this.GetResourceLink(id);
        }

        if (link != null) {
            prefab = UnpackResourceLink(link, id);
            // A link that unpacks to null is logged together with its config path.
            if (prefab == null) {
                string resPath = TryGetResPath(id);
                Logger.ErrorCh(
                    "resource",
                    ErrorCodes.ResourceMissing,
                    string.Format("Resource link '{0}' contains no data at {1}", id, resPath),
                    new Dictionary<string, string> {
                        { "assetId", id },
                        { "assetPath", resPath },
                    });
            }
        }

        if (prefab != null && OnLoaded != null) {
            OnLoaded(id);
        }

        return prefab;
    }

    /// <summary>
    /// Sprite links are returned as the link itself, so callers can read the atlas and sprite name.
    /// JPEG links decode into a Texture2D that is shared through the pool by asset id. Any other
    /// link returns its linked resource.
    /// </summary>
    public Object UnpackResourceLink(ResourceLink link, string assetId) {
        Object res;
        bool spriteLink = !string.IsNullOrEmpty(link.SpriteName);
        bool hasJpegData = link.HasJpegData();
        if (spriteLink) {
            res = link;
        } else if (hasJpegData) {
            res = this.Pool.FindRetained(assetId);
            if (res == null) {
                // Charges the decode to the budget only when the counter is zero, marking the
                // frame as having done slow work without adding to an existing count.
                if (slowLoadsThisTick <= 0) { ++slowLoadsThisTick; }
                // The texture name prefers the config path, then the id, then the link's own name.
                res = TextureUtils.CreateTexture2D(link, TryGetResPath(assetId) ?? assetId ?? link.name);
                if (res == null) {
                    Logger.ErrorCh("resource", ErrorCodes.ResourceMissing, string.Format("Jpeg data in resource link '{0}' is corrupted", assetId));
                }
            }
            // Retain runs whether the texture was found in the pool or newly created, so every
            // unpack refreshes the pool entry.
            this.Pool.Retain(assetId, res);
        } else {
            res = link.Resource;
        }
        return res;
    }

    /// <summary>
    /// Asks the bundle loader for every bundle that holds the id and takes the best-matching status
    /// among them; the result is null when that lookup returns null.
    /// </summary>
    public String GetBestMatchAssetBundleName(string assetId) {
        string bundleName = null;
        var applicableBundleNames = this.bundleLoader.GetAssetBundleNames(assetId);
        if (applicableBundleNames != null) {
            BundleLoader.AssetBundleStatus applicableBundleStatus = this.bundleLoader.GetBestMatchBundleStatus(applicableBundleNames);
            bundleName = applicableBundleStatus.Name;
        }
        return bundleName;
    }

    /// <summary>
    /// Returns null while the config has no data. Otherwise it returns the asset path from the
    /// baked config, then from the live config, and falls back to the id itself.
    /// </summary>
    public static String TryGetResPath(string id) {
        string res = null;
        if (string.IsNullOrEmpty(res)) {
            if (Config.GameHandle.HasData) {
                var asset = Config.SharedBaked.GetUnityAssetById(id);
                if (asset == null) {
                    asset = Config.Shared.GetUnityAssetById(id);
                }
                if (asset != null) {
                    res = asset.path;
                }
                if (string.IsNullOrEmpty(res)) {
                    res = id;
                }
            }
        }
        return res;
    }

    /// <summary>
    /// Unity sends this message after a scene has loaded.
    /// </summary>
    private void OnLevelWasLoaded(int index) {
        if (OnLevelLoaded != null) {
            OnLevelLoaded(index);
        }
    }

    /// <summary>
    /// Hands the object back to the pool.
    /// </summary>
    public void Release(Object resource) {
        this.Pool.Release(resource);
    }

    /// <summary>
    /// Non-bundle ids load from Resources under Managed and log an error when missing. Bundle ids
    /// load synchronously from their bundle and give null if the result is not a ResourceLink.
    /// </summary>
    private ResourceLink GetResourceLink(string assetId) {
        if (string.IsNullOrEmpty(assetId)) {
            return null;
        }
        ResourceLink resourceLink = null;
        if (!bundleLoader.IsInAssetBundle(assetId)) {
            resourceLink = Resources.Load<ResourceLink>(MANAGED_PATH + "/" + assetId);
            if (!resourceLink) {
                if (IncrementAndCheckLoadFailCount()) {
                    Logger.ErrorCh("resource", ErrorCodes.ResourceMissing, string.Format("Resource '{0}' is missing from core!", TryGetResPath(assetId)));
                }
            }
        } else {
            resourceLink = bundleLoader.LoadImmediate(assetId) as ResourceLink;
        }

        return resourceLink;
    }

    /// <summary>
    /// Whether an asset is a JPEG is decided from its path in the baked config; ids missing from
    /// that config count as not JPEG.
    /// </summary>
    public bool IsJPEG(string assetId) {
        var uasset = Config.SharedBaked.GetUnityAssetById(assetId);
        return uasset != null && ResourceLink.IsJpeg(uasset.path);
    }

    private bool IncrementAndCheckLoadFailCount() {
        return true;
    }

    /// <summary>
    /// Loads from the Resources folder by a path without its extension.
    /// </summary>
    private static Object LoadUnmanaged(String path) {
        return Resources.Load(path);
    }

    /// <summary>
    /// Static one-argument wrapper over Object.Instantiate; the three-argument call in LoadInto
    /// still reaches Unity's own overload.
    /// </summary>
    public static new Object Instantiate(Object original) {
        return Object.Instantiate(original);
    }

    /// <summary>
    /// Loads the asset and maps a square region of it onto the material's _MainTex through texture
    /// offset and scale.
    /// </summary>
    public void LoadTextureIntoMaterial(UnityAsset asset, Material mat, Rect? bounds = null) {
        if (asset == null || string.IsNullOrEmpty(asset.id)) {
            return;
        }
        this.StartCoroutine(this.LoadAsyncTask(asset.id, (texture) => {
            if (texture is Texture2D) {
                // Without bounds the whole texture is used, and the square is taken from the top
                // for tall images (UV y grows upward) and from the left for wide ones. With bounds
                // the square is centered inside them.
                bool clip = true;
                if (bounds == null) {
                    clip = false;
                    bounds = new Rect(0, 0, 1, 1);
                }
                Texture2D tex = texture as Texture2D;
                int x = Mathf.FloorToInt(bounds.Value.min.x * tex.width);
                int y = Mathf.FloorToInt(bounds.Value.min.y * tex.height);
                int width = Mathf.FloorToInt(bounds.Value.size.x * tex.width);
                int height = Mathf.FloorToInt(bounds.Value.size.y * tex.height);
                // For example, a 200x400 texture with no bounds gives offset 200, so y becomes 200
                // and height 200, which yields texture offset (0, 0.5) and scale (1, 0.5).
                if (width < height) {
                    var offset = height - width;
                    if (clip) {
                        y += (int)(offset * 0.5f);
                    } else {
                        y += offset;
                    }
                    height = width;
                } else {
                    if (clip) {
                        var offset = width - height;
                        x += (int)(offset * 0.5f);
                    }
                    width = height;
                }

                mat.mainTexture = tex;
                mat.SetTextureOffset("_MainTex", new Vector2((float)x / tex.width, (float)y / tex.height));
                mat.SetTextureScale("_MainTex", new Vector2((float)width / tex.width, (float)height / tex.height));
            } else if (texture is Texture) {
                mat.mainTexture = texture as Texture;
            } else if (texture is ResourceLink) {
                // Sprite links map onto the sprite's rectangle inside the atlas texture.
                var atlas = (texture as ResourceLink).Resource as UIAtlas;
                var spriteName = (texture as ResourceLink).SpriteName;
                if (!string.IsNullOrEmpty(spriteName) && atlas != null) {
                    var atlasTex = atlas.texture;
                    var spriteData = atlas.GetSprite(spriteName);
                    if (atlasTex != null && spriteData != null) {
                        mat.mainTexture = atlasTex;
                        // The sprite's y counts from the top, so it is flipped into UV space. For
                        // example, atlas height 1024 with sprite y 100 and height 50 gives a v
                        // offset of 874/1024.
                        mat.SetTextureOffset("_MainTex", new Vector2((float)spriteData.x / atlasTex.width, ((float)atlasTex.height - (float)spriteData.y - spriteData.height) / atlasTex.height));
                        mat.SetTextureScale("_MainTex", new Vector2((float)spriteData.width / atlasTex.width, (float)spriteData.height / atlasTex.height));
                    }
                }
            }
        }));
    }

    /// <summary>
    /// Hits counted by the weak cache, used together with the saving and cost totals below.
    /// </summary>
    public int CacheHits { get { return this.cache.HitCount; } }

    /// <summary>
    /// Sum of the stored load times of all hits.
    /// </summary>
    public float CacheSavingEstimate { get { return this.cache.EstimatedSaving; } }

    /// <summary>
    /// Total time spent inside cache lookups, hits and misses alike.
    /// </summary>
    public float CacheCostEstimate { get { return this.cache.EstimatedCost; } }

    /// <summary>
    /// Only the weak references and costs are dropped; the loaded objects themselves are untouched.
    /// </summary>
    public void CleanCache() {
        ICleanable cache = this.cache as ICleanable;
        if (cache != null) {
            cache.Clean();
        }
    }

    interface ICleanable {
        void Clean();
	}

    /// <summary>
    /// Cache contract used by LoadAsyncTask, where estimatedCost is the number of seconds a load
    /// took.
    /// </summary>
    interface IObjectCache<TKey, TValue>
        where TKey : class
        where TValue : class
    {
        TValue Get(TKey key);
        void Set(TKey key, TValue value, float estimatedCost = 0f);
        int HitCount { get; }
        float EstimatedSaving { get; }
        float EstimatedCost { get; }
    }

    /// <summary>
    /// Holds weak references, so values the garbage collector has reclaimed simply read as misses.
    /// </summary>
    class HashedObjectCache<TKey, TValue> : ICleanable, IObjectCache<TKey, TValue>
        where TKey : class
        where TValue : class {

        /// <summary>
        /// Both dictionaries share keys, and Set writes both, so the cost lookup in Get finds an
        /// entry for every cached key.
        /// </summary>
        private Dictionary<TKey, WeakReference> cachedObjects;
        private Dictionary<TKey, float> cachedEstimatedCosts;

        private int hitCount = 0;
        private float totalEstimatedSaved = 0f;
        private float totalEstimatedCost = 0f;

        public HashedObjectCache() {
            this.cachedObjects = new Dictionary<TKey, WeakReference>();
            this.cachedEstimatedCosts = new Dictionary<TKey, float>();
        }

        public void Clean() {
            this.cachedObjects.Clear();
            this.cachedEstimatedCosts.Clear();
        }

        /// <summary>
        /// A hit adds the key's stored cost to the saving total. Every call, hit or miss, adds its
        /// own lookup time to the cost total.
        /// </summary>
        public TValue Get(TKey key) {
            float startTime = Time.realtimeSinceStartup;
            TValue value = null;
            WeakReference weakRef = null;
            this.cachedObjects.TryGetValue(key, out weakRef);
            if (weakRef != null) {
                if (weakRef.IsAlive) {
                    value = weakRef.Target as TValue;
                    this.hitCount += 1;
                    this.totalEstimatedSaved += this.cachedEstimatedCosts[key];
                }
            }
            this.totalEstimatedCost += (Time.realtimeSinceStartup - startTime);
            return value;
        }

        /// <summary>
        /// Overwrites any earlier entry for the key. A null value gives a reference that is never
        /// alive, so later reads of that key miss.
        /// </summary>
        public void Set(TKey key, TValue value, float estimatedCost = 0f) {
            this.cachedObjects[key] = new WeakReference(value);
            this.cachedEstimatedCosts[key] = estimatedCost;
        }

        public int HitCount { get { return this.hitCount; } }

        public float EstimatedSaving { get { return this.totalEstimatedSaved; } }

        public float EstimatedCost { get { return this.totalEstimatedCost; } }
    }
}
