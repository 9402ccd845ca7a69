/*
 * Stores per-player battle and reward history, including recent defences, attacks, village
 * snapshots, the poll time and battle streak. It also applies a granted reward to the profile by
 * its concrete type. Poll time and battle streak round-trip through the profile TO.
 * lastDefenceCheckTime is loaded from the previous online time and then advanced by
 * TryGetAutoReplayableDefence, which picks at most one new defence replay to show. Applied rewards
 * are announced through OnRewardApplied.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

using JsonFx.Json;

using com.torvinex.wolf.commands;


public class UserRecords : PlayerComponent
{
	/// <summary>
	/// Starts at -1 before any war node has been recorded.
	/// </summary>
	public int LastWarNodeIndex = -1;
	public bool LastBattleWonInCurrentSession;

	/// <summary>
	/// DateTime.MinValue means no shield expiry is known; PopulateFromSync sets it only when the
	/// sync carries a positive value.
	/// </summary>
	public DateTime ShieldExpiryTime = DateTime.MinValue;
	public long lastPollTime = 0;
	public long lastDefenceCheckTime = 0;

	public List<BattleResultTO> RecentDefences = new List<BattleResultTO>();
	public List<BattleResultTO> RecentAttacks = new List<BattleResultTO>();
	public List<VillageSnapshotTO> RecentSnapshots = new List<VillageSnapshotTO>();
	public List<RewardTO> RecentRewards = new List<RewardTO>();
	public string LastMotD;

	public int BattleStreak;
	public List<RewardDialog.RewardDialogCollection> QueuedRewards = new List<RewardDialog.RewardDialogCollection>();

	public event Action<BaseReward> OnRewardApplied;

	public UserRecords()
	{
	}

	public override void PopulateFromTO(PlayerTO to)
	{
		base.PopulateFromTO(to);

		lastPollTime = to.profile.lastPollTime;
		// Seeded from the previous online time, so defences newer than the last session count as
		// unseen.
		lastDefenceCheckTime = to.profile.previousOnlineTime;
		BattleStreak = to.profile.battleStage;
	}

	public override void PopulateToTO(PlayerTO to)
	{
		base.PopulateToTO(to);

		to.profile.lastPollTime = lastPollTime;
		// lastDefenceCheckTime is not written back; each load reseeds it from previousOnlineTime.
		to.profile.battleStage = BattleStreak;
	}

	public void InsertAllianceMotDIfRequired()
	{
		// LastMotD is updated even when the new message is empty, but only a non-empty message is
		// posted to chat, and only when it differs from the last one seen.
		if (Profile.InAlliance && LastMotD != Profile.Alliance.Info.MotD)
		{
			LastMotD = Profile.Alliance.Info.MotD;
			if (!string.IsNullOrEmpty(LastMotD))
			{
				ChatNotification.AddToAllianceChat(LastMotD, Profile.Alliance.Info.MotdDate, false, Lang.Tran("alliance-motd"));
			}
		}
	}

	public VillageSnapshotTO FindVillageSnapshot(long villageTimestamp)
	{
		return RecentSnapshots.Find(to => to.timestamp == villageTimestamp);
	}

	public void AddVillageSnapshot(VillageSnapshotTO snapshot)
	{
		RecentSnapshots.Add(snapshot);
	}

	public void AddDefenceBattle(BattleResultTO battleResult)
	{
		// Battles already recorded by id are ignored, so repeated delivery adds no duplicate and
		// sends no second reconcile request.
		var battleWasAddedBefore = RecentDefences.Exists((to) => { return to.battleId == battleResult.battleId; });
		if (battleWasAddedBefore)
		{
			return;
		}

		RecentDefences.Add(battleResult);

		// Unreconciled defences queue a reconcile request for the current session profile.
		if (!battleResult.reconciled)
		{
			comms.ReconcileAttacksCommand.CreateAndEnqueue(Session.Instance.Profile);
		}
	}

	public DateTime stonesHarvestTime { get { return DateUtils.UnixTimeStampToDateTime(profileExtraTo.stonesHarvestTime); } }

	public struct RewardResults
	{
		public long startTime;
		public uint buildingId;
		public Position buildingPosition;
		public bool applied;

		/// <summary>
		/// Copies the building fields only; the applied flag is not part of the TO.
		/// </summary>
		public RewardClaimDataTO PopulateToTO()
		{
			var to = new RewardClaimDataTO();
			to.buildingPosition = this.buildingPosition;
			to.buildingId = this.buildingId;
			to.startTime = this.startTime;
			return to;
		}
	}

	/// <summary>
	/// Dispatches on the reward's runtime type and changes the profile directly. results.applied is
	/// false only for chest rewards, which are finished through a dialog, and for unknown types.
	/// OnRewardApplied fires only when applied stays true.
	/// </summary>
	public RewardResults ApplyReward(BaseReward reward, UserInventory inventory)
	{
		var results = new RewardResults();

		results.applied = true; // assume success until proven otherwise

		// CURRENCY
		if (reward is CurrencyReward)
		{
			Resource resource = ((CurrencyReward)reward).resource;
			Profile.Resources.Add(resource.type, resource.amount);
		}

		// BOOSTER
		else if (reward is BattleBoosterReward)
		{
			User.Boosts.AddBoost(((BattleBoosterReward)reward).boost_id);
		}

		// battle level  
		else if (reward is LeagueLevelReward)
		{
			var levelReward = reward as LeagueLevelReward;
			Profile.Info.LeagueLevel = levelReward.level;
		}                   // end battle level itm

		//Building reward (request server to set position)
		else if (reward is BuildingReward)
		{

			var building = Config.Shared.GetBuildingById(((BuildingReward)reward).building_id);
			// Searches for free space starting at the world centre; for a 40 by 40 world the
			// shifts give (20, 20).
			var position = TileWorldUtils.FindFreeSpaceToFit(Profile.World, new UnityEngine.Vector3(Profile.World.Setup.Width >> 1, Profile.World.Setup.Height >> 1), building);

			// The new id is used both for the entity and in the results, so the server claim and
			// the local building share it.
			results.buildingId = (uint)Profile.World.Factory.GenerateId();
			results.buildingPosition = new Position { x = position.x, y = position.y };

			var buildingEntity = Profile.World.Factory.Add(building, Profile.World.Owners.UserOwner, (int)results.buildingId, position.x, position.y, 0);
			// The building is placed ready to complete, and its work start time is reported as a
			// Unix millisecond timestamp for the claim.
			buildingEntity.Building.SetBuildingReadyForCompletion(building);
			results.startTime = DateUtils.DateTimeToUnixMSTimestamp(buildingEntity.Building.WorkStartTime);

			// Selects the new building in the primary world's editor when one exists.
			var editor = TileWorld.Primary.Editor;
			if (editor != null)
			{
				editor.SetSelections(new List<TileEntity> { buildingEntity });
			}

		}          // end building reward

		// END BUILDING

		//CHEST item unlock
		//client will show dialog which requests server to add to inventory
		else if (reward is ChestReward)
		{
			results.applied = false;
		}

		// name change reward
		else if (reward is PlayerNameChangeReward)
		{
			var nameChangeReward = reward as PlayerNameChangeReward;
			var changes = nameChangeReward.changes;
			// Adds to, rather than replaces, the player's available name changes.
			Profile.Info.NameChangesAvailable += changes;
		}

		// troop spark reward
		else if (reward is TroopSparkReward)
		{
			//service does not support this anymore (removed in Sud2.0)
			Logger.WarnCh("reward", "Troop Spark Reward is deprecated " + JsonWriter.Serialize(reward));
		}

		// troop xp reward
		else if (reward is AdminTroopXpReward)
		{
			Profile.Troops.AddXpTroopXpReward(reward as AdminTroopXpReward);
		}

		//// playerXp
		else if (reward is PlayerXPReward)
		{
			var pxReward = reward as PlayerXPReward;
			Profile.Resources.Add(ResourceType.PlayerXp, pxReward.xp);
		}

		// RefillStones
		else if (reward is RefillStonesReward)
		{
			var stonesCapacity = Profile.Resources.GetCap(ResourceType.Stones, true);
			// Only tops stones up to the cap; a stock already at or above the cap is left
			// unchanged.
			if (Profile.Resources.Get(ResourceType.Stones) < stonesCapacity)
			{
				Profile.Resources.Set(ResourceType.Stones, stonesCapacity);
			}
		}

		else if (reward is TroopUnlockReward)
		{
			Profile.Troops.UnlockTroop(reward as TroopUnlockReward);
		}

		else
		{
			results.applied = false;
			Logger.WarnCh("reward", "Unknown reward " + JsonWriter.Serialize(reward));
		}

		if (results.applied && OnRewardApplied != null)
		{
			OnRewardApplied(reward);
		}

		return results;
	}

	public BattleResultTO TryGetAutoReplayableDefence()
	{
		// The check time moves to now on every call, even when nothing is returned, so a defence
		// is offered at most once.
		var threshold = lastDefenceCheckTime;
		lastDefenceCheckTime = ServerTime.Instance.GetCurrentTimeLong();

		var defenceCount = RecentDefences.Count;
		// A zero threshold, for example when no previous online time was known, means no replay is
		// offered.
		if (defenceCount > 0 && threshold > 0)
		{
			var lastDefence = RecentDefences[defenceCount - 1];
			if (lastDefence.replay != null && lastDefence.replay.inputs != null)
			{
				// The test flag allows the newest defence to show even when it is older than the
				// threshold.
				if ((long)lastDefence.timestamp > threshold || GameFeatures.Instance.Test_AlwaysShowLastReplay)
				{
					// Contest defences are excluded, and the world config's replay requirement
					// must hold.
					if (string.IsNullOrEmpty(lastDefence.contestNodeId) && Requirements.Eval(Config.WorldConfig.attackedReplayRequirement))
					{
						// A replay counts as not surrendered only if its inputs include an Ended
						// entry.
						var didNotSurrender = ArrayUtils.Exists(lastDefence.replay.inputs, i => i.type == PlayerInputTO.Type.Ended);

						if (didNotSurrender)
						{
							if (lastDefenceCheckTime < (long)lastDefence.timestamp)
							{
								// Add one to make sure further battles are skipped
								lastDefenceCheckTime = (long)lastDefence.timestamp + 1;
							}
							return lastDefence;
						}
					}
				}
			}
		}
		return null;
	}

	public int GetAttackCountSinceTime(long timestamp)
	{
		// Counts attacks at or after the given time, inclusive.
		var attacks = RecentAttacks.FindAll((a) => a.timestamp >= (ulong)timestamp);
		return attacks.Count;
	}
}
