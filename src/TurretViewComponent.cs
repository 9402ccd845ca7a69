/*
 * Turns a building's turret node toward its target and drives the building sub-view's idle, arm,
 * cast and attack animations. OnInit finds the sibling BuildingViewComponent, starts idle and
 * subscribes to the entity's cast events, which OnRelease removes again. In peaceful
 * low-performance worlds, alternate turrets above level 3 get their animation disabled and their
 * mesh unskinned. LateUpdate runs the tracking, which stops idle once, arms once and rotates at a
 * speed derived from the primary ability's cast time.
 */
using System;

using UnityEngine;
using com.torvinex.wolf.config;

public sealed class TurretViewComponent : ViewComponent
{
    const float TURN_SPEED = 180; // degree per second
    public const string IDLE_ANIMATION = "Idle";
    public const string ATTACK_ANIMATION = "Attack";
    public const string ARM_ANIMATION = "Arm";
    public const string CAST_ANIMATION = "Cast";

    /// <summary>
    /// Static and shared by every turret; incrementing it is what alternates which buildings lose
    /// animation.
    /// </summary>
    public static int GlobalCreationCount;

    /// <summary>
    /// Extra yaw and roll applied after LookRotation, for models whose turret front does not point
    /// along forward.
    /// </summary>
    public float rotationOffsetY;
    public float rotationOffsetZ;

    BuildingViewComponent buildingView;

    /// <summary>
    /// wasArmed tracks whether the arm animation reported success. hasStoppedAnim makes idle stop
    /// only once, on the first frame a target exists.
    /// </summary>
    bool wasArmed = false;
    bool hasStoppedAnim = false;

    public override void OnInit()
    {
        base.OnInit();
        buildingView = GetComponent<BuildingViewComponent>();
        if (buildingView.ActiveSubView != null)
        {
            buildingView.ActiveSubView.Entity = Entity;
            buildingView.ActiveSubView.StopAnimation();
        }
        wasArmed = false;

        if (Entity != null)
        {
            Entity.Abilities.Casted += HandleCasted;
            Entity.Abilities.OnStartCast += HandleStartCast;
        }

        var bsvc = buildingView.ActiveSubView;

        if (bsvc != null)
        {
            // Example: counts 0, 1, 2 give disabled, animated, disabled, so every second
            // qualifying building is static.
            if(Entity.World.Setup.IsPeaceful && WolfDevice.IsLowPerformance && Entity.Template.level > 3)
            {
                // for crystal roads, disable animations on every second building
                if (GlobalCreationCount++ % 2 == 0)
                {
                    bsvc.ForceDisableAnimation();

                    // the following is needed as static Level of Detail - LOD - roads will never revert decisions. this is only required in combination with low FPS, where
                    // the LOD is performed with skinned meshes disabled and replaced by rigidbody meshes. Another option would be to observe low FPS on the roads.
                    var skinnedMesh = GetComponentInChildren<SkinnedMeshRenderer>();
                    if (skinnedMesh)
                    {
                        LodView.UnSkin(skinnedMesh);
                    }

                    // lets try to randomize the building look a little, will only affect "higher level buildings" (due to the random static LOD-culling)
                    if(buildingView.MainSubView)
                        buildingView.MainSubView.transform.rotation = Quaternion.Euler(0f,UnityEngine.Random.value*360f,0f);
                }
                else
                {
                    // continue and play animations
                    bsvc.PlayAnimation(IDLE_ANIMATION, WrapMode.Loop, true, null, true);
                }
            }
            else
            {
                // fully functional
                bsvc.PlayAnimation(IDLE_ANIMATION, WrapMode.Loop, true, null, true);
            }
        }
    }

    public override void OnRelease()
    {
        base.OnRelease();

        if (Entity != null)
        {
            Entity.Abilities.Casted -= HandleCasted;
            Entity.Abilities.OnStartCast -= HandleStartCast;
        }
    }

    void LateUpdate()
    {
        if (Entity != null && !Entity.IsRemoved && !Entity.World.Paused)
        {
            TryTrackTarget();
        }
    }

    /// <summary>
    /// A live target is tracked first. A building being built or upgraded with no target aims at a
    /// point offset (-5,0,-5) from itself; otherwise there is nothing to track.
    /// </summary>
    Vector3? GetTargetToTrack()
    {
        Vector3? trackedPos = null;

        TileEntity viewTargetEntity = Entity.TargetEntity;

        if (viewTargetEntity != null && viewTargetEntity.Status.Alive)
        {
            trackedPos = viewTargetEntity.ViewPosition;
        }
        else if (Entity.Building != null)
        {
            if (Entity.Building.BeingUpgraded || Entity.Building.BeingBuilt)
            {
                trackedPos = Entity.ViewPosition + new Vector3(-5, 0, -5);
            }
        }

        return trackedPos;
    }

    void TryTrackTarget()
    {
        BuildingSubViewComponent bsvc = buildingView.ActiveSubView;

        if (bsvc != null)
        {
            // Starts out as "disarm if armed" and is cleared only when a turret node is actually
            // aimed, so losing the target or the node disarms the turret.
            bool disarmAnimations = wasArmed;
            var trackedPos = GetTargetToTrack();
            if (trackedPos.HasValue)
            {
                if (!hasStoppedAnim)
                {
                    bsvc.StopAnimation();
                    hasStoppedAnim = true;
                }

                if (bsvc.TurretNode != null)
                {
                    Transform t = bsvc.TurretNode;

                    if (!wasArmed)
                    {
                        wasArmed = bsvc.ArmAnimation();
                    }

                    disarmAnimations = false;

                    var targetPos = trackedPos.Value;
                    // Flattening the target to the turret's height keeps the rotation to yaw only.
                    targetPos.y = t.position.y;
                    var dir = targetPos - t.position;
                    var targetRot = Quaternion.LookRotation(dir);

                    if (rotationOffsetY != 0f)
                    {
                        targetRot *= Quaternion.Euler(0, rotationOffsetY, 0);
                    }
                    if (rotationOffsetZ != 0f)
                    {
                        targetRot *= Quaternion.Euler(0, 0, rotationOffsetZ);
                    }

                    var rotationToGo = Quaternion.Angle(t.rotation, targetRot);
                    if (rotationToGo > float.Epsilon)
                    {
                        // calc speed based on attack cast time
                        var castTime = Entity.Abilities.PrimaryAbility.castTime; // seconds per turn
                        var rotationSpeed = 0f;
                        if (castTime > 0)
                            rotationSpeed = TURN_SPEED / castTime; // 180° per castTime

                        // turn based on building template
                        var buildingTemplateRotationSpeed = Math.Max(rotationSpeed, Entity.TemplateAsBuilding.turningSpeed);
                        t.rotation = Quaternion.RotateTowards(t.rotation, targetRot, buildingTemplateRotationSpeed * Time.deltaTime);
                    }
                }
            }

            if (disarmAnimations)
            {
                bsvc.DisarmAnimation();
                wasArmed = false;
            }
        }
    }

    /// <summary>
    /// Cast and attack animations play once and come from the ability's start-cast and casted
    /// events.
    /// </summary>
    void HandleStartCast(AbilityTemplate ability, CastData castData)
    {
        buildingView.ActiveSubView.PlayAnimation(CAST_ANIMATION, WrapMode.Once, false, ability);
    }

    void HandleCasted(AbilityTemplate ability, CastData castData)
    {
        buildingView.ActiveSubView.PlayAnimation(ATTACK_ANIMATION, WrapMode.Once, false, ability);
    }
}
