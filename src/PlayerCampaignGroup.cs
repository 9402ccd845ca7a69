/*
 * Tracks a player's progress through one configured campaign group, holding one PlayerCampaignNode
 * per template node in template order. The constructor creates every node first and then overlays
 * saved state from an optional transfer object, so nodes absent from it stay unstarted. Queries
 * read that ordered list, and PopulateToTO writes back only started nodes, which is the same set a
 * load marks started.
 */
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class PlayerCampaignGroup
{
    public UserCampaign PlayerCampaign { get; private set; }
    public CampaignGroup GroupTemplate { get; private set; }
    public readonly List<PlayerCampaignNode> Nodes = new List<PlayerCampaignNode>();
    
    public PlayerCampaignGroup(UserCampaign playerCampaign, CampaignGroup template, PlayedCampaignGroupTO groupTo = null)
    {
        PlayerCampaign = playerCampaign;
        GroupTemplate = template;
        foreach (CampaignNode nodeTemplate in template.campaignNodes)
        {
            Nodes.Add(new PlayerCampaignNode(this, nodeTemplate));
        }

        if (groupTo != null)
        {
            foreach (PlayedCampaignNodeTO nodeTO in groupTo.playedNodes)
            {
                // Saved nodes are matched by id, not by position, and an id the config no longer
                // has is logged and skipped rather than stopping the load.
                PlayerCampaignNode node = FindNode(nodeTO.nodeId);
                if (node != null)
                {
                    node.PopulateFromTo(nodeTO);
                }
                else
                {
                    Logger.WarnCh(LogChannels.Config, "Campaign node id " + nodeTO.nodeId + " does not exist in config.");
                }
            }
        }
    }

    public int GetCompletedCountIncludingEquivalent()
    {
        // Takes the highest completed count among this group and any equivalent groups the player
        // already has, so 2 here and 5 in an equivalent group gives 5. Equivalent groups the
        // player never opened are skipped, not created.
        int count = this.GetCompletedCount();
        if (GroupTemplate.equivalentCampaigns != null)
        {
            foreach (CampaignGroup equivalentGroup in GroupTemplate.equivalentCampaigns)
            {
                if (equivalentGroup != null)
                {
                    PlayerCampaignGroup playerEquivalentGroup = Session.Instance.Profile.Campaign.FindGroup(equivalentGroup.id);
                    if (playerEquivalentGroup != null)
                    {
                        count = System.Math.Max(count, playerEquivalentGroup.GetCompletedCount());
                    }
                }
            }
        }
        return count;
    }

    public int GetCompletedCount()
    {
        int count = 0;
        foreach (PlayerCampaignNode pc_node in Nodes)
        {
            if (pc_node.Completed)
            {
                count++;
            }
        }
        return count;
    }

    public bool IsComplete()
    {
        return Nodes.TrueForAll((n) => { return n.Completed; });
    }

    public PlayerCampaignNode GetCurrentNode()
    {
        // Because nodes are played in order, the first uncompleted node is the current one, and
        // null means every node is completed.
        foreach (PlayerCampaignNode nodeMessage in Nodes)
        {
            if (!nodeMessage.Completed)
            {
                return nodeMessage;
            }
        }
        return null;
    }

    public PlayerCampaignNode FindNode(string nodeId)
    {
        return Nodes.Find((g) => { return g.NodeTemplate.id == nodeId; });
    }

    public PlayedCampaignGroupTO PopulateToTO()
    {
        PlayedCampaignGroupTO groupTo = new PlayedCampaignGroupTO
        {
            groupId = GroupTemplate.id
        };
        ArrayUtils.AddToArray(ref groupTo.playedNodes, from n in Nodes where n.Started select n.PopulateToTO());
        return groupTo;
    }
}
