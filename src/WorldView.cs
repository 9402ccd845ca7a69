/*
 * Drives the on-screen view of the primary TileWorld: it builds entity views, model and projectile
 * factories, the canvas background and a battle shuttle cinematic, then ticks the world and steers
 * Unity's time scale. LoadWorldView either instantiates the persistent prefab and runs FirstInit,
 * or reruns SubsequentInit on the existing instance. Both bind World to TileWorld.Primary and
 * start the PopulateTask coroutine, which sets Ready only at its end. Update and FixedUpdate do
 * nothing until Ready is true. Entities that exist at load get views during population; later ones
 * are queued by the Added event and drained in LateUpdate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.profiler;
using UnityEngine;

public class WorldView : BaseSceneView
{
    public const float GROUND_OFFSET = -0.015625f; // -16/1024

    // Instance set when non-null (perhaps null if closed).
    static WorldView Instance;

    public WorldGrid Grid;
    public WorldDeployabilityGrid DeployabilityGrid;
    public WorldDeployabilityAsset DeployabilityAsset;
    public CanvasHolePoker HolePoker;
    public Transform BackgroundTransform;

    /// <summary>
    /// Replaced, with its GameObject destroyed, each time CreateModelFactory runs.
    /// </summary>
    EntityModelFactory modelFactory;
    public ProjectileModelFactory ProjectileFactory;
    /// <summary>
    /// Rebuilt on every population; the previous pool's GameObject is destroyed before a new one is
    /// created.
    /// </summary>
    Pool entityViewPool;
    const int BATTLE_POOL_SIZE = 200;
    const int CANVAS_POOL_SIZE = 100;

    /// <summary>
    /// Set in SubsequentInit once a primary world is bound, and cleared by ClearCurrent; IsReady
    /// reads readiness through it.
    /// </summary>
    public static WorldView Current { get; private set; }
    CombatTextOverlays combatTextOverlays;

    /// <summary>
    /// When true, FixedUpdate stops ticking the world while Update still manages time scale.
    /// </summary>
    public bool DebugPaused;

    public TileWorld World { get; private set; }
    WorldDisplayBridgeHandler displayBridge;
    CanvasDirector visibilityDirector;
    /// <summary>
    /// Held while battle models register; ClearCurrent, OnDestroy and a rerun of CreateModelFactory
    /// release it through ReleaseModelTransition.
    /// </summary>
    Transition.Lock modelTransitionLock;

    /// <summary>
    /// Time scale applied while the world is paused; 1 keeps Unity time running at normal speed
    /// during a pause.
    /// </summary>
    float pauseTickRate = 1f;
    /// <summary>
    /// Combined multiplier produced by RecalculateTickRate, 1 when no modifiers are set.
    /// </summary>
    float tickRate = 1f;

    public bool AllowTimeManagement = true;
    /// <summary>
    /// One multiplier per modifier type; setting the same type again replaces its value.
    /// </summary>
    Dictionary<TickRateModifier, float> tickRateModifiers = new Dictionary<TickRateModifier, float>();

    private ShuttleCinematic shuttleCinematic;
    /// <summary>
    /// Entities added after population, waiting for LateUpdate to create their views; the front of
    /// the list is served first.
    /// </summary>
    List<TileEntity> entitiesPendingView = new List<TileEntity>();
    /// <summary>
    /// Starting at -1 makes the first ready Update see a change and recalculate the tick rate.
    /// </summary>
    float previousEntityTickRate = -1f;
    public CanvasBackgroundSettings BackgroundSettings { get; private set; }
    GameObject canvasBackgroundObject;

    public bool ShuttleShouldDepart = true;

    /// <summary>
    /// Registered views searched by FindView; AddEntityView refuses duplicates.
    /// </summary>
    List<EntityView> EntityViews = new List<EntityView>();

    public bool Ready { get; private set; }

    public EntityModelFactory EntityModelFactory
    {
        get { return modelFactory; }
    }

    /// <summary>
    /// A linear search keeps each view registered at most once, so adding an existing view does
    /// nothing.
    /// </summary>
    public void  AddEntityView(EntityView view)
    {
        int idx = this.EntityViews.IndexOf(view);
        if (idx == -1)
        {
            this.EntityViews.Add(view);
        } 
    }
    /// <summary>
    /// Removing a view that is not registered does nothing.
    /// </summary>
    public void RemoveEntityView(EntityView view)
    {
        int idx = this.EntityViews.IndexOf(view);
        if (idx != -1)
        {
            this.EntityViews.RemoveAt(idx);
        }
    }
    Vector3[] corners = new Vector3[4];

    #region TileWorld Init
    /// <summary>
    /// Runs once for the instance created by LoadWorldView. It records the instance, applies
    /// feature flags to the grid objects, pins the view's height to GROUND_OFFSET and then performs
    /// the per-world setup.
    /// </summary>
    void FirstInit()
    {
        Instance = this;
        if (this.DeployabilityGrid != null)
        {
            this.DeployabilityGrid.gameObject.SetActive(GameFeatures.Instance.Deploy_ShowGrid);
        }
        if (this.DeployabilityAsset != null)
        {
            this.DeployabilityAsset.gameObject.SetActive(GameFeatures.Instance.Deploy_ShowAsset);
        }
        if (this.Grid != null)
        {
            this.Grid.gameObject.SetActive(true);
        }
        SetCanvasOffset(this.transform);
        SubsequentInit();
    }

    /// <summary>
    /// Per-world setup shared by first and later loads. Ready drops to false, so Update and
    /// FixedUpdate idle until PopulateTask finishes. If the bound world is being replaced, the old
    /// one is demoted first. With no primary world an error is raised and population never starts,
    /// so the view stays not ready.
    /// </summary>
    void SubsequentInit()
    {
        this.gameObject.SetActive(true);
        this.Ready = false;

        if (World != null && World != TileWorld.Primary)
        {
            World.OnDemotedFromPrimaryWorld();
        }
        World = TileWorld.Primary;
        if (this.World == null)
        {
            App.Instance.Errors.Throw(
                new ErrorIncident(ErrorCodes.TileWorld, null,
                "Primary TileWorld not set for WorldView.")
                );
            return;
        }

        // Current is set before population starts, so IsReady can be asked while it runs.
        WorldView.Current = this;

        StartCoroutine(PopulateTask());
    }

    /// <summary>
    /// Rebuilds everything tied to the world in this order: pool, display bridge, background, model
    /// factories and initial entity views. It then gives the bridge its world and sets up the
    /// camera, overlays, visibility director and cinematic. The camera stays inactive between those
    /// steps, and Ready and the world's promotion come last.
    /// </summary>
    IEnumerator PopulateTask()
    {
        if (_overlayUi != null)
        {
            GameObject.Destroy(_overlayUi.gameObject);
            _overlayUi = null;
        }

        if (DeployabilityGrid != null)
        {
            DeployabilityGrid.WorldChanged();
        }
        if (DeployabilityAsset != null)
        {
            DeployabilityAsset.WorldChanged();
        }

        // The old pool is destroyed and any entities still queued from the previous world are
        // discarded before a fresh pool is built.
        if (entityViewPool != null)
        {
            GameObject.Destroy(entityViewPool.gameObject);
        }
        if (entitiesPendingView != null)
        {
            entitiesPendingView.Clear();
        }

        this.entityViewPool = Pool.Create(null, transform);
        this.entityViewPool.name = "EntityViewPool";
        // Grow lets Get create more instances when the pre-allocated ones run out; the constructor
        // gives every instance an EntityView.
        this.entityViewPool.EmptyPoolPolicy = Pool.EEmptyPoolPolicy.Grow;
        this.entityViewPool.SmoothGrowth = true;
        this.entityViewPool.Constructor = (instance) =>
        {
            instance.gameObject.AddComponent<EntityView>();
        };
        // Waits while the pool pre-allocates CANVAS_POOL_SIZE views for peaceful worlds or
        // BATTLE_POOL_SIZE for battles.
        yield return entityViewPool.AllocateAsync(World.Setup.IsPeaceful ? CANVAS_POOL_SIZE : BATTLE_POOL_SIZE);

        // MUST have one of these for proper model linking events
        if (this.displayBridge == null)
        {
            this.displayBridge = this.gameObject.AddComponent<WorldDisplayBridgeHandler>();
        }
        // The camera stays off while models and views are built, and is re-enabled once the bridge
        // has the world.
        if (Camera)
        {
            Camera.gameObject.SetActive(false);
        }

        if (GameFeatures.Instance.Display_Canvas)
        {
            LoadTimeProfiler.StartDebugRecord("canvas-bg");
            SetupBackground();
            LoadTimeProfiler.EndDebugRecord("canvas-bg");

            yield return null;
        }

        // Model factories must exist before the entity views below are created.
        yield return StartCoroutine(CreateModelFactory());
        yield return null;

        // Peaceful worlds without a defensive owner faction get no entity views and no Added
        // subscription.
        if (GameFeatures.Instance.Display_ViewEntities && !ShouldNotDisplayBecauseOfNoOwnerFaction()) {
            var entities = World.Entities.Entities;
            int len = entities.Count;
            DateTime lastTime = DateTime.Now;

            int frames = 0;
            // Creates views synchronously, but every tenth entity it checks the time since the
            // previous check and yields a frame if more than 250 ms passed. For example, if
            // entities 0 to 9 take 300 ms, it yields at i = 10. frames counts these yields for the
            // log line.
            for (int i = 0; i < len; i++)
            {
                OnEntityAdded(entities[i]);

                if (i % 10 == 0)
                {
                    DateTime now = DateTime.Now;
                    if ((now - lastTime).TotalMilliseconds > 250f)
                    {
                        // wait a frame
                        yield return null;

                        // re-evaluate count since we just yielded
                        len = entities.Count;

                        ++frames;
                    }

                    lastTime = now;
                }
            }

            if (frames > 0)
            {
                Logger.InfoCh("UI", "World view entities load took " + frames + " frames.");
            }

            // Unsubscribing first stops repeated populations of the same world from registering
            // the handler twice. From here on, new entities go through the queue that LateUpdate
            // drains.
            World.Entities.Added -= QueueEntityAdded;
            World.Entities.Added += QueueEntityAdded;
        }

        this.displayBridge.SetWorld(World);

        if (Camera)
        {
            Camera.gameObject.SetActive(true);
        }

        if (GameFeatures.Instance.Battle_ShowCombatText)
        {
            if (combatTextOverlays != null)
            {
                combatTextOverlays.Destroy();
            }
            combatTextOverlays = new CombatTextOverlays();
        }

        // The previous director's handler is detached before the new one is attached, and the new
        // director is told at once that the view is visible.
        var d = World.FindComponent<CanvasDirector>();
        if (visibilityDirector != null)
        {
            OnVisibilityChange -= visibilityDirector.HandleVisibilityChange;
        }
        visibilityDirector = d;
        if (d != null)
        {
            OnVisibilityChange += d.HandleVisibilityChange;
            d.HandleVisibilityChange(true);
        }

        SetUpShuttleCinematic();

        // From here Update and FixedUpdate start driving time scale and world ticks.
        this.Ready = true;

        // Discards the VFX throttle scores so the next check rebuilds them from the current
        // configuration.
        WorldViewFilter.Reset();

        // Process the promotion of the world
        World.OnPromotedToPrimaryWorld();

        if (World != null && World.Setup != null)
        {
            // Some setups don't always get through to managing the music
            if (!World.Setup.IsPeaceful)
            {
                Sound.SwitchMusic(Sound.Music.Visit);
            }

            // Play void effects if this world doesnt have players
            if (canvasBackgroundObject != null)
            {
                CanvasVFXHolder vfxHolder = canvasBackgroundObject.GetComponentInChildren<CanvasVFXHolder>();
                if (vfxHolder != null)
                {
                    vfxHolder.SetVFXEnabled(World.Setup.IsPeaceful);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Destroys any cinematic left from a previous world. For battle worlds only, it then loads the
    /// cinematic prefab from the shared config, falling back to the baked config. An instance whose
    /// SetWorld returns false is destroyed and shuttleCinematic is left null, so IsShuttleEnterring
    /// reports false.
    /// </summary>
    private void SetUpShuttleCinematic()
    {
        if (shuttleCinematic != null)
        {
            UnityEngine.Object.Destroy(shuttleCinematic.gameObject);
            shuttleCinematic = null;
        }
        if (World != null && World.Setup != null && !World.Setup.IsPeaceful)
        {
            var asset = Config.Shared.battleConfig.shuttleCinematic;
            if (asset == null)
            {
                asset = Config.SharedBaked.battleConfig.shuttleCinematic;
            }
            if (asset != null)
            {
                var o = ResourceLoader.Instance.Load(asset) as GameObject;
                if (o != null)
                {
                    var c = GameObject.Instantiate(o);
                    this.shuttleCinematic = c.GetComponent<ShuttleCinematic>();
                    if (this.shuttleCinematic != null)
                    {
                        if (!this.shuttleCinematic.SetWorld(World))
                        {
                            GameObject.Destroy(shuttleCinematic.gameObject);
                            this.shuttleCinematic = null;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Depth-first, pre-order search for the first object whose name contains vfx_canvas, ignoring
    /// case; returns null when nothing matches.
    /// </summary>
    private GameObject FindVfxContainer(Transform containerTrans)
    {
        if (containerTrans != null && containerTrans.gameObject != null
            && containerTrans.gameObject.name.ToLower().Contains("vfx_canvas"))
        {
            return containerTrans.gameObject;
        }
        else
        {
            foreach (Transform child in containerTrans)
            {
                var obj = FindVfxContainer(child);
                if (obj != null)
                {
                    return obj;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// True only for peaceful worlds whose defensive owner or its faction is missing; battle worlds
    /// always display.
    /// </summary>
    private bool ShouldNotDisplayBecauseOfNoOwnerFaction()
    {
        if (World != null && World.Setup != null && World.Setup.IsPeaceful)
        {
            if (World.DefensiveOwner == null
                || World.DefensiveOwner.Faction == null
                || World.DefensiveOwner.Faction == null)
            {
                // canvas & no owner - dont display
                return true;
            }
        }
        return false;
    }

    #region Support for Canvas (non-battle Worlds)
    /// <summary>
    /// Finds the object tagged CanvasTop and, per feature flag, takes its hole poker,
    /// static-batches it, reparents it, sets its height and applies background settings. Camera
    /// hard bounds are set only when both the x and y extents are positive; otherwise the camera
    /// bounds are left untouched. A missing settings component is added without Setup and without
    /// bounds.
    /// </summary>
    void SetupBackground()
    {
        if (canvasBackgroundObject != null)
        {
            Logger.WarnCh("asset", "Used to destroy canvasBackgroundObject in this situation " + canvasBackgroundObject);
        }
        // A previous background object is not destroyed here; the reference is simply replaced by
        // the tagged object found now.
        canvasBackgroundObject = GameObject.FindGameObjectWithTag("CanvasTop");
        if (canvasBackgroundObject)
        {
            if (GameFeatures.Instance.Canvas_SetupHolePoker)
            {
                HolePoker = canvasBackgroundObject.GetComponent<CanvasHolePoker>();
                if (HolePoker)
                {
                    HolePoker.transform.parent = transform;
                }
            }
            if (GameFeatures.Instance.Canvas_ReStaticBatchCanvas)
            {
                StaticBatchingUtility.Combine(canvasBackgroundObject);
            }
            if (GameFeatures.Instance.Canvas_ReparentToBackgroundTransform)
            {
                if (BackgroundTransform != null)
                {
                    canvasBackgroundObject.transform.parent = BackgroundTransform;
                    canvasBackgroundObject.transform.localPosition = Vector3.zero;
                }
                else
                {
                    canvasBackgroundObject.transform.parent = transform;
                }
            }
            // One faction id lowers the background to y = -0.07; every other case uses 0.
            if (GameFeatures.Instance.Canvas_AddYOffset)
            {
                Vector3 bgPos = canvasBackgroundObject.transform.localPosition;
                if (World != null && World.DefensiveOwner != null && World.DefensiveOwner.Faction != null
                    && World.DefensiveOwner.Faction.id == "decepticon")
                {
                    bgPos.y = -0.07f;
                }
                else
                {
                    bgPos.y = 0f;
                }
                canvasBackgroundObject.transform.localPosition = bgPos;
            }
            if (GameFeatures.Instance.Canvas_AddBackgroundSettings)
            {
                var backgroundSettings = canvasBackgroundObject.GetComponent<CanvasBackgroundSettings>();
                if (backgroundSettings)
                {
                    var canvasConfig = World.Setup.GetCanvasConfig();
                    if (canvasConfig != null)
                    {
                        backgroundSettings.Setup(canvasConfig);
                    }
                    Bounds bounds = backgroundSettings.CameraBounds;
                    if (bounds.extents.x > 0 && bounds.extents.y > 0)
                    {
                        Camera.SetHardBounds(bounds);
                    }
                }
                else
                {
                    backgroundSettings = canvasBackgroundObject.AddComponent<CanvasBackgroundSettings>();
                }
                BackgroundSettings = backgroundSettings;
            }
        }
        else
        {
            Logger.WarnCh("asset", "Failed to find CanvasTop object for background");
        }
        if (Camera)
        {
            // Runs even when no CanvasTop was found; the flag passed is true for battle worlds.
            Camera.SetUpForWorldType(!World.Setup.IsPeaceful);
        }
    }

    /// <summary>
    /// Destroy the canvas background if it exists.
    /// </summary>
    public void DestroyBackground()
    {
        if (canvasBackgroundObject)
        {
            GameObject.Destroy(canvasBackgroundObject);
        }
    }
    #endregion

    #region DevOptions Helpers
    /// <summary>
    /// Logs the background object and each ancestor up to the root with position, rotation, scale
    /// and component types, then every descendant through PrintTree.
    /// </summary>
    public void ShowWorldViewInfo()
    {
        for (Transform t = canvasBackgroundObject.transform; t; t = t.parent)
        {
            Logger.InfoCh("asset", "CanvasBackground object and tree",
                GameObjectUtils.GetFullPath(t.gameObject), t.position, "r=", t.rotation, "s=", t.localScale,
                string.Join(",", Array.ConvertAll<Component, string>(t.gameObject.GetComponents<Component>(), c => c.GetType().Name))
            );
        }
        PrintTree(canvasBackgroundObject.transform);
    }

    /// <summary>
    /// Recursive pre-order dump of the descendants. Null components print as ???. MeshRenderers are
    /// tagged S when part of a static batch and - otherwise, and MeshFilters show their vertex
    /// count or -.
    /// </summary>
    static void PrintTree(Transform transform)
    {
        foreach (Transform t in transform)
        {
            Logger.InfoCh("asset", "Canvas children: ",
                GameObjectUtils.GetFullPath(t.gameObject), t.position, "r=", t.rotation, "s=", t.localScale,
                string.Join(",", Array.ConvertAll<Component, string>(t.gameObject.GetComponents<Component>(),
                c => {
                    var r = "???";
                    if (c != null)
                    {
                        r = c.GetType().Name;
                        if (c is MeshRenderer)
                        {
                            var m = (MeshRenderer)c;
                            r += " " + (!m.isPartOfStaticBatch ? "-" : "S");
                        }
                        else if (c is MeshFilter)
                        {
                            var m = (MeshFilter)c;
                            r += " " + (m.mesh != null ? m.mesh.vertexCount.ToString() : "-");
                        }
                    }
                    return r;
                }))
            );
            PrintTree(t);
        }
    }
    #endregion

    /// <summary>
    /// The first call instantiates the runner prefab from config, keeps it across scene loads and
    /// runs FirstInit on its WorldView. Later calls reuse Instance and only rerun the per-world
    /// setup.
    /// </summary>
    public static void LoadWorldView()
    {
        if (Instance == null)
        {
            // instantiate
            var o = ResourceLoader.Instance.LoadWithFallback(
                config => config.battleConfig.tileWorldRunner
                ) as GameObject;
            var go = ResourceLoader.Instantiate(o) as GameObject;
            if (go != null)
            {
                DontDestroyOnLoad(go);
                var wv = go.GetComponentInChildren<WorldView>();
                wv.FirstInit();
            }
        }
        else
        {
            Instance.SubsequentInit();
        }
    }

    #region UnityEvents
    protected override void OnEnable()
    {
        base.OnEnable();
        if (canvasBackgroundObject)
        {
            canvasBackgroundObject.SetActive(true);
        }
    }

    /// <summary>
    /// Clears tick-rate modifiers and resets time scale, so a disabled view does not leave the game
    /// sped up or slowed down.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        RevertTickRate();

        if (canvasBackgroundObject)
        {
            canvasBackgroundObject.SetActive(false);
        }
    }

    /// <summary>
    /// Along with the same time-scale reset as OnDisable, detaches from the world's Added event and
    /// demotes the world before the view goes away.
    /// </summary>
    protected override void OnDestroy()
    {
        this.RevertTickRate();
        ReleaseModelTransition();
        if (World != null && World.Entities != null)
        {
            World.Entities.Added -= QueueEntityAdded;
            World.OnDemotedFromPrimaryWorld();
        }

        Desaturation.SetDesaturationEnabled(false);

        if (combatTextOverlays != null)
        {
            combatTextOverlays.Destroy();
        }

        DestroyBackground();

        base.OnDestroy();
    }
    #endregion

    /// <summary>
    /// Collects bundle names from the world. When a profile exists, it also passes the list to
    /// FactionUtils for faction preload bundles. It then loads the de-duplicated set, reporting
    /// progress through onProgress.
    /// </summary>
    public static IEnumerator PreLoadBundlesTask(TileWorld primary, Action<float, float, string> onProgress = null)
    {
        List<string> assetBundleNames = primary.GetBundlesToLoad().ToList();
        Logger.InfoCh("asset", "PreLoadBundlesTask got bundles to load: " + string.Join(",", assetBundleNames.ToArray()));

        #region Should preload faction bundle asset dependencies.

        if (Session.HasProfile)
        {
            var factionConfig = Session.Instance.Profile.Faction.Faction;
            FactionUtils.GetPreloadAssetBundleNames(factionConfig, assetBundleNames);
        }

        #endregion
        yield return ResourceLoader.Instance.LoadBundlesAsync(assetBundleNames.Distinct().ToArray(), onProgress, null);
    }

    /// <summary>
    /// False when no view is current or population has not finished.
    /// </summary>
    public static bool IsReady()
    {
        return Current && Current.Ready;
    }

    /// <summary>
    /// Stops the current view's coroutines, which halts any population in progress, and releases
    /// any model-transition lock it holds.
    /// </summary>
    public static void ClearCurrent()
    {
        if (Current)
        {
            Current.StopAllCoroutines();
            Current.ReleaseModelTransition();
        }
        Current = null;
    }

    private void ReleaseModelTransition()
    {
        if (modelTransitionLock != null)
        {
            modelTransitionLock.Release();
            modelTransitionLock = null;
        }
    }

    #region Internals

    /// <summary>
    /// Replaces both factories. When the setup registers models in the view, a quick-load
    /// transition is held while pre-battle and then battle models register; otherwise canvas models
    /// register with no transition. Releasing any older lock first means a rerun cannot leave one
    /// held.
    /// </summary>
    IEnumerator CreateModelFactory()
    {
        ReleaseModelTransition();
        if (modelFactory != null)
        {
            GameObject.Destroy(modelFactory.gameObject);
        }
        var factoryGO = new GameObject("EntityModelFactory");
        factoryGO.transform.parent = transform;
        this.modelFactory = factoryGO.AddComponent<EntityModelFactory>();
        modelFactory.gameObject.transform.parent = transform;
        if (GameFeatures.Instance.Display_ViewRegisterModels && World.Setup.ShouldViewRegisterModels())
        {
            modelTransitionLock = Transition.Show(TransitionType.QuickLoad);
            yield return modelFactory.RegisterPreBattle(World);
            // Ready is set only after population ends, so inside PopulateTask this waits one frame
            // between the two registration steps.
            if (!IsReady())
            {
                yield return null;
            }
            yield return modelFactory.RegisterBattle(World);
            ReleaseModelTransition();
        }
        else if (GameFeatures.Instance.Display_ViewRegisterModels)
        {
            yield return modelFactory.RegisterCanvas(World);
        }

        if (this.ProjectileFactory != null)
        {
            GameObject.Destroy(ProjectileFactory.gameObject);
            ProjectileFactory = null;
        }
        var projectileFactoryGo = new GameObject("ProjectileModelFactory");
        this.ProjectileFactory = projectileFactoryGo.AddComponent<ProjectileModelFactory>();
        ProjectileFactory.transform.SetParent(transform);
    }

    public Vector3 GetGroundPointFromScreenCenter()
    {
        return TileViewUtils.GetGroundPointFromScreenCenter(Camera.theCamera);
    }
    public Vector3 GetGroundPointFromScreen(Vector3 pos, float heightOffset = 0)
    {
        return TileViewUtils.GetGroundPointFromScreen(Camera.theCamera, pos, heightOffset);

    }
    #endregion

    #region Entities
    /// <summary>
    /// Shuttles are inserted at the front without a duplicate check; other entities are appended
    /// only if they are not already queued.
    /// </summary>
    private void QueueEntityAdded(TileEntity entity)
    {
        if (entity.ShuttleTemplate != null)
        {
            // Shuttles ALWAYS go at the front of the list
            // they have entry and exit animations
            entitiesPendingView.Insert(0, entity);
        }
        else if (!entitiesPendingView.Contains(entity))
        {
            entitiesPendingView.Add(entity);
        }
    }

    /// <summary>
    /// Skips entities that cannot be shown. With pooling, a pooled instance is named after the
    /// template id and given the entity, and nothing happens if the pool returns null. Without
    /// pooling, a new child GameObject with an EntityView is created.
    /// </summary>
    void OnEntityAdded(TileEntity entity)
    {
        if (!entity.ViewRepresentable)
        {
            return;
        }

        if (GameFeatures.Instance.Features_EntityViewPooling)
        {
            var instance = entityViewPool.Get();
            if (instance != null)
            {
                instance.name = ConfigUtils.GetId(entity.Template);
                var view = instance.GetComponent<EntityView>();
                if (view != null)
                {
                    view.SetEntity(entity);
                }
            }
        }
        else
        {
            var go = new GameObject(ConfigUtils.GetId(entity.Template));
            go.transform.parent = transform;
            var view = go.AddComponent<EntityView>();
            view.SetEntity(entity);
        }
    }

    /// <summary>
    /// Linear scan of registered views, skipping null or destroyed entries; returns null when no
    /// view shows the entity.
    /// </summary>
    public EntityView FindView(TileEntity tileEntity)
    {
        for(int i = 0, l = EntityViews.Count; i < l; i++)
        {
            EntityView view = EntityViews[i];
            if (view != null && view.Entity == tileEntity)
            {
                return view;
            }
        }
        return null;
    }

    #endregion

    #region BaseSceneView
    /// <summary>
    /// Arrival and departure are handed to the world's session, which receives this view and the
    /// flight plan.
    /// </summary>
    public override IEnumerator OnViewArrival(SceneFlightPlan flightPlan)
    {
        return this.World.WorldSession.OnWorldViewArrival(this, flightPlan);
    }
    public override IEnumerator OnViewDeparture(SceneFlightPlan flightPlan)
    {
        return this.World.WorldSession.OnWorldViewDepature(this, flightPlan);
    }
    #endregion

    /// <summary>
    /// Recalculates the tick rate whenever the world's entity rate changes, because modifiers are
    /// divided by that rate. If time management is allowed, it then eases Time.timeScale toward
    /// tickRate × EntityTickRate. It also eases Time.fixedDeltaTime toward WORLD_DELTA_TIME ×
    /// EntityTickRate. While the world is paused, pauseTickRate replaces both rates.
    /// </summary>
    void Update()
    {
        if (!Ready)
        {
            return;
        }

        if (World != null)
        {
            // record the last tickrate so we can see when it changes and 
            // update timings/ticks accordingly
            if (World.EntityTickRate != previousEntityTickRate)
            {
                RecalculateTickRate();
                previousEntityTickRate = World.EntityTickRate;
            }

            if (AllowTimeManagement)
            {
                // Evaluate Time.timescale
                float realTickRate = (World.Paused) ? pauseTickRate : tickRate * World.EntityTickRate;
                float realDeltaTime = Constants.WORLD_DELTA_TIME * (World.Paused ? pauseTickRate : World.EntityTickRate);

                if (Time.timeScale != realTickRate || Time.fixedDeltaTime != realDeltaTime)
                {
                    // Each frame closes an eighth of the gap. Example: going from 1 toward 2, time
                    // scale reads 1.125, then about 1.234, and LerpWithFinish snaps to 2 once a
                    // step no longer changes the float.
                    float scale = LerpWithFinish(Time.timeScale, realTickRate, 0.125f);
                    Time.timeScale = scale;

                    float delta = LerpWithFinish(Time.fixedDeltaTime, realDeltaTime, 0.125f);
                    Time.fixedDeltaTime = delta;
                }
            }
        }
    }

    /// <summary>
    /// Drains queued entity views. Before the battle director starts, spawnCount is 1; otherwise it
    /// is the queue length times Battle_SpawnThrottleQueueMultiplier, rounded, with a minimum of 1.
    /// The loop runs while spawnCount &gt;= 0, so it creates up to spawnCount + 1 views per frame.
    /// With 20 queued and a multiplier of 0.25, spawnCount is 5 and six views are created.
    /// </summary>
    private void LateUpdate()
    {
        int spawnCount;
        if (World.BattleDirector != null && World.BattleDirector.Stage == com.torvinex.wolf.config.BattleDirectorStage.NotStarted)
        {
            spawnCount = 1;
        }
        else
        {
            spawnCount = Mathf.Max(1, Mathf.RoundToInt(entitiesPendingView.Count * GameFeatures.Instance.Battle_SpawnThrottleQueueMultiplier));
        }
        for (; entitiesPendingView.Count > 0 && spawnCount >= 0; spawnCount -= 1)
        {
            var entity = entitiesPendingView.First();
            entitiesPendingView.RemoveAt(0);
            OnEntityAdded(entity);
        }
    }

    /// <summary>
    /// Moves source by ratio of the gap toward target. When that step is too small to change the
    /// float, source jumps to target, so repeated calls end exactly on it. Equal inputs return
    /// source unchanged.
    /// </summary>
    static float LerpWithFinish(float source, float target, float ratio)
    {
        if (source != target)
        {
            float lerpAmount = (target - source) * ratio;
            float lerpedValue = source + lerpAmount;
            // Bound this by the target so we finish
            if (lerpedValue != source)
            {
                source = lerpedValue;
            }
            else
            {
                source = target;
            }
        }
        return source;
    }

    #region TimeManagement
    /// <summary>
    /// With no modifiers, RecalculateTickRate yields 1; time scale is reset at once rather than
    /// eased.
    /// </summary>
    public void RevertTickRate()
    {
        this.tickRateModifiers.Clear();
        this.RecalculateTickRate();
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Records app pause and resume in the world session's interaction log.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (World != null)
        {
            World.WorldSession.RecordInteractionLog(paused ? "APP PAUSE" : "APP RESUME");
        }
    }
    #endregion

    /// <summary>
    /// Decays the VFX throttle scores, then advances the world by the constant WORLD_DELTA_TIME per
    /// fixed step. The world counts as action-focused only while no dialog is open.
    /// </summary>
    void FixedUpdate()
    {
        if (World == null || !Ready || DebugPaused)
        {
            return;
        }

        WorldViewFilter.Tick();

        World.ActionFocused = (!RootUI.Instance.HasDialog);
        World.Tick(Constants.WORLD_DELTA_TIME);
    }

    #region Tick Rate related
    /// <summary>
    /// Sets or replaces the multiplier for this modifier type and recomputes tickRate.
    /// </summary>
    public void AddTickRateMultiplier(TickRateModifier tickType, float amount)
    {
        tickRateModifiers[tickType] = amount;
        RecalculateTickRate();
    }

    /// <summary>
    /// Removing an absent type still recomputes.
    /// </summary>
    public void RemoveTickRateMultiplier(TickRateModifier tickType)
    {
        if (tickRateModifiers.ContainsKey(tickType))
        {
            tickRateModifiers.Remove(tickType);
        }
        RecalculateTickRate();
    }

    public void RemoveAllTickRateMultipliers()
    {
        tickRateModifiers.Clear();
        RecalculateTickRate();
    }

    /// <summary>
    /// Keeps the largest modifier above 1 and the smallest at or below 1, each starting at 1, and
    /// multiplies them. Values above 1 are divided by EntityTickRate when it exceeds 1; values at
    /// or below 1 are divided when it is under 1. Example: a single modifier of 2 with
    /// EntityTickRate 2 gives tickRate 1, so Update's target time scale is 2 rather than 4.
    /// </summary>
    private void RecalculateTickRate()
    {
        float lowestValue = 1f;
        float highestValue = 1;
        foreach (var tr in tickRateModifiers)
        {
            if (tr.Value > 1f)
            {
                // Scale modifiers upwards by the entity pace
                float higherValue = tr.Value;
                if (World.EntityTickRate > 1f) // Only scale if EntityTickRate is abnormal
                {
                    higherValue = higherValue / World.EntityTickRate;
                }
                if (higherValue > highestValue)
                {
                    highestValue = higherValue;
                }
            }
            else
            {
                // Scale modifiers downwards by the entity pace
                float lowerValue = tr.Value;
                if (World.EntityTickRate < 1f) // Only scale if EntityTickRate is abnormal
                {
                    lowerValue = lowerValue / World.EntityTickRate;
                }
                if (lowerValue < lowestValue)
                {
                    lowestValue = lowerValue;
                }
            }
        }
        tickRate = lowestValue * highestValue;
    }

    public float GetTickRate()
    {
        return tickRate;
    }
    #endregion

    /// <summary>
    /// Keeps x and z and sets the world-space y to GROUND_OFFSET.
    /// </summary>
    private void SetCanvasOffset(Transform t)
    {
        Vector3 newPos = t.position;
        newPos.y = GROUND_OFFSET;
        t.position = newPos;
    }

    /// <summary>
    /// False when no cinematic was created for this world.
    /// </summary>
    public bool IsShuttleEnterring()
    {
        // Check if shuttle cinematic is enterring
        return shuttleCinematic != null && shuttleCinematic.IsEnterring();
    }
}
