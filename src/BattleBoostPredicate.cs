/*
 * Passes when the session profile owns any boost, ignoring the context and the template. Rechecks
 * hook the boosts' OnChanged event, so each attach needs a matching detach.
 */
using System;
using com.torvinex.wolf.config;

public class BattleBoostPredicate : Predicate<BattleBoostRequirement> {

	public BattleBoostPredicate(BattleBoostRequirement requirement) : base(requirement) { }

	public override bool Evaluate(RequirementContext context) {
		return Session.Instance.Profile.Boosts.GetOwnedBoosts().Count > 0;
	}

	public override void AttachUserRecheck(Action recheck) {
		Session.Instance.Profile.Boosts.OnChanged += recheck;
	}

	public override void DetachUserRecheck(Action recheck) {
		Session.Instance.Profile.Boosts.OnChanged -= recheck;
	}

}
