/*
 * Holds an entity's navigation state: a current target entity, a travel point and a per-tick
 * velocity. Each tick, ApplyNavigation steps the entity toward targetPosition and clears
 * Travelling once it is within arrival range. The projected view helpers repeat that step using
 * the time elapsed since the last frame, so rendering can interpolate between ticks. FindTarget
 * tries one ability first and then falls back to the others, each through FindTargetForAbility,
 * which scores every entity in the world. AnnounceWhenAttackedByTroop and OnRemoved add and remove
 * the attack handler, and most other members are virtual hooks for subclasses.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class EntityNavigation : EntityComponent {
    /// <summary>
    /// Read through TargetEntity and changed only through SetTargetEntity, which applies the
    /// high-priority rule.
    /// </summary>
    protected TileEntity _targetEntity;
    /// <summary>
    /// When non-empty, these tags replace the ability's own preferences during target scoring.
    /// </summary>
    protected string[] _overridePreferences = null;
    /// <summary>
    /// Records the highPriority flag of the last target change and decides whether a later soft
    /// change may replace that target.
    /// </summary>
    private bool highPrioTarget;
    private bool _travelling;
    /// <summary>
    /// Only CheapenWalls sets this, and nothing in this class clears it.
    /// </summary>
    protected bool wallsAreCheaper;
    
    public override TileEntity TargetEntity {
        get {
            return _targetEntity;
        }
    }
    
    /// <summary>
    /// Scales the template speed inside WalkSpeed; the default of 1 leaves that speed unchanged.
    /// </summary>
    public float WalkSpeedMultiplier = 1;
    
    /// <summary>
    /// Holds the displacement for one tick, not a per-second rate; ApplyNavigation and SetVelocity
    /// set it.
    /// </summary>
    public Vector3 Velocity { get; protected set; }
    
    public Vector3 VelocityAsUnitsPerSecond {
        get {
            // Converts the per-tick displacement into a per-second rate using the fixed tick
            // constant.
            return Velocity * Constants.ONE_OVER_DELTA_TIME;
        }
    }
    
    public string[] PrimaryPreferences {
        get {
            // An override wins whenever it is non-null, even when it is empty. Without one, this
            // returns the primary ability's preferences, or null when there are no abilities or no
            // primary ability.
            return _overridePreferences ?? ((Abilities == null || Abilities.PrimaryAbility == null) ? null : Abilities.PrimaryAbility.preferences);
        }
    }
    
    public float CalculateSpeedInUnitsPerSecond() {
        // Returns 0 while the entity is not travelling, so a Velocity left over from an earlier
        // tick is not reported as speed.
        return Travelling ? this.VelocityAsUnitsPerSecond.magnitude : 0;
    }
    
    /// <summary>
    /// Passing the current target again changes nothing, and highPrioTarget keeps its earlier
    /// value.
    /// </summary>
    public virtual void SetTargetEntity(TileEntity value, bool soft = false, bool highPriority = false) {
        if (_targetEntity != value) {
            // A soft request cannot replace a high-priority target while the primary ability can
            // still be cast at it. A non-soft request always replaces the target.
            if (soft && highPrioTarget && Abilities.CanCastToTarget(_targetEntity, Abilities.PrimaryAbility)) {
                return;
            }
            _targetEntity = value;
            highPrioTarget = highPriority;
        }
    }
    
    public bool IsCurrentTargetHighPriority() {
        return highPrioTarget;
    }
    
    public string[] OverridePreferences {
        get {
            return _overridePreferences;
        }
        set {
            _overridePreferences = value;
            OnPreferenceOverrideChanged();
        }
    }
    
    protected virtual void OnPreferenceOverrideChanged() {
    }
    
    public Vector3 targetPosition { get; protected set; }
    
    public virtual void SetTravelTarget(Vector3 v) {
        // Travelling is set and the entity turns to face the new point right away, before any
        // movement happens.
        Travelling = true;
        targetPosition = v;
        Position.FacePosition(targetPosition);
        TileLogger.LogNav(this, delegate() {
            return "SetTravelTarget " + v;
        });
    }
    
    public void StopTravelling() {
        Travelling = false;
        TileLogger.LogNav(this, delegate() {
            return "StopTravelling";
        });
    }
    
    public virtual bool Travelling {
        get {
            return _travelling;
        }
        set {
            _travelling = value;
        }
    }
    
    public virtual bool ShoudlHideOverlay() {
        return false;
    }
    
    public virtual bool ReachedTargetPosition() {
        // The arrival radius is the physical radius clamped to the range 0.1 to 0.5. For example,
        // a radius of 0.8 gives 0.5, and a radius of 0.05 gives 0.1.
        return Position.IsInRange(targetPosition, Mathf.Clamp(Position.PhysicalRadius, 0.1f, 0.5f));
    }
    
    protected virtual void ApplyNavigation(float deltaTime) {
        if (Entity != null && Travelling) {
            // The step is capped at WalkSpeed times deltaTime, rounded to three decimals. For
            // example, speed 2 and deltaTime 0.1 cap the step at 0.2. If only 0.15 is left to the
            // target, the whole remaining vector is used, so the entity lands exactly on
            // targetPosition and the arrival check then stops it.
            Velocity = Vector3.ClampMagnitude(targetPosition - Position.Center, ApeMath.Round((WalkSpeed * deltaTime), 3));
            Position.Translate(Velocity);
            Travelling = (!ReachedTargetPosition());
        } else {
            // Zeroing the velocity here keeps VelocityAsUnitsPerSecond at zero while the entity
            // stands still.
            Velocity = Vector3.zero;
        }
    }
    
    public Vector3 GetProjectedViewPosition() {
        float viewTimeSinceFrame = Entity.GetViewTimeSinceFrame();
        return GetProjectedViewPosInternal(viewTimeSinceFrame);
    }
    
    protected virtual Vector3 GetProjectedViewPosInternal(float deltaTime) {
        // Uses the same clamped step as ApplyNavigation, but with the view time since the last
        // frame, so the projection never passes targetPosition. A Busy entity is drawn at its
        // model position.
        if (Travelling && !Busy) {
            Vector3 velocity = Vector3.ClampMagnitude(targetPosition - Position.Center, ApeMath.Round((WalkSpeed * deltaTime), 3));
            return TileViewUtils.ModelToView(CenterPosition + velocity);
        }
        return TileViewUtils.ModelToView(CenterPosition);
    }
    
    public Quaternion GetProjectedViewOrientation() {
        float viewTimeSinceFrame = Entity.GetViewTimeSinceFrame();
        return GetProjectedViewOrientationInternal(viewTimeSinceFrame);
    }
    
    protected virtual Quaternion GetProjectedViewOrientationInternal(float deltaTime) {
        // Rotation is interpolated from the previous facing to the current one. When one of the
        // facings is a zero vector, the cases below decide the result instead.
        Vector3 lastFacing = TileViewUtils.ModelToView(Position.LastFacing);
        Vector3 facing = TileViewUtils.ModelToView(Position.Facing);
        Quaternion result;
        if (lastFacing != Vector3.zero) {
            Quaternion a = Quaternion.LookRotation(lastFacing);
            if (facing != Vector3.zero) {
                Quaternion b = Quaternion.LookRotation(facing);
                // The fraction is the part of a tick elapsed so far; half a tick gives the halfway
                // rotation. Unity's Slerp clamps the fraction to 0..1, so the rotation holds at
                // the current facing after a full tick.
                result = Quaternion.Slerp(a, b, deltaTime / TileWorld.Primary.TickDeltaTime);
            } else {
                // The previous facing exists but the current one is zero, which yields an all-zero
                // quaternion.
                result = new Quaternion(0, 0, 0, 0);
            }
        } else if (facing != Vector3.zero) {
            result = Quaternion.LookRotation(facing);
        } else {
            result = new Quaternion(0, 0, 0, 0);
        }
        return result;
    }
    
    public virtual float WalkSpeed {
        get {
            // The template speed is multiplied by WalkSpeedMultiplier each time this is read, so a
            // change to the multiplier takes effect on the next step.
            return EntityTemplateCommonUtils.GetSpeed(Template) * WalkSpeedMultiplier;
        }
    }
    
    public virtual void NearbyObstacleDestroyed(TileEntity entity, float distance) {
    }
    
    public virtual TileEntity FindTarget(AbilityTemplate preferAbility) {
        // With no preferred ability given, the ability the caster judges best right now is tried
        // first.
        if (preferAbility == null) {
            preferAbility = this.Abilities.GetBestAbilityToUseRightNow();
        }
        TileEntity tileEntity = this.FindTargetForAbility(preferAbility, 0f, false, null, null, -1f);
        AbilityTemplate usedAbility = preferAbility;
        if (tileEntity == null) {
            AbilityTemplate[] abilities = this.Entity.GetAbilities();
            // Stops at the first ability that yields a target, or as soon as the entity or its
            // template is gone. The preferred ability is skipped because it has already been
            // tried.
            for (int i = 0; this.Entity != null && this.Entity.Template != null && tileEntity == null && i < abilities.Length; i++) {
                AbilityTemplate abilityTemplate = abilities[i];
                // Set before the skip check, so after a fruitless search the log names the last
                // ability examined rather than one that found a target.
                usedAbility = abilityTemplate;
                if (abilityTemplate != preferAbility) {
                    tileEntity = this.FindTargetForAbility(abilityTemplate, 0f, false, null, null, -1f);
                }
            }
        }
        TileLogger.Log(this, delegate() {
            return string.Concat(new object[] {
                " EntityNavigation.FindTarget using ability ",
                (usedAbility == null) ? "NONE" : usedAbility.id,
                "(preferAbility ",
                (preferAbility == null) ? "NONE" : preferAbility.id,
                ") target ",
                tileEntity
            });
        });
        return tileEntity;
    }
    
    public virtual void FindAndSetTargetNav(AbilityTemplate preferAbility, bool force = false) {
        // The call is not soft, so it replaces even a high-priority target.
        this.SetTargetEntity(this.FindTarget(preferAbility), false, false);
    }
    
    /// <summary>
    /// Lower scores are better. The base score is the squared distance from this entity, or from
    /// focusPosition when given, minus a quarter of the candidate's threat. Candidates with zero
    /// threat, ones the ability cannot target, and those in toExclude are skipped. For example, a
    /// candidate 4 units away with threat 8 scores 16 - 2 = 14. Returns null when no candidate
    /// qualifies.
    /// </summary>
    public virtual TileEntity FindTargetForAbility(AbilityTemplate ability, float lookAhead = 0f, bool deprioritiseSelf = false, Vector3? focusPosition = null, List<TileEntity> toExclude = null, float overrideRangeSq = -1f) {
        if (ability == null) {
            return null;
        }
        string[] preferences = ability.preferences;
        // Override preferences apply only when they are non-empty, unlike PrimaryPreferences,
        // which accepts an empty override.
        if (this.Navigation != null && this.Navigation.OverridePreferences != null && this.Navigation.OverridePreferences.Length > 0) {
            preferences = this.Navigation.OverridePreferences;
        }
        bool hasPreferences = preferences != null && preferences.Length > 0;
        TileEntity tileEntity = null;
        // Starts at the largest float, so the first eligible candidate always becomes the best so
        // far.
        float bestScore = 3.40282347E+38f;
        Vector3 position = this.Position.Center;
        if (lookAhead != 0f) {
            // The scoring origin moves lookAhead units along the current direction of motion; with
            // zero velocity, the normalized vector is zero and the origin stays put.
            position += this.Velocity.normalized * lookAhead;
        }
        List<TileEntity> entities = this.World.Entities.Entities;
        for (int i = entities.Count - 1; i >= 0; i--) {
            TileEntity candidate = entities[i];
            float threat = candidate.Status.Threat;
            if (threat != 0f && this.Entity.Abilities.CanCastToTarget(candidate, ability)) {
                if (toExclude == null || !toExclude.Contains(candidate)) {
                    Vector3 centerPosition = candidate.CenterPosition;
                    float score = (position - centerPosition).sqrMagnitude - threat * 0.25f;
                    if (focusPosition.HasValue) {
                        score = (focusPosition.Value - centerPosition).sqrMagnitude - threat * 0.25f;
                    }
                    // The range limit is compared against the score, which already includes the
                    // threat term, rather than against the raw distance.
                    if (overrideRangeSq <= 0f || score <= overrideRangeSq) {
                        if (hasPreferences && this.TargetMatchesPreference(candidate, preferences)) {
                            // A preference match is worth 100000, so a matching candidate beats
                            // non-matching ones unless they are vastly closer.
                            score -= 100000f;
                        }
                        if (deprioritiseSelf && candidate == this.Entity) {
                            score += 100000f;
                        }
                        if (ability.damagedTargetBias > 0f) {
                            // When a damage bias is set, the score switches to a distance-like
                            // square root. Candidates at full health get a factor of 0 and are
                            // skipped entirely. For example, health ratio 0.5 gives a factor of
                            // 0.75, and with a bias of 4 the score drops by 3.
                            score = (float) System.Math.Sqrt((double) score);
                            float damageFactor = 1f - candidate.Status.HealthRatio * candidate.Status.HealthRatio;
                            if (damageFactor <= 0f) {
                                continue;
                            }
                            score -= damageFactor * ability.damagedTargetBias;
                        }
                        if (score < bestScore) {
                            tileEntity = candidate;
                            bestScore = score;
                        }
                    }
                }
            }
        }
        return tileEntity;
    }
    
    public bool TargetMatchesPreference(TileEntity target, ICollection<string> preferences) {
        return target.HasAnyOptionalTag(preferences);
    }
    
    protected void AnnounceWhenAttackedByTroop() {
        // Removing the handler before adding it means repeated calls still leave exactly one
        // subscription.
        Status.ReceivedAttack -= HandleReceivedAttack;
        Status.ReceivedAttack += HandleReceivedAttack;
    }
    
    private void HandleReceivedAttack(EntityStatus status, AttackData attack) {
        OnReceivedAttack(status, attack);
    }
    
    protected virtual void OnReceivedAttack(EntityStatus status, AttackData attack) {
    }
    
    public override void OnRemoved() {
        base.OnRemoved();
        // Unsubscribes so the status no longer calls back into this component once it is removed.
        Status.ReceivedAttack -= HandleReceivedAttack;
    }
    
    protected virtual void RenderDebugPath(List<Vector3> path) {
    }
    
    protected virtual void RenderDebugPath(List<Vector2> path) {
    }
    
    public void SetVelocity(Vector3 vel) {
        Velocity = vel;
    }
    
    public virtual void ResetNavigation() {
    }
    
    public virtual bool IsTargetable() {
        return true;
    }
    
    public virtual TileEntity PredictTargetForUi() {
        return FindTarget(null);
    }
    
    public virtual void CelebrateEndOfBattle() {
    }
    
    public bool IsEngagedInTroopOnTroop() {
        // True only when this entity is a troop and its target is a troop owned by another owner.
        if (Entity.TemplateAsTroop != null && TargetEntity != null && TargetEntity.Owner != Entity.Owner && TargetEntity.TemplateAsTroop != null) {
            return true;
        }
        return false;
    }
    
    public virtual void HandleGravity(float deltaTime) {
    }
    
    public void CheapenWalls() {
        // Sets the wallsAreCheaper flag.
        wallsAreCheaper = true;
    }
}
