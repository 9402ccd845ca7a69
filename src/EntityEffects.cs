/*
 * Holds an entity's active effects in a list sorted by descending priority, then by order of
 * addition. It ticks those effects, lets them modify outgoing and incoming attacks and
 * resistances, and raises events when effects are added or removed. On parenting, the entity's
 * passive effects are cast onto itself, unless world determinism is paused. Stack-key helpers
 * count effects sharing a key or extend the one closest to expiring.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class EntityEffects : EntityComponent
{
	public readonly List<EntityEffect> List = new List<EntityEffect>();

	/// <summary>
	/// Running count of additions, used as a tie-breaker between effects of equal priority.
	/// </summary>
	private int totalAdds;
	
	private event Action<EntityEffects, EntityEffect> _EffectAdded;
	private event Action<EntityEffects, EntityEffect> _EffectRemoved;

	public event Action<EntityEffects, EntityEffect> EffectAdded {
		add { _EffectAdded += value; }
		remove { _EffectAdded -= value; }
	}

	public event Action<EntityEffects, EntityEffect> EffectRemoved {
		add { _EffectRemoved += value; }
		remove { _EffectRemoved -= value; }
	}

	public EntityEffects() : base()
	{
	}
	
	public override void SetParent (TileEntity parent)
	{
		base.SetParent (parent);

		EffectTemplate[] passives = parent.GetPassiveEffects();
		if (passives != null && passives.Length > 0)
		{
			// Passive effects are skipped entirely while determinism is paused; they are not
			// deferred.
			if (!World.Determinism.Paused)
			{
				CastData data = new CastData (Entity, Entity, Entity.CenterPosition);
				foreach (EffectTemplate template in passives)
				{
					EffectsCaster.Add(data, template);
				}
			}
			else
			{
				Logger.LogCh ("tileworld", "Not spawning passive effects as world determinism is off.");
			}
		}
	}

	public override void Tick (float deltaTime)
	{
		// The loop runs backwards, so if an effect's Tick removes it from List, the lower indices
		// not yet visited are unchanged.
		for (int i = List.Count - 1; i >= 0; i --)
		{
			List[i].Tick (deltaTime);
		}
	}

	public void AddEffect(EntityEffect effect)
	{
		// Null effects, or effects arriving on a removed entity, are ignored, and no event fires.
		if (effect == null || Entity.IsRemoved) 
			return;

		totalAdds ++;
		effect.SortSubIndex = totalAdds;
		
		List.Add (effect);
		// The list is re-sorted on every add. With priorities 5 and 2, b - a is negative for the
		// 5, so it comes first. With equal priorities, the lower SortSubIndex, meaning the
		// earlier-added effect, comes first, which gives a fixed order.
		List.Sort (delegate(EntityEffect a, EntityEffect b) {
			return a.Priority != b.Priority ? b.Priority - a.Priority : a.SortSubIndex - b.SortSubIndex;
		});
		
		effect.SetParent (Entity);

		TileLogger.Log (this, delegate {
			return "Gains effect " + effect + " -> " + (effect.EffectTemplate == null ? string.Empty : effect.EffectTemplate.id.ToString());
		});
		
		if (_EffectAdded != null)
			_EffectAdded (this, effect);
	}

	public void RemoveEffect(EntityEffect effect)
	{
		// Removing an effect not in the list does nothing and raises no event.
		if (List.Contains (effect))
		{
			List.Remove (effect);

			effect.OnRemoved ();
			
			TileLogger.Log (this, delegate {
				return "Lost effect " + effect + " -> " + (effect.EffectTemplate == null ? string.Empty : effect.EffectTemplate.id.ToString());
			});
		
			if (_EffectRemoved != null)
				_EffectRemoved (this, effect);
		}
	}

	///	Identical stackKeys do not stack, either they add up or they don't
	public int CountEffectsWithStackKey(string stackKey)
	{
		int count = 0;
		List.ForEach (delegate(EntityEffect eff) {
			if (eff.StackKey == stackKey) {
				count ++;
			}
		});
		return count;
	}
	
	/// <summary>
	/// Picks the same-key effect with the least positive timeLeft and extends it only if effectTime
	/// is larger. With timeLeft values of 2 and 5 and an effectTime of 4, the 2 becomes 4 and the
	/// method returns true. With an effectTime of 1, it returns false.
	/// </summary>
	public bool TryRefreshEffectsWithStackKey(string stackKey, float effectTime)
	{
		EntityEffect bestChoice = null;
		List.ForEach (delegate(EntityEffect eff) {
			if (eff.StackKey == stackKey && eff.timeLeft > 0) {
				if (bestChoice == null || eff.timeLeft < bestChoice.timeLeft) {
					bestChoice = eff;
				}
			}
		});
		
		if (bestChoice != null && bestChoice.timeLeft < effectTime) {
			bestChoice.SetTimeLeft(effectTime);
			return true;
		}
		return false;
	}
	
	public void ModifyProduceAttack(AttackData attackData)
	{
		// Size is read once, so effects added during the loop are not visited.
		for (int i = 0, size = List.Count; i < size; i ++)
			List[i].ProduceAttack (attackData);
	}
	
	public void ModifyReceiveAttack(AttackData attackData)
	{
		for (int i = 0, size = List.Count; i < size; i ++)
			List[i].ReceiveAttack (attackData);
	}

	public float GetResistance(string resistType)
	{
		if (string.IsNullOrEmpty (resistType))
			return 0;
		
		float resistance = 0;
		// Each effect receives the running value and returns the new one, so the result depends on
		// list order.
		for (int i = 0, size = List.Count; i < size; i ++)
		{
			resistance = List[i].GetResistance (resistType, resistance);
		}

		TileLogger.Log (this, delegate {
			// Logs only non-zero values; for example, 0.25 is shown as "25.00".
			return resistance == 0 ? null : string.Format ("GetResistance to {0} = {1}", resistType, (resistance * 100).ToString ("0.00"));
		});
		return resistance;
	}

	public float GetEffectResistance(string effectStackkey)
	{
		if (string.IsNullOrEmpty (effectStackkey))
			return 0;
		
		float resistance = 0;
		for (int i = 0, size = List.Count; i < size; i ++)
		{
			resistance = List[i].GetEffectResistance (effectStackkey, resistance);
		}

		return resistance;
	}	
	
	public override void OnRemoved ()
	{
		// Calls OnRemoved on every effect, front to back, and leaves List as it is.
		for (int i = List.Count, j = 0; j < i; j ++)
			List[j].OnRemoved ();
	}
}
