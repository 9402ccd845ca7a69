
/*
 * Pays the entry cost of a battle. The PvP, point-event and war factories build a request of their
 * battle type with a battle id and the cost the caller gives. The campaign factory uses the node's
 * group and node template ids and the group's battle cost instead. Execute attaches the request
 * and, when HasCost accepts the cost, spends it from the profile, appends it to the request and
 * records the stone harvest time.
 */
namespace comms;

public class PayForBattleCommand : WolfServiceCommand
{
	private com.torvinex.wolf.commands.ReqPayForBattle payForBattle;

	private com.torvinex.wolf.config.Resource cost;

	public static void EnqueueForPvP(string battleId, com.torvinex.wolf.config.Resource cost)
	{
		Session.Instance.Network.Enqueue(new PayForBattleCommand
		{
			payForBattle = new com.torvinex.wolf.commands.ReqPayForBattle
			{
				battleType = com.torvinex.wolf.config.BattleType.BTPvP,
				battleId = battleId
			},
			cost = cost
		});
	}

	public static void EnqueueForPointEvent(string battleId, com.torvinex.wolf.config.Resource cost)
	{
		Session.Instance.Network.Enqueue(new PayForBattleCommand
		{
			payForBattle = new com.torvinex.wolf.commands.ReqPayForBattle
			{
				battleType = com.torvinex.wolf.config.BattleType.BTPointEvent,
				battleId = battleId
			},
			cost = cost
		});
	}

	public static void EnqueueForWarNode(string battleId, com.torvinex.wolf.config.Resource cost)
	{
		Session.Instance.Network.Enqueue(new PayForBattleCommand
		{
			payForBattle = new com.torvinex.wolf.commands.ReqPayForBattle
			{
				battleType = com.torvinex.wolf.config.BattleType.BTWar,
				battleId = battleId
			},
			cost = cost
		});
	}

	public static void EnqueueForCampaign(PlayerCampaignNode campaignNode)
	{
		com.torvinex.wolf.config.Resource battleCost = campaignNode.Group.GroupTemplate.battleCost;
		// Campaign payment is skipped only when feature flags exist and battleStones is off; a
		// missing flags object does not block it.
		if (Config.Shared.featureFlags != null && !Config.Shared.featureFlags.battleStones)
		{
			return;
		}
		// A group with no cost under HasCost queues no command at all.
		if (!ConfigUtils.HasCost(battleCost))
		{
			return;
		}
		Session.Instance.Network.Enqueue(new PayForBattleCommand
		{
			payForBattle = new com.torvinex.wolf.commands.ReqPayForBattle
			{
				battleType = com.torvinex.wolf.config.BattleType.BTCampaign,
				campaignBattleInfo = new com.torvinex.wolf.model.CampaignBattleInfoTO
				{
					campaignGroupId = campaignNode.Group.GroupTemplate.id,
					campaignNodeId = campaignNode.NodeTemplate.id
				}
			},
			cost = campaignNode.Group.GroupTemplate.battleCost
		});
	}

	protected override void Execute(com.torvinex.wolf.commands.WolfServiceReq req)
	{
		UserProfile profile = Session.Instance.Profile;
		// req.payForBattle and the payForBattle field are the same object, so the later writes
		// through either name change one request.
		req.payForBattle = payForBattle;
		if (ConfigUtils.HasCost(cost))
		{
			profile.Resources.Spend(cost);
			ArrayUtils.AddToArray(ref req.payForBattle.spendResource, cost);
			payForBattle.stoneHarvestTime = profile.profileExtraTo.stonesHarvestTime;
			Session.Instance.Reminders.Invalidate();
		}
	}
}
