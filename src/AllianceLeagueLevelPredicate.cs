/*
 * Checks whether the player's alliance league level lies inside the template's inclusive level
 * range. Without an alliance the current level counts as 0, which passes only if the range starts
 * at or below 0.
 */
using com.torvinex.wolf.config;

public class AllianceLeagueLevelPredicate : Predicate<AllianceLeagueLevelRequirement> {

	public AllianceLeagueLevelPredicate(AllianceLeagueLevelRequirement requirement) : base(requirement) { }

	public override bool Evaluate(RequirementContext context) {
		int lvl = this.GetCurrentProgress(context);
		return this.EvaluateWithLeagueLevel(lvl);
	}

	public bool EvaluateWithLeagueLevel(int lvl) {
		IntRange range = this.template.levelRange;
		// A null range fails every level, yet GetGoalProgress reads levelRange.min without a null
		// check.
		return range != null && lvl >= range.min && lvl <= range.max;
	}

	public override int GetGoalProgress() {
		return this.template.levelRange.min;
	}

	public override int GetCurrentProgress(RequirementContext context) {
		if(context.Profile.Alliance == null){
			return 0;
		}
		return context.Profile.Alliance.Info.LeagueLevel;
	}

}
