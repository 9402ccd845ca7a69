/*
 * Passes only for alliance members whose role maps to the same id as the template's role through
 * AllianceUtils.GetRoleId. The failure message names the role, gendered from the session profile.
 */
using com.torvinex.wolf.config;

public class AllianceRolePredicate : Predicate<AllianceRoleRequirement> {

	public AllianceRolePredicate(AllianceRoleRequirement requirement) : base(requirement) {}

	public override bool Evaluate(RequirementContext context) {
		AllianceMember member = context.Profile.AllianceMembership;
		return member != null && AllianceUtils.GetRoleId(template.role) == AllianceUtils.GetRoleId(member.Role);
	}

	public override string GetShortMessage(RequirementContext context) {
		return Lang.Tran("alliance-role-required", "roleName",
			AllianceUtils.GetLocalisedRoleSingular(template.role, Session.Instance.Profile.IsFemale), "You need to be a [roleName].");
	}

}
