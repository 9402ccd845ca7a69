/*
 * Base of the requirement predicates. A static registry maps requirement template types to
 * predicate types, and Create builds predicates by reflection, caching them by template id until
 * the config changes. Subclasses implement Evaluate and may add messages, progress numbers and
 * recheck hooks. By default a predicate is a 0-or-1 step whose action shows its short message and
 * reports cancellation.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public abstract class BasePredicate : IRequirementFailure {
	/// <summary>
	/// Keyed by template id. Templates with a null or empty id are rebuilt on every Create call and
	/// never stored.
	/// </summary>
	static readonly Dictionary<string, BasePredicate> predicateCache = new Dictionary<string, BasePredicate>();
	static readonly Dictionary<Type, Type> requirementToPredicateMap = new Dictionary<Type, Type>();
	static BasePredicate() {
		// Cached entries were built from the old templates, so a config change clears them and the
		// next Create call uses the new ones.
		Config.GameHandle.ConfigChanged += ClearCache;
		Register<RequirementCombinator, PredicateCombinator>();
		Register<CastleLevelRequirement, CastleLevelPredicate>();
		Register<ResourceRequirement, ResourcePredicate>();
		Register<AllianceRoleRequirement, AllianceRolePredicate>();
		Register<AllianceProjectRequirement, AllianceProjectPredicate>();
		Register<AllianceLevelRequirement, AllianceLevelPredicate>();
		Register<ContextRequirement, ContextPredicate>();
		Register<BuildingRequirement, BuildingPredicate>();
		Register<SwitchRequirement, SwitchPredicate>();
		Register<WorldVariableRequirement, WorldVariablePredicate>();
		Register<ProfileRequirement, ProfilePredicate>();
		Register<AllianceMembersRequirement, AllianceMembersPredicate>();
		Register<ManaRequirement, WorldManaPredicate>();
		Register<WorldTroopRequirement, WorldTroopPredicate>();
		Register<PlayerLeagueLevelRequirement, PlayerLeaguePredicate>();
		Register<AllianceLeagueLevelRequirement, AllianceLeagueLevelPredicate>();
		Register<StatRequirement, StatPredicate>();
		Register<StatByTimeRequirement, StatByTimePredicate>();
		Register<FreeBuilderRequirement, FreeBuilderPredicate>();
		Register<ContestRequirement, ContestPredicate>();
		Register<TutorialGroupRequirement, TutorialGroupPredicate>();
		Register<GlobalRequirement, GlobalPredicate>();
		Register<PerkModifierRequirement, PerkModifierPredicate>();
		Register<QuestStateRequirement, QuestStatePredicate>();
		Register<BattleBoostRequirement, BattleBoostPredicate>();
		Register<BattleInactiveRequirement, BattleInactivePredicate>();
		Register<FactionRequirement, FactionPredicate>();
		Register<PlayerLevelRequirement, PlayerLevelPredicate>();
		Register<ChestRequirement, ChestPredicate>();
		Register<CampaignCompleteRequirement, CampaignCompletePredicate>();
		Register<TroopRequirement, TroopPredicate>();
		Register<CountryRequirement, CountryPredicate>();
		Register<ConstantRequirement, ConstantPredicate>();
		Register<DevicePlatformRequirement, DevicePlatformPredicate>();
		Register<DateTimeRequirement, DateTimePredicate>();

		// the shortmessage handler can be overridden
		OnShowShortMessage += (string message) => {
			BasicDialog.Show(message, null);
		};
	}

	public static event Action<string> OnShowShortMessage;
	public static void ClearCache() {
		BasePredicate.predicateCache.Clear();
	}

	public static void Register<Req, Pred>()
		where Req : RequirementTemplate
		where Pred : BasePredicate
	{
		// A later registration for the same requirement type replaces the earlier one. Create
		// matches the exact runtime type, so a subclass of a registered requirement needs its own
		// entry.
		requirementToPredicateMap[typeof(Req)] = typeof(Pred);
	}

	public static BasePredicate Create(RequirementTemplate template) {
		BasePredicate predicate = null;
		if (template != null) {
			// On a cache hit the stored instance is returned, so callers that share a template id
			// share one predicate.
			if (string.IsNullOrEmpty(template.id) || !predicateCache.TryGetValue(template.id, out predicate)) {
				Type predicateType;
				if (requirementToPredicateMap.TryGetValue(template.GetType(), out predicateType)) {
					// The predicate type needs a public constructor that takes the template.
					// Activator chooses it by the argument's type.
					predicate = (BasePredicate)Activator.CreateInstance(predicateType, template);
				} else {
					// An unknown type logs a warning and makes Create return null, so callers must
					// handle null.
					Logger.WarnCh("actions", "Unregistered requirement type: " + template.GetType().Name + " id=" + template.id);
				}
				if (predicate != null && !string.IsNullOrEmpty(template.id)) {
					predicateCache.Add(template.id, predicate);
				}
			}
		}
		return predicate;
	}
	
	public abstract bool Evaluate(RequirementContext context);
	/// <summary>
	/// A non-null override result wins. A null result falls back to this predicate's own Evaluate.
	/// </summary>
	public virtual bool Evaluate(RequirementContext context, Func<RequirementContext, BasePredicate, bool?> overrideRequirement) {
		bool? overrideResult = null;
		if (overrideRequirement != null) {
			overrideResult = overrideRequirement(context, this);
		}
		return overrideResult.HasValue ? overrideResult.Value : this.Evaluate(context);
	}
	public virtual bool EvaluateIgnoring<REQ>(RequirementContext context) where REQ : BasePredicate {
		// The lambda compares this instance's own type with REQ, so a predicate of type REQ
		// evaluates as true without running its check.
		return this.Evaluate(context, (ctxt, predicate) => GetType() == typeof(REQ) ? (bool?)true:null);
	}
	public virtual string GetShortMessage(RequirementContext context) {
		return null;
	}
	public virtual string GetDescription(RequirementContext context) {
		return null;
	}
	public virtual string[] GetShortMessages(RequirementContext context) {
		string text = this.GetShortMessage(context);
		// A null or empty message gives null, not an empty array.
		return string.IsNullOrEmpty(text) ? null : new[] {text};
	}
	public virtual void Act(RequirementContext context, Action<RequirementActionResult> callback) {
		var text = this.GetShortMessage(context);
		// Shows the message only when a handler exists and the text is non-empty, then always
		// reports Cancelled to the callback.
		if (OnShowShortMessage != null && !string.IsNullOrEmpty(text)) {
			OnShowShortMessage(text);
		}
		if (callback != null) {
			callback(new RequirementActionResult{Cancelled = true});
		}
	}
	public virtual void ActSuccess(RequirementContext context, Action<RequirementActionResult> callback) {
		if (callback != null) {
			callback(new RequirementActionResult{Success = true});
		}
	}
	public abstract string GetId();
	public virtual int GetGoalProgress() {
		return 1;
	}
	public virtual int GetCurrentProgress(RequirementContext context) {
		// Default progress is 0 or 1, matching the goal of 1 from GetGoalProgress.
		return this.Evaluate(context) ? 1 : 0;
	}
	public abstract RequirementTemplate Template{
		get;
	}
	/// <summary>
	/// Does nothing by default. Subclasses subscribe the recheck action to change events so callers
	/// can re-evaluate, and DetachUserRecheck must undo the subscription.
	/// </summary>
	public virtual void AttachUserRecheck(Action recheck) {
	}
	public virtual void DetachUserRecheck(Action recheck) {
	}
}
