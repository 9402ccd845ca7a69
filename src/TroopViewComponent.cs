/*
 * Drives the on-screen model of a troop entity, choosing between a main and an optional alternate
 * sub-view and keeping that choice in sync with the entity's form changes. OnInit must run after
 * Awake, because it relies on the sub-view, transform and original scale that Awake captures;
 * OnInit then subscribes to world and status events that OnRelease unsubscribes again. Each frame
 * Update eases the transform toward the entity's projected position, steers the active sub-view's
 * rotation, counts down pending form-change animations and updates a technique-ready overlay. On
 * death, OnKilled starts a delayed removal that may spawn a follow-along overlay and finally parks
 * the object off-screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using com.torvinex.wolf.config;

using UnityEngine;

public sealed class TroopViewComponent : ViewComponent
{
    public const string SFX_ASC = "change_asc";
    public const string SFX_DES = "change_des";
    public const string SFX_BEAM_UP = "beam_up";

    /// <summary>
    /// Node whose local scale is multiplied by the template's view scale factor; falls back to the
    /// root transform when not assigned.
    /// </summary>
    [SerializeField]
    private Transform scaleNode;
    /// <summary>
    /// True from OnInit until the entity's abilities stop reporting it busy; while set, Update
    /// moves the troop but leaves its orientation alone.
    /// </summary>
    private bool spawningState;
    private Vector3 originalScale;

    /// <summary>
    /// A value of zero or more overrides the template's death removal delay; the default of -1
    /// defers to the template.
    /// </summary>
    [SerializeField]
    float destroyDelayOnDeath = -1f;

    /// <summary>
    /// Fraction of the remaining distance covered per frame when the troop is within five units of
    /// its projected position.
    /// </summary>
    [SerializeField]
    private float LerpFallbackFactor = 0.25f;

    /// <summary>
    /// Blend factor used to slerp the sub-view toward the target orientation when the turn is
    /// large.
    /// </summary>
    [SerializeField]
    private float OrientationLerpRotationFactor = 0.125f;

    private Transform Transform;
    /// <summary>
    /// Damage VFX nodes that already hold a spawned effect, so repeated health changes never stack
    /// a second effect on the same node.
    /// </summary>
    private HashSet<GameObject> occupiedDamageNodes;
    /// <summary>
    /// Set once the first OnKilled has run; it keeps the death sequence from starting twice and
    /// stops Update from moving the troop.
    /// </summary>
    private bool deathPlayed;

    public TroopSubViewComponent MainSubView;
    public TroopSubViewComponent AltSubView;

    /// <summary>
    /// Either MainSubView or AltSubView; it receives animation, VFX and orientation updates, and
    /// the other one is deactivated.
    /// </summary>
    public TroopSubViewComponent activeSubView { get; private set; }

    private TechniqueTapController tapController;
    public event Action SubviewChanged;

    private TroopViewAnimationComponent animationComponent;
#region DEATHEFFECT
    private GameObject deathTransformFollow;
    private GameObject deathOverlay;
    private SpeechBubble activeSpeechBubble;
    /// <summary>
    /// Set when the delayed removal finishes, which stops the death overlay from following the
    /// troop further.
    /// </summary>
    private bool fullyDead = false;

    private GameObject defensiveTroopMarker;

    /// <summary>
    /// True when there is no entity or the entity is still alive.
    /// </summary>
    public override bool Removable
    {
        get { return Entity == null || Entity.Status.Alive; }
    }
#endregion

    /// <summary>
    /// Receives animation sound events from both sub-views, but only when PlayEventSounds is true.
    /// </summary>
    public Action<string> OnSoundEvent;
    public bool PlayEventSounds { get; set; }

    /// <summary>
    /// A main sub-view is created when none is assigned, so later code can count on MainSubView.
    /// originalScale is captured here, before OnInit applies the template scale factor, so that the
    /// factor multiplies the authored scale and does not compound it.
    /// </summary>
    private void Awake()
    {
        if (MainSubView == null)
        {
            Logger.Warn("No main sub view component on " + gameObject);
            MainSubView = gameObject.AddComponent<TroopSubViewComponent>();
        }

        SetActiveSubview(true);

        Transform = transform;

        if (scaleNode == null)
        {
            scaleNode = transform;
        }

        originalScale = scaleNode.localScale;

        if (MainSubView != null) MainSubView.OnSoundEvent += SoundEventHandler;
        if (AltSubView != null) AltSubView.OnSoundEvent += SoundEventHandler;
    }

    public void SetAnimationParameter(string paramName, bool value)
    {
        if (activeSubView && activeSubView.modelAnimator)
        {
            activeSubView.modelAnimator.SetBoolIfExists(paramName, value);
        }
    }

    public void SetAnimationTrigger(string paramName)
    {
        if (activeSubView && activeSubView.modelAnimator)
        {
            activeSubView.modelAnimator.SetTriggerIfExists(paramName);
        }
    }

    /// <summary>
    /// Passing IsInAltForm as the "main" argument flips the form: in alt form it selects main,
    /// otherwise it selects alt.
    /// </summary>
    public void ToggleActiveSubview(bool playSound)
    {
        SetActiveSubview(IsInAltForm, playSound);
    }

    /// <summary>
    /// Sets _altForm to !main even when no AltSubView exists, in which case the main view stays
    /// active. The new view copies the old view's local rotation so the troop keeps its facing, and
    /// VFX and state saving are moved over to it. Each view's animator gets invertChangeforms
    /// (false for main, true for alt) so the two can mirror the same change-form animation, and
    /// SubviewChanged fires at the end.
    /// </summary>
    internal void SetActiveSubview(bool main, bool playSound = false)
    {
        _altForm = !main;

        TroopSubViewComponent currentSubView = activeSubView;

        if (activeSubView != null)
        {
            activeSubView.StopVFX();
            activeSubView.DisableStateSaver();
        }

        if (!main && AltSubView != null)
        {
            activeSubView = AltSubView;
        }
        else
        {
            activeSubView = MainSubView;
        }

        if (activeSubView != null)
        {
            if (currentSubView != null)
            {
                activeSubView.transform.localRotation = currentSubView.transform.localRotation;
            }
            activeSubView.StartVFX();
        }

        MainSubView.SetActiveIfExists(activeSubView == MainSubView);
        AltSubView.SetActiveIfExists(!main);

        if (activeSubView != null)
        {
            activeSubView.EnableStateSaver();
        }

        if (MainSubView && MainSubView.modelAnimator)
        {
            MainSubView.modelAnimator.SetBoolIfExists("invertChangeforms", false);
        }

        if (AltSubView && AltSubView.modelAnimator)
        {
            AltSubView.modelAnimator.SetBoolIfExists("invertChangeforms", true);
        }

        if (SubviewChanged != null)
        {
            SubviewChanged();
        }
    }

    /// <summary>
    /// Entity is dereferenced for the pause and attack subscriptions before the null check below,
    /// so it has to be set before this runs.
    /// </summary>
    public override void OnInit()
    {
        spawningState = true;
        occupiedDamageNodes = new HashSet<GameObject>();
        Entity.World.PauseChanged += HandlePauseChanged;
        if (GameFeatures.Instance.Display_BattleEffects)
        {
            Entity.Status.ReceivedAttack += HandleReceivedAttack;
        }

        if (Entity != null)
        {
            // Snaps to the projected position and orientation at once, so the first Update starts
            // from the right place and does not lerp in from the prefab origin.
            Transform.position = Entity.ProjectedViewPosition;
            var qrot = Entity.ProjectedViewOrientation;
            if (qrot.IsValid())
            {
                activeSubView.transform.rotation = qrot;
            }
            Entity.Status.HealthChanged += HandleHealthChanged;
        }

        if (MainSubView != null)
        {
            MainSubView.SetEntity(Entity);
        }
        if (AltSubView != null)
        {
            AltSubView.SetEntity(Entity);
        }

        animationComponent = gameObject.AddMissingComponent<TroopViewAnimationComponent>();
        animationComponent.OnInit(Entity, this);

        // Example: a scale factor of 1.5 on an authored scale of (1,1,1) gives (1.5,1.5,1.5). Only
        // the sub-view that is currently active starts its VFX set.
        TroopTemplate troopTemplate = Entity.TemplateAsTroop;
        if (troopTemplate != null && TroopUtils.GetView(troopTemplate) != null)
        {
            scaleNode.localScale = originalScale * TroopUtils.GetView(troopTemplate).scaleFactor;

            if (MainSubView != null)
            {
                MainSubView.SetVFXSet(TroopUtils.GetMainVFXSet(troopTemplate), activeSubView == MainSubView);
            }
            if (AltSubView != null)
            {
                AltSubView.SetVFXSet(TroopUtils.GetAltVFXSet(troopTemplate), activeSubView == AltSubView);
            }
        }

        if (Entity.FormChange != null)
        {
            // Warns when the entity can change form but the view lacks an alternate sub-view or a
            // change-form technique.
            if (Entity.FormChange.CanChangeForm && !CanChangeForm(Entity.TemplateAsTroop))
            {
                Logger.WarnCh("anim", Entity.TemplateAsTroop.id + " requires changeform, but view does not provide one", this);
            }
            Entity.FormChange.ChangedForm += HandleChangedForm;

            // A troop that is still entering plays its entrance change-form with a 0.001 s
            // duration, so the countdown in UpdateFormChange ends on the next frame;
            // HandleChangedForm suppresses the sound while the entity is entering.
            if (Entity.IsEnterring())
            {
                if (Entity.TemplateAsTroop != null)
                {
                    var entranceTmpl = TroopUtils.GetEntrance(Entity.TemplateAsTroop);
                    if (entranceTmpl != null && entranceTmpl.changeForm != null)
                    {
                        HandleChangedForm(entranceTmpl.changeForm, true, false, true, 0.001f);
                    }
                }
            }
        }

        tapController = RootUI.Instance.GetComponentInChildren<TechniqueTapController>();

        if (Entity.TemplateAsTroop.troopUpgradePath != null &&
            Entity.TemplateAsTroop.troopUpgradePath.troopIdentity != null &&
            Entity.TemplateAsTroop.troopUpgradePath.troopIdentity.personality != null)
        {
            var p = Entity.TemplateAsTroop.troopUpgradePath.troopIdentity.personality;
            // A group is registered when its trigger's battle flag equals whether the world is
            // non-peaceful, or when the world is peaceful and the trigger's canvas flag equals
            // whether the user owner is the user player.
            foreach (var g in p.speechBubbleGroups)
            {
                if (g.trigger != null && (((Entity.World.Owners.UserOwner != null && Entity.World.Owners.UserOwner.IsUserPlayer())
                    == g.trigger.canvas && Entity.World.Setup.IsPeaceful)
                    || (!Entity.World.Setup.IsPeaceful == g.trigger.battle)))
                {
                    Entity.World.Triggers.AddTrigger(ShowSpeechBubble, g.trigger.events, g);
                }
            }
        }
        

        // defensive marker
        if (Entity != null && Entity.World != null && Entity.World.Setup != null && !Entity.World.Setup.IsPeaceful
            && Entity.Owner != null && Entity.Owner.Faction != null && Entity.Owner == Entity.World.DefensiveOwner)
        {
            // Reached only in non-peaceful worlds, for troops owned by the world's defensive
            // owner; the marker is parented at the troop's local origin so it moves with the
            // troop.
            var asset = Entity.Owner.Faction.defensiveTroopMarker;
            if (asset != null)
            {
                var go = ResourceLoader.Instance.Load(asset);
                if (go)
                {
                    defensiveTroopMarker = UnityEngine.Object.Instantiate(go) as GameObject;
                    defensiveTroopMarker.transform.SetParent(this.transform);
                    defensiveTroopMarker.transform.localPosition = Vector3.zero;
                }
            }
        }
    }

    /// <summary>
    /// The this check covers a view object that has already been destroyed. Only one bubble is
    /// shown at a time, and back-from-battle events are ignored unless the troop's canvas
    /// navigation reports that it is back from battle.
    /// </summary>
    void ShowSpeechBubble(WorldEvent worldEvent, object context)
    {
        if (this && Entity != null && !Entity.IsRemoved && Entity.Status.Alive && activeSpeechBubble == null)
        {
            if (worldEvent is WorldBackFromBattleEvent)
            {
                var nav = Entity.FindComponent<CanvasTroopNav>();
                if (nav == null || !nav.IsBackFromBattle)
                {
                    return;
                }
            }

            activeSpeechBubble = Session.Instance.SpeechBubbles.TryShow(context as SpeechBubbleGroupTemplate, transform);
        }
    }

    /// <summary>
    /// Each configured threshold maps by position to a damage node index. Example: with thresholds
    /// 0.75 and 0.5 and a health ratio of 0.6, only node 0 gets an effect; at 0.4, node 1 gets one
    /// and node 0 is skipped because it is already occupied.
    /// </summary>
    void HandleHealthChanged(EntityStatus status)
    {
        var vfxSet = TroopUtils.GetMainVFXSet(status.TemplateAsTroop);
        if (vfxSet == null || vfxSet.vfx == null)
        {
            return;
        }

        int vfxFetchIndex = 0;
        foreach (var healthThreshold in Config.Globals.vfxDamageHealthThresholds)
        {
            var healthThresholdNormalized = (float)healthThreshold;
            if (status.HealthRatio < healthThresholdNormalized)
            {
                var vfxTemplate = vfxSet.vfx.Find(a => a.vfxType == VFXNodeType.Damage);
                if(vfxTemplate != null && vfxTemplate.vfxEffect != null)
                {
                    // Damage nodes are always taken from the main sub-view, whichever view is
                    // active.
                    ICollection<GameObject> nodes = (MainSubView.VFXNodeHolder != null) ? (MainSubView.VFXNodeHolder.FxNodes) : null;
                    var node = VFXUtils.GetNodeOfType(nodes, VFXNodeType.Damage, vfxFetchIndex);

                    if (node != null && !occupiedDamageNodes.Contains(node))
                    {
                        var go = ResourceLoader.Instance.Load(vfxTemplate.vfxEffect);
                        if (go)
                        {
                            var instance = UnityEngine.Object.Instantiate(go, node.transform.position, node.transform.rotation) as GameObject;
                            instance.transform.SetParent(node.transform);

                            occupiedDamageNodes.Add(node);
                        }
                    }
                }
            }

            vfxFetchIndex++;
        }
    }

    /// <summary>
    /// Mirrors the OnInit subscriptions. Removing a handler that was never added, such as
    /// ReceivedAttack when battle effects are off, does nothing in C#.
    /// </summary>
    public override void OnRelease()
    {
        base.OnRelease();

        if (Entity != null)
        {
            Entity.Status.ReceivedAttack -= HandleReceivedAttack;
            Entity.World.PauseChanged -= HandlePauseChanged;
            Entity.Status.HealthChanged -= HandleHealthChanged;
            if (Entity.World != null)
            {
                Entity.World.Triggers.RemoveTrigger(ShowSpeechBubble);
            }
            if (Entity.FormChange != null)
            {
                if (Entity.FormChange.CanChangeForm && !CanChangeForm(Entity.TemplateAsTroop))
                {
                    Logger.WarnCh("anim", Entity.TemplateAsTroop.id + " requires changeform, but view does not provide one", this);
                }
                Entity.FormChange.ChangedForm -= HandleChangedForm;
            }
        }

        if (animationComponent)
        {
            animationComponent.OnRelease();
        }

        if (troopOverlay != null)
        {
            Destroy(troopOverlay);
            troopOverlay = null;
        }
    }

    void Update()
    {
        // A removed entity that uses shuttle navigation has its whole view object destroyed at
        // once, without a death sequence.
        if (Entity != null && Entity.IsRemoved && Entity.Navigation is ShuttleNavigation)
        {
            Destroy(gameObject);
        }
        else if (Entity != null && !deathPlayed && !Entity.IsRemoved && !Entity.World.Paused)
        {
            UpdateFormChange(Time.deltaTime);

            var projectedVPos = Entity.ProjectedViewPosition;

            var posChanged = (projectedVPos != Transform.position);
            var deltaP = projectedVPos - Transform.position;
            // dist is squared, so the 25 below means five world units.
            var dist = deltaP.sqrMagnitude;
            // if there is no big distance - use gradual factor transition update as fallback;
            // else - stick to the target position, to not to stack behind other troops

            if (dist <= 25f)
            {
                // Example: with a factor of 0.25 and an offset of (2,0,0), the troop moves 0.5
                // units this frame and 0.375 the next, closing in geometrically.
                var newPosition = Transform.position + deltaP * LerpFallbackFactor;
                Transform.position = newPosition;
            }
            else
            {
                Transform.position = projectedVPos;
            }

            if (spawningState)
            {
                if (!Entity.Status.BusyFor(Entity.Abilities))
                {
                    spawningState = false;
                }
            }
            else
            {
                // Orientation is applied to the active sub-view and not to the root, so root
                // position and sub-view facing stay separate.
                var subViewT = activeSubView.Transform;

                var projectedViewOrientation = Entity.ProjectedViewOrientation;
                if (projectedViewOrientation.IsValid())
                {
                    // If the root rotation and the target differ enough (dot below 0.95), the
                    // sub-view rotation is blended toward the target; otherwise the target is
                    // applied directly.
                    if (Quaternion.Dot(Transform.rotation, projectedViewOrientation) < 0.95f)
                        projectedViewOrientation = Quaternion.Slerp(subViewT.rotation, projectedViewOrientation, OrientationLerpRotationFactor);

                    subViewT.rotation = projectedViewOrientation;
                }

            }

            activeSubView.UpdateVFX(posChanged);
            activeSubView.UpdateAnimation();

            if (GameFeatures.Instance.TechniqueTap_HighlightTroopWhenReady)
            {
                UpdateTechniqueReadyVisualisation(projectedVPos);
            }
        }
        
        // Runs even after death, so the death overlay keeps tracking its follow target until the
        // delayed removal sets fullyDead.
        if(deathOverlay != null && deathTransformFollow != null && !fullyDead)
        {
            deathOverlay.transform.position = deathTransformFollow.transform.position;
        }
    }

    /// <summary>
    /// Shows the overlay only for a live troop of the offensive owner that has enough mana for its
    /// technique, while no troop is selected in the tap controller, a technique may be deployed and
    /// the navigation does not ask to hide it.
    /// </summary>
    void UpdateTechniqueReadyVisualisation(Vector3 pos)
    {
        var show = false;

        if (Entity != null && Entity.Status.Alive && Entity.World != null && Entity.World.AttackerState != null && Entity.Owner == Entity.World.OffensiveOwner && tapController != null)
        {
            show = Entity.World.AttackerState.HasEnoughManaForTechnique(Entity);
            show &= tapController.GetSelectedTroop() == null;
            show &= Entity.World.MayDeployTechnique();
            show &= Entity.Navigation == null || !Entity.Navigation.ShoudlHideOverlay();
        }

        if (show)
        {
            if (troopOverlay == null && tapController != null)
            {
                var prefab = tapController.BuildingOverlayPrefab;

                if (prefab != null)
                {
                    troopOverlay = Instantiate(prefab);
                }
            }

            if (troopOverlay != null)
            {
                troopOverlay.transform.position = pos;
            }

            // prevShow makes the hide branch run only on the frame the condition turns false, not
            // every frame.
            prevShow = true;
        }
        else if (prevShow)
        {
            prevShow = false;

            if (troopOverlay != null)
            {
                Destroy(troopOverlay);
                troopOverlay = null;
            }
        }
    }

    /// <summary>
    /// Created lazily from the tap controller's overlay prefab. It is a separate, unparented
    /// object, so every release and death path destroys it explicitly.
    /// </summary>
    private GameObject troopOverlay;
    private bool prevShow;

    /// <summary>
    /// Both sub-views are paused, including the inactive one, so a later switch does not resume an
    /// animation in the wrong state.
    /// </summary>
    void HandlePauseChanged(bool paused)
    {
        if (AltSubView != null)
        {
            AltSubView.Pause(paused);
        }
        if (MainSubView != null)
        {
            MainSubView.Pause(paused);
        }
    }

#region DEATH
    /*
    * Death fallback: stops the animations and tips the troop over.
    */
    IEnumerator FallbackDeath()
    {
        // stop every animation
        activeSubView.StopAnimation();

        // Tips over only a troop that is still roughly upright. The loop rotates 5 degrees about
        // -X each frame for 18 frames, ending at 85 degrees from the starting rotation.
        if (Transform.up.y > 0.1f)
        {
            var angle = Transform.localRotation;
            for (int step = 0; step < 90; step += 5)
            {
                Transform.localRotation = angle * Quaternion.AngleAxis((float)step, new Vector3(-1, 0, 0));
                yield return null;
            }
        }

        if (troopOverlay != null)
        {
            Destroy(troopOverlay);
            troopOverlay = null;
        }
        if (defensiveTroopMarker != null)
        {
            Destroy(defensiveTroopMarker);
            defensiveTroopMarker = null;
        }
    }

    /*
    * public unit dead callback, will trigger "Delayed Destroy" coroutine
    */
    public override void OnKilled()
    {
        // The active sub-view is told about the death on every call, but the Defeated flag and
        // removal timing run only the first time.
        base.OnKilled();

        activeSubView.OnKilled();

        if (!deathPlayed)
        {
            if (activeSubView.modelAnimator)
            {
                activeSubView.modelAnimator.SetBoolIfExists("Defeated", true);
            }

            // Example: a serialized delay of 2 removes the troop after 2 s whatever the template
            // says. At the default of -1, a template delay of 0 starts no removal coroutine at
            // all.
            if (destroyDelayOnDeath >= 0)
                StartCoroutine(DestroyDelayed(destroyDelayOnDeath));
            else
            {
                var troopView = TroopUtils.GetView(Entity.TemplateAsTroop);
                if (troopView != null && troopView.deathRemovalDelay > 0f)
                {
                    StartCoroutine(DestroyDelayed(troopView.deathRemovalDelay));
                }
            }

            deathPlayed = true;
        }

        if (troopOverlay != null)
        {
            Destroy(troopOverlay);
            troopOverlay = null;
        }
        if (defensiveTroopMarker != null)
        {
            Destroy(defensiveTroopMarker);
            defensiveTroopMarker = null;
        }
    }

    /*
    * "Delayed Destroy" coroutine,
    */
    IEnumerator DestroyDelayed(float delay)
    {
        if (troopOverlay != null)
        {
            Destroy(troopOverlay);
            troopOverlay = null;
        }
        if (defensiveTroopMarker != null)
        {
            Destroy(defensiveTroopMarker);
            defensiveTroopMarker = null;
        }

        // The overlay and its beam-up sound appear at the start of the delay, before the troop is
        // moved away.
        var tv = TroopUtils.GetView(Entity.TemplateAsTroop);
        if (tv != null && tv.deathRemovalOverlay != null)
        {
            if (activeSubView != null && activeSubView.VFXNodeHolder != null)
            {
                if (activeSubView.VFXNodeHolder.FxNodes != null)
                {
                    foreach (var go in activeSubView.VFXNodeHolder.FxNodes)
                    {
                        // Prefers the first VFX node whose name starts with fx_ground as the
                        // anchor for the overlay; the troop itself is the fallback.
                        if (go.name.StartsWith("fx_ground"))
                        {
                            deathTransformFollow = go;
                            break;
                        }
                    }
                }
            }

            // fallback, just follow our troop.
            if (deathTransformFollow == null)
            {
                deathTransformFollow = gameObject;
            }

            var deathEffect = EntityModelFactory.Instance.GetModelForAsset(tv.deathRemovalOverlay, deathTransformFollow.transform.position, true);
            if (deathEffect != null)
                deathOverlay = deathEffect.gameObject;

            Sound.PostEvent(SFX_BEAM_UP);
        }

        // After the delay, the object is parked at the off-screen location instead of being
        // destroyed, and fullyDead stops the overlay from following it.
        yield return new WaitForSeconds(delay);
        fullyDead = true;
        Transform.position = Constants.OFFSCREEN_LOCATION;
    }

