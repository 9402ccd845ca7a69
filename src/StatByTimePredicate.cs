/*
 * Checks a stat summed by GetStatSum over template.days against optional bounds, where a min or
 * max of zero or below disables that bound; profiles other than UserProfile count as 0.
 */
using com.torvinex.wolf.config;

public class StatByTimePredicate : Predicate<StatByTimeRequirement> {
	public StatByTimePredicate(StatByTimeRequirement requirement) : base(requirement) { }

	public override bool Evaluate(RequirementContext context) {
		int p = GetCurrentProgress(context);
		return (template.min <= 0 || p >= template.min) && (template.max <= 0 || p <= template.max);
	}

	public override int GetCurrentProgress(RequirementContext context) {
		return context.Profile is UserProfile ? (int)((UserProfile)context.Profile).Stats.GetStatSum(template.stat, template.days) : 0;
	}
}
