/*
 * Passes when the profile's league level falls inside the template's inclusive level range, and
 * fails when no range is set. The goal is the range minimum. The short message is a fixed
 * tournament prompt that does not depend on the range.
 */
using System;
using com.torvinex.wolf.config;

public class PlayerLeaguePredicate : Predicate<PlayerLeagueLevelRequirement>
{
    public PlayerLeaguePredicate(PlayerLeagueLevelRequirement requirement) : base(requirement)
    {
    }
    
    public override bool Evaluate(RequirementContext context)
    {
        var result = GetCurrentProgress(context);
        var levelRange = this.template.levelRange;
        return levelRange != null && result >= levelRange.min && result <= levelRange.max;
    }

    public override int GetGoalProgress()
    {
        return this.template.levelRange.min;
    }

    public override int GetCurrentProgress(RequirementContext context)
    {
        // Reads the profile straight from the context, so the context must carry a profile.
        return context.Profile.Info.LeagueLevel;
    }

    public override string GetShortMessage(RequirementContext context)
    {
        return Lang.Tran("require-complete-personal-tournament", "Complete a personal tournament");
    }
}
