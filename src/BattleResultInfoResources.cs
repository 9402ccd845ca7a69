/*
 * Fills a row of resource symbols with the battle's resource changes, followed by reward items.
 * Resource amounts come from stolen resources, replay defence rewards or attacker rewards,
 * filtered to allowedResources. The remaining symbols take WinningRewards, which are read only
 * when the user won. The object is shown only when resources plus rewards exactly equal the number
 * of symbols.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using UnityEngine;

public class BattleResultInfoResources : BattleResultInfo
{
    [SerializeField] private ResourceType[] allowedResources;
    [SerializeField] private bool looted;

    /// <summary>
    /// Slots are filled in order, resources first and then rewards. The empty default keeps Length
    /// defined when nothing is assigned.
    /// </summary>
    [SerializeField] internal ResourceAmountSymbol[] resourceSymbols = new ResourceAmountSymbol[0];

    public override void Setup(BattleDirector director)
    {
        Logger.InfoCh("UI", GetType().Name + ".Setup");
        List<BaseReward> gainedRewards = !director.UserWon
                                         ? null
                                         : director.Setup.Rewards.WinningRewards;

        TileWorld world = director.World;
        bool userWon = director.UserWon;

        StoredResources resources = new StoredResources();
        // Allowing negatives lets Spend on the empty store go below zero, which shows the stolen
        // amounts as the defender's loss.
        resources.NegativeAllowed = true;
        if (director.UserOnDefense)
        {
            if (looted)
            {
                resources.Spend(director.StolenResources);
            }
            else
            {
                var replaySetup = world.Setup as ReplayWorldSetup;
                if (replaySetup != null)
                {
                    resources.Add(replaySetup.DefenceRewards);
                    if (replaySetup.resultTo.defenderHonourChange != 0)
                        resources.Add(ResourceType.Honour, replaySetup.resultTo.defenderHonourChange);
                }
            }
        }
        else
        {
            resources.Add(director.StolenResources);
            resources.Add(director.Setup.GetAttackerRewardResourcesForDisplay(userWon));
        }
        List<Resource> rewardResources = resources.GetList().FindAll(rr => 
                                      System.Array.Exists(allowedResources, ar => ar == rr.type)
                                  );

        int numResources = rewardResources.Count + (gainedRewards == null ? 0 : gainedRewards.Count);
        // For example, 2 filtered resources plus 1 reward against 3 symbols shows the panel, while
        // 2 against 3 hides it.
        gameObject.SetActive(numResources == resourceSymbols.Length);

        Logger.InfoCh("UI", "BattleResultInfoResources.Setup "+ name + " active=" +  gameObject.activeSelf + " numResources=" +  numResources + " == resourceSymbols.Length " + resourceSymbols.Length + " rewardResources.Count=" + rewardResources.Count + " resourceSymbols.Length=" + resourceSymbols.Length + " showRewards=" + gainedRewards);
        int i = 0;
        for(; i < rewardResources.Count && i < resourceSymbols.Length; i++)
        {
            ResourceAmountSymbol resource = resourceSymbols[i];
            Resource rewardResource = rewardResources[i];

            // A zero amount hides its slot but still uses it, so later entries do not shift left.
            bool active = rewardResource.amount != 0;
            resource.gameObject.SetActive(active);

            if(active)
            {
                // A non-zero multiplier splits off the offence bonus. The base is amount /
                // (modifier + 1), truncated, and the difference is shown as a postfix. For
                // example, 150 with modifier 0.5 shows 100 and " +50".
                float modifier = world.Setup.GetOffenceBonusResourceMultiplier(rewardResource.type);
                if(modifier != 0)
                {
                    int previous = rewardResource.amount;
                    rewardResource.amount = (int)(rewardResource.amount / (modifier + 1));

                    int diff = previous - rewardResource.amount;
                    if(diff > 0)
                        resource.AmountPostfix = " [00FF00]+" + (diff);
                }

                resource.SetType(rewardResource.type);
                // Resetting to 0 without animation first makes the following SetAmount, called
                // with its default animate setting, start from zero.
                resource.SetAmount(0, /*animate*/false);
                resource.SetAmount(rewardResource.amount);

                if(!userWon)
                {
                    resource.ShowFull(/*animate*/true);
                }
            }
        }

        int j = 0;
        // Continues from the slot where the resource loop stopped, while j indexes gainedRewards.
        // Slots past the end of the rewards, or holding reward types other than chest or currency,
        // are hidden. j still advances, so each slot stays paired with one reward.
        for(; i < resourceSymbols.Length; i++)
        {
            BaseReward reward = null;
            if(gainedRewards != null && j < gainedRewards.Count)
            {
                reward = gainedRewards[j];
            }

            ResourceAmountSymbol resource = resourceSymbols[i];

            bool active = reward != null && (reward is ChestReward || reward is CurrencyReward);
            resource.gameObject.SetActive(active);

            if(active)
            {
                ChestReward chestReward = reward as ChestReward;
                if(chestReward != null)
                {
                    resource.SetChest(reward as ChestReward);
                }
                else
                {
                    CurrencyReward curReward = reward as CurrencyReward;
                    resource.SetAmount(curReward.resource.amount, false);
                    resource.SetType(curReward.resource.type);
                }

                if(!userWon)
                {
                    resource.ShowFull(true);
                }
            }

            ++j;
        }
    }
}
