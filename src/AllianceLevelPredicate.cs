/*
 * Passes when the player's alliance level reaches the template's minimum. Evaluate reuses
 * GetCurrentProgress and GetGoalProgress, so the progress numbers and the pass check agree.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class AllianceLevelPredicate : Predicate<AllianceLevelRequirement> {

	public AllianceLevelPredicate(AllianceLevelRequirement requirement) : base(requirement) { }

	public override bool Evaluate(RequirementContext context) {
		return this.GetCurrentProgress(context) >= this.GetGoalProgress();
	}

	public override string GetShortMessage(RequirementContext context) {
		return Lang.Tran("alliance-level-required", new Dictionary<string, string> {
			{"RequiredAllianceLevel", this.template.minAllianceLevel.ToString()}
		}, "You need alliance level [RequiredAllianceLevel]");
	}

	public override int GetGoalProgress() {
		return this.template.minAllianceLevel;
	}

	public override int GetCurrentProgress(RequirementContext context) {
		Alliance alliance = context.Profile.Alliance;
		// No alliance counts as level 0, so a minimum of 0 or below still passes.
		if (alliance == null) {
			return 0;
		}
		return alliance.Info.Level;
	}

}
