/*
 * Owns an entity's ability states and decides which one casts, with at most one active state at a
 * time. Regular states come from the parent entity's abilities and are rebuilt when its variant
 * changes; troops also get defensive states kept in separate lists. Each Tick cancels a blocked
 * cast, tries an auto-cast against TargetEntity, ticks every state and fires any queued instant
 * ability. A state's CastFinished passes the ability to Caster.Cast. Its PostCastFinished frees
 * the active slot, removes one-time states, retargets and tries to chain the next auto-cast. A
 * busy locker is held on Status while a state is active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;


/// <summary>
/// Extra ability state. primary ability state is only one at a time going at the moment.
/// </summary>
public class EntityAbilities: EntityComponent
{
	/// <summary>
	/// The state currently casting, or null; set only in StartUseState and cleared on cancel or
	/// when its post cast ends.
	/// </summary>
	private AbilityState	activeState;

	
	public event System.Action<AbilityTemplate, CastData> OnStartCast;
	public event System.Action<AbilityTemplate, CastData> Casted;
	public event System.Action<AbilityTemplate> OnCancelCast;
	public event System.Action<AbilityState> AbilityStateAdded;
	public event System.Action<AbilityState> AbilityStateRemoved;
	public AbilityTemplate					PrimaryAbility {get; private set;}
    public List<AbilityState>               AbilityStates {get; private set;}
    public List<AbilityState>               DefensiveTroopAbilityStates {get; private set;}
    public AbilityState                     DefensiveTroopRangedAbilityState {get; private set;}
    public float                            CastSpeedMultiplier = 1.0f;
    public bool                             CanAutoCast = true;

    public EntityAbilities()
    {
        this.AbilityStates                  = new List<AbilityState>();
        this.DefensiveTroopAbilityStates    = new List<AbilityState>();
    }

    public override void SetParent(TileEntity parent)
    {
        base.SetParent(parent);
        
        // Defensive states are built only for troops and are kept out of AbilityStates, so
        // FindAbilityState, CanUse and the state added/removed events do not cover them.
        if (TemplateAsTroop != null)
        {
            //Let us get our defensive template abilities:
            if (TemplateAsTroop.troopUpgradePath != null && TemplateAsTroop.troopUpgradePath.troopIdentity != null &&
                TemplateAsTroop.troopUpgradePath.troopIdentity.defensiveRangedAbility != null)
            {
                DefensiveTroopRangedAbilityState = new AbilityState(TemplateAsTroop.troopUpgradePath.troopIdentity.defensiveRangedAbility);
                DefensiveTroopRangedAbilityState.CastFinished += OnCastFinished;
                DefensiveTroopRangedAbilityState.PostCastFinished += OnPostCastFinished;
                DefensiveTroopRangedAbilityState.SetParent(Entity);
            }
            
            //Add our defensive, anti-troop templates:
            if (TroopUtils.GetAbilitiesVsEnemyTroops(TemplateAsTroop).Length > 0)
            {
                foreach (AbilityTemplate defAbility in TroopUtils.GetAbilitiesVsEnemyTroops(TemplateAsTroop))
                {
                    if (defAbility == null)
                        continue;
                    
                    AddDefensiveTroopAbilityState(defAbility);
                }
            }
            if (DefensiveTroopAbilityStates.Count == 0 && Config.Shared.battleConfig.fallbackDefensiveTroopAbility != null)
            {
                //No defensive ability found, so use the configured fallback one.
                AddDefensiveTroopAbilityState(Config.Shared.battleConfig.fallbackDefensiveTroopAbility);
            }
        }
        
		
		// Regular states are built from the parent now and rebuilt on every variant change.
		SetParentAbilities( parent );
		parent.OnVariantChanged +=  HandleVariantChanged;
	}

    public float PrimaryRange { get { return PrimaryAbility == null || PrimaryAbility.range == null ? 0 : PrimaryAbility.range.max; } }
    
    public bool RequiresLineOfSight ()
    {
        bool requiresLOS = false;
        // Line of sight follows the ability GetBestAbilityToUseRightNow picks, so the answer can
        // change as cooldowns run.
        AbilityTemplate ab = GetBestAbilityToUseRightNow();
        if (ab != null)
            requiresLOS = ab.requiresLineOfSight;
        
        return requiresLOS;
    }
    

	/// <summary>
	/// Gets whether a castable ability is currently going.
	/// </summary>
	/// <value>True if currently going on.</value>
	public bool				Casting					{ get { return activeState != null && activeState.Casting; } }
	/// <summary>
	/// Gets for how long the cast will continue.
	/// </summary>
	/// <value>Time in seconds. <c>0f</c> if not casting.</value>
	public float			CastingLeft				{ get { return activeState == null ? 0 : activeState.preCastingLeft; } }
	/// <summary>
	/// Gets for how long the post cast will continue.
	/// </summary>
	/// <value>Time in seconds. <c>0f</c> if not in post cast.</value>
	public float			PostCastingLeft			{ get { return activeState == null ? 0 : activeState.postCastingLeft; } }

	public void CancelCurrent()
	{
		if( activeState != null )
		{
			CancelUseState( activeState );
		}
	}

    public bool HasAbilities
    {
        get { return AbilityStates.Count > 0; }
    }

	private AbilityState AddAbilityState( AbilityTemplate ability )
	{
		// The state is subscribed to this component's cast handlers before it joins AbilityStates
		// and raises AbilityStateAdded.
		AbilityState	state = new AbilityState( ability );
		state.CastFinished += OnCastFinished;
		state.PostCastFinished += OnPostCastFinished;
		state.SetParent( Entity );
		AddAbilityState( state );
		return state;
	}

    private AbilityState AddDefensiveTroopAbilityState( AbilityTemplate abilityTemplate )
    {
        AbilityState    state   = new AbilityState( abilityTemplate );
        state.CastFinished      += OnCastFinished;
        state.PostCastFinished  += OnPostCastFinished;
        DefensiveTroopAbilityStates.Add( state );
        state.SetParent( Entity );
        
        return state;
    }

	void HandleVariantChanged (EntityVariantTemplate variant)
	{
		PrimaryAbility = null;
		// Only a regular active state is cleared here; an active defensive state survives the
		// variant change. CancelCurrent does nothing for a state that is not Casting, so the inner
		// check clears such a state and releases the busy locker.
		if( activeState != null && AbilityStates.Contains( activeState ) )
		{
			CancelCurrent();
			if( activeState != null )
			{
				activeState.Cancel();
				activeState = null;
				Status.RemoveBusyLocker( Abilities );
			}
		}
		SetParentAbilities( Entity );
	}

	private void SetParentAbilities( TileEntity parent )
	{
		ClearAbilityStates();

		AbilityTemplate[] all = parent.GetAbilities();
		
		foreach( var ability in all )
		{
			if ( ability == null )
				continue;
			
			AddAbilityState(ability);

			// Example: abilities A, B tagged Primary and C tagged Primary give C; with none
			// tagged, A stays primary.
			if(PrimaryAbility == null || ArrayUtils.Contains(ability.tags, AbilityTag.Primary))
			{
				//The last one tagged primary will be the primary ability.
				//No tag = first ability is primary.
				PrimaryAbility = ability;
			}
		}
	}

	private void ClearAbilityStates()
	{
		// Listeners hear of each removed state before the list is emptied; the states themselves
		// are not cancelled here.
		if(AbilityStateRemoved != null)
		{
			foreach(AbilityState s in AbilityStates)
			{
				AbilityStateRemoved(s);
			}
		}
		AbilityStates.Clear();
	}

	private void AddAbilityState( AbilityState state )
	{
		AbilityStates.Add(state);
		if(AbilityStateAdded != null)
		{
			AbilityStateAdded(state );
		}
	}

	private void RemoveAbilityState( AbilityState state )
	{
		if(AbilityStateRemoved != null)
		{
			AbilityStateRemoved( state );
		}
		AbilityStates.Remove(state);
	}

	public void OverridePrimaryAbility(AbilityTemplate ability)
	{
		// Looked up before the states are replaced, so its timers can be carried over to the new
		// state.
		AbilityState oldState = FindAbilityState(PrimaryAbility);

		// in the case that the mana display is the primary ability, the ability is changing so we lose this property
		if(Status.ManaDisplay is AbilityState)
		{
			foreach(AbilityState s in AbilityStates)
			{
				if(Status.ManaDisplay == s) 
				{
					Status.ManaDisplay = null;
					break;
				}
			}
		}

		CancelCurrent();
		// Every regular state is dropped, leaving the new ability's state as the only one.
		ClearAbilityStates();
		var state = AddAbilityState( ability );
		PrimaryAbility = ability;
		
		// The timers are read after CancelCurrent, so if the old primary was the active casting
		// state, Cancel has already set them to -1 before they are copied.
		if( oldState != null )
		{
			state.cooldownLeft = oldState.cooldownLeft;
			state.postCastingLeft = oldState.postCastingLeft;
			state.takeTurnsPostCast = oldState.takeTurnsPostCast;
		}
	}

	public bool CanUse(AbilityTemplate ability)
	{
		AbilityState state = FindAbilityState(ability);
		// Only regular states count; an ability without a state here is never usable.
		return state != null && !state.Casting && state.cooldownLeft <= 0;
	}

	/// <summary>
	/// No wall on the straight line to the target; the cast then aims at the target's centre.
	/// </summary>
	private bool HasLineOfSight(TileEntity target, out Vector3 offset)
	{
		offset = Vector3.zero;
		// A null result from IsPathBlocked means nothing blocks the straight line between centres;
		// offset is always zero.
		return TileWorldUtils.IsPathBlocked(CenterPosition, target.CenterPosition, World, target) == null;
	}

    public bool IsTargetInRangeForAbility(TileEntity target, AbilityTemplate ability, bool defaultReturn = false, float overrideMaxRange = -1)
	{
        bool result = defaultReturn;
        
        FloatRange range = ability.range;
        // Without a range, or with max 0 or below, defaultReturn is kept. Distance is outer edge
        // to outer edge, and the override can only widen max. With min 2, max 5 and override 7,
        // distance 1 fails while 3 and 6 pass.
        if(range != null && range.max > 0)
        {
            var maxRange = range.max;
            if(overrideMaxRange > maxRange)
            {
                maxRange = overrideMaxRange;
            }
            if(target != null)
            {
                var distance = Position.GetDistanceFromOuterToOuter(target);
                result = (range.min <= 0 || distance >= range.min) && distance <= maxRange;
            }
        }
        
        // Line of sight is checked only after the range test passes; it also writes targetOffset,
        // which later casts put into CastData.
        if (result && ability.requiresLineOfSight && ability.range != null)
        {
            result = HasLineOfSight(target, out targetOffset);
        }

		return result;
	}

	public bool IsTargetPositionInRangeForAbility(Vector3 position, AbilityTemplate ability, bool defaultReturn = false)
	{
		bool result = defaultReturn;
		
		FloatRange range = ability.range;
		if(range != null && range.max > 0)
		{
            // Measured from our centre to the point, with no range override and no line-of-sight
            // test.
            float distance = (Position.CenterPosition - position).magnitude;
			result = (range.min <= 0 || distance >= range.min) && distance <= range.max;
		}
		
		return result;
	}

	public override void Tick(float deltaTime)
	{
		// With no regular states nothing below runs, including the defensive states and the queued
		// instant ability.
		int count = AbilityStates.Count;
		if( count == 0 ) {
			return;
		}

		// Scaling time here speeds up or slows every state's phases and cooldowns together:
		// multiplier 2 ends a 1 second wind-up after 0.5 seconds.
		deltaTime *= this.CastSpeedMultiplier;
		
		bool busy = Status.BusyFor(this);

        // The active cast is only dropped before its recovery starts; a cast already in post cast
        // runs to its end.
        if (activeState != null && activeState.postCastingLeft <= 0)
        {
            if (busy || !activeState.TargetIsTargetable)
            {
                CancelUseState(this.activeState);
            }
        }

		if(!busy)
		{
			TryAutoCastAbility();
		}
		// Iterating from the end means a state that removes itself while ticking, such as a
		// finishing one-time cast, does not shift the states still to be visited.
		for(int i = AbilityStates.Count-1; i >= 0; --i) 
		{
			AbilityStates[i].Tick( deltaTime );
		}
        for (int i = DefensiveTroopAbilityStates.Count-1; i >= 0; --i)
        {
            DefensiveTroopAbilityStates[i].Tick(deltaTime);
        }
        
        if (DefensiveTroopRangedAbilityState != null)
        {
            DefensiveTroopRangedAbilityState.Tick(deltaTime);
        }
        // The queued ability is cast as a one-time state, aimed at the target Navigation finds or
        // else at the entity itself, and then the slot is emptied.
        if (queuedInstantAbility != null)
        {
            TileEntity target = null;
            if(Entity.Navigation != null)
            {
                target = Entity.Navigation.FindTargetForAbility(queuedInstantAbility);
            }
            if(target == null)
            {
                target = Entity;
            }
            else
            {
                //Make sure we're facing towards our instant attack target.
                Entity.Position.FacePosition(target.CenterPosition);
            }
            CastCustomAbility(queuedInstantAbility, new CastData(Entity, target, target.CenterPosition));
            queuedInstantAbility = null;
        }

	}
	
	private void TryAutoCastAbility(AbilityState prevAbility=null)
	{
        if (!CanAutoCast)
        {
            return;
        }

		TileEntity target = TargetEntity;
		// A cast only starts when nothing is active and the current target exists and is
		// targetable.
		if( target != null && target.Targetable && activeState == null )
		{
			var states = AbilityStates;
            
            //If this is an attack on a fortress and the toggle is set to off, we use only defensive troop abilities:
            if (GameFeatures.Instance.Battle_DefendersMelee &&
                Owner != target.Owner &&
                TemplateAsTroop != null && target.TemplateAsTroop != null)
            {
                // The replacement list holds the ranged defensive state first, then the other
                // defensive states.
                states = new List<AbilityState>();
                if (DefensiveTroopRangedAbilityState != null)
                {
                    states.Add(DefensiveTroopRangedAbilityState);
                }
                if(DefensiveTroopAbilityStates.Count>0)
                    states.AddRange(DefensiveTroopAbilityStates);
            }
            
			int count = states.Count;
			for( int i = 0; i < count; ++i )
			{
				AbilityState state = states[i];
				if( state.CanAutoCast )
				{
					AbilityTemplate ability = state.Ability;
					
					// prevAbility is the state whose post cast just ended; trying it again with
					// outerMaxRange lets a sequence continue at a longer reach.
					float maxOverrideRange = -1f;
					//Making sure we can actually use the ability if it is stage 2 (based on outer max range)
					if(state == prevAbility && ability != null && ability.range != null)
					{
                        maxOverrideRange = ability.outerMaxRange;
					}
					
					if( IsTargetInRangeForAbility(target, ability, false, maxOverrideRange) &&
						CanCastToTarget(target, ability) )
					{
						// Each eligible state gets a chanceToChoose roll. The last state in the
						// list is taken without a roll if it is eligible, but an ineligible last
						// state leaves nothing chosen.
						if(World.Random.Chance(ability.chanceToChoose) || i == count-1)
						{
                            Position.FaceToTarget();
							StartUseState(state, TargetEntity);
						}						
					}
					
					// StartUseState still declines a state that is not UsableNow, so the loop
					// stops only once a cast has actually started.
					if( activeState != null ) 
					{
						break;
					}
				}
			}
		}
	}

	public AbilityState GetActiveState()
	{
		return activeState;
	}

	private AbilityState FindAbilityState(AbilityTemplate ability)
	{
		// Finds the first regular state for the template; defensive states are not searched.
		return AbilityStates.Find(a => a.Ability == ability);
	}

	private void CancelUseState( AbilityState state )
	{
		// Idle states are left alone, so cancelling one raises no event and releases no locker.
		if( state.Casting )
		{
			state.Cancel();
			if( activeState == state )
			{
				activeState = null;
				Status.RemoveBusyLocker( Abilities );
			}

			if( state.OneTimeCast && AbilityStates.Contains( state ) )
			{
				RemoveAbilityState( state );
			}

			if(OnCancelCast != null) 
			{
				OnCancelCast(state.Ability);
			}
		}
	}

    private AbilityTemplate queuedInstantAbility;
    private Vector3 targetOffset = Vector3.zero;

	private void StartUseState( AbilityState state, TileEntity target )
	{
		if( state.UsableNow ) 
		{
            // The cast point is halfway between our centre and the target's centre.
            Vector3     midPoint    = Vector3.Lerp(this.CenterPosition, target.CenterPosition, 0.5f);
			StartUseState( state, new CastData( Entity, target, midPoint, targetOffset ) );
		}
	}

	private void StartUseState( AbilityState state, CastData data )
	{
		if( state.UsableNow ) 
		{
			if( this.activeState != null )
			{
				// A previous active state is cancelled directly, without OnCancelCast. It is also
				// removed if it was a one-time cast other than this one.
				this.activeState.Cancel();
				if( this.activeState != state && this.activeState.OneTimeCast && AbilityStates.Contains( this.activeState ) )
				{
					RemoveAbilityState( this.activeState );
				}
			}

			// activeState and the busy locker are set before StartCast because a zero cast time
			// finishes the pre cast, and possibly the post cast, inside that call. Those handlers
			// check activeState and release the locker.
			this.activeState = state;
			Status.AddBusyLocker( Abilities );
			state.StartCast( data );

			OnStartCastAbility( state.Ability, data );
		}
	}

	private void OnCastFinished( AbilityState state, CastData castData )
	{
		// Only the active state's finished wind-up is passed to Caster.Cast; any other is just
		// logged.
		if( activeState == state )
		{
			this.Caster.Cast( state.Ability, castData );
		}
		else
		{
			Logger.Warn( "Ability state finished casting where it is not active." );
		}
	}
	private void OnPostCastFinished( AbilityState state, CastData castData )
	{
		if( activeState == state )
		{
			activeState = null;
			Status.RemoveBusyLocker( Abilities );
			if( state.OneTimeCast )
			{
				RemoveAbilityState( state );
			}

			if( !Status.BusyFor( this ) )
			{
                // Retargeting runs only when nothing else keeps the entity busy. reevaluateTarget
                // or RetargetDefaultAbilities lets navigation pick afresh, flagging when the best
                // ability now differs from the one just used; RetargetPreferSameAbility retargets
                // for the same ability.
                if (state.Ability.reevaluateTarget ||
                    state.Ability.postCastRetarget == PostCastRetargetStrategy.RetargetDefaultAbilities)
                {
                    AbilityTemplate ability = this.GetBestAbilityToUseRightNow();

                    bool reEvaluateTargetUsingDefaultAbility = ability != state.Ability;
                    Navigation.FindAndSetTargetNav(null, reEvaluateTargetUsingDefaultAbility);
                }
                else if (state.Ability.postCastRetarget == PostCastRetargetStrategy.RetargetPreferSameAbility)
                {
                    Navigation.FindAndSetTargetNav(state.Ability);
                }
                // Passing the finished state widens its range for this try, so the next step of
                // its sequence can chain at once.
                TryAutoCastAbility(state);
			}

			// If the auto-cast did not restart this same state, its sequence ends and its cast and
			// post-cast indices start over next time.
			if( state != activeState && state != null ) 
			{
				// not interrupted so we reset cast indices
				state.ResetCastIndices();
			}
		}
		else
		{
			Logger.Warn( "Ability state " + state.Ability.id + " finished post casting where it is not active." );
		}
	}

	#region View fields

	public override void PopulateViewComponents(GameObject go)
	{
		go.AddComponent<EntityAbilityView>();
	}

	#endregion

	#region Attack eligibility

	public bool CanCastToTarget(TileEntity target, AbilityTemplate ability)
	{
		return ability != null && CanCastToTarget(target, ability.targets, ability.targetableFlags, ability.nonTargetableFlags);
	}
	
	public bool CanCastToTarget(TileEntity target, ICollection<AbilityTargets> targetTypes,
        ICollection<string> requiredTags = null, ICollection<string> requiredNotTags = null)
	{
        if (target == null || !target.Targetable)
            return false;
		
		return MatchesTargetOwnerRequirements( target, targetTypes ) 
				&& MatchesTargetableTags( target, requiredTags ) 
                && MatchesNotTargetableTags( target, requiredNotTags );
	}

	// helpers

	public bool MatchesTargetOwnerRequirements(TileEntity target, ICollection<AbilityTargets> targetTypes)
	{
		// An enemy passes if targetTypes is empty or includes Enemy, but never if it is this
		// entity. This entity needs Self. Any other non-enemy needs Friendly, so an empty list
		// allows enemies only.
		bool result = true;
		bool enemy = AssumedOwner.IsEnemy(target);
		if( enemy )
		{
			if( targetTypes.Count != 0 && !targetTypes.Contains( AbilityTargets.Enemy ) )
			{
				result = false;
			}
			
			if( Entity == target )
			{
				result = false;
			}
		}
		else if( Entity == target )
		{
			if( targetTypes.Contains( AbilityTargets.Self ) )
			{
				result = true;
			}
			else
			{
				result = false;
			}
		}
		else if( !targetTypes.Contains( AbilityTargets.Friendly ) )
		{
			result = false;
		}
		return result;
	}

	public bool MatchesTargetableTags(TileEntity target, ICollection<string> requiredTags)
	{
		return target.HasAnyOptionalTag(requiredTags);
	}

    public bool MatchesNotTargetableTags(TileEntity target, ICollection<string> requiredNotTags)
    {
        // With no excluded tags every target passes.
        return requiredNotTags == null || requiredNotTags.Count == 0 || !target.HasAnyOptionalTag(requiredNotTags);
    }

	#endregion

	#region Custom casting

	public void TryCastAbility( AbilityTemplate ability, CastData castData )
	{
		// Searches regular states from the end. A found state that is not UsableNow is skipped
		// silently, and no one-time state is made.
		bool tryCustomCasting = false;
		int count = AbilityStates.Count-1;
		for( int i = count; i >= 0; --i ) 
		{
			var state = AbilityStates[i];
			if( state.Ability == ability ) 
			{
				tryCustomCasting = true;
				StartUseState( state, castData );
				break;
			}
		}
		
		if( !tryCustomCasting )
		{
			CastCustomAbility( ability, castData );
		}
	}

	// For casting an ability thats not added as a usable state.
	public void CastCustomAbility( AbilityTemplate ability, CastData castData,
		System.Action<AbilityState, CastData> castCompleteCallback = null, System.Action<AbilityState> castCancelledCallback = null )
	{
		// A fresh state has no timer or cooldown running, so StartUseState accepts it and cancels
		// whatever was active.
		AbilityState state = AddAbilityState( ability );
		state.OneTimeCast = true;
		// The callbacks are attached only to this one-time state, which is removed once its post
		// cast ends or it is cancelled.
		if( castCompleteCallback != null ) {
			state.PostCastFinished += castCompleteCallback;
		}
		if( castCancelledCallback != null ) {
			state.CastCancelled += castCancelledCallback;
		}
		StartUseState( state, castData );
	}

	// For casting an ability thats not added as a usable state. Does NOT wait for animation.
	public void CastCustomAbilityImmediately( AbilityTemplate ability, CastData castData )
	{
		// No state, timers or busy locker are involved; OnStartCast is raised and Caster.Cast runs
		// straight away.
		OnStartCastAbility( ability, castData );
		this.Caster.Cast( ability, castData, false );
	}

	public void CastProjectileWithinProximityAbility( AbilityTemplate ability, CastData castData )
	{
		OnStartCastAbility( ability, castData );
		this.Caster.Cast( ability, castData, true );
	}

	#endregion

	#region Event handling

	private void OnStartCastAbility( AbilityTemplate ability, CastData castData )
	{
		if( OnStartCast != null ) {
			OnStartCast( ability, castData );
		}
	}

	public void OnCastedAbility( AbilityTemplate ability, CastData castData )
	{
		if( Casted != null ) {
			Casted( ability, castData );
		}
	}
	#endregion
	
    public void OpposingTurnFinished( TileEntity attacker )
    {
        // Called from the attacker's AbilityState when its recovery ends. If that attacker is our
        // current target, every regular and defensive state ends its take-turns wait; the ranged
        // defensive state is not reset.
        if( attacker != null && attacker == TargetEntity)
        {
            foreach( AbilityState state in AbilityStates ) 
            {
                state.takeTurnsPostCast = 0;
            }
            
            foreach (AbilityState state in DefensiveTroopAbilityStates)
            {
                state.takeTurnsPostCast = 0;
            }
        }
    }

	public void ResetState()
	{
		// CancelCurrent only covers a casting state, so an idle active state is cancelled and
		// cleared here as well.
		CancelCurrent();
		if( this.activeState != null ) {
			this.activeState.Cancel();
			this.activeState = null;
		}
	}

    /// <summary>
    /// see TileEntityUtils.GetPathfindingDistance
    /// </summary>
    /// <returns></returns>
    public float GetPathfindingRange()
    {
		// Returns the range max of the first state whose cooldownLeft is under 10, of the last
		// state if none is, or 0 with no states. Cooldowns 12 and 0 with ranges 8 and 3 give 3.
		float	minRange = 0f;
		// range?
		int	count	= AbilityStates.Count;
		for( int i = 0; i < count; ++i )
		{
			var abState = AbilityStates[ i ];
            
			if( abState.Ability != null && abState.Ability.range != null ) {
				minRange = abState.Ability.range.max;
			} else {
				minRange = 0f;
			}
			
			if( abState.cooldownLeft < 10 ) {
				break;
			}
		}

		return minRange;
	}
    
    public void QueueInstantAbility(AbilityTemplate abilityToQueue)
    {
        // Only one ability can wait here; a later call replaces an earlier one, and Tick casts and
        // clears it.
        this.queuedInstantAbility = abilityToQueue;
    }
    
    public bool IsStateRangedDefensiveAbility(AbilityState state)
    {
        return state == DefensiveTroopRangedAbilityState;
    }

	/// <summary>
	/// Determines which ability to use.  
	/// Also takes readiness into account.  If your primary ability is unavailable, but another one is, it will return that
	/// </summary>
	/// <returns>The best ability to use.</returns>
	public AbilityTemplate GetBestAbilityToUseRightNow()
	{
        // Starting from the primary means that with no states the primary is returned.
        AbilityTemplate     goodPick   = this.PrimaryAbility;
        AbilityTemplate     fallback    = goodPick;
        float           lowestTime  = float.MaxValue;
        for( int i = 0; i < AbilityStates.Count; i++ ) 
		{
			AbilityState s = AbilityStates[ i ];
			
			// The primary wins as soon as its state is seen with cooldown 0.01 or less. Otherwise
			// the ability with the lowest cooldownLeft is kept, the earliest on ties. A primary at
			// 3 and another at 1 gives the other.
			if(s.Ability == this.PrimaryAbility && s.cooldownLeft <= 0.01f)
            {
                // normal abilities are ready to go
                return this.PrimaryAbility;
			}
			if(s.cooldownLeft < lowestTime)
			{
				//closest cooldown to up so far
				lowestTime = s.cooldownLeft;
				fallback = s.Ability;
			}
		}
        
        return fallback;
	}
}
