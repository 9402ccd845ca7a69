/*
 * Passes when the profile's faction equals the required one. With no profile the faction is null,
 * so only a null required faction matches.
 */
using System;
using com.torvinex.wolf.config;

internal class FactionPredicate : Predicate<FactionRequirement>
{
    public FactionPredicate(FactionRequirement requirement) : base(requirement)
	{
	}

    public override bool Evaluate(RequirementContext context)
    {
        FactionConfig faction = null;
        if(context.Profile != null)
        {
            faction = context.Profile.Faction.Faction;
        }

        return (template.faction == faction);
    }
}
