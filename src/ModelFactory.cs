/*
 * Hands out Model instances for template prefabs, reusing pooled copies where a pool has been
 * allocated. AllocateModels runs a coroutine that builds one pool per template and registers it
 * only once allocation completes. GetModel takes a copy from that pool or instantiates a fresh
 * unpooled copy. Clear destroys pools chosen by template or by tag. DeactivatePooledModel parks
 * pooled copies when they are created and whenever they are released, and ReactivatePooledModel
 * wakes them when they are handed out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// @brief
/// Default Model factory which doesn't do any rendering optimization. It allows to use pooling for objects.
public sealed class ModelFactory : MonoBehaviour
{
    /// <summary>
    /// Holds one pool per template; AllocateModels clears an existing entry before adding, since
    /// Add throws on a duplicate key.
    /// </summary>
    private Dictionary<GameObject, Pool>        templatesToPools;
    private Dictionary<GameObject, GameObject[]> templatesToBatches;

    private MeshBaker   meshBaker;
    private Transform   batchesNode;
    private Transform   poolsNode;
    /// <summary>
    /// True while an allocation coroutine runs; it blocks every other allocation, not just one for
    /// the same template.
    /// </summary>
    private bool        isAllocating;

    private void Awake()
    {
        templatesToPools    = new Dictionary<GameObject, Pool>();
        templatesToBatches  = new Dictionary<GameObject, GameObject[]>();
        meshBaker           = new MeshBaker();
        batchesNode         = new GameObject("Batches").transform;
        batchesNode.parent  = transform;
        poolsNode           = new GameObject("Pools").transform;
        poolsNode.parent    = transform;

        meshBaker.AttributesToBake  = MeshBaker.Attributes.UV;
        meshBaker.AttributesToBake |= MeshBaker.Attributes.Normal;
    }

    /// @brief
    /// Method returns instance of Model from pool or creates new one if pool is empty.
    /// @param template Template of model.
    /// @param pos      Position of model. If it is null, pos from template will be used.
    public Model GetModel(GameObject template, Vector3? pos = null)
    {
        Model model = null;
        Pool pool;
        // A pool that exists but is used up falls through to the branch below.
        if (templatesToPools.TryGetValue(template, out pool) && pool.NumInstancesLeft > 0)
        {
            var instance = pool.Get();
            ReactivatePooledModel(instance);
            model = instance.GetComponent<Model>();

            // Without pos, a pooled copy stays where its release left it, at
            // Constants.OFFSCREEN_LOCATION.
            if (pos != null)
            {
                instance.transform.position = (Vector3) pos;
            }
        }
        else
        {
            // A fresh copy is made when there is no pool or the pool's policy is Grow, and it is
            // not added to any pool; under any other policy an exhausted pool yields null.
            var didInstantiate = (pool == null || pool.EmptyPoolPolicy == Pool.EEmptyPoolPolicy.Grow);
            if (didInstantiate)
            {
                // Without pos, a fresh copy starts at the world origin, with the template's
                // rotation.
                var prefabInstance = (GameObject) Instantiate(
                    template,
                    pos == null ? Vector3.zero : (Vector3) pos,
                    template.transform.rotation);
                prefabInstance.transform.parent = transform;

                model = prefabInstance.AddComponent<Model>();
            }
        }

        return model;
    }

    /// @brief
    /// Allocates instances in memory.
    /// @param template  Prefab to use for allocation.
    /// @param count     Count of objects.
    /// @param poolTag   String tag. It extends the end of pool name and allows to find and group objects.
    /// @param emptyPoolPolicy Enum to define behavior when all allocated objects are used.
    /// @param pooledInstanceConstructor Delegate which is called at each instance creation for custom change (optional).
    public Coroutine AllocateModels(GameObject template, int count, string poolTag,
        Pool.EEmptyPoolPolicy emptyPoolPolicy = Pool.EEmptyPoolPolicy.Grow, Action<PooledObject> pooledInstanceConstructor = null)
    {
        return StartCoroutine(AllocateModels_Coroutine(template, count, poolTag, emptyPoolPolicy, pooledInstanceConstructor));
    }

    private IEnumerator AllocateModels_Coroutine(GameObject template, int count, string poolTag, 
        Pool.EEmptyPoolPolicy emptyPoolPolicy, Action<PooledObject> pooledInstanceConstructor)
    {
        // The checks run in order: pooling switched off, an allocation already running, a
        // non-positive count, then a pool at least as large as count; each ends the coroutine with
        // nothing allocated.
        if (!GameFeatures.Instance.Display_UsePooling) {
            yield break;
        }

        if (isAllocating)
        {
            Logger.Error(ErrorCodes.AssetError, "You must wait for AllocateModels to finish before calling it again");
            yield break;
        }

        if (count <= 0)
        {
            Logger.Error(ErrorCodes.AssetError, "ModelFactory.AllocateModels: Count must be greater than 0");
            yield break;
        }

        var existingCount = GetCountAllocatedForModel(template);
        if (existingCount >= count)
        {
            Logger.Debug(String.Format("ModelFactory.AllocateModels: Models for '{0}' are already allocated with higher count. Skipping.",
                template.name));
            yield break;
        }

        // avoid multiple references to the same template
        Clear( template );

        // Any smaller pool was destroyed just above, so asking for 8 models when 5 exist builds a
        // new pool of 8 rather than adding 3.
        isAllocating = true;

        var instances = new List<GameObject>();

        var pool = Pool.Create(template, poolsNode);
        pool.EmptyPoolPolicy = emptyPoolPolicy;
        // Runs for each instance the pool creates; the list lets all of them be parked once the
        // pool is complete.
        pool.Constructor = instance =>
        {
            instance.gameObject.AddComponent<Model>();
            instance.OnReleased += DeactivatePooledModel;

            instances.Add(instance.gameObject);

            if (pooledInstanceConstructor != null)
            {
                pooledInstanceConstructor(instance);
            }
        };

        // The pool is registered only after this wait, so GetModel calls made during allocation
        // instantiate fresh copies.
        yield return pool.AllocateAsync(count);

        AppendTagToName(pool, poolTag);
        templatesToPools.Add(template, pool);

        foreach (var instance in instances)
        {
            DeactivatePooledModel(instance.GetComponent<PooledObject>());
        }

        isAllocating = false;
    }

    public void Clear(string tag)
    {
        // Matches pools whose name ends with the tag's hash, as added by AppendTagToName.
        Clear(a => MatchesTag(templatesToPools[a], tag));
    }

    public void Clear(GameObject template)
    {
        Clear(a => a == template);
    }

    private void Clear(System.Predicate<GameObject> predicate)
    {
        // Keys are removed after the loop because the dictionary cannot change while it is being
        // enumerated; Destroy itself takes effect at the end of the frame.
        var keysToRemove = new List<GameObject>();
        foreach (var kvp in templatesToPools)
        {
            var pool = kvp.Value;
            if (predicate(kvp.Key))
            {
                GameObject[] batches;
                if (templatesToBatches.TryGetValue(kvp.Key, out batches))
                {
                    foreach (var batch in batches)
                    {
                        Destroy(batch);
                    }
                }

                Destroy(pool.gameObject);
                keysToRemove.Add(kvp.Key);
            }
        }

        keysToRemove.ForEach(a =>
        {
            templatesToPools.Remove(a);
            templatesToBatches.Remove(a);
        });
    }

    private bool MatchesTag(UnityEngine.Object element, string tag)
    {
        // Both this method and AppendTagToName use string.GetHashCode, so a pool named with a tag
        // in this process matches that same tag.
        var hash = tag.GetHashCode().ToString();
        return element.name.EndsWith(hash);
    }

    private void AppendTagToName(UnityEngine.Object element, string poolTag)
    {
        if (!String.IsNullOrEmpty(poolTag))
        {
            element.name += poolTag.GetHashCode();
        }
    }

    private void ReactivatePooledModel(PooledObject instance)
    {
        instance.gameObject.SetActive(true);
        for (var i = 0; i < instance.Animations.Length; i++)
        {
            instance.Animations[i].enabled = true;
        }
    }

    private void DeactivatePooledModel(PooledObject instance)
    {
        // Moves the copy offscreen and stops its animations before deactivating it;
        // ReactivatePooledModel undoes the last two steps but not the position.
        instance.transform.position = Constants.OFFSCREEN_LOCATION;
        for (var i = 0; i < instance.Animations.Length; i++)
        {
            instance.Animations[i].enabled = false;
        }
        instance.gameObject.SetActive(false);
    }

    public bool IsModelAllocated(GameObject template)
    {
        // The Unity truthiness check returns false for a null or destroyed template instead of
        // passing it to the dictionary.
        return template && templatesToPools.ContainsKey(template);
    }

    public int GetCountAllocatedForModel(GameObject template)
    {
        var count = 0;
        Pool pool;
        if (templatesToPools.TryGetValue(template, out pool))
        {
            // This is the pool's size, which AllocateModels uses to skip requests the pool already
            // covers; it is 0 when no pool exists.
            count = pool.Count;
        }
        return count;
    }
}
