/*
 * Requires the profile level to be at least the template minimum, with no upper bound. The same
 * minimum is the progress goal and fills the [minPlayerLevel] placeholder in the message.
 */
using System;
using com.torvinex.wolf.config;

public class PlayerLevelPredicate : Predicate<PlayerLevelRequirement>
{
    public PlayerLevelPredicate(PlayerLevelRequirement requirement) : base(requirement)
    {
    }

    public override bool Evaluate(RequirementContext context)
    {
        // With a minimum of 10, level 10 passes and level 9 fails.
        return GetCurrentProgress(context) >= this.template.minPlayerLevel;
    }

    public override int GetGoalProgress()
    {
        return this.template.minPlayerLevel;
    }

    public override int GetCurrentProgress(RequirementContext context)
    {
        return context.Profile.Info.GetLevel();
    }

    public override string GetShortMessage(RequirementContext context)
    {
        return Lang.Tran("require-player-level", "minPlayerLevel", this.template.minPlayerLevel.ToString(), "You need to be player level [minPlayerLevel].");
    }
}
