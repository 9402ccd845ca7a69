/*
 * Drives a building model's legacy Animation and its Animator: damage triggers, a "fill" clip
 * scrubbed to show storage fullness, and play, arm, disarm and stop helpers. Starts and stops are
 * reported through an AnimationEventHook. Awake caches the components and ensures a hook exists.
 * Start subscribes to the entity's attack and resource-change events, which OnDestroy removes
 * again. HandleResourceChanged only sets a target; OnUpdate, called from outside each frame, moves
 * the fill clip toward it.
 */
using System;
using com.torvinex.wolf.config;
using UnityEngine;

public class BuildingSubViewComponent : MonoBehaviour
{

    private const string DAMAGE_RECEIVED_TRIGGER = "DamageReceived";
    private const string HEALTH_RATIO_PARAMETER = "HealthRatio";
    private const float MAX_WAIT_IN_SECONDS = 5f;

    public Transform TurretNode;
    public VFXNodeHolder VFXNodeHolder;
    public TileEntity Entity;
    /// <summary>
    /// Cleared in Start for wall templates, which then never receive damage triggers.
    /// </summary>
    bool useAnimator = true;
    Animation modelAnimation;
    Animator animator;
    public AnimationEventHook AnimEventHook;

    EntityResourceStorage resourceStorage;
    ResourceType resourceType;
    int resourceCap;
    AnimationState fullnessAnim;
    bool isAnimatingFullness;
    /// <summary>
    /// Fullness target in 0..1 that OnUpdate moves the fill clip's normalizedTime toward.
    /// </summary>
    float animatedFullnessTarget;

    /// <summary>
    /// Animator speed saved at the first Pause(true) of a run, so repeated pauses do not overwrite
    /// it with 0.
    /// </summary>
    float prePauseSpeed;
    bool isPaused;

    void Awake()
    {
        modelAnimation = GetComponent<Animation>();
        animator = GetComponentInChildren<Animator>();
        if (animator != null)
        {
            animator.logWarnings = false;
        }
        if (AnimEventHook == null)
        {
            AnimEventHook = AnimationEventHook.GetOrCreate(gameObject);
        }
    }

    /// <summary>
    /// A ratio of stored to capacity, clamped to 0..1; e.g. 750 of 1000 gives 0.75, and more
    /// than capacity gives 1.
    /// </summary>
    void HandleResourceChanged(ResourceType type, int total, int delta)
    {
        // Subscribed only when resourceCap is above zero, so this division has a nonzero divisor.
        // The type argument is not read, so any change on the storage retargets the fill.
        var ratio = Mathf.Clamp01((float)total / (float)resourceCap);
        isAnimatingFullness = true;
        animatedFullnessTarget = ratio;
    }

    public void OnUpdate()
    {
        if (isAnimatingFullness)
        {
            if (fullnessAnim != null)
            {
                // The fill moves at 0.5 normalized units per second, so a full 0 to 1 sweep takes
                // 2 s. For example, 0.2 to 0.75 takes 1.1 s, and the final step is clamped to the
                // target.
                if (fullnessAnim.normalizedTime < animatedFullnessTarget)
                {
                    fullnessAnim.normalizedTime += Time.deltaTime * 0.5f;
                    if (fullnessAnim.normalizedTime >= animatedFullnessTarget)
                    {
                        fullnessAnim.normalizedTime = animatedFullnessTarget;
                        isAnimatingFullness = false;
                    }
                }
                else
                {
                    fullnessAnim.normalizedTime -= Time.deltaTime * 0.5f;
                    if (fullnessAnim.normalizedTime <= animatedFullnessTarget)
                    {
                        fullnessAnim.normalizedTime = animatedFullnessTarget;
                        isAnimatingFullness = false;
                    }
                }
            }
            else
            {
                // With no fill clip there is nothing to animate, so the request is dropped.
                isAnimatingFullness = false;
            }
        }
    }

    void Start()
    {
        if (Entity != null)
        {
            Entity.Status.ReceivedAttack += BuildingAttacked;
            if (EntityConfigUtils.IsWall(Entity.Template))
            {
                useAnimator = false;
            }
        }
        if (Entity != null && Entity.TemplateAsBuilding != null && Entity.TemplateAsBuilding.resourceStorageAmount > 0)
        {
            resourceCap = Entity.TemplateAsBuilding.resourceStorageAmount;

            if (modelAnimation != null)
            {
                fullnessAnim = modelAnimation["fill"];
                if (fullnessAnim != null)
                {
                    // Zero speed stops the fill clip from advancing by itself; only OnUpdate
                    // changes its time.
                    fullnessAnim.normalizedSpeed = 0f;

                    resourceType = Entity.TemplateAsBuilding.resourceStorageType;

                    resourceStorage = Entity.FindComponent<EntityResourceStorage>();
                    if (resourceStorage != null)
                    {
                        resourceStorage.Resources.Changed += HandleResourceChanged;

                        // An initial sync with delta 0 makes the fill match the stock already
                        // stored at start.
                        HandleResourceChanged(resourceType, resourceStorage.Resources.Get(resourceType), 0);
                    }

                }
            }
        }
    }

