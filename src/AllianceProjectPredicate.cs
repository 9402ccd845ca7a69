/*
 * Passes when the alliance's current project on the template's upgrade path is past the required
 * level, or at that level and complete. A player with no alliance, or an alliance with no projects
 * object, fails.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class AllianceProjectPredicate : Predicate<AllianceProjectRequirement> {

	public AllianceProjectPredicate(AllianceProjectRequirement requirement) : base(requirement) {}

	public override bool Evaluate(RequirementContext context) {
		Alliance alliance = context.Profile.Alliance;
		if (alliance == null) {
			return false;
		}
		AllianceProjects projects = alliance.Projects;
		if (projects == null) {
			return false;
		}

		AllianceProjectStatus current = projects.GetCurrentStatusByUpgradePath(template.project.upgradePath_id);
		// Example: a required level of 3 passes at current level 4, or at level 3 once Complete is
		// set, and fails at level 2.
		return (current.Template.level > template.project.level || (current.Template.level == template.project.level && current.Complete));
	}

	public override string GetShortMessage(RequirementContext context) {
		return Lang.Tran("alliance-project-required", new Dictionary<string, string> {
			{"ProjectName", Lang.Tran(template.project.name)}
		}, "You need to complete [ProjectName]");
	}
}
