/*
 * Two ConsolidatedRewardItem subclasses fill the inherited title and amount labels from a
 * RewardData. RewardItem branches on the reward's concrete type, and TroopXPRewardItem shows XP
 * earned plus troop details. Each amount is shown as "+" followed by a number, so a count of 3
 * reads "+3".
 */
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class RewardItem : ConsolidatedRewardItem
{
	[SerializeField] private UIScalingSprite genericSprite;
	[SerializeField] private PortraitPanelSymbol portrait;

	
	public override bool Setup(RewardData rewardData)
	{
        BaseReward reward = rewardData.baseReward.rewardTemplate;

        // The portrait gets the reward and its count whatever the reward type.
        if (portrait) portrait.SetTemplate(reward, rewardData.count, false);

		if (reward is CurrencyReward)
		{
			PopulateUtil.Activate(titleLabel, WolfLang.GetName(((CurrencyReward)reward).resource.type));
			// Currency shows the resource's own amount, not rewardData.count; a resource amount of
			// 500 reads "+500".
			PopulateUtil.Activate(amountLabel, "+" + ((CurrencyReward)reward).resource.amount);
		}
		else if (reward is BattleBoosterReward)
		{
            var boost = Config.Shared.GetBoostById((reward as BattleBoosterReward).boost_id);
            // The title is set only when boost_id resolves in the shared config.
            if (titleLabel && boost != null) titleLabel.text = Lang.Tran(boost.name);
			if (boost != null && boost.image != null && genericSprite != null)
			{
			    genericSprite.gameObject.SetActive(true);
			    ResourceLoader.Instance.LoadInto(genericSprite, boost.image, true);
			}
			PopulateUtil.Activate(amountLabel, "+" + rewardData.count);
		}
		else if (reward is ChestReward)
		{
			PopulateUtil.Activate(titleLabel, ConfigUtils.GetChestName((reward as ChestReward).chestId_id));
			PopulateUtil.Activate(amountLabel, "+" + rewardData.count);
		}
		else if (reward is PlayerNameChangeReward)
		{
			PopulateUtil.Activate(titleLabel, Lang.Tran("reward-name-change", "Name Change"));
			PopulateUtil.Activate(amountLabel, "+" + rewardData.count);
		}
		else
		{
			PopulateUtil.Activate(titleLabel, "UNHANDLED REWARD TYPE");
			PopulateUtil.Activate(amountLabel, "FIX THIS");
		}

		return true;
	}
}

public class TroopXPRewardItem : ConsolidatedRewardItem
{
	[SerializeField]
	private TroopDetailComponent troopDetail;

	
	public override bool Setup(RewardData rewardData)
	{
		PopulateUtil.Activate(titleLabel, Lang.Tran("reward-xp-gained", "XP Gained"));
		PopulateUtil.Activate(amountLabel, "+" + rewardData.troopXp.xpEarned.ToString());

		if (troopDetail)
		{
            var template = Config.Shared.GetTroopById(rewardData.troopXp.troopId);
            // A troop id that is not in the config passes null to troopDetail.Setup.
            troopDetail.Setup(template == null ? null : template.troopUpgradePath);
			if (troopDetail.xpGain != null)
			{
				// The XP gain widget is filled only when the detail component has one assigned.
				troopDetail.xpGain.Setup(rewardData.troopXp);
			}
		}

		return true;
	}
}
