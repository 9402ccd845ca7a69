/*
 * Holds one player's state for a single campaign node and decides whether it can be played. A node
 * is playable only while uncompleted and once the node before it in its group's list is completed,
 * so play follows template order. Play then stops and shows a dialog if a required troop is still
 * resting. Otherwise it starts the campaign command, paying the group's battle cost first when
 * there is one.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class PlayerCampaignNode
{
    public PlayerCampaignGroup Group { get; private set; }
    public CampaignNode NodeTemplate { get; private set; }
    public bool Started = false;
    public bool Completed = false;
    public StoredResources Raided = new StoredResources();

    public PlayerCampaignNode(PlayerCampaignGroup group, CampaignNode nodeTemplate)
    {
        Group = group;
        NodeTemplate = nodeTemplate;
    }

    public PlayerCampaignNode GetPreviousNode()
    {
        // Position in the group's node list defines the previous node. The first node, or one not
        // found in the list (index -1), has none.
        int index = Group.Nodes.IndexOf(this);
        return index <= 0 ? null : Group.Nodes[index - 1];
    }

    public Resource GetCostToPlay()
    {
        // Returns null instead of the group's cost only when feature flags exist and battle stones
        // are off, so a missing flags object still yields the group cost.
        if (Config.Shared.featureFlags != null && !Config.Shared.featureFlags.battleStones)
        {
            return null;
        }
        return Group.GroupTemplate.battleCost;
    }

    public bool CanPlay()
    {
        if (!Completed)
        {
            var previousNode = GetPreviousNode();
            return previousNode == null || previousNode.Completed;
        }
        return false;
    }

    public void Play()
    {
        if(!CanPlay())
        {
            return;
        }
        Resource costToPlay = GetCostToPlay();

        if (CheckTroopListIsValid())
        {
            // do we costs ?
            if (ConfigUtils.HasCost(costToPlay))
            {
                // The campaign starts only in the callback, after the requirement reports success.
                // On failure nothing happens and the node stays unplayed.
                Requirements.Act(
                costToPlay,
                (requirementResult) =>
                {
                    if (requirementResult.Success)
                    {
                        Sound.PostEvent("button_battle", null);
                        comms.StartCampaignCommand.StartCoroutine(this);
                    }
                });
            }
            else
            {
                // no costs
                comms.StartCampaignCommand.StartCoroutine(this);
            }
        }
    }

    private bool CheckTroopListIsValid()
    {
        if (Session.HasProfile &&
            Session.Instance.Profile.Troops != null &&
            NodeTemplate != null &&
            NodeTemplate.campaignLevel != null &&
            NodeTemplate.campaignLevel.troopList != null)
        {
            PlayerTroops playerTroops = Session.Instance.Profile.Troops;
            foreach (var troopUpgradePath in NodeTemplate.campaignLevel.troopList)
            {
                if (troopUpgradePath != null && 
                    !TroopReturnTimeUtil.CanTroopBeUsed(troopUpgradePath))
                {
                    var troopTemplate = playerTroops.GetTemplateByUpgradePath(troopUpgradePath);
                    if (troopTemplate != null)
                    {
                        SkipTroopReturnTimeDialog.Show(troopTemplate, null, null);
                        return false;
                    }
                }
            }
        }
        return true;
    }

    public void PopulateFromTo(PlayedCampaignNodeTO to)
    {
        // Any node present in saved data counts as started even if not completed, which is what
        // lets the group's PopulateToTO write it back again.
        Started = true;
        Completed = to.completed;
        Raided.SetFrom(to.raided);
    }

    public PlayedCampaignNodeTO PopulateToTO()
    {
        PlayedCampaignNodeTO nodeTo = new PlayedCampaignNodeTO
        {
            nodeId = NodeTemplate.id,
            completed = Completed
        };
        ArrayUtils.AddToArray(ref nodeTo.raided, Raided.CreateTos());
        return nodeTo;
    }
}
