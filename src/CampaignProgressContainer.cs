/*
 * Maps the player's campaign nodes, in config order, onto a fixed row of progress markers.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class CampaignProgressContainer : MonoBehaviour
{
    [SerializeField] private CampaignProgressNode[] nodes;

    public void SetUp(CampaignGroup group, PlayerCampaignGroup campaign)
    {
        int index = 0;
        // If the group's requirements fail, every marker that gets filled is forced into the
        // locked state.
        bool locked = !Requirements.Eval(group.requirements);
        foreach (var node in group.campaignNodes)
        {
            if(campaign != null)
            {
                var pcn = campaign.FindNode(node.id);
                if (pcn != null)
                {
                    // Only nodes with a player record take a slot. Nodes beyond the slot count are
                    // skipped, and a null campaign leaves every marker untouched.
                    if (index < nodes.Length)
                    {
                        nodes[index].SetUp(pcn, locked);
                        ++index;
                    }
                }
            }
        }
    }
}
