/*
 * Holds the player's campaign groups and moves them to and from the player transfer object.
 * Loading replaces the whole list, keeping only groups whose ids the shared config still knows.
 * Groups are found by id, with a fresh empty one created on request, and the first incomplete
 * group in list order is treated as current.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System.Linq;

public class UserCampaign : PlayerComponent
{
    private List<PlayerCampaignGroup> campaignGroups = new List<PlayerCampaignGroup>();

    public override void PopulateFromTO(PlayerTO to)
    {
        // The list is cleared first so that a repeated load replaces earlier state instead of
        // appending duplicate groups.
        campaignGroups.Clear();

        if (to.campaignGroups != null)
        {
            foreach (PlayedCampaignGroupTO groupTO in to.campaignGroups)
            {
                CampaignGroup groupTemplate = Config.Shared.GetCampaignGroupById(groupTO.groupId);
                if (groupTemplate != null)
                {
                    campaignGroups.Add(new PlayerCampaignGroup(this, groupTemplate, groupTO));
                }
                else
                {
                    Logger.WarnCh(LogChannels.Config, "Campaign id " + groupTO.groupId + " does not exist in config.");
                }
            }
        }
    }

    public PlayerCampaignGroup FindGroup(CampaignGroup group, bool createIfNotFound = false)
    {
        return FindGroup(group.id, createIfNotFound);
    }

    public PlayerCampaignGroup FindGroup(string groupId, bool createIfNotFound = false)
    {
        // Groups are matched by template id. With createIfNotFound, a missing group is built from
        // config with no saved progress and kept for later saves, but an id unknown to config
        // still returns null.
        PlayerCampaignGroup playerGroup = campaignGroups.Find((g) => { return g.GroupTemplate.id == groupId; });
        if (playerGroup == null)
        {
            if (createIfNotFound)
            {
                CampaignGroup groupTemplate = Config.Shared.GetCampaignGroupById(groupId);
                if (groupTemplate != null)
                {
                    playerGroup = new PlayerCampaignGroup(this, groupTemplate);
                    campaignGroups.Add(playerGroup);
                }
                else
                {
                    Logger.WarnCh(LogChannels.Config, "Campaign group id " + groupId + " does not exist in config.");
                }
            }
        }

        return playerGroup;
    }

    public override void PopulateToTO(PlayerTO to)
    {
        // The array is cleared before adding so that saving twice does not duplicate entries.
        // Every held group is written, including ones created but never played.
        ArrayUtils.ClearArray(ref to.campaignGroups);
        ArrayUtils.AddToArray(ref to.campaignGroups, from g in campaignGroups select g.PopulateToTO());
    }

    public PlayerCampaignGroup GetCurrentCampaignGroup()
    {
        foreach (PlayerCampaignGroup playerGroup in campaignGroups)
        {
            if (!playerGroup.IsComplete())
            {
                return playerGroup;
            }
        }
        return null;
    }
}
