/*
 * Fills one campaign group card from config and the player's progress: completion state, the next
 * playable mission and its difficulty, artwork, a completion percentage and the headline reward.
 * With no player record the card shows no progress and a power of 0, and the battle button's
 * handler has no mission to play.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class CampaignItem : MonoBehaviour
{
    public bool InProgress { get; private set; }

    [SerializeField] private UpgradeButton button;
    [SerializeField] private UILabel title;
    [SerializeField] private UILabel desc;
    [SerializeField] private UILabel difficulty;
    [SerializeField] private UILabel number;
    [SerializeField] private UILabel rewardName;
    [SerializeField] private GameObject available;
    [SerializeField] private GameObject complete;
    [SerializeField] private UIScalingSprite imageSprite;
    [SerializeField] private UILabel completeStateLabel;
    [SerializeField] private TroopStarComponent troopStars;
    [SerializeField] private ActionHighlightUi highlight;
    [SerializeField] private CampaignProgressContainer progressContainer;
    [SerializeField] private GameObject recommendedPowerContainer;

    public void Setup(CampaignGroup group, PlayerCampaignGroup campaign)
    {
        // Reset at the start of each call so that a reused item does not keep an earlier value.
        InProgress = false;
        CampaignNode currentNode = null;
        PlayerCampaignNode currentPlayerNode = null;
        int campaignNodeCount = 0;
        int totalNodeCount = 0;

        if (campaign != null)
        {
            // The first node in config order that has a player record and can be played becomes
            // the current mission. Its difficulty drives the label below, and the button plays it.
            foreach (var node in group.campaignNodes)
            {
                var pcn = campaign.FindNode(node.id);
                if (pcn != null)
                {
                    if (pcn.CanPlay())
                    {
                        currentNode = node;
                        currentPlayerNode = pcn;
                        InProgress = true;
                        break;
                    }
                }
            }

            campaignNodeCount = campaign.GetCompletedCount();
            totalNodeCount = campaign.Nodes.Count;
            // Completed counts are compared with the player's node count, not the config's. For
            // example, 5 of 5 shows the complete marker and hides the recommended power.
            if (campaignNodeCount >= totalNodeCount)
            {
                GameObjectUtils.SetActiveIfExists(complete, true);
                GameObjectUtils.SetActiveIfExists(available, false);
            }
            else
            {
                GameObjectUtils.SetActiveIfExists(complete, false);
                GameObjectUtils.SetActiveIfExists(available, true);
            }

            GameObjectUtils.SetActiveIfExists(recommendedPowerContainer, !(campaignNodeCount == totalNodeCount));
        }
        else
        {
            currentNode = null;
        }

        if (progressContainer != null)
        {
            progressContainer.SetUp(group, campaign);
        }

        if (number != null)
        {
            number.text = Lang.Tran("campaign-group-number-header", new Dictionary<string, string>() {
                { "number", group.sortOrder.ToString() }
            }, "Campaign [number]:");
        }

        var requirement = BasePredicate.Create(group.requirements);
        if (button)
        {
            button.MultiButton.SetupCosts(null, MultiCostButton.ButtonUse.Regular);
            button.MultiButton.SetText(Lang.Tran("battle-now"));
            // The handler captures currentPlayerNode as this Setup call left it, so a click plays
            // that mission.
            button.MultiButton.ResetOnClick(sym =>
            {
                if (currentPlayerNode != null)
                {
                    currentPlayerNode.Play();
                }
            });

            var requirementSymbol = button.GetComponent<RequirementSymbol>();
            if (requirementSymbol != null)
            {
                requirementSymbol.SetRequirements(requirement, setupClick: true, debugOutput: true);
            }
        }

        if (title)
        {
            title.text = CampaignUtils.GetTitle(group);
        }

        if (desc)
        {
            // The real description is shown only when no predicate was created or the predicate
            // holds for the current requirement context.
            if (requirement == null || requirement.Evaluate(Session.Instance.RequirementContext))
            {
                desc.text = CampaignUtils.GetDescription(group);
            }
            else
            {
                desc.text = Lang.Tran("campaign-desc-locked", "This campaign is not currently available");
            }
        }

        if (imageSprite && Session.HasProfile)
        {
            var campaignGroup = group;
			// For versions at or before the Eject sprint, the group is looked up again in the
			// baked config. If that lookup returns null, no image is loaded.
			if ((int)AppUtils.GetSprintName(Config.Shared.version) <= (int)AppUtils.SprintName.Eject)
            {
                campaignGroup = Config.SharedBaked.GetCampaignGroupById(group.id);
            }

            if (campaignGroup != null)
            {
                // The faction-specific image is preferred, and when none resolves for the player's
                // faction the group's plain uiImage is used.
                ResourceLoader.Instance.LoadInto(imageSprite, FactionUtils.Resolve(campaignGroup.uiImageByFaction, Session.Instance.Profile.Faction.Faction) ?? group.uiImage);
            }
        }

        if (difficulty)
        {
            int nodePower = 0;
            if (currentNode != null)
            {
                nodePower = currentNode.difficultyPower;
            }

            // With no current mission the power is 0, and the colour is left unchanged when no
            // difficulty band is returned.
            var diff = BattleZoneUtils.GetDifficulty(nodePower, Session.Instance.Profile);
            if (diff != null)
            {
                difficulty.color = CmsConverter.ParseColor(diff.colour);
            }

            difficulty.text = StringUtils.AddCommasToNumber(nodePower);
        }

        if (highlight != null)
        {
            // For a group with id 12 the key is "campaigngroup:12".
            highlight.HighlightKey = "campaigngroup:" + group.id;
        }

        if (completeStateLabel)
        {
            float percent = 0;
            if (totalNodeCount > 0)
            {
                // The zero check avoids a division by zero; for example, 3 of 8 nodes completed
                // gives 37.5 before formatting.
                percent = (float)campaignNodeCount / (float)totalNodeCount * 100;
            }

            completeStateLabel.text = Lang.Tran("campaign-group-completed-percent", new Dictionary<string, string>() {
                { "percent", StringUtils.AddCommasToNumber(percent) }
            }, "[percent]% completion");
        }

        // setup reward list
        int stars = 0;
        string rewardText = string.Empty;
        // A troop unlock override takes priority. Otherwise the first win reward of the last
        // campaign node is used, but only when it is a chest.
        if (group.displayRewardOverride != null &&
            group.displayRewardOverride is TroopUnlockReward)
        {
            var troopReward = (group.displayRewardOverride as TroopUnlockReward).troopUpgradePath;
            // When the player's faction differs from the troop's faction, the rival upgrade path
            // is used instead, and its name and star count are shown.
            if (Session.HasProfile && Session.Instance.Profile.Faction.HasFaction() && troopReward != null &&
                troopReward.troopIdentity.faction_id != Session.Instance.Profile.Faction.Faction.id)
            {
                troopReward = troopReward.rivalUpgradePath;
            }

            if (troopReward != null)
            {
                rewardText = Lang.Tran("campaign-group-reward", new Dictionary<string, string>()
                {
                    { "troopName", Lang.Tran(troopReward.troopIdentity.name) }
                }, "[troopName]");
                stars = troopReward.troopStars;
            }
        }
        else
        {
            // When the config has no nodes, or the last node has no win rewards, no reward text is
            // produced.
            if (group.campaignNodes.Length > 0)
            {
                // use the last node in the reward
                var node = group.campaignNodes[group.campaignNodes.Length - 1];
                if (node != null)
                {
                    if (node.winRewards.Length > 0)
                    {
                        var reward = node.winRewards[0];
                        if (reward != null && reward is ChestReward)
                        {
                            rewardText = ConfigUtils.GetChestName((reward as ChestReward).chestId_id);
                        }
                    }
                }
            }
        }

        // When neither source yields a reward, rewardText stays empty and stars stay 0, so the
        // label is cleared and no stars are shown.
        if (rewardName != null)
        {
            rewardName.text = rewardText;
        }

        if (troopStars != null)
        {
            troopStars.SetStars(stars);
        }
    }
}
