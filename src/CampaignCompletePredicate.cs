/*
 * Checks whether the player has completed at least a configured number of nodes in a campaign,
 * falling back to equivalent campaigns when the player has no group for the configured one.
 * Evaluate and GetCurrentProgress share CountNodesCompleted, and GetGoalProgress returns the
 * configured node count.
 */
using System;
using com.torvinex.wolf.config;

//==================================================================================================

public class CampaignCompletePredicate : Predicate<CampaignCompleteRequirement>
{
    //--------------------------------------------------------------------------------------------------

	public CampaignCompletePredicate(CampaignCompleteRequirement requirement) : base (requirement)
	{}

    //--------------------------------------------------------------------------------------------------

    public override bool Evaluate(RequirementContext context)
    {
        long nodesCompleted = (long)CountNodesCompleted(context);
        return (nodesCompleted >= (long)template.numNodesComplete);
    }

    //--------------------------------------------------------------------------------------------------

    private int CountNodesCompleted(RequirementContext context)
    {
        // A null context, or a profile that is not a UserProfile, counts as zero completed nodes,
        // so Evaluate passes only when the goal is not above zero.
        if (context == null)
        {
            return 0;
        }
        UserProfile profile = context.Profile as UserProfile;
        if (profile == null)
        {
            return 0;
        }
        PlayerCampaignGroup playerCampaignGroup = profile.Campaign.FindGroup(template.campaign, false);
        if (playerCampaignGroup == null)
        {
            // With no group for the configured campaign, the best single equivalent campaign
            // counts. For example, equivalents with 3 and 5 completed nodes give 5, not 8.
            int bestCompleted = 0;
            
            foreach(CampaignGroup equivalent in template.campaign.equivalentCampaigns)
            {
                if(equivalent != null)
                {
                    PlayerCampaignGroup playerGroup = profile.Campaign.FindGroup(equivalent, false);
                    
                    if (playerGroup != null)
                    {
                        bestCompleted = Math.Max(bestCompleted, playerGroup.GetCompletedCount());
                    }
                }
            }
            return bestCompleted;
        }
        // When the player has the configured campaign's group, its own count already includes
        // equivalents.
        return playerCampaignGroup.GetCompletedCountIncludingEquivalent();
    }

    //--------------------------------------------------------------------------------------------------

    public override int GetGoalProgress()
    {
        return (int)template.numNodesComplete;
    }

    //--------------------------------------------------------------------------------------------------

    public override int GetCurrentProgress(RequirementContext context)
    {
        return CountNodesCompleted(context);
    }

    //--------------------------------------------------------------------------------------------------
    
    public override string GetShortMessage(RequirementContext context)
    {
        string campaignTitle = CampaignUtils.GetTitle(template.campaign);
        // The title is resolved through CampaignUtils and inserted into the localized message.
        return Lang.Tran("require-campaign-complete", "campaignTitle", campaignTitle, "You need to complete campaign [campaignTitle].");
    }

    //--------------------------------------------------------------------------------------------------
}