#endregion

    /*
    * actions on unit damage
    * 
    * vfx:    a "hit" vfx based on damage position will be shown, when damaged too often in a time-space,
    *         this to avoid permanent fx-spawning, despite already heavily damaged unit
    * sound:  sound bank is supposed to ensure the "hit" sounds aren't played to frequently
    */
    private float lastReceivedAttackTime;

    /// <summary>
    /// The sub-view is told about every hit with positive damage. Only the shared hit VFX below is
    /// throttled.
    /// </summary>
    void HandleReceivedAttack(EntityStatus status, AttackData attackData)
    {
        if (attackData.Damage > 0)
        {
            if (MainSubView != null)
            {
                MainSubView.ReceivedAttack(status, attackData);
            }

            float currentTime = Time.time;

            // The timestamp moves only when an effect is shown. Example: hits at 0 s, 0.2 s and
            // 0.4 s show effects at 0 s and 0.4 s, because 0.4 − 0 is more than 0.33.
            var skipAttackVFX = (currentTime - lastReceivedAttackTime <= 0.33f);
            if (skipAttackVFX)
            {
                return;
            }

            lastReceivedAttackTime = currentTime;

            var vfxEffect = Config.Shared.globals.troopDamage;
            // WorldViewFilter may also refuse the attacked VFX; a refusal counts as shown for the
            // throttle, because the timestamp has already moved.
            if (vfxEffect != null && WorldViewFilter.TryTrigger(WorldVFXType.Attacked, 10))
            {
                var pos = TileViewUtils.ModelToView(attackData.Position);
                Model instance = EntityModelFactory.Instance.GetModelForAsset(vfxEffect, pos, true);
                if (instance != null)
                {
                    Attachment.AttachTo(instance.gameObject, transform);
                }
            }
        }
    }

    /// <summary>
    /// Set only by SetActiveSubview, so it reflects the sub-view currently shown, not the form the
    /// entity has asked for.
    /// </summary>
    public bool IsInAltForm { get { return _altForm; } }
    private bool _altForm;

    /// <summary>
    /// Remaining change-form animation time; UpdateFormChange counts it down, and a positive value
    /// means a change is in progress.
    /// </summary>
    public float formChangeTime = 0;
    /// <summary>
    /// When true, the sub-view flips once the countdown ends, which lets the active view's
    /// transform animation finish first.
    /// </summary>
    bool switchSubViewAfterChangeFormAnimation;

    /// <summary>
    /// With the tick rate enabled, time runs at 1/TickRate of real time, so a tick rate of 2 makes
    /// a 1 s animation take 2 s. The flip fires only on the frame the timer crosses zero, because
    /// later frames fail the positive check.
    /// </summary>
    public void UpdateFormChange(float deltaTime)
    {
        if (formChangeTime > 0)
        {
            if (GameFeatures.Instance.Technique_TickRateEnabled)
            {
                formChangeTime -= deltaTime / GameFeatures.Instance.Technique_TickRate;
            }
            else
            {
                formChangeTime -= deltaTime;
            }

            if (formChangeTime <= 0 && switchSubViewAfterChangeFormAnimation)
            {
                SetActiveSubview(IsInAltForm);
            }
        }
    }

    /// <summary>
    /// Also handles a request back to main form while a countdown is still running. Its flag
    /// recomputation then comes out false when main is active, which cancels the pending flip to
    /// alt.
    /// </summary>
    void HandleChangedForm(FormChangeTemplate template, bool toAltForm, bool forTechnique, bool forEntrance, float animationDuration)
    {
        if ((toAltForm != IsInAltForm) || ((!toAltForm && !IsInAltForm) && formChangeTime > 0))
        {
            // if we don't have sensible transformation animations, make the switch now
            if (!activeSubView.ContainsTransformAnimations())
            {
                // Without transform animations the view flips at once.
                // SetActiveSubview(IsInAltForm) acts as a toggle.
                SetActiveSubview(IsInAltForm);
            }

            // True when the active view is not yet the one for the requested form, so the flip
            // happens when the countdown ends.
            switchSubViewAfterChangeFormAnimation = (activeSubView != (!toAltForm ? MainSubView : AltSubView));

            formChangeTime = animationDuration;
            // Sound is suppressed while entering; change_asc marks a change to main form and
            // change_des a change to alt form.
            var playSfx = !Entity.IsEnterring();
            if (formChangeTime > 0)
            {
                if (playSfx)
                {
                    var sfx = SFX_ASC;
                    if (toAltForm)
                    {
                        sfx = SFX_DES;
                    }

                    PostSoundEvent(sfx);
                }
                activeSubView.PlayChangeFormAnimation(animationDuration, toAltForm, forTechnique);
            }
        }
    }

    void PostSoundEvent(string sfx)
    {
        if (this)
        {
            GameObject go = null;
            // The troop is passed as the sound's game object outside battle setups, or in any
            // world when the feature flag asks for it; otherwise null is passed.
            if ((Entity != null && Entity.World != null && Entity.World.BattleSetup == null) || GameFeatures.Instance.Battle_Change_SFX_On_Troop)
            {
                go = gameObject;
            }

            Sound.PostEvent(sfx, go);
        }
    }

    /// <summary>
    /// Inverts its argument because SetActiveSubview takes "main", not "alt".
    /// </summary>
    void HandleSwappedForm(bool altForm)
    {
        SetActiveSubview(!altForm);
    }

    /// <summary>
    /// Requires both sub-views and a technique with a change-form entry; a null template gives
    /// false.
    /// </summary>
    public bool CanChangeForm(TroopTemplate troopTemplate)
    {
        if (troopTemplate == null)
        {
            return false;
        }

        if (MainSubView == null ||
            AltSubView == null)
        {
            return false;
        }

        var tech = EntityConfigUtils.GetTechnique(troopTemplate);
        return tech != null && tech.changeForm != null;
    }

    void SoundEventHandler(AnimationEvent animationEvent)
    {
        if (animationEvent == null)
            return;

        if (PlayEventSounds)
            PostSoundEvent(animationEvent.stringParameter);
    }
}
