/*
 * Keeps every input applied during a battle and turns the world's end state into a BattleResultTO.
 * InputsPreApply appends each tick's batch, so the list holds the inputs in applied order.
 * PopulateToTO builds the replay from that list and from the surviving buildings. It then fills in
 * the players, timestamp, raided resources, honour and event points.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

public class InputRecorder : BaseInputRecorder
{
	private readonly List<PlayerInputTO> inputs = new List<PlayerInputTO>();

	public InputRecorder()
	{
	}

	public override void InputsPreApply(IEnumerable<PlayerInputTO> inputs)
	{
		this.inputs.AddRange(inputs);
	}

	public override void InputsPostApply(IEnumerable<PlayerInputTO> inputs)
	{
	}

	public void PopulateToTO(BattleResultTO result)
	{
		WorldSetup setup = World.Setup;
		BattleReplayTO replay = new BattleReplayTO();
		PopulateToTO(replay);
		result.replay = replay;
		
		// The timestamp is the server time at the current tick minus the time taken, in Unix
		// milliseconds.
		result.timestamp = (ulong)DateUtils.DateTimeToUnixMSTimestamp(World.ServerTimeAtTick.Subtract(result.GetTimeTaken(false)));
		
		WorldPlayerInfo defender = World.OffensiveOwner.PlayerInfo;
		WorldPlayerInfo attacker = World.DefensiveOwner.PlayerInfo;
		result.attackerName = LangLocaliseTest.PostProcessUILabel(null, defender.Name);
		result.attackerClide = defender.Clide;
		if (defender.Faction != null && defender.Faction.HasFaction())
		{
			result.attackerFaction = defender.Faction.Faction.id;
		}
		if (defender.Alliance != null)
		{
			result.attackerAlliance = defender.Alliance.PopulateToTO();
		}
		
		result.defenderName = LangLocaliseTest.PostProcessUILabel(null, attacker.Name);
		result.defenderClide = attacker.Clide;
		if (attacker.Faction != null && attacker.Faction.HasFaction())
		{
			result.defenderFaction = attacker.Faction.Faction.id;
		}
		if (attacker.Alliance != null)
		{
			result.defenderAlliance = attacker.Alliance.PopulateToTO();
		}

		if (defender.Perks != null)
		{
			ArrayUtils.AddToArray(ref result.attackerPerkIds, defender.Perks.GetIds());
		}
		if (attacker.Perks != null)
		{
			ArrayUtils.AddToArray(ref result.defenderPerkIds, attacker.Perks.GetIds());
		}

		// Battle and contest node ids are set only for PvP setups.
		if (setup is PVPWorldSetup)
		{
			PVPWorldSetup pvpSetup = setup as PVPWorldSetup;
			result.battleId = pvpSetup.battleId;
			result.contestNodeId = pvpSetup.ContestNodeId;
		}
		
		result.raidable = ResourceDistributionUtils.CreateRaided(setup.Raidable, World);

		// Stolen resources are summed into one RaidedResourceTO per type and split by building
		// kind: two mines each stealing 100 of a type plus a storage stealing 50 give mineAmount
		// 200 and storageAmount 50.
		foreach (var building in result.raidable.buildings)
		{
			foreach (Resource resource in building.stolen)
			{
				// The RaidedTO is created lazily, so it stays null when nothing was stolen.
				if (result.raided == null)
				{
					result.raided = new RaidedTO();
				}
				RaidedResourceTO raided = null;
				foreach (var r in result.raided.resources)
				{
					if (resource.type == r.type)
					{
						raided = r;
						break;
					}
				}
				if (raided == null)
				{
					RaidedResourceTO r = new RaidedResourceTO();
					r.type = resource.type;
					raided = r;
					ArrayUtils.AddToArray(ref result.raided.resources, raided);
				}	
				// Amounts from buildings that are neither mines nor storages are not added, though
				// their type entry is still created.
				if (building.type == RaidableBuildingTO.RaidableBuildingType.Mine)
				{
					raided.mineAmount += resource.amount;
				}
				else if (building.type == RaidableBuildingTO.RaidableBuildingType.Storage)
				{
					raided.storageAmount += resource.amount;
				}
			}
		}

		BattleDirector battleDirector = World.FindComponent<BattleDirector>();
		// Without a BattleDirector, destruction, winner, honour and event points stay unset.
		if (battleDirector != null)
		{
			result.destruction = battleDirector.GetDestructionDonePercent();
			result.attackerWon = battleDirector.AttackerWon;
			// Only one honour field is set: the attacker's from the winning rewards on a win, or
			// the defender's from the losing rewards otherwise.
			if (result.attackerWon)
			{
				StoredResources storedResources = setup.Rewards.WinningResources;
				int reward = storedResources.Get(ResourceType.Honour);
				result.attackerHonourChange = reward;

				// Event points are read from the offensive owner's profile and only on an attacker
				// win.
				UserProfile userProfile = World.OffensiveOwner.PlayerInfo == null ? null : World.OffensiveOwner.PlayerInfo.Profile as UserProfile;
				if (userProfile != null)
				{
					int currentBalance = userProfile.EventPoints.eventPoints;
					result.beforeEventPointsBalance = currentBalance;

					int eventPointsEarned = battleDirector.GetEventPointsOrPotentialEventPoints(true);
					// The after balance is the current balance plus the points earned, e.g. 500 +
					// 40 = 540.
					result.afterEventPointsBalance = currentBalance + eventPointsEarned;
					result.deltaEventPoints = eventPointsEarned;
				}
			}
			else
			{
				StoredResources storedResources = setup.Rewards.LosingResources;
				int reward = storedResources.Get(ResourceType.Honour);
				result.defenderHonourChange = reward;
			}

		}
		result.debugInfo = World.WorldSession.GetDebugLog();
	}

	protected override void PopulateToTO(BattleReplayTO replay)
	{
		base.PopulateToTO(replay);
		// The recorded inputs are copied into an array, so later recording does not change the
		// replay.
		replay.inputs = inputs.ToArray();

		List<SurvivingBuildingTO> survivingBuildings = new List<SurvivingBuildingTO>();
		// Every targetable building still in the world is stored with its health as Health divided
		// by MaxHealth.
		World.Entities.ForEachTargetableBuilding((building) =>
		{
			survivingBuildings.Add(new SurvivingBuildingTO()
			{
				buildingId = building.Entity.Id.ToString(),
				healthPercentage = building.Status.Health / building.Status.MaxHealth,
			});
			return true;
		});
		replay.survivingBuildings = survivingBuildings.ToArray();
	}
}
