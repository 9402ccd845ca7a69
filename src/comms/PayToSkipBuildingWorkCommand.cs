/*
 * Finishes a building's work in progress at once for premium currency. Enqueue queues the command
 * only when a building is set and has work in progress. Execute reads the skip cost and remaining
 * time and spends the premium. It then builds the request, applies and queues the upgrade rewards,
 * records earned XP and tracks analytics, with QueuePostExecute called last. DoPostExecute
 * finishes the building's work and invalidates the session context and reminders.
 */
using System;
using System.Collections.Generic;

namespace comms;

public class PayToSkipBuildingWorkCommand : BaseFinishBuildingCommand
{
	private string trackingTransactionId;

	public PayToSkipBuildingWorkCommand()
	{
	}

	public PayToSkipBuildingWorkCommand(EntityBuilding building, string trackingTransactionId = null)
	{
		this.building = building;
		this.trackingTransactionId = trackingTransactionId;
	}

	public override bool Enqueue()
	{
		// Returning false tells the caller that nothing was queued.
		if (building == null || !building.WorkInProgress)
		{
			return false;
		}
		if (!building.WorkInProgress)
		{
			Logger.Warn("Building has no work in progress: " + building + " Cancelling PayToSkipBuildingWorkCommand.");
			return false;
		}
		Session.Instance.Network.Enqueue(this);
		return true;
	}

	protected override void Execute(com.torvinex.wolf.commands.WolfServiceReq req)
	{
		Session.Instance.Quests.PreStateChange();
		UserProfile profile = Session.Instance.Profile;
		// Cost and remaining time are read before anything is spent and before FinishWork runs in
		// DoPostExecute, so they reflect the unfinished work.
		int skipWorkCost = building.GetSkipWorkCost();
		TimeSpan timeRemainingToFinish = building.GetTimeRemainingToFinish();
		profile.Resources.Spend(com.torvinex.wolf.config.ResourceType.Premium, skipWorkCost);
		// A building that is being removed has no upgrade target, so no template id and no rewards
		// are sent, and analytics files it under removeObstacle.
		com.torvinex.wolf.config.BuildingTemplate upgradeTarget = ((!building.BeingRemoved) ? building.UpgradeTarget : null);
		// timeRemaining is sent in milliseconds: 90.5 seconds left becomes 90500.
		req.payToSkipBuilding = new com.torvinex.wolf.commands.ReqPayToSkipBuilding
		{
			buildingId = building.Entity.Id,
			upgradeTargetTemplateId = upgradeTarget?.id,
			spent = new com.torvinex.wolf.config.Resource
			{
				amount = skipWorkCost,
				type = com.torvinex.wolf.config.ResourceType.Premium
			},
			timeRemaining = Convert.ToInt64(timeRemainingToFinish.TotalSeconds * 1000.0)
		};
		int earnedXp = 0;
		// Rewards are sent and applied only for an upgrade target whose reward list is not empty.
		if (upgradeTarget != null && upgradeTarget.upgradeRewards.Length > 0)
		{
			RewardDialog.EnqueueNoClaim(upgradeTarget.upgradeRewards, upgradeTarget.id, com.torvinex.wolf.config.RewardSourceType.SrcBuildingUpgrade);
			com.torvinex.wolf.config.BaseReward[] upgradeRewards = upgradeTarget.upgradeRewards;
			foreach (com.torvinex.wolf.config.BaseReward reward in upgradeRewards)
			{
				ArrayUtils.AddToArray(ref req.payToSkipBuilding.rewards, reward);
				Session.Instance.Profile.Records.ApplyReward(reward, Session.Instance.Profile.Inventory);
				if (reward is com.torvinex.wolf.config.PlayerXPReward)
				{
					// Only PlayerXPReward entries add to the total; for example, XP rewards of 50
					// and 25 give 75.
					earnedXp += ((com.torvinex.wolf.config.PlayerXPReward)reward).xp;
				}
			}
		}
		if (profile != null && profile.Resources != null)
		{
			// This runs even when earnedXp is 0, as for an obstacle removal.
			profile.Resources.RecordEarnedXpForDisplay(earnedXp, building);
		}
		com.torvinex.wolf.config.BuildingTemplate templateAsBuilding = building.TemplateAsBuilding;
		Dictionary<string, string> eventParameters = new Dictionary<string, string>();

		eventParameters.Add("ig_item", templateAsBuilding.id);
		eventParameters.Add("ig_item_quantity", "1");
		eventParameters.Add("ig_currency_type_spend", com.torvinex.wolf.config.ResourceType.Premium.ToString());
		eventParameters.Add("ig_currency_quantity_spend", skipWorkCost.ToString());
		// ig_progress is in whole seconds; Convert.ToInt64 rounds halves to even, so 90.5 becomes
		// 90.
		eventParameters.Add("ig_progress", Convert.ToInt64(timeRemainingToFinish.TotalSeconds).ToString());
		eventParameters.Add("ig_item_group", (upgradeTarget == null) ? "removeObstacle" : "building");

        if (!string.IsNullOrEmpty(trackingTransactionId))
		{
			eventParameters.Add("transaction_id", trackingTransactionId);
		}
		Analytics.TrackEvent("ig.skip", eventParameters);
		FinishBuildingWorkCommand.AuxilliaryTrackEvents(upgradeTarget);
		// Called after the request, rewards and tracking are in place.
		QueuePostExecute();
	}

	protected override void DoPostExecute()
	{
		building.FinishWork();
		Session.Instance.Context.InvalidateContext();
		Session.Instance.Reminders.Invalidate();
	}
}
