/*
 * Mirrors a tile entity's ability states and effects onto the animator of its troop view's active
 * sub-view. OnInit stores the entity and view, syncs every ability state already present (regular,
 * defensive and the single ranged defensive one), subscribes to states added or removed later,
 * replays current effects, and then hooks effect and animation-event notifications. Each ability
 * event becomes an animator parameter named from the ability's prefix plus a fixed suffix, and a
 * cast start can also make the targeted entity play a reaction. DisconnectAnimationEvent undoes
 * these subscriptions and runs from both OnRelease and OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

using com.torvinex.wolf.config;

public class TroopViewAnimationComponent : MonoBehaviour {
	
	/// <summary>
	/// Set only by OnInit. Every animator write goes through troopView's active sub-view and is
	/// dropped while either of them is missing.
	/// </summary>
	private TroopViewComponent troopView;
	private TileEntity entity;
	
	/// <summary>
	/// Existing states are synced before subscribing to AbilityStateAdded, and effects are replayed
	/// before the effect events are hooked, so the setup loops never race with these handlers.
	/// </summary>
	public void OnInit(TileEntity entity, TroopViewComponent troopView)
	{
		this.entity = entity;
		this.troopView = troopView;

		if (entity.Abilities != null)
		{
			foreach (AbilityState state in entity.Abilities.AbilityStates)
			{
				Entity_Abilities_AbilityStateAdded(state);
			}

			foreach (AbilityState state in entity.Abilities.DefensiveTroopAbilityStates)
			{
				Entity_Abilities_AbilityStateAdded(state);
			}

			if (entity.Abilities.DefensiveTroopRangedAbilityState != null)
			{
				Entity_Abilities_AbilityStateAdded(entity.Abilities.DefensiveTroopRangedAbilityState);
			}
		}

		if (entity.Abilities != null)
		{
			entity.Abilities.AbilityStateAdded += this.Entity_Abilities_AbilityStateAdded;
			entity.Abilities.AbilityStateRemoved += this.Entity_Abilities_AbilityStateRemoved;
		}

		// connect effects
		if (entity != null && entity.Effects != null)
		{ 
			// Replays effects from last to first, setting each effect's target parameter to true
			// as if it had just been added.
			for (int i=entity.Effects.List.Count-1; i>=0; i--)
			{
				this.HandleEffectAdded(entity.Effects, entity.Effects.List[i]);
			}
		}
		
		this.ConnectAnimationEvent();
	}
	
	private void Entity_Abilities_AbilityStateAdded(AbilityState state)
	{
		// Unity's overloaded bool is false once the component is destroyed, so events arriving
		// after destruction are ignored.
		if (this)
		{
			// Removing before adding leaves exactly one subscription per handler, even when the
			// same state comes from both the initial replay and AbilityStateAdded. Removing a
			// handler that is not attached does nothing.
			state.StateChanged -= this.AbilityStateChanged;
			state.CastCancelled -= this.AbilityStateCastCancelled;
			state.PreCastFinish -= this.AbilityStatePreCastFinish;
			state.PostCastFinished -= this.AbilityStatePostCastFinish;
			state.CastStarted -= this.AbilityStateCastStarted;
			
			state.StateChanged += this.AbilityStateChanged;
			state.CastCancelled += this.AbilityStateCastCancelled;
			state.PreCastFinish += this.AbilityStatePreCastFinish;
			state.PostCastFinished += this.AbilityStatePostCastFinish;
			state.CastStarted += this.AbilityStateCastStarted;
			
			// Brings the four bool parameters in line with the state's current phase at once,
			// without waiting for its next change.
			this.AbilityStateChanged(state);
		}
	}
	
	private void Entity_Abilities_AbilityStateRemoved(AbilityState state)
	{
		if (this)
		{
			state.StateChanged -= this.AbilityStateChanged;
			state.CastCancelled -= this.AbilityStateCastCancelled;
			state.PreCastFinish -= this.AbilityStatePreCastFinish;
			state.PostCastFinished -= this.AbilityStatePostCastFinish;
			state.CastStarted -= this.AbilityStateCastStarted;
			
			// Writes the bools a last time after detaching, so they reflect the state as it is
			// when removed.
			this.AbilityStateChanged(state);
		}
	}

	private void DisconnectAnimationEvent()
	{
		if (entity != null)
		{
			if (entity.Abilities != null)
			{
				entity.Abilities.AbilityStateAdded -= this.Entity_Abilities_AbilityStateAdded;
				entity.Abilities.AbilityStateRemoved -= this.Entity_Abilities_AbilityStateRemoved;

				foreach (AbilityState state in entity.Abilities.AbilityStates)
				{
					this.DisconnectAbilityState(state);
				}

				foreach (AbilityState state in entity.Abilities.DefensiveTroopAbilityStates)
				{
					this.DisconnectAbilityState(state);
				}

				if (entity.Abilities.DefensiveTroopRangedAbilityState != null)
				{
					this.DisconnectAbilityState(entity.Abilities.DefensiveTroopRangedAbilityState);
				}
			}

			entity.OnAnimationEvent -= FireAnimationTrigger;
			entity.Effects.EffectAdded -= HandleEffectAdded;
			entity.Effects.EffectRemoved -= HandleEffectRemoved;
		}
	}
	
	/// <summary>
	/// Detaches the same five handlers that Entity_Abilities_AbilityStateAdded attaches, so the two
	/// lists must be changed together.
	/// </summary>
	private void DisconnectAbilityState(AbilityState state)
	{
		state.StateChanged -= this.AbilityStateChanged;
		state.CastCancelled -= this.AbilityStateCastCancelled;
		state.PreCastFinish -= this.AbilityStatePreCastFinish;
		state.PostCastFinished -= this.AbilityStatePostCastFinish;
		state.CastStarted -= this.AbilityStateCastStarted;
	}
	
	private void ConnectAnimationEvent()
	{
		if (entity != null)
		{
			entity.OnAnimationEvent += FireAnimationTrigger;
			entity.Effects.EffectAdded += HandleEffectAdded;
			entity.Effects.EffectRemoved += HandleEffectRemoved;
		}
	}
	
	private void AbilityStateChanged(AbilityState state)
	{
		if (this)
		{
			string paramNamePrefix = GetAbilityAnimationPrefix(state);
	
			if (!string.IsNullOrEmpty(paramNamePrefix))
			{
				// Only the entity's active state can drive the bools true. Example: with prefix
				// "Fire", an active state with Casting true sets FireCast true, but if another
				// ability is active, FireCast, FirePrecast, FirePostcast and FireWaiting are all
				// written false.
				bool abilityIsActive = (entity.Abilities.GetActiveState() == state);
				
				this.SetAnimationBool(paramNamePrefix + "Cast", abilityIsActive && state.Casting);
				this.SetAnimationBool(paramNamePrefix + "Precast", abilityIsActive && state.IsPreCasting);
				this.SetAnimationBool(paramNamePrefix + "Postcast", abilityIsActive && state.IsPostCasting);
				this.SetAnimationBool(paramNamePrefix + "Waiting", abilityIsActive && state.IsTakingTurnsCasting);
			}
		}
	}
	
	private void HandleEffectAdded(EntityEffects effects, EntityEffect effect)
	{
		// The parameter name comes from the effect's template. The sub-view chooses whether to
		// treat it as a bool or a trigger, and removal passes false.
		if (!string.IsNullOrEmpty(effect.EffectTemplate.targetAnimationParameter))
		{
			this.SetAnimationBoolOrTrigger(effect.EffectTemplate.targetAnimationParameter, true);
		}
	}
	
	private void HandleEffectRemoved(EntityEffects effects, EntityEffect effect)
	{
		if (!string.IsNullOrEmpty(effect.EffectTemplate.targetAnimationParameter))
		{
			this.SetAnimationBoolOrTrigger(effect.EffectTemplate.targetAnimationParameter, false);
		}
	}
	
	private void AbilityStateCastStarted(AbilityState state)
	{
		string abilityAnimationPrefix = GetAbilityAnimationPrefix(state);
	
		if (!string.IsNullOrEmpty(abilityAnimationPrefix))
		{
			// This one-shot "CastT" trigger is distinct from the "Cast" bool kept by
			// AbilityStateChanged.
			this.SetAnimationTrigger(abilityAnimationPrefix + "CastT");
		}

		// A reaction is attempted only when the cast has a target entity and the ability carries a
		// real attack type.
		if (state.TargetEntity != null && state.Ability.troopAttackType != TroopOnTroopAttackType.AtkNone)
		{
			TroopTemplate targetTroopTemplate = state.TargetEntity.TemplateAsTroop;
			if (targetTroopTemplate != null && targetTroopTemplate.troopUpgradePath != null && targetTroopTemplate.troopUpgradePath.troopIdentity != null)
			{
				TroopReactionAnimationGroup targetTroopReactionAnimationGroup = targetTroopTemplate.troopUpgradePath.troopIdentity.troopOnTroopReactionAnimationGroup;
				if (targetTroopReactionAnimationGroup != null)
				{
					TroopReactionParameter[] targetTroopReactionParameters = targetTroopReactionAnimationGroup.parameters;
					// An empty parameter list counts as missing, so it falls back to the baked
					// config only while the shared config's sprint is before Eject (20).
					if ((targetTroopReactionParameters == null || targetTroopReactionParameters.Length == 0) && AppUtils.GetSprintName(Config.Shared.version) < AppUtils.SprintName.Eject)
					{
						// Hack: Fall back to Config.SharedBaked for reaction param(s).

						TroopReactionAnimationGroup targetTroopReactionAnimationGroupBaked = Config.SharedBaked.GetTroopReactionAnimationGroupById(targetTroopReactionAnimationGroup.id);
						if (targetTroopReactionAnimationGroupBaked != null)
						{
							targetTroopReactionParameters = targetTroopReactionAnimationGroupBaked.parameters;
						}
					}

					if (targetTroopReactionParameters != null)
					{
						// Only the first parameter whose attackType matches the ability's is used.
						// If none matches, the target plays no reaction.
						foreach (TroopReactionParameter reactionParameter in targetTroopReactionParameters)
						{
							if (reactionParameter.attackType == state.Ability.troopAttackType)
							{
								// Fires "ReactionT" and then the specific reaction parameter on
								// the target entity itself, not on this component's animator.
								state.TargetEntity.TriggerAnimationEvent ("ReactionT");
								state.TargetEntity.TriggerAnimationEvent (reactionParameter.animatorParameter);
								break;
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Fires "&lt;prefix&gt;PostCastEndT". It takes castData only to match the event's signature.
	/// </summary>
	private void AbilityStatePostCastFinish(AbilityState state, CastData castData)
	{
		string abilityAnimationPrefix = GetAbilityAnimationPrefix(state);
	
		if (!string.IsNullOrEmpty(abilityAnimationPrefix))
		{
			SetAnimationTrigger(abilityAnimationPrefix + "PostCastEndT");
		}
	}
	
	/// <summary>
	/// Fires "&lt;prefix&gt;PreCastEndT" when the pre-cast phase ends.
	/// </summary>
	private void AbilityStatePreCastFinish(AbilityState state)
	{
		string abilityAnimationPrefix = GetAbilityAnimationPrefix(state);
	
		if (!string.IsNullOrEmpty(abilityAnimationPrefix))
		{
			SetAnimationTrigger(abilityAnimationPrefix + "PreCastEndT");
		}
	}
	
	/// <summary>
	/// Fires "&lt;prefix&gt;CancelT". The bools are left to AbilityStateChanged.
	/// </summary>
	private void AbilityStateCastCancelled(AbilityState state)
	{
		string abilityAnimationPrefix = GetAbilityAnimationPrefix(state);
	
		if (!string.IsNullOrEmpty(abilityAnimationPrefix))
		{
			SetAnimationTrigger(abilityAnimationPrefix + "CancelT");
		}
	}
	
	/// <summary>
	/// Returns the ability's own prefix, or the baked template's prefix for the same id when it is
	/// empty and the sprint is before Eject (20). May return null or empty, and callers then skip every
	/// animator write.
	/// </summary>
	private static string GetAbilityAnimationPrefix(AbilityState state)
	{
		string prefix = state.Ability.animatorParameterPrefix;
		if (string.IsNullOrEmpty(prefix) && AppUtils.GetSprintName(Config.Shared.version) < AppUtils.SprintName.Eject)
		{
			AbilityTemplate abilityTemplate = Config.SharedBaked.GetAbilityById(state.Ability.id);
			if (abilityTemplate != null)
			{
				prefix = abilityTemplate.animatorParameterPrefix;
			}
		}
		return prefix;
	}

	/// <summary>
	/// Both OnRelease and OnDestroy disconnect. A second run only repeats removals that are already
	/// gone, which has no further effect.
	/// </summary>
	public void OnRelease()
	{
		this.DisconnectAnimationEvent();
	}

	private void OnDestroy()
    {
		this.DisconnectAnimationEvent();
	}
	
	#region	 Utility functions

	public bool SetAnimationTrigger(string paramName)
	{
		bool success = false;
		// Uses Unity's null semantics for the component, the view and the sub-view. Returns false
		// when the write is skipped, and otherwise returns the sub-view's own result.
		if (this && troopView && troopView.activeSubView)
		{
			success = troopView.activeSubView.SetAnimationTrigger(paramName);
		}
		return success;
	}
	
	public bool SetAnimationBool(string paramName, bool paramValue)
	{
		bool success = false;
		if (this && troopView && troopView.activeSubView)
		{
			success = troopView.activeSubView.SetAnimationBool(paramName, paramValue);
		}
		return success;
	}
	
	public bool SetAnimationBoolOrTrigger(string paramName, bool paramValue)
	{
		bool success = false;
		if (this && troopView && troopView.activeSubView)
		{
			success = troopView.activeSubView.SetAnimationBoolOrTrigger(paramName, paramValue);
		}
		return success;
	}
	
	/// <summary>
	/// This is the handler for the entity's OnAnimationEvent. Unlike the setters above, it reports
	/// no result.
	/// </summary>
	public void FireAnimationTrigger(string paramName)
	{
		if (this && troopView && troopView.activeSubView)
		{
			troopView.activeSubView.FireAnimationTrigger(paramName);
		}
	}
	#endregion
}
