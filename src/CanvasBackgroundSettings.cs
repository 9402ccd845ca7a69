/*
 * Sets up a background canvas. On Start it spawns an optional prefab as a child, turns off shadow
 * casting on child meshes and adjusts child lights to the device shadow level. Setup spawns a
 * random chain of environmental effects once, and SpawnEnvironmentalEffects replaces whatever has
 * been spawned with a given list.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

public class CanvasBackgroundSettings : MonoBehaviour 
{

    public float maxZoom;
    public UnityEngine.Bounds CameraBounds;

	[SerializeField] private GameObject SpawnPrefab;
    private CanvasConfig canvasConfig;

    private List<GameObject> spawnedEnvironmentalVfx = new List<GameObject>();

    void Start () 
    {
        if ((SpawnPrefab))
        {
            System.Object obj = ResourceLoader.Instantiate(SpawnPrefab);
            GameObject go = obj as GameObject;
            go.transform.parent = transform;
        }
        var meshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach (var mesh in meshRenderers)
        {
            mesh.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }

        SetLightingQuality();
    }

    public void Setup(CanvasConfig canvas)
    {
        canvasConfig = canvas;

        // The empty-list check makes repeated Setup calls keep the first random pick instead of
        // stacking new ones.
        if (spawnedEnvironmentalVfx.Count == 0)
        {
            SpawnEnvironmentalEffectsRandomly(canvasConfig.environmentalEffects);
        }
    }

    void SetLightingQuality()
    {
        var lights = gameObject.GetComponentsInChildren<Light>();
        foreach (var light in lights)
        {
            light.shadows = LightShadows.Soft;
            // Only directional lights may cast soft shadows, and none do when the device shadow
            // level is Low.
            if (WolfDevice.ShadowsLOD == ELODLevel.Low || light.type != LightType.Directional)
            {
                light.shadows = LightShadows.None;
            }

            // Non-directional lights are disabled
            if (light.type != LightType.Directional)
            {
                light.enabled = false;
            }
        }
    }

    void SpawnEnvironmentalEffectsRandomly(EnvironmentalEffectTemplate[] effects)
    {
        if (effects.Length == 0) return;

        // Each effect is weighted by its spawnChance; Evaluate may return null, and then nothing
        // is spawned at this level.
        var dropTable = new DropTable<EnvironmentalEffectTemplate>(effects, effect => effect.spawnChance);

        var effectToSpawn = dropTable.Evaluate();
        if (effectToSpawn != null)
        {
            SpawnEnvironmentalEffect(effectToSpawn.vfxPrefab);

            // The recursion picks at most one effect per level, descending into the chosen
            // effect's sub-effects until it reaches an empty array or a null pick.
            SpawnEnvironmentalEffectsRandomly(effectToSpawn.subEnvironmentalEffects);
        }
    }

    private void SpawnEnvironmentalEffect(UnityAsset asset)
    {
        if (asset != null)
        {
            Object prefab = ResourceLoader.Instance.Load(asset);
            if (prefab)
            {

                GameObject vfxInstantiated = ResourceLoader.Instantiate(prefab) as GameObject;

                if (vfxInstantiated != null)
                {
                    // Spawned effects are parented here and recorded so that
                    // SpawnEnvironmentalEffects can destroy them later.
                    vfxInstantiated.transform.parent = transform;
                }

                spawnedEnvironmentalVfx.Add(vfxInstantiated);
            }
        }
    }

    public void SpawnEnvironmentalEffects(UnityAsset[] vfxAssets)
    {
        // Destroys everything spawned so far, random or not, before spawning the given assets;
        // null assets are skipped by SpawnEnvironmentalEffect.
        if (spawnedEnvironmentalVfx.Count > 0)
        {
            foreach (var go in spawnedEnvironmentalVfx)
            {
                Destroy(go);
            }

            spawnedEnvironmentalVfx.Clear();
        }

        foreach (var asset in vfxAssets)
        {
            SpawnEnvironmentalEffect(asset);
        }
    }
}
