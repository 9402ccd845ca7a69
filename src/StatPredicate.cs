/*
 * Passes when the player's current stat reaches the template value truncated to int; profiles that
 * aren't a UserProfile report 0 progress.
 */
using com.torvinex.wolf.config;

public class StatPredicate : Predicate<StatRequirement> {
	public StatPredicate(StatRequirement requirement) : base(requirement) { }
	public override bool Evaluate(RequirementContext context) {
		return GetCurrentProgress(context) >= GetGoalProgress();
	}
	public override int GetGoalProgress() {
		return (int)template.value;
	}
	public override int GetCurrentProgress(RequirementContext context) {
		return context.Profile is UserProfile ? (int)((UserProfile)context.Profile).Stats.GetStat(template.stat) : 0;
	}
}
