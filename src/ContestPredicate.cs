/*
 * Passes when the user's contest of the configured type is in one of the required stages. With no
 * stages listed, it passes when the contest is waiting, active or post.
 */
using System;
using com.torvinex.wolf.config;

//==================================================================================================

public class ContestPredicate : Predicate<ContestRequirement>
{
    //--------------------------------------------------------------------------------------------------

	public ContestPredicate(ContestRequirement requirement) : base(requirement)
	{}

    //--------------------------------------------------------------------------------------------------
	
	public override bool Evaluate(RequirementContext context)
	{
        // Profiles that are not UserProfile, missing contests, and a null current stage template
        // when stages are listed all fall through to false.
        if(context.Profile is UserProfile)
        {
            UserProfile profile = (UserProfile)context.Profile;
            ContestStageBase contest = profile.Contests.Get(template.contestType);

            if(contest != null)
            {
		        // An empty stage list means any waiting, active or post phase is enough.
		        if(template.requiredStages.Length > 0)
		        {
                    ContestStage currentStage = contest.StageTemplate;
                
                    if(currentStage != null)
                    {
                        return (ArrayUtils.Contains<ContestStageType>(template.requiredStages, currentStage.type));
                    }
		        }
                else
                {
                    return contest.IsWaitingActiveOrPost();
                }
            }
        }

        return false;
    }

    //--------------------------------------------------------------------------------------------------
}
