/*
 * Fills the tooltip's reward slots from the node's loot list, in order, and hides any slots left
 * over.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class CampaignProgressNodeRewardTooltip : MonoBehaviour
{
    [SerializeField] private ResourceAmountSymbol[] rewards;


    public void SetUp(PlayerCampaignNode node)
    {
        if (node != null)
        {
            int rewardIndex = 0;
            for (int i = 0; i < rewards.Length; i++)
            {
                var ras = rewards[i];
                // A null slot is skipped without using up a loot entry, while a null loot entry
                // uses up a slot but leaves it unchanged. For example, three slots and two loot
                // items fill the first two slots and hide the third.
                if (ras != null)
                {
                    if (rewardIndex < node.NodeTemplate.campaignLevel.loot.Length)
                    {
                        var reward = node.NodeTemplate.campaignLevel.loot[rewardIndex];
                        if (reward != null)
                        {
                            ras.SetAmount(reward.amount);
                            ras.SetType(reward.type);
                        }
                        ++rewardIndex;
                    }
                    else
                    {
                        GameObjectUtils.SetActiveIfExists(ras, false);
                    }
                }
            }
        }
    }
}
