/*
 * Completes a troop's current upgrade stage at once for premium currency. StartSequence resolves
 * the target template and stops if there is none; otherwise it queues the command and shows the
 * upgrade screen. Execute prices the remaining time from one server-time reading and spends it. It
 * then applies and announces the upgrade rewards, finishes the stage on the profile, and sends the
 * troop id from before and after that step, followed by an ig.skip event.
 */
using System;
using System.Collections.Generic;

namespace comms;

public class PayToSkipUpgradeTroopStageCommand : WolfServiceCommand
{
	private com.torvinex.wolf.model.TroopLevelTO troopLevel;

	private com.torvinex.wolf.config.TroopTemplate targetUpgrade;

	public static void StartSequence(com.torvinex.wolf.model.TroopLevelTO troopLevel)
	{
		com.torvinex.wolf.config.TroopTemplate targetTemplate = TroopUtils.GetTargetTemplate(troopLevel);
		if (targetTemplate == null)
		{
			return;
		}
		Session.Instance.Network.Enqueue(new PayToSkipUpgradeTroopStageCommand
		{
			troopLevel = troopLevel,
			targetUpgrade = targetTemplate
		});
		// While the troop-select view exists, the upgrade screen is deferred through the canvas
		// queue instead of opening at once.
		if (DialogBackgroundSceneView<TroopSelectView>.Instance != null)
		{
			Session.Instance.Queues.QueueCanvas(delegate
			{
				TryShowUpgradeScreen(targetTemplate);
			});
		}
		else
		{
			TryShowUpgradeScreen(targetTemplate);
		}
	}

	protected override void Execute(com.torvinex.wolf.commands.WolfServiceReq req)
	{
        UserProfile profile = Session.Instance.Profile;
		// troopIdBefore is taken before ApplyFinishUpgradeTroopStage runs, and troopIdAfter is
		// read from the same troopLevel after it, so the two can differ.
		req.payToSkipTroopStage = new com.torvinex.wolf.commands.ReqPayToSkipTroopStage
		{
			troopIdBefore = troopLevel.troopId
		};
        // One time reading feeds both the cost and skipAtTime, so the price and the sent timestamp
        // match.
        DateTime currentTime = ServerTime.Instance.GetCurrentTime();
        TimeSpan timeRemaining = TroopUtils.GetUpgradingFinishTime(troopLevel) - currentTime;
        int costForTime = TimeCost.GetCostForTime(timeRemaining);
        profile.Resources.Spend(com.torvinex.wolf.config.ResourceType.Premium, costForTime);
		com.torvinex.wolf.config.Resource cost = new com.torvinex.wolf.config.Resource
		{
			type = com.torvinex.wolf.config.ResourceType.Premium,
			amount = costForTime
		};
		req.payToSkipTroopStage.skipAtTime = DateUtils.DateTimeToUnixMSTimestamp(currentTime);
		req.payToSkipTroopStage.cost = cost;
		// Rewards are added to the request and applied to the records only when the target has
		// any.
		if (targetUpgrade != null && targetUpgrade.upgradeRewards.Length > 0)
		{
			com.torvinex.wolf.config.BaseReward[] upgradeRewards = targetUpgrade.upgradeRewards;
			foreach (com.torvinex.wolf.config.BaseReward reward in upgradeRewards)
			{
				ArrayUtils.AddToArray(ref req.payToSkipTroopStage.rewards, reward);
				Session.Instance.Profile.Records.ApplyReward(reward, Session.Instance.Profile.Inventory);
			}
			RewardDialog.EnqueueNoClaim(targetUpgrade.upgradeRewards, targetUpgrade.id, com.torvinex.wolf.config.RewardSourceType.SrcTroopUpgrade);
		}
		profile.Troops.ApplyFinishUpgradeTroopStage(troopLevel);
		req.payToSkipTroopStage.troopIdAfter = troopLevel.troopId;
		Session.Instance.Reminders.Invalidate();
		Dictionary<string, string> dictionary = new Dictionary<string, string>();

		dictionary.Add("ig_item", troopLevel.troopId);
		dictionary.Add("ig_item_quantity", "1");
		dictionary.Add("ig_currency_type_spend", com.torvinex.wolf.config.ResourceType.Premium.ToString());
        dictionary.Add("ig_currency_quantity_spend", string.Empty + costForTime);
		dictionary.Add("ig_item_group", "troop|upgrade");
		Dictionary<string, string> eventParameters = dictionary;

        Analytics.TrackEvent("ig.skip", eventParameters);
	}

	private static void TryShowUpgradeScreen(com.torvinex.wolf.config.TroopTemplate targetUpgrade)
	{
		// With the ResearchLab client feature on, the completion dialog is shown; otherwise the
		// upgraded-troop dialog is used.
		if (ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.ResearchLab))
		{
			UpgradeTroopCompleteDialog.Show(targetUpgrade, true);
		}
		else
		{
			UpgradedTroopDialog.ShowForTroop(targetUpgrade);
		}
	}
}