    void OnDestroy()
    {
        if (Entity != null)
        {
            Entity.Status.ReceivedAttack -= BuildingAttacked;
        }
        if (resourceStorage != null)
        {
            resourceStorage.Resources.Changed -= HandleResourceChanged;
        }
    }

    void BuildingAttacked(EntityStatus obj, AttackData data)
    {
        // The Unity object checks skip the trigger when this component or the animator has already
        // been destroyed but the event still fires.
        if (this && animator && useAnimator)
        {
            animator.SetTrigger(DAMAGE_RECEIVED_TRIGGER);
            animator.SetFloat(HEALTH_RATIO_PARAMETER, Entity.Status.HealthRatio);
        }
    }

    public bool IsPlayingAnimation(string animationId)
    {
        if (modelAnimation != null)
        {
            AnimationState clipState = modelAnimation[animationId];
            if (clipState != null)
            {
                return modelAnimation.IsPlaying(animationId);
            }
        }

        return false;
    }

    public bool PlayAnimation(string animationId, WrapMode wrapMode, bool randomTime, AbilityTemplate ability = null, bool forceStart = false)
    {
        // Disable animations for buildings under construction.
        if (Entity != null && Entity.Building != null )
        {
            // While building or upgrading, any clip is rewound and the call reports false.
            if (Entity.Building.BeingUpgraded || Entity.Building.BeingBuilt)
            {
                StopAnimation();
                return false;
            }
        }

        bool hasClip = false;
        if (modelAnimation != null)
        {
            AnimationState clipState = modelAnimation[animationId];
            if (clipState != null)
            {
                // A clip already playing keeps its position unless forceStart restarts it.
                if (!modelAnimation.IsPlaying(animationId) || forceStart)
                {
                    if (randomTime && Entity != null)
                    {
                        // A random start point comes from the world's unsynced random source.
                        clipState.normalizedTime = Entity.World.UnSyncedRandom.Range(0f, 1f);
                    }
                    clipState.wrapMode = wrapMode;
                    modelAnimation.Play(animationId);
                    AnimEventHook.TriggerAnimationStarted(animationId);
                }
                // True whenever the clip exists, even if it was already playing and not restarted.
                hasClip = true;
            }
        }
        return hasClip;
    }

    public bool ArmAnimation()
    {
        bool hasClip = false;
        if (modelAnimation != null)
        {
            AnimationState clipState = modelAnimation["Arm"];
            if (clipState != null)
            {
                // Forward speed plays Arm; DisarmAnimation reuses the same clip at speed -1.
                clipState.speed = 1f;
                Logger.DebugCh("anim", ConfigUtils.GetId(Entity.Template) + " " + Entity.Id + " cross fade to Arm");
                modelAnimation.CrossFade("Arm",0.1f);
                hasClip = true;
            }
            else
            {
                StopAnimation();
            }
        }
        return hasClip;
    }

    public void DisarmAnimation()
    {
        if (modelAnimation != null)
        {
            AnimationState clipState = modelAnimation["Arm"];
            if (clipState != null)
            {
                clipState.speed = -1f;
                if (!modelAnimation.IsPlaying("Arm"))
                {
                    // Starting from the end lets the reversed clip run back to its start; if Arm
                    // is already playing, only its direction flips.
                    clipState.normalizedTime = 1f;
                    modelAnimation.Play("Arm");
                }
            }
            else if (modelAnimation.clip != null && !modelAnimation.IsPlaying(modelAnimation.clip.name))
            {
                // Without an Arm clip, the model fades back to its default clip unless that is
                // already playing.
                modelAnimation.CrossFade(modelAnimation.clip.name,.25f);
            }
        }
    }

    public void StopAnimation()
    {
        // An Attack clip is never interrupted here. The stopped event fires only when something
        // was playing and got rewound.
        if (modelAnimation != null && modelAnimation.isPlaying && !modelAnimation.IsPlaying("Attack"))
        {
            modelAnimation.Rewind();
            AnimEventHook.TriggerAnimationStopped();
        }
    }

    public void ForceDisableAnimation()
    {
        if (modelAnimation != null)
        {
            modelAnimation.enabled = false;
        }
        if (animator != null)
        {
            animator.enabled = false;
        }
    }

    public void Pause(bool paused)
    {
        if (animator != null)
        {
            if (paused)
            {
                if (!isPaused)
                {
                    prePauseSpeed = animator.speed;
                }
                animator.speed = 0f;
                isPaused = true;
            }
            else
            {
                // Restores the saved speed; it starts at 0, so unpausing before any pause sets
                // speed 0.
                isPaused = false;
                animator.speed = prePauseSpeed;
            }
        }
    }

}
