/*
 * Keeps a registry, keyed by Unity asset id, of model prefabs and the pool settings each one
 * needs, and preallocates those pools through the sibling ModelFactory before a scene phase
 * begins. Three coroutine entry points (pre-battle, battle, canvas) each collect entity templates
 * and nested VFX from a TileWorld into the registry, then run AllocateModels, which asks
 * ModelFactory to build every pool not yet allocated. IsReady stays false for the whole of a
 * registration, so GetModelForEntity, GetModelForAsset and ClearForEntity refuse to touch the
 * registry meanwhile. Entries carrying the attack tag are dropped at the start of each battle
 * registration, and ClearCached drops every entry not marked for session caching.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.profiler;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Guarantees a ModelFactory on the same GameObject, so the GetComponent call in Awake finds one.
/// </summary>
[RequireComponent(typeof(ModelFactory))]
public sealed class EntityModelFactory : MonoBehaviour
{
    /// <summary>
    /// Tag for attacker-side entries; ClearForTag removes all entries with it at the start of every
    /// RegisterBattle, so the previous attack's pools are rebuilt for the new attacker.
    /// </summary>
    private const string ATTACK_TAG = "attack";

    private ModelFactory modelFactory;
    /// <summary>
    /// One entry per prefab asset id, so different templates that resolve to the same prefab share
    /// a single entry. The first registration of an id fixes its pool size, tag and policy.
    /// </summary>
    private Dictionary<string, PoolEntry> assetIdToModelTemplates;
    
    public static EntityModelFactory Instance { get; private set; }
    public bool IsReady { get; private set; }

    private GameObject _blankDummy;

    /// <summary>
    /// The last instance to wake becomes Instance. It is ready at once because no registration is
    /// running yet.
    /// </summary>
    private void Awake()
    {
        assetIdToModelTemplates = new Dictionary<string, PoolEntry>();
        modelFactory = GetComponent<ModelFactory>();
        Instance = this;
        IsReady = true;
    }

    /// <summary>
    /// Returns the Coroutine so callers can yield on it and wait until the pools exist. Because it
    /// runs on this MonoBehaviour, disabling or destroying the object stops it.
    /// </summary>
    public Coroutine RegisterPreBattle(TileWorld tileWorld)
    {
        return StartCoroutine(RegisterPreBattle_Coroutine(tileWorld));
    }

    public Coroutine RegisterBattle(TileWorld tileWorld)
    {
        return StartCoroutine(RegisterBattle_Coroutine(tileWorld));
    }

    public Coroutine RegisterCanvas(TileWorld tileWorld)
    {
        return StartCoroutine(RegisterCanvas_Coroutine(tileWorld));
    }
    
    /// <summary>
    /// Registers global damage VFX and everything the defending base needs, then allocates the
    /// pools.
    /// </summary>
    private IEnumerator RegisterPreBattle_Coroutine(TileWorld tileWorld)
    {
        if (!AssertIsReady())
            yield break;

        // Cleared before registering and restored only after allocation, because AllocateModels
        // enumerates the dictionary across yields. An entry added or removed through a public
        // getter in that window would break the enumeration.
        IsReady = false;

        LoadTimeProfiler.StartDebugRecord("RegisterPreBattle", false);
        
        RegisterGlobalVFX();
        RegisterDefenderEntities(tileWorld);

        yield return StartCoroutine(AllocateModels());
        
        LoadTimeProfiler.EndDebugRecord("RegisterPreBattle", false);


        IsReady = true;
    }

    private IEnumerator RegisterBattle_Coroutine(TileWorld tileWorld)
    {
        if (!AssertIsReady())
            yield break;

        IsReady = false;

        LoadTimeProfiler.StartDebugRecord("RegisterBattle", false);

        // Attacker registration also clears the previous attack-tagged entries before adding new
        // ones.
        RegisterAttackerEntities(tileWorld);

        yield return StartCoroutine(AllocateModels());

        LoadTimeProfiler.EndDebugRecord("RegisterBattle", false);

        IsReady = true;
    }

    private IEnumerator RegisterCanvas_Coroutine(TileWorld tileWorld)
    {
        if (!AssertIsReady())
            yield break;

        IsReady = false;

        LoadTimeProfiler.StartDebugRecord("RegisterCanvas", false);

        RegisterCanvasEntities(tileWorld);

        yield return StartCoroutine(AllocateModels());

        LoadTimeProfiler.EndDebugRecord("RegisterCanvas", false);

        IsReady = true;
    }
    
    /// <summary>
    /// Logs an error and returns false while a registration coroutine is running. Every caller then
    /// bails out with no effect or a null result.
    /// </summary>
    private bool AssertIsReady()
    {
        if (!IsReady)
        {
            Logger.Error(ErrorCodes.AssetError, "EntityModelFactory cannot be used until it's ready. (i.e.: RegisterPreBattle and RegisterBattle must NOT be in progress)");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Yields once per pool that still needs building. Entries with a pool size of 0 are skipped,
    /// so those templates get no pool until something allocates them later. Entries already
    /// allocated are also skipped, so a second phase only pays for new assets.
    /// </summary>
    private IEnumerator AllocateModels()
    {
        foreach (PoolEntry entry in assetIdToModelTemplates.Values)
        {
            if (!modelFactory.IsModelAllocated(entry.modelTemplate) && entry.poolSize > 0)
            {
                yield return modelFactory.AllocateModels(entry.modelTemplate, entry.poolSize, entry.tag, entry.emptyPoolPolicy, entry.pooledInstanceConstructor);
            }
        }
    }

	/// <summary>
	/// One PoolSizeByAsset is shared across the building loop and all four nested-VFX calls, so
	/// counts keep accumulating. Each later call re-walks the whole map, but the UnityAsset
	/// overload ignores ids already present. If a later finder call raises the count of an asset
	/// already registered, its entry keeps the earlier size.
	/// </summary>
	private void RegisterDefenderEntities(TileWorld tileWorld)
    {
        PoolSizeByAsset poolsByAsset = new PoolSizeByAsset();
        
        List<TroopTemplate> troopsInBuildings = null;
        
        foreach (TileEntity tileEntity in tileWorld.Entities.Entities)
        {
            EntityTemplate template = tileEntity.Template;
            
            // Techniques & Abilities
            if (tileEntity.Technique != null && tileEntity.Technique.Abilities != null)
            {
                AbilityTemplate primaryAbility = tileEntity.Technique.Abilities.PrimaryAbility;
                PooledAssetFinder.FindNestedPooledAssets(primaryAbility, poolsByAsset);
            }
            if (tileEntity.Abilities != null && tileEntity.Abilities.PrimaryAbility != null)
            {
                PooledAssetFinder.FindNestedPooledAssets(tileEntity.Abilities.PrimaryAbility, poolsByAsset);
            }

            #region Building Template VFX warmpool registration
            //building can have VFX, which need to be registered with the EntityModelFactory
            BuildingTemplate buildingTemplate = (template as BuildingTemplate);
            if (buildingTemplate != null && buildingTemplate.fxGroup != null)
            {
                // The same pool size is passed for every building that has an fxGroup, and only
                // the first registration of a given onDeath asset counts.
                int buildingDamageCount = ConfigUtils.GetPoolSize(Config.Shared.globals.buildingDamagePool);
                // An empty tag keeps this defender entry out of ClearForTag(ATTACK_TAG).
                RegisterModelTemplate(buildingTemplate.fxGroup.onDeath, buildingDamageCount, string.Empty);
            }
            #endregion

            // Troops assigned to buildings are collected so their canvas VFX and technique VFX are
            // registered once, after the loop.
            TroopAssignableBuilding assignableBuilding = tileEntity.FindComponent<TroopAssignableBuilding>();
            if (assignableBuilding != null)
            {
                TroopTemplate troopInside = assignableBuilding.GetAssignedTroop();
                if (troopInside != null)
                {
                    if (troopsInBuildings == null)
                        troopsInBuildings = new List<TroopTemplate>();

                    troopsInBuildings.Add(troopInside);
                }
            }
		}
        
        if (troopsInBuildings != null && troopsInBuildings.Count > 0)
        {
            RegisterNestedVFXForTroops(troopsInBuildings, string.Empty, poolsByAsset);
            RegisterNestedVFXForTechniqueTemplates(troopsInBuildings.Select(a => EntityConfigUtils.GetTechnique(a)), string.Empty, poolsByAsset);
        }

        // Runs even when no building holds a troop, which is what registers the ability assets
        // gathered in the loop above.
        RegisterNestedVFXForEntities(tileWorld.Entities.Entities.Select(a => a.Template), string.Empty, poolsByAsset);
        RegisterNestedVFXForTechniques(tileWorld.Entities.Entities.Select(a => a.Technique), string.Empty, poolsByAsset);
	}

    /// <summary>
    /// Public and not gated by AssertIsReady. It only adds canvas VFX entries, under the attack
    /// tag, for each troop on the canvas controller. It does nothing if the world has no
    /// CanvasTroopController.
    /// </summary>
    public void RegisterCanvasEntities(TileWorld tileWorld)
    {
        CanvasTroopController canvasTroopController = tileWorld.FindComponent<CanvasTroopController>();
        if (canvasTroopController != null)
        {
            List<TroopTemplate> troopsOnCanvas = new List<TroopTemplate>();
            
            foreach(CanvasTroopNav canvasTroop in canvasTroopController.canvasTroops)
            {
                troopsOnCanvas.Add(canvasTroop.Entity.TemplateAsTroop);
            }
            
            RegisterNestedVFXForTroops(troopsOnCanvas, ATTACK_TAG);
        }
    }

    private void RegisterAttackerEntities(TileWorld tileWorld)
    {
        // Must run before registering, otherwise ContainsKey would find the old entries and keep
        // their already destroyed models.
        ClearForTag(ATTACK_TAG);

        List<TroopTemplate> troopsToRegister = new List<TroopTemplate>();

        TroopShuttle shuttle = tileWorld.AttackerState.Shuttle;
        if (shuttle != null)
        {
            troopsToRegister.AddRange(shuttle.GetTroops());
        }

        // One entrance visualiser per shuttle troop. For example, 5 troops give a pool of 5. Null
        // troops are counted here, though RegisterTroops skips them later.
        RegisterModelTemplate(Config.UIConfig.troopEntranceVisualiser, troopsToRegister.Count, ATTACK_TAG);

        RegisterTroops(tileWorld, troopsToRegister);
    }

    /// <summary>
    /// Each troop gets a pool of 1 under the offensive owner's faction, plus pools for any troops
    /// its after-entrance ability spawns.
    /// </summary>
    private void RegisterTroops(TileWorld tileWorld, List<TroopTemplate> troopsGiven)
    {
        foreach (var troop in troopsGiven)
        {
            if (troop == null)
            {
                continue;
            }

            RegisterModelTemplate(troop, 1, tileWorld.OffensiveOwner.Faction, ATTACK_TAG);

            // Register any troops that will be spawned after this one's entrance (like spawn troops!)
            if (troop.abilityAfterEntrance != null && troop.abilityAfterEntrance.spawnTroops != null)
            {
                foreach (TroopTemplate nestedSpawnTroop in troop.abilityAfterEntrance.spawnTroops)
                {
                    if (nestedSpawnTroop != null && nestedSpawnTroop.troopUpgradePath != null)
                    {
                        FactionConfig factionConfig = TroopUtils.GetTroopFaction(nestedSpawnTroop);
                        // The spawn troop is swapped for its rival upgrade path only when both
                        // factions are known and differ. If either faction is null, the original
                        // template is registered instead.
                        if (factionConfig != null && tileWorld.OffensiveOwner.Faction != null && factionConfig.id != tileWorld.OffensiveOwner.Faction.id)
                        {
                            // If this troop belongs to the rival, we need to make sure we use the correct template for the player's faction
                            TroopUpgradePath indigenousPath = nestedSpawnTroop.troopUpgradePath.rivalUpgradePath;
                            // With no rival path, the spawn troop is not registered at all.
                            if (indigenousPath != null)
                            {
                                // Picks the rival path's troop at the same level, so the spawned
                                // model matches the attacker's faction.
                                TroopTemplate indigenousTroop = TroopUtils.GetTroopLevel(indigenousPath, nestedSpawnTroop.level);
                                RegisterModelTemplate(indigenousTroop, 1, tileWorld.OffensiveOwner.Faction, ATTACK_TAG);
                            }
                        }
                        else
                        {
                            RegisterModelTemplate(nestedSpawnTroop, 1, tileWorld.OffensiveOwner.Faction, ATTACK_TAG);
                        }
                    }
                }
            }

            // These two calls sit inside the per-troop loop and each time take the whole
            // troopsGiven list. Repeated passes add no entries, because ids already present are
            // skipped.
            RegisterNestedVFXForEntities(troopsGiven.Select(t => (EntityTemplate)t), ATTACK_TAG);
            RegisterNestedVFXForTechniqueTemplates(troopsGiven.Select(t => EntityConfigUtils.GetTechnique(t)), ATTACK_TAG);
        }

        //register VFX for owned boosts as well

        List<OwnedBoost> bonusTechniquesAndCosmetics = Session.Instance.Profile.Boosts.GetOwnedBoosts(null);
        // Registered after every troop, so owned boost VFX always land under the attack tag and
        // are cleared with the next battle.
        RegisterNestedVFXForBoosts(bonusTechniquesAndCosmetics, ATTACK_TAG);
    }

    private void RegisterGlobalVFX()
    {
        // Each global damage effect is optional. Its pool size comes from the matching pool
        // config, and every instance gets a VFXResetter.
        if (Config.Shared.globals.buildingDamage != null)
            RegisterModelTemplate(Config.Shared.globals.buildingDamage, ConfigUtils.GetPoolSize(Config.Shared.globals.buildingDamagePool), string.Empty, PooledVFXConstructor);
        if (Config.Shared.globals.troopDamage != null)
            RegisterModelTemplate(Config.Shared.globals.troopDamage, ConfigUtils.GetPoolSize(Config.Shared.globals.troopDamagePool), string.Empty, PooledVFXConstructor);
    }

    /// <summary>
    /// The optional map lets a caller share accumulated counts between passes. With null, a fresh
    /// map limits registration to this call's findings. All five RegisterNestedVFX methods follow
    /// this pattern and differ only in the finder overload they call.
    /// </summary>
    private void RegisterNestedVFXForTroops(IEnumerable<TroopTemplate> troop, string tag, PoolSizeByAsset poolsByAsset = null)
    {
        PoolSizeByAsset poolsByAssetFinal = poolsByAsset ?? new PoolSizeByAsset();

        PooledAssetFinder.FindNestedCanvasPooledAssets(troop, poolsByAssetFinal);

        foreach (var poolEntry in poolsByAssetFinal)
        {
            RegisterModelTemplate(poolEntry.Key, poolEntry.Value, tag, PooledVFXConstructor);
        }
    }

    private void RegisterNestedVFXForEntities(IEnumerable<EntityTemplate> entities, string tag, PoolSizeByAsset poolsByAsset = null)
    {
        PoolSizeByAsset poolsByAssetFinal = poolsByAsset ?? new PoolSizeByAsset();

        PooledAssetFinder.FindNestedPooledAssets(entities, poolsByAssetFinal);

        foreach (var poolEntry in poolsByAssetFinal)
        {
            RegisterModelTemplate(poolEntry.Key, poolEntry.Value, tag, PooledVFXConstructor);
        }
    }

    private void RegisterNestedVFXForTechniques(IEnumerable<EntityTechnique> technique, string tag, PoolSizeByAsset poolsByAsset = null)
    {
        PoolSizeByAsset poolsByAssetFinal = poolsByAsset ?? new PoolSizeByAsset();

        PooledAssetFinder.FindNestedPooledAssets(technique, poolsByAssetFinal);

        foreach (var poolEntry in poolsByAssetFinal)
        {
            RegisterModelTemplate(poolEntry.Key, poolEntry.Value, tag, PooledVFXConstructor);
        }
    }

    private void RegisterNestedVFXForTechniqueTemplates(IEnumerable<TechniqueTemplate> techniques, string tag, PoolSizeByAsset poolsByAsset = null)
    {
        PoolSizeByAsset poolsByAssetFinal = poolsByAsset ?? new PoolSizeByAsset();

        PooledAssetFinder.FindNestedPooledAssets(techniques, poolsByAssetFinal);

        foreach (var poolEntry in poolsByAssetFinal)
        {
            RegisterModelTemplate(poolEntry.Key, poolEntry.Value, tag, PooledVFXConstructor);
        }
    }

    private void RegisterNestedVFXForBoosts(IEnumerable<OwnedBoost> ownedBoosts, string tag, PoolSizeByAsset poolsByAsset = null)
    {
        PoolSizeByAsset poolsByAssetFinal = poolsByAsset ?? new PoolSizeByAsset();

        PooledAssetFinder.FindNestedPooledAssets(ownedBoosts, poolsByAssetFinal);

        foreach (var poolEntry in poolsByAssetFinal)
        {
            RegisterModelTemplate(poolEntry.Key, poolEntry.Value, tag, PooledVFXConstructor);
        }
    }


    /// <summary>
    /// Runs on each pooled VFX instance and attaches a VFXResetter to it.
    /// </summary>
    private void PooledVFXConstructor(PooledObject pooled)
    {
        pooled.gameObject.AddComponent<VFXResetter>();
    }

    /// <summary>
    /// Public shortcut that registers one troop's canvas VFX under the attack tag. It does not
    /// register the troop's own model and does not allocate anything.
    /// </summary>
    public void RegisterTroop(TroopTemplate troop)
    {
        List<TroopTemplate> troops = new List<TroopTemplate>() { troop };
        RegisterNestedVFXForTroops(troops, EntityModelFactory.ATTACK_TAG);
    }

    /// <summary>
    /// Returns an empty id when the template has no prefab for that faction. This id is the
    /// dictionary key used everywhere.
    /// </summary>
    private static string GetUnityAssetId(EntityTemplate template, FactionConfig factionConfig)
    {
        UnityAsset prefab = EntityTemplateCommonUtils.GetPrefab(template, factionConfig);
        
        return prefab != null ? prefab.id : string.Empty;
    }

    private static UnityAsset GetUnityAsset(EntityTemplate template, FactionConfig factionConfig)
    {
        string assetId = GetUnityAssetId(template, factionConfig);
        // Skips the baked-config lookup when there is no id.
        return string.IsNullOrEmpty(assetId) ? null : Config.SharedBaked.GetUnityAssetById(assetId);
    }

    private GameObject GetModelGameObject(EntityTemplate template, FactionConfig faction)
    {
        UnityAsset asset = GetUnityAsset(template, faction);
        GameObject assetGameObject = GetModelGameObject(asset);
        if (assetGameObject == null)
            Logger.Warn(string.Format("Cannot load model '{0}' for entity {1}", EntityTemplateCommonUtils.GetPrefab(template, null).path, ConfigUtils.GetId(template)));

        return assetGameObject;
    }

    /// <summary>
    /// A null asset goes straight to the blank dummy. An asset that fails to load goes through
    /// LoadDummyModel, which may give the grey box instead.
    /// </summary>
    private GameObject GetModelGameObject(UnityAsset asset)
    {
        GameObject assetGameObject = null;

        // Cache a dummy model in place of a missing asset
        if (asset == null)
        {
            assetGameObject = BlankDummy;
        }
        else if ((assetGameObject = ResourceLoader.Instance.Load(asset) as GameObject) == null)
        {
            Logger.Warn(string.Format("Cannot load asset {0}", asset.id));
            assetGameObject = LoadDummyModel();
        }

        return assetGameObject;
    }

    /// <summary>
    /// Compares the entry's tag by string equality. Entries registered with a pool size of 0 keep a
    /// null tag and never match.
    /// </summary>
    private void ClearForTag(string tag)
    {
        Clear(a => a.Value.tag == tag);
    }

    public void ClearForEntity(EntityTemplate template, FactionConfig faction)
    {
        if (!AssertIsReady())
            return;

        // Recomputes the asset id for each entry, so only the key that this template and faction
        // resolve to is removed.
        Clear(a => a.Key == GetUnityAssetId(template, faction));
    }

    /// <summary>
    /// Keys are collected first and removed after the loop, because changing a Dictionary while
    /// enumerating it throws. Unity defers Destroy to the end of the frame, so modelFactory.Clear
    /// still receives live objects.
    /// </summary>
    private void Clear(System.Predicate<KeyValuePair<string, PoolEntry>> predicate)
    {
        List<GameObject> modelsToClear = new List<GameObject>();
        HashSet<string> keysToBeRemoved = new HashSet<string>();

        foreach (KeyValuePair<string, PoolEntry> entry in assetIdToModelTemplates)
        {
            if (predicate(entry))
            {
                keysToBeRemoved.Add(entry.Key);
                modelsToClear.Add(entry.Value.modelTemplate);
                Destroy(entry.Value.modelTemplate);
            }
        }
        foreach (string key in keysToBeRemoved)
            assetIdToModelTemplates.Remove(key);
        foreach (GameObject g in modelsToClear)
            modelFactory.Clear(g);
    }

    /// <summary>
    /// Registers each template through the entity overload with the same pool size, faction and
    /// tag.
    /// </summary>
    private void RegisterModelTemplates<T>(ICollection<T> templates, int poolSize = 0, FactionConfig faction = null, string tag = "") where T : EntityTemplate
    {
        foreach (var template in templates)
        {
            RegisterModelTemplate(template, poolSize, faction, tag);
        }
    }

    /// <summary>
    /// A struct, so reading an entry from the dictionary yields a copy, and changes must be written
    /// back by key.
    /// </summary>
    private struct PoolEntry
    {
        public GameObject modelTemplate;
        public int poolSize;
        public string tag;
        /// <summary>
        /// Entries with this flag survive ClearCached.
        /// </summary>
        public bool cacheForSession;
        /// <summary>
        /// Entity entries use Grow, while UnityAsset entries use ReturnNothing.
        /// </summary>
        public Pool.EEmptyPoolPolicy emptyPoolPolicy;
        public Action<PooledObject> pooledInstanceConstructor;
    }
    
    /// <summary>
    /// Only the first registration of an asset id creates an entry. Later calls can only upgrade
    /// its cacheForSession flag.
    /// </summary>
    private void RegisterModelTemplate(EntityTemplate template, int poolSize = 0, FactionConfig faction = null, string tag = "")
    {
        bool cacheForSession = false;

        // Set the session cache if the asset belongs to the current faction.
        if(template is TroopTemplate && Session.HasProfile && (Session.Instance.Profile.GetFactionConfig() == TroopUtils.GetTroopFaction(template as TroopTemplate)))
        {
            cacheForSession = true;
        }
        
        string unityAssetId = GetUnityAssetId(template, faction);

        if (!assetIdToModelTemplates.ContainsKey(unityAssetId))
        {
            GameObject modelGameObject = GetModelGameObject(template, faction);
            
            PoolEntry entry = new PoolEntry
            {
                emptyPoolPolicy = Pool.EEmptyPoolPolicy.Grow,
                modelTemplate = modelGameObject,
                pooledInstanceConstructor = (obj) =>
                {
                    obj.gameObject.SetActive(true);
                    var subViewModels = obj.GetComponentsInChildren<TroopSubViewComponent>(true);

                    foreach(var subObjView in subViewModels)
                    {
                        bool isActive = subObjView.gameObject.activeSelf;
                        subObjView.gameObject.SetActive(true);
                        subObjView.InitModelAnimation(TileWorld.Primary.Setup.GetTroopsAnimatorControllerType());
                        subObjView.gameObject.SetActive(isActive);
                    }

                    obj.gameObject.SetActive(false);
                }
            };

            // Optional params
            if (poolSize > 0)
            {
                entry.poolSize = poolSize;
                entry.tag = tag;
            }

            if (cacheForSession)
            {
                entry.cacheForSession = true;
            }

            assetIdToModelTemplates.Add(unityAssetId, entry);
        }
        else if(cacheForSession)
        {
            // The copy is modified and then stored again, as required for the struct.
            PoolEntry entry = assetIdToModelTemplates[unityAssetId];
            if (!entry.cacheForSession)
            {
                entry.cacheForSession = true;
                assetIdToModelTemplates[unityAssetId] = entry;
            }
        }
    }
    
    /// <summary>
    /// The model is loaded before the duplicate check, so re-registering an existing id still loads
    /// its asset and then discards the new entry. A null asset adds nothing.
    /// </summary>
    private void RegisterModelTemplate(UnityAsset asset, int poolSize, string tag = "", Action<PooledObject> pooledInstanceConstructor = null)
    {
        if (asset == null)
            return;

        GameObject modelGameObject = GetModelGameObject(asset);


        PoolEntry entry = default(PoolEntry);
        entry.modelTemplate = modelGameObject;
        entry.poolSize = poolSize;
        entry.emptyPoolPolicy = Pool.EEmptyPoolPolicy.ReturnNothing;
        entry.pooledInstanceConstructor = pooledInstanceConstructor;

        string unityAssetId = asset.id;
        if (!assetIdToModelTemplates.ContainsKey(unityAssetId))
        {
            assetIdToModelTemplates.Add(unityAssetId, entry);
        }
    }

    public Model GetModelForEntity(TileEntity owner)
    {
        if (!AssertIsReady())
        {
            return null;
        }

        // Keys by the owner's template and faction, the same way RegisterModelTemplate does, so
        // the lookup after on-demand registration finds the entry.
        string unityAssetId = GetUnityAssetId(owner.Template, owner.Owner.Faction);
        Model returnModel = null;

        if (!assetIdToModelTemplates.ContainsKey(unityAssetId))
        {
            // On demand, the entry gets a pool of 1 with the owner's faction and the default tag,
            // so it survives ClearForTag(ATTACK_TAG).
            RegisterModelTemplate(owner.Template, 1, owner.Owner.Faction);
        }

        returnModel = modelFactory.GetModel(assetIdToModelTemplates[unityAssetId].modelTemplate, owner.ViewPosition);
        if (returnModel != null)
        {
            // Instances are stored inactive by the constructor, so they are activated before being
            // handed out.
            returnModel.gameObject.SetActive(true);
        }

        return returnModel;
    }

    /// <summary>
    /// By default, an asset that was never registered yields null. Passing false registers it on
    /// the spot with a pool of 1 and no instance constructor. A null asset always returns null.
    /// </summary>
    public Model GetModelForAsset(UnityAsset asset, Vector3? position = null, bool returnNullIfNotAvailable = true)
    {
        if (!AssertIsReady())
        {
            return null;
        }

        Model returnModel = null;

        if (asset != null)
        {
            string unityAssetId = asset.id;

            if (!assetIdToModelTemplates.ContainsKey(unityAssetId))
            {
                if (returnNullIfNotAvailable)
                {
                    return null;
                }

                RegisterModelTemplate(asset, 1);
            }

            returnModel = modelFactory.GetModel(assetIdToModelTemplates[unityAssetId].modelTemplate, position);
            if (returnModel != null)
            {
                returnModel.gameObject.SetActive(true);
            }
        }

        return returnModel;
    }

    private GameObject LoadDummyModel()
    {
        // Returns the grey-box resource when the feature flag is on. Resources.Load returns null
        // if that resource is absent.
        if (GameFeatures.Instance.Display_GreyBoxFallback)
            return Resources.Load("fallbacks/GreyBox") as GameObject;

        return BlankDummy;
    }

    private GameObject BlankDummy
    {
        get
        {
            // Unity's bool conversion is false for a destroyed object, so the dummy is rebuilt if
            // Clear destroyed it as some entry's model.
            if (!_blankDummy)
            {
                _blankDummy = new GameObject("DummyModel");
            }
            return _blankDummy;
        }
    }

    private void OnDestroy()
    {
        // Only clears Instance if it still points here, so a newer factory is not unregistered.
        if (Instance == this)
            Instance = null;
    }
    /// <summary>
    /// Removes every entry not flagged cacheForSession and clears its pools in ModelFactory. Unlike
    /// Clear, it does not destroy the model templates.
    /// </summary>
    public void ClearCached()
    {
        List<GameObject> modelsToClear = new List<GameObject>();
        HashSet<string> keysToBeRemoved = new HashSet<string>();

        foreach (KeyValuePair<string, PoolEntry> entry in assetIdToModelTemplates)
        {
            PoolEntry poolEntry = entry.Value;
            if (!poolEntry.cacheForSession)
            {
                keysToBeRemoved.Add(entry.Key);
                modelsToClear.Add(entry.Value.modelTemplate);
            }
        }

        foreach (string key in keysToBeRemoved)
        {
            assetIdToModelTemplates.Remove(key);
        }

        foreach (GameObject g in modelsToClear)
        {
            modelFactory.Clear(g);
        }
    }
}
