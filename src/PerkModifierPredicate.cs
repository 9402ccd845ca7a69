/*
 * Passes when the profile's value for the configured perk modifier lies inside an inclusive range.
 * A missing range makes evaluation fail. Progress reports the modifier value against the range
 * minimum as the goal.
 */
using com.torvinex.wolf.config;

public class PerkModifierPredicate : Predicate<PerkModifierRequirement>
{
    public PerkModifierPredicate(PerkModifierRequirement requirement) : base(requirement)
    {
        
    }

    public override bool Evaluate(RequirementContext context)
    {
        if(this.template.valueRange == null)
            return false;

        var result = GetCurrentProgress(context);
        var valueRange = this.template.valueRange;
        // Both ends are inclusive: with a range of 5..10, the values 5 and 10 both pass and 11
        // fails.
        return result >= valueRange.min && result <= valueRange.max;
    }

    public override string GetShortMessage(RequirementContext context)
    {
        // The message shows 0 as the minimum when no range is configured.
        return Lang.Tran("perk-" + this.template.perkModifier.ToString().ToLower() + "-required", "min", StringUtils.AddCommasToNumber(template.valueRange == null ? 0 : template.valueRange.min), null);
    }

    public override int GetGoalProgress()
    {
        return this.template.valueRange == null ? 0 : (int) this.template.valueRange.min;
    }

    public override int GetCurrentProgress(RequirementContext context)
    {
        // A missing profile counts as 0, and the int cast truncates the float, so a value of 2.9
        // is reported as 2.
        return context.Profile == null ? 0 : (int) context.Profile.Perks.GetModifierValue(this.template.perkModifier, 0f);
    }

}
