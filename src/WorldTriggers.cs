/*
 * Dispatches world events to registered callbacks. Each trigger pairs an action with a list of
 * event descriptors, and each Trigger or Handle method builds a predicate that RunMatching tests
 * against those descriptors. SetWorld replaces all triggers with one per WorldTrigger in the world
 * setup; on a match, that trigger checks its requirements, logs an analytics event and runs its
 * actions. Tick fires Init once, subscribes to each owner's kill event on its first call, and
 * fires tick events every five seconds. The class also keeps named float variables that
 * WorldVariableAction changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using UnityEngine;

public class WorldTriggers : TileWorldComponent
{
	private const float TICK_TRIGGER_INTERVAL = 5f;
	/// <summary>
	/// Counts down to the next WorldTickEvent; SetWorld resets it.
	/// </summary>
	private float timeLeftForTickTrigger;
	
	private Dictionary<string, float> variables = new Dictionary<string, float>();
	
	private List<Trigger> triggers = new List<Trigger>();
	
	private bool inited;
	private bool initTriggered = false;
	
	public event Action<string> EntityDeployed;
	
	public override void SetWorld(TileWorld world)
	{
		base.SetWorld(world);
		
		timeLeftForTickTrigger = TICK_TRIGGER_INTERVAL;
		// Removes every trigger, including any other code added earlier, so setup triggers are not
		// registered twice.
		ClearTriggers();
		
		foreach (WorldTrigger worldTrigger in world.Setup.Triggers) {
			WorldTrigger tempTrigger = worldTrigger;
			// The copy gives each lambda its own trigger. The event and context arguments are
			// ignored.
			AddTrigger((e, a) => TryTrigger(tempTrigger), worldTrigger.events, null);
		}
	}

	public override void Tick(float deltaTime)
	{
		base.Tick(deltaTime);
		
		// Init fires once, and only once no transition is showing; with a start dialog it
		// fires from the dialog callback instead, so actions wait until the dialog ends.
		if (!initTriggered && Transition.State == TranstionState.FadedOut) {
			
			bool isStartDialog = false;
			
			var setup = World.Setup;
			var levelNode = setup.GetCampaignNode();
			if(levelNode != null && levelNode.startDialog != null) {
				if(Session.Instance.Prompts != null) {
					Session.Instance.Prompts.RunDialogDirect(levelNode.startDialog, () => TriggerGameEvent(WorldGameEventType.Init));
					
					isStartDialog = true;
				}				
			}
			
			initTriggered = true;
			
			if(!isStartDialog)
				TriggerGameEvent(WorldGameEventType.Init);
		}
		
		if (!inited)
		{
			inited = true;
			// Subscribes only the owners that exist on the first tick.
			foreach (var ow in World.Owners.AllOwners)
			{
				ow.OwnedEntityKilled += HandleOwnedEntityKilled;
			}
		}

		timeLeftForTickTrigger -= deltaTime;
		if (timeLeftForTickTrigger <= 0f)
		{
			RunMatching(a => a is WorldTickEvent);
			// Resets to the full interval rather than carrying over the overshoot: a tick that
			// reaches -0.3 still waits a whole 5 seconds for the next one.
			timeLeftForTickTrigger = TICK_TRIGGER_INTERVAL;
		}
	}
	
	public void AddTrigger(WorldTriggerDelegate action, WorldEvent worldEvent, object context = null)
	{
		AddTrigger(action, new[] { worldEvent }, context);
	}
	
	public void AddTrigger(WorldTriggerDelegate action, IEnumerable<WorldEvent> worldEvents, object context = null)
	{
		triggers.Add(new Trigger(action, worldEvents, context));
	}
	
	public void RemoveTrigger(WorldTriggerDelegate action)
	{
		triggers.RemoveAll(trig => trig.Action == action);
	}
	
	public void ClearTriggers()
	{
		triggers.Clear();
	}

	/// <summary>
	/// A missing key starts from 0. For example, Add 3 on an unset key gives 3, and a later Max 2
	/// keeps 3. An unknown mode leaves the value as it was but still stores the key.
	/// </summary>
	public void WorldVariableAction(WorldVariableAction action)
	{
		float old = GetVariable(action.key);
		float newValue = old;
		if (action.mode == WorldVariableMode.Add)
			newValue += action.value;
		else if (action.mode == WorldVariableMode.Set)
			newValue = action.value;
		else if (action.mode == WorldVariableMode.Max)
			newValue = Mathf.Max(newValue, action.value);
		variables[action.key] = newValue;
		Logger.InfoCh("actions", "Variable " + action.key + ": " + old + " -> " + newValue);
	}
	
	public float GetVariable(string key)
	{
		return variables.ContainsKey(key) ? variables[key] : 0f;
	}

	public void OnContextEvaluated()
	{
		RunMatching(e => e is EvaluateContextEvent);
	}
	
	public void TriggerDeployEvent(bool isSpell, string id, bool inModel)
	{
		Logger.LogCh("actions", "TriggerDeployEvent isSpell:" + isSpell + " id:" + id);
		if(EntityDeployed != null)
			EntityDeployed(id);
		// A deploy descriptor matches when its worldBound equals inModel, its isSpell setting
		// accepts isSpell, and its deployId is empty or equal to id. EntityDeployed listeners run
		// before any trigger.
		RunMatching(e => e is WorldDeployEvent && ((WorldDeployEvent) e).worldBound == inModel && isSpell.MatchesBooleanOrDontCare(((WorldDeployEvent)e).isSpell) && (string.IsNullOrEmpty(((WorldDeployEvent)e).deployId) || ((WorldDeployEvent)e).deployId == id));
	}
	
    public void TriggerGameEvent(WorldGameEventType type)
    {
        Logger.LogCh("actions", "TriggerGameEvent: " + type);
        RunMatching(e => e is WorldGameEvent && ((WorldGameEvent)e).type == type);
    }
    
    public void HandleManaChangeEvent(int newMana)
    {
        Logger.LogCh("actions", "TriggerManaChangeEvent: ");
        // Descriptors without a mana range never match.
        RunMatching(e => { var mce = (e as WorldManaChangeEvent); return mce != null && mce.newMana != null && mce.newMana.InRangeInclusive(newMana);});
    }

	public void TriggerSelectedEvent(EntitySelectable selectable)
	{
		if (selectable != null)
			RunMatching(e => ((e is WorldEntityEvent) && ((WorldEntityEvent) e).type == EntityEventType.Selected &&
			                  selectable.Entity.Matches(((WorldEntityEvent) e).selector)));
	}

	public void TriggerDefensiveSpawnedEvent(TileEntity entity)
	{
		if (entity != null)
			RunMatching(e => ((e is WorldEntityEvent) &&
				((WorldEntityEvent) e).type == EntityEventType.SpawnedFromOutpost &&
				entity.Matches(((WorldEntityEvent) e).selector)));
	}

	public void TriggerBuildingCompleteEvent()
	{
		RunMatching(a => a is WorldBuildingCompleteEvent);
	}
	
	
	
	public void TriggerBackFromBattleEvent(bool won) {
		RunMatching(a => a is WorldBackFromBattleEvent && (a as WorldBackFromBattleEvent).won == won);
	}

	private void HandleOwnedEntityKilled(TileEntity entity)
	{
		RunMatching(e => (e is WorldEntityEvent) && ((WorldEntityEvent) e).type == EntityEventType.Killed &&
			entity.Matches(((WorldEntityEvent) e).selector));
	}
	
	
	
	
	
	
	
	public delegate void WorldTriggerDelegate(WorldEvent worldEvent, object context);

	private delegate bool TriggerMatcher(WorldEvent e);

	private struct Trigger
	{
		/// <summary>
		/// Copied from the given sequence, so later changes to the caller's collection do not reach
		/// the trigger.
		/// </summary>
		public readonly List<WorldEvent> Events;
		public readonly WorldTriggerDelegate Action;
		public readonly object Context;
	
		public Trigger(WorldTriggerDelegate action, IEnumerable<WorldEvent> events, object context)
		{
			Action = action;
			Events = new List<WorldEvent>(events);
			Context = context;
		}
	}

	/// <summary>
	/// The trigger count is read once, so triggers that an action adds during this pass are not run
	/// in it. Within a trigger, the scan stops at the first matching descriptor, so each action
	/// runs at most once per call and receives that descriptor.
	/// </summary>
	private void RunMatching(TriggerMatcher matcher)
	{
		for (int t = 0, count = triggers.Count; t < count; t++) {
			var trigger = triggers[t];
			var triggerEvents = trigger.Events;
			var n = triggerEvents.Count;

			for (var i = 0; i < n; i++) {
				var ev = triggerEvents[i];
				if (matcher(ev)) {
					trigger.Action(ev, trigger.Context);
					i = n;
				}
			}
		}
	}

	/// <summary>
	/// The single requirement and each non-null entry of requirementList must all evaluate true
	/// against the session's requirement context. Checking stops at the first failure.
	/// </summary>
	private void TryTrigger(WorldTrigger trigger)
	{
		RequirementContext requirementContext = Session.Instance.RequirementContext;
		bool trigg = true;

		if (trigger.requirement != null)
		{
			BasePredicate requirementPredicate = BasePredicate.Create(trigger.requirement);
			if(!requirementPredicate.Evaluate(requirementContext))
				trigg = false;
		}
		if (trigg && trigger.requirementList != null)
		{
			foreach (var requirement in trigger.requirementList)
			{
				if (requirement != null) {
					BasePredicate requirementPredicate = BasePredicate.Create(requirement);
					if(!requirementPredicate.Evaluate(requirementContext))
					{
						trigg = false;
						break;
					}
				}
			}
		}
		
		if (trigg)
		{
			Logger.LogCh("tileworld", "WorldTrigger triggered: " + trigger.name);
			
			// A null Clide becomes empty, which gives the group "lvl_". Progress is the trigger's
			// index in Setup.Triggers.
			var rankName = World.DefensiveOwner.PlayerInfo.Clide ?? string.Empty;
			const string actName = "tutorialgroup.action";
			var dt = new Dictionary<string, string>();
			dt.Add("ig_item_group", string.Concat("lvl_", rankName));
			dt.Add("ig_item", trigger.name);
			dt.Add("ig_progress", ArrayUtils.IndexOf(Setup.Triggers, trigger).ToString());
			Analytics.TrackEvent(actName, dt);
			
			// The actions run only after the analytics event has been tracked.
			Session.Instance.Actions.Run(trigger.actions);
		}
	}
}
