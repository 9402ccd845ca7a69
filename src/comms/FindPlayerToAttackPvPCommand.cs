using UnityEngine;
using com.torvinex.wolf;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

namespace comms
{
	class FindPlayerToAttackPvPCommand : AttackPlayerCommand
	{
		/// <summary>
		/// When this is null the battle uses the global battle cost, reports zero recommended power
		/// and the zone id "NA".
		/// </summary>
		private BattleZoneTemplate battleZone; // This may be null

		// Note 1: We force the battleType to BTPvP or BTPointEvent here, this stops people 
		// from calling this command with other battletypes - or they are used for routing the comms responses.
		// Note 2: Adding a new BattleType also requires adding handler to AttackPlayerCommand.HandleResponse().
		private BattleType type;

		public static Coroutine StartCoroutine(BattleZoneTemplate battleZone = null)
		{
			var command = new FindPlayerToAttackPvPCommand();
			command.battleZone = battleZone;
			command.type = BattleType.BTPvP;
			return Session.Instance.StartCoroutine(command.GetAndFightCoroutine());
		}

		public static Coroutine StartCoroutine(EventBattleZoneTemplate eventBattleZone)
		{
			var command = new FindPlayerToAttackPvPCommand();
			command.battleZone = eventBattleZone.battleZoneConfig;
			command.type = BattleType.BTPointEvent;
			return Session.Instance.StartCoroutine(command.GetAndFightCoroutine());
		}

		// Overridden to create specific comms, using base method for comms and handling response.
		protected override void Execute(WolfServiceReq req)
		{
			req.findPlayerToAttack = new ReqFindPlayerToAttack();
			// The battle streak is sent as the stage so the server can pick an opponent for it.
			req.findPlayerToAttack.battleStage = Session.Instance.Profile.Records.BattleStreak;
			req.findPlayerToAttack.battleType = this.type;
			if(battleZone != null)
			{
				req.findPlayerToAttack.battleZoneId = battleZone.id;
			}

			// A battle setup is only sent when a profile with troops exists. Otherwise the field
			// is left unset.
			if(Session.HasProfile && Session.Instance.Profile.Troops != null)
			{
				req.findPlayerToAttack.battleSetup = Session.Instance.Profile.Squads.CreateBattleSetupTO();
			}
		}

		protected override void PrepareWorldSetup(PVPWorldSetup setup)
		{
			// Prepare rewards present by the response for the world we are entering...
			AttackPlayerCommand.PrepRewards(setup, battleZone);

			// Check cost and pay for this walking into this battle...
			var battleStoneCost = setup.battleZone != null ? setup.battleZone.battleCost : Config.Shared.battleConfig.battleCost;
			if(Config.Shared.featureFlags != null && !Config.Shared.featureFlags.battleStones)
			{
				battleStoneCost.amount = 0;
			}

			// Every type other than BTPointEvent is treated as PvP. The factory methods only ever
			// set these two types.
			if(this.type == BattleType.BTPointEvent)
			{
				PointEvent(setup.battleId, battleStoneCost);
			}
			else // BattleType.BTPvP
			{
				Pvp(setup.battleId, battleStoneCost);
			}
		}

		private void PointEvent(string battleId, Resource cost)
		{
			// Record the battle
			Session.Instance.Profile.Stats.AddStat("point-event-start");
			PayForBattleCommand.EnqueueForPointEvent(battleId, cost);
		}

		private void Pvp(string battleId, Resource cost)
		{
			// Record the battle
			Session.Instance.Profile.Stats.AddStat("pvp-start");
			PayForBattleCommand.EnqueueForPvP(battleId, cost);
		}

		// Overridden to parse the network response specific to this class/call
		// i.e. The respGetPlayerToAttacked will only be populated for this specific comms class.
		protected override com.torvinex.wolf.commands.PlayerToAttackTO GetPlayerToAttack(WolfServiceResult result)
		{
			WolfServiceResp resp = result.Response;
			return (resp != null) && (resp.findPlayerToAttack != null) ? resp.findPlayerToAttack.playerToAttack : null;
		}

		// Overridden to display a dialog...
		protected override void OnFailed(WolfServiceResult result)
		{
			var dialog = BasicDialog.Show(new BasicDialog.DialogData("title-headline-2")
				{
					Title = Lang.Tran("findplayer-noplayer-title", "Multiplayer"),
					Headline = Lang.Tran("findplayer-noplayer-headline", "Sorry!"),
					Body = Lang.Tran("findplayer-noplayer", "Sorry there is no one to attack.")
				});
			
			// Closing the dialog always sends the player back to the home world.
			dialog.Closed += (d) => Session.Instance.Scenes.GoToHomeWorld(null);
		}

		// Overridden to prevent battleStone cost in battles where
		// we don't have a valid battle zone.
		protected override Resource BattleStoneCost()
		{
			// No stone cost is shown when the feature flag turns stones off, or when no zone is
			// set.
			if(Config.Shared.featureFlags != null && !Config.Shared.featureFlags.battleStones)
			{
				return null;
			}
			else if(battleZone != null)
			{
				return battleZone.battleCost;
			}
			return null;
		}

		// Overridden because reward cannot be resolved without proper battleZone config
		// so we calculate these separately
		protected override int RecommendedPower()
		{
			if(battleZone != null)
			{
				return Mathf.RoundToInt(BattleZoneUtils.GetPower(battleZone));
			}
			else
			{
				return 0;
			}
		}

		protected override string GetBattleZoneId()
		{
			if(battleZone != null)
			{
				return battleZone.id;
			}
			return "NA";
		}

	}
}
