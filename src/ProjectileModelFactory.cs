/*
 * Keeps one pool per projectile id, created on the first Get for that id. Loaded prefabs are
 * cached by asset id, so ids sharing an asset load it only once. Each instance the pool creates
 * gets a Model and a VFXResetter, is passed to the constructor callback, and is recorded with its
 * view components. Get returns that record for the instance it takes. A missing asset or an empty
 * pool returns the default struct, whose Model is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

public sealed class ProjectileModelFactory : MonoBehaviour
{
    /// model to pooled object map.
    Dictionary<GameObject, PooledProjectile> pooledProjectilesByObject = new Dictionary<GameObject, PooledProjectile>();
    // projectile id -> pool
    Dictionary< string, Pool > projectilePoolsById = new Dictionary< string, Pool >();

    Dictionary<string, GameObject> cachedPrefabsById = new Dictionary<string, GameObject>();

    /// represents an object in the pool.
    public struct PooledProjectile
    {
        public Model Model;
        public ViewComponent[] ViewComponents;
    }

    public PooledProjectile Get( ProjectileTemplate projectile, Action< GameObject > constructor )
    {
        Pool pool;

        if( !projectilePoolsById.TryGetValue( projectile.id, out pool ) ) {
            GameObject prefab = null;

            var asset = EntityTemplateCommonUtils.GetPrefab( projectile, null );

            if( asset == null ) {
                Logger.Error( ErrorCodes.ProjectileError, "Asset for " + projectile.id + " was null" );
                return default( PooledProjectile );
            }

            if (!cachedPrefabsById.TryGetValue(asset.id, out prefab))
            {
                prefab = ResourceLoader.Instance.Load<GameObject>(asset);
                cachedPrefabsById[asset.id] = prefab;
            }

            pool = Pool.Create( prefab, transform );
            pool.name = projectile.id;
            pool.EmptyPoolPolicy = Pool.EEmptyPoolPolicy.Grow;
            pool.SmoothGrowth = false;
            // This closure captures projectile and constructor from the first Get for this id; the
            // constructor argument of later calls is not used for this pool.
            pool.Constructor = instance => {
                if( instance == null ) {
                    Logger.Error( ErrorCodes.ProjectileError, "No instance for " + projectile.id );
                    return;
                }

                instance.OnReleased += inst => { inst.gameObject.SetActive( false ); };

                var model = instance.gameObject.AddComponent< Model >();
                model.gameObject.AddComponent< VFXResetter >();

                if( constructor != null )
                {
                    constructor( instance.gameObject );
                }

                pooledProjectilesByObject.Add( instance.gameObject,
                    new PooledProjectile {
                        Model = model,
                        ViewComponents = instance.GetComponentsInChildren< ViewComponent >()
                    }
                );

                // Instances are created inactive and are deactivated again on release.
                instance.gameObject.SetActive( false );

            };

            projectilePoolsById.Add( projectile.id, pool );
        }

        var obj = pool.Get();

        if( obj == null ) {
            Logger.WarnCh( "pools", "No pooled asset for " + projectile.id );
            return default( PooledProjectile );
        }

        var go = obj.gameObject;

        // The pool constructor recorded each instance it built, so the instance taken from the
        // pool is found here.
        return pooledProjectilesByObject[ go ];
    }
}
