/*
 * Checks the alliance's member count against an optional range. A null range accepts any alliance,
 * and a max below min leaves the upper bound open. A player without an alliance always fails.
 */
using com.torvinex.wolf.config;

public class AllianceMembersPredicate : Predicate<AllianceMembersRequirement> {

	public AllianceMembersPredicate(AllianceMembersRequirement requirement) : base(requirement) { }

	public override bool Evaluate(RequirementContext context) {
		Alliance alliance = context.Profile.Alliance;
		if (alliance == null) {
			return false;
		}

		IntRange range = this.template.membersRange;
		int cnt = alliance.GetMemberCount();
		// Example: range 10..5 has max below min, so any count of 10 or more passes. Range 10..20
		// rejects 21.
		return range == null || (cnt >= range.min && (range.max < range.min || cnt <= range.max));
	}

	public override string GetShortMessage(RequirementContext context) {
		// A missing membersRange shows the same minimum as GetGoalProgress, as Evaluate accepts
		// that case.
		return Lang.Tran("alliance-members-required", "min", StringUtils.AddCommasToNumber(this.GetGoalProgress()), "You need [min] alliance members.");
	}

	public override int GetGoalProgress() {
		return this.template.membersRange == null ? 0 : this.template.membersRange.min;
	}

	public override int GetCurrentProgress(RequirementContext context) {
		Alliance alliance = context.Profile.Alliance;
		// Reads Members.Count, whereas Evaluate uses GetMemberCount.
		return alliance == null ? 0 : alliance.Members.Count;
	}

}
