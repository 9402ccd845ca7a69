/*
 * Shows a projectile entity's flight. OnInit places the view at the projectile's spawn point, or
 * at a spawn node on the shooter's view when one is found, and spawns the launch effect. It then
 * records target and spawn, builds a rocket, parabolic or straight path, and subscribes to spawn,
 * target and removal events. Update ticks the path while the target exists, and the update
 * handlers keep spawn, target and arc height current. Removal spawns the hit effect at the target,
 * and OnRelease removes the subscriptions.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class ProjectileViewComponent : ViewComponent
{
    private Transform cachedTransform;
    private EntityProjectile projectile;
    private Vector3 spawnPosition;
    private Vector3 targetPosition;
    private float totalDist;
    private bool tracking;
    private float focusHeight;
    private ProjectilePath projectilePath;

    private void Awake()
    {
        cachedTransform = transform;
    }

    private ProjectilePath CreateProjectilePath(ProjectileTemplate projTemplate)
    {
        if (projTemplate != null)
        {
            if ((projTemplate.flightPath != null) && (projTemplate.flightPath is FlightPathRocket))
            {
                return new ProjectilePathRocket();
            }
            // A parabola is used only with a nonzero focus height above both the spawn and target
            // z. The z component is the height axis here: focus 2 with spawn z 0.5 and target z 0
            // arcs, while a spawn at z 3 flies straight. focusHeight comes from
            // UpdateSpawnPosition, which OnInit runs first.
            if (((this.focusHeight != 0f) && (this.spawnPosition.z < this.focusHeight)) && (this.targetPosition.z < this.focusHeight))
            {
                ProjectilePathParabolic path = new ProjectilePathParabolic();
                path.SetFocusHeight(this.focusHeight);
                return path;
            }
            return new ProjectilePathStraight();
        }
        return null;
    }

    private bool CalculateCustomSpawn(ref Vector3 spawnAt, ref Quaternion initialRotation) 
    {
        // The shooter's view is looked up so the projectile can leave from a node on its model.
        EntityView entityView = WorldView.Current.FindView(projectile.Entity.ParentEntity);

        if (entityView != null)
        {
            VFXNodeType nodeType = VFXNodeType.ProjectileSpawn;
            ICollection<GameObject> nodes = null;
            VFXNodeHolder vfxNodeHolder = null;
            TroopViewComponent troopViewComponent;
            BuildingViewComponent buildingViewComponent;

            // Troops use their active sub-view's node holder and buildings their ActiveSubView's;
            // any other shooter leaves nodes null.
            if (projectile.Entity.ParentEntity.TemplateAsTroop != null)
            {
                troopViewComponent = entityView.FindViewComponent<TroopViewComponent>();
                if (troopViewComponent != null
                     && troopViewComponent.activeSubView.VFXNodeHolder != null)
                {
                    vfxNodeHolder = troopViewComponent.activeSubView.VFXNodeHolder;
                }
            }
            else if (projectile.Entity.ParentEntity.TemplateAsBuilding != null)
            {
                buildingViewComponent = entityView.FindViewComponent<BuildingViewComponent>();
                if (buildingViewComponent != null
                    && buildingViewComponent.ActiveSubView != null 
                    && buildingViewComponent.ActiveSubView.VFXNodeHolder != null)
                {
                    vfxNodeHolder = buildingViewComponent.ActiveSubView.VFXNodeHolder;
                }
            }

            if(vfxNodeHolder != null)
            {
                nodes = vfxNodeHolder.FxNodes;
            }

            if (projectile != null
                    && projectile.VfxNode != VFXNodeType.NoType)
            {
                // A node type set on the projectile overrides the default ProjectileSpawn type.
                nodeType = projectile.VfxNode;
            }

            // The shot count is passed along with the type to VFXUtils to pick the node.
            GameObject spawnNode = VFXUtils.GetNodeOfType(nodes, nodeType, projectile.ShotCount);
            if (spawnNode != null)
            {
                Transform spawner = spawnNode.transform;
                // Converted back to model space because spawn positions are kept in model
                // coordinates.
                spawnAt = TileViewUtils.ViewToModel(spawner.position);
                initialRotation = spawner.rotation;
                return true;
            }
        }
        return false;
    }

    protected void OnProjectileRemoved(bool dodged, bool missed)
    {
        // The hit effect faces along the flight from spawn to target, converted to view space.
        Quaternion rotation = Quaternion.LookRotation(TileViewUtils.ModelToView(this.targetPosition - this.spawnPosition), Vector3.up);
        this.TrySpawnEffect(this.targetPosition, rotation, this.GetHitVFXUnityAsset());
    }

    public override void OnInit()
    {
        base.OnInit();
        this.projectile = base.Entity.FindComponent<EntityProjectile>();
        if (this.projectile != null)
        {
            this.tracking = this.projectile.projTemplate.projectileType == ProjectileType.Tracking;
            Vector3 position = this.projectile.SpawnPosition;

            // Default facing comes from the entity's model facing; a spawn node replaces both this
            // and the position.
            var initialRotation = Quaternion.LookRotation(TileViewUtils.ModelToView(this.Entity.Position.Facing), Vector3.up);
            var customSpawn = CalculateCustomSpawn(ref position, ref initialRotation);

            this.cachedTransform.position = TileViewUtils.ModelToView(position);
            this.cachedTransform.rotation = initialRotation;
            // Target is set before spawn so UpdateSpawnPosition measures distance to it. Both run
            // before CreateProjectilePath, which reads focusHeight and both z values.
            this.UpdateTravelTarget(this.projectile.targetPosition);
            this.UpdateSpawnPosition(position);
            this.TrySpawnEffect(position, initialRotation, this.GetSpawnVFXUnityAsset());
            
            // Spawn updates are followed only when the projectile left from a shooter's node.
            if (customSpawn)
            {
                this.projectile.OnUpdateSpawnPosition += new Action<Vector3>(this.UpdateSpawnPosition);
            }
            this.projectile.OnUpdateTravelTarget += new Action<Vector3>(this.UpdateTravelTarget);
            this.projectilePath = this.CreateProjectilePath(this.projectile.projTemplate);
            if (this.projectilePath != null)
            {
                this.projectilePath.Init(this, this.spawnPosition, this.targetPosition, this.projectile.projTemplate.flightPath);
            }
            this.projectile.OnProjectileRemoved += new Action<bool,bool>(this.OnProjectileRemoved);
        }
    }

    public override void OnRelease()
    {
        base.OnRelease();
        if (this.projectile != null)
        {
            // Removing a handler that was never added, as for spawn updates without a custom node,
            // has no effect.
            this.projectile.OnUpdateTravelTarget -= new Action<Vector3>(this.UpdateTravelTarget);
            this.projectile.OnUpdateSpawnPosition -= new Action<Vector3>(this.UpdateSpawnPosition);
            this.projectile.OnProjectileRemoved -= new Action<bool, bool>(this.OnProjectileRemoved);
        }
    }

    private void TrySpawnEffect(Vector3 position, Quaternion rotation, UnityAsset asset)
    {
        if (asset != null)
        {
            var unityObject = EntityModelFactory.Instance.GetModelForAsset(asset, TileViewUtils.ModelToView(position), true);
            if (unityObject != null)
            {
                unityObject.transform.rotation = rotation;
                // Tilted a further 90 degrees about the local x axis after aligning with the
                // flight direction.
                unityObject.transform.Rotate(Vector3.left, 90, Space.Self);

                VFXAutoReleaser autoReleaser = unityObject.gameObject.GetComponent<VFXAutoReleaser>();
                // Unity's bool conversion treats a missing component as false, so the releaser is
                // added only when absent.
                if(!autoReleaser)
                {
                    autoReleaser = unityObject.gameObject.AddComponent<VFXAutoReleaser>(); 
                }
            }
        }
    }

    private void Update()
    {
        // Ticking stops once the entity is removed or the target entity is gone.
        if (((this.Entity != null) && !this.Entity.IsRemoved && (this.projectilePath != null)) && ((this.projectile != null) && (this.projectile.TargetEntity != null)))
        {
            this.projectilePath.Tick(this.projectile.initialTimeToTarget, this.projectile.timeToTarget, this.Entity);
        }
    }

    private void UpdateSpawnPosition(Vector3 pos)
    {
        Vector3 newSpawnPosition = new Vector3(pos.x, pos.y, pos.z);
        // Recomputed only on change, so repeated events with the same point keep the scaled focus
        // height.
        if (this.spawnPosition != newSpawnPosition)
        {
            this.spawnPosition = newSpawnPosition;
            this.focusHeight = this.projectile.projTemplate.focusHeight;
            // -1 marks the distance as not measured yet, so it is computed at most once.
            float distance = -1f;
            float focusHeightDistance = this.projectile.projTemplate.focusHeightDistance;
            float targetOffsetDegrees = this.projectile.projTemplate.targetOffsetDegrees;
            if (targetOffsetDegrees > 0f)
            {
                distance = Vector3.Distance(this.spawnPosition, this.targetPosition);
            }
            if (this.focusHeight > 0f)
            {
                if (distance < 0f)
                {
                    distance = Vector3.Distance(this.spawnPosition, this.targetPosition);
                }
                // Short shots get a lower arc: focus 4 with focus distance 10 at distance 5
                // becomes 2, while at distance 10 or more it stays 4.
                if ((distance < focusHeightDistance) && (focusHeightDistance > 0f))
                {
                    this.focusHeight *= distance / focusHeightDistance;
                }
            }
        }
    }

    private void UpdateTravelTarget(Vector3 pos)
    {
        // Without a target entity the update is ignored.
        if ((this.projectile != null) && (this.projectile.TargetEntity != null))
        {
            Vector3 newTargetPosition = new Vector3(pos.x, pos.y, pos.z);
            // Non-tracking shots aim at ground level; tracking shots are raised by the target's
            // projectile height.
            if (!this.tracking)
            {
                newTargetPosition.z = 0f;
            }
            else
            {
                newTargetPosition.z += EntityTemplateCommonUtils.GetProjectileTargetHeight(this.projectile.TargetEntity.Template);
            }
            this.targetPosition = newTargetPosition;
            if (this.projectilePath != null)
            {
                this.projectilePath.UpdateTargetPosition(newTargetPosition);
            }
        }
    }

    protected UnityAsset GetSpawnVFXUnityAsset()
    {
        if (this.projectile == null)
        {
            return null;
        }
        UnityAsset spawnVfx = this.projectile.projTemplate.spawnVfx;
        UnityAsset factionAsset = FactionUtils.Resolve(this.projectile.projTemplate.spawnVFXFactionPrefab, base.Entity.Owner.Faction);
        // A faction-specific asset replaces the template default when the owner's faction resolves
        // to one.
        if (factionAsset != null)
        {
            spawnVfx = factionAsset;
        }
        return spawnVfx;
    }

    protected UnityAsset GetHitVFXUnityAsset()
    {
        if (this.projectile == null)
        {
            return null;
        }
        UnityAsset hitVfx = this.projectile.projTemplate.hitVfx;
        UnityAsset factionAsset = FactionUtils.Resolve(this.projectile.projTemplate.hitVFXFactionPrefab, base.Entity.Owner.Faction);
        // Same faction override as for the spawn effect.
        if (factionAsset != null)
        {
            hitVfx = factionAsset;
        }
        return hitVfx;
    }
}
