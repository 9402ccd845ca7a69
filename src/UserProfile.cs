/*
 * Holds the signed-in player's profile and links its save file, server sync, resources and world.
 * The constructor creates a fixed set of sub-components and hooks resource-change and cap
 * callbacks. Load either restores the saved PlayerTO or builds a new world with seeded resources.
 * PopulateFromSync and Save keep the local file in step with the server. Rate-game, push-prompt
 * and switch state live in profileExtraTo and are pushed to the server through queued commands.
 * Switch updates are only flagged by SendSwitches and are sent on the next Update call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using com.torvinex.wolf.commands;

public class UserProfile : PlayerProfile, ISessionManaged
{
	public const string PROFILE_SAVE = "MyProfile.bytes";

	public readonly UserRecords Records;
	public readonly UserContests Contests;
	public readonly UserQuests Quests;
	public readonly UserBoosts Boosts;
	public readonly PlayerStats Stats;
	public readonly UserCampaign Campaign;
	public readonly UserTimelines Timelines;
	public readonly UserInventory Inventory;
	public readonly UserRoosterData RoosterData;
	public readonly UserScheduledItems ScheduledItems;
	public readonly UserEventPoints EventPoints;
	public readonly UserEventPointsRewards EventPointsRewards;

	/// <summary>
	/// Set by SendSwitches and cleared by TrySendSwitches, so any number of switch changes between
	/// two Update calls produce one queued command.
	/// </summary>
	private bool sendSwitches = false;

	public UserProfile()
	{
		AddComponent(Records = new UserRecords());
		AddComponent(Contests = new UserContests());
		AddComponent(Quests = new UserQuests());
		AddComponent(Stats = new PlayerStats());
		AddComponent(Campaign = new UserCampaign());
		AddComponent(Timelines = new UserTimelines());
		AddComponent(Inventory = new UserInventory());
		AddComponent(RoosterData = new UserRoosterData());
		AddComponent(Boosts = new UserBoosts());
		AddComponent(ScheduledItems = new UserScheduledItems());
		AddComponent(EventPoints = new UserEventPoints());
		AddComponent(EventPointsRewards = new UserEventPointsRewards());

		// Runs after every resource change, with total as the new amount and delta as the change
		// applied.
		Resources.Changed += (type, total, delta) => 
		{
			// Entity owners are only told about gains once a world exists; changes made before
			// SetWorld skip this.
			if (World != null)
			{
				EntitiesOwner.OnResourceGained(type, delta);
			}

			if (type == ResourceType.Honour)
			{
				var cap = Config.Globals.eliteModeHonourThreshold;
				// Honour above the global threshold is clamped back to it only while elite mode
				// asks for capping.
				if (total > cap && Contests.EliteMode.ShouldCapHonor())
				{
					Resources.Set(ResourceType.Honour, (int)cap);
				}
			}
			else if (type == ResourceType.Stones)
			{
				// total - delta is the amount before the change. For example, with cap 100,
				// spending 10 from 100 gives total 90 and delta -10, and 90 - (-10) = 100 meets
				// the cap. So the harvest clock restarts only when stones drop from a full store.
				if (delta < 0 && total - delta >= Resources.GetCap(ResourceType.Stones, true))
				{
					profileExtraTo.stonesHarvestTime = ServerTime.Instance.GetCurrentTimeLong();
				}
			}
			else if (type == ResourceType.Onyx && InAlliance)
			{
				var membership = Alliance.FindPlayerMembership();
				if (membership != null)
				{
					membership.IncrementTimeStat("loyalty-earned", delta);
				}
			}
		};

		// Caps come from the world's entity owner; with no world loaded every cap is 0.
		Resources.CapDelegate = type =>
		{
			return EntitiesOwner == null ? 0 : EntitiesOwner.GetResourceCap(type);
		};
	}

	public static UserProfile Current
	{
		// Null when no session exists, so callers must check before use.
		get { return !Session.Exists ? null : Session.Instance.Profile; }
	}

	protected override void OnAllianceMembershipChanged(AllianceMember prevMembership)
	{
		// The alliance-joined switch is set once, and only if the shared config defines it.
		if (Config.Shared.GetPlayerSwitcheById("alliancejoined") != null)
		{
			if (!Info.HasSwitch("alliancejoined"))
			{
				Info.SetSwitch("alliancejoined", true, true);
			}
		}

		var newMembership = AllianceMembership;
		if (prevMembership != null && prevMembership.Alliance != null)
		{
			// Alliance chats are cleared when the player leaves an alliance or moves to a
			// different one. Joining from no alliance does not clear them.
			if (newMembership == null || prevMembership.Alliance != newMembership.Alliance)
			{
				Logger.InfoCh("alliance", "User have changed alliance, new alliance: " + 
					(newMembership == null ? string.Empty : newMembership.Alliance.Name));
				Session.Instance.Chat.ClearAllianceChats();
			}
		}

		base.OnAllianceMembershipChanged(prevMembership);
	}

	public static bool IsNewInstall()
	{
		// A missing save file counts as a new install.
		return !ProtobufPersistence.HasFile(PROFILE_SAVE);
	}
	public virtual void PopulateFromSync(RespSync sync)
	{
		PopulateFromTO(sync.player);
		if (sync.shieldExpiry > 0)
		{
			Records.ShieldExpiryTime = DateUtils.UnixTimeStampToDateTime(sync.shieldExpiry);
		}
		Contests.PopulateFromTOs(sync.contest);
		// Appends the sync's attack log to the existing list rather than replacing it.
		Records.RecentAttacks.AddRange(sync.attackLog);
		BattleZoneUtils.SetSkillFactor(sync.skillFactor);
		EventPoints.PopulateFromTOs(sync.pointsEventParticipations);
		EventPointsRewards.PopulateFromTOs(sync.eventRewardRecord);
		// Writes the merged state to disk so an offline load sees the synced profile.
		Save();
	}

	public void OnPrePollNotification()
	{
		Contests.OnPrePollNotification();
	}

	public void Load(bool canCreateNew, PrototypeConfig proto = null)
	{
		// When a prototype is given, the saved file is loaded but ignored, so the prototype path
		// always starts a fresh world.
		var to = ProtobufPersistence.Load<PlayerTO>(PROFILE_SAVE, Config.Root);
		if (to != null && proto == null)
		{
			Logger.InfoCh("persist", "Populating from offline");
			PopulateFromTO(to);
		}

		// World stays null when there was no usable save or a prototype was passed; only then is a
		// new install built.
		if (World == null)
		{
			if (canCreateNew)
			{
				#region ProtoShortcuts
				Logger.InfoCh("persist", "creating new install");
				if (GameFeatures.Instance.Features_OverrideTutorialGroup <= 0)
				{
					Faction.AssignRandom();
				}

				if (proto != null)
				{
					Troops.PopulateFromPrototype(proto);
					Squads.PopulateFromPrototype(proto);
				}
				else
				{
					Troops.EnsureDefaultTroops();
				}
				#endregion
				string campaignVillageId = Config.GetDefaultVillageId();
				CampaignLevel campaignLevel = Config.Shared.GetCampaignLevelById(campaignVillageId);
				if (proto != null)
				{
					campaignLevel = proto.campaignLevel;
				}
				// Falls back to an empty layout when the campaign level or its layout is missing.
				VillageLayout village = campaignLevel != null && campaignLevel.layout != null ? campaignLevel.layout : null;
				VillageLayout layout = village ?? new VillageLayout();
				CanvasWorldSetup setup = new CanvasWorldSetup(layout, new List<WorldPlayerInfo> { new WorldPlayerInfo(0, this, null) } );
				SetWorld(new TileWorld(setup));

				// Resources are seeded after SetWorld, so the Changed handler already sees a world
				// and caps come from the entity owner.
				Resources.Set(ResourceType.Gold, Config.Shared.globals.seededGold);
				Resources.Set(ResourceType.Platinum, Config.Shared.globals.seededPlatinum);
				Resources.Set(ResourceType.Premium, Config.Shared.globals.seededPremium);
				Resources.Set(ResourceType.Stones, Config.Shared.globals.seededStones);
				Resources.Set(ResourceType.Honour, Config.Shared.globals.seededHonour);
				Resources.Set(ResourceType.Alloy, Config.Shared.globals.seededAlloy);
				Resources.Set(ResourceType.Spark, Config.Shared.globals.seededSpark);

				profileExtraTo.freeBattleStoneTopups = Config.Shared.globals.initialFreeBattleStoneTopups;
				profileExtraTo.tutorialGroup = (int)Config.Shared.globals.abTestTrackerTutorialGroup;
			}
			else
			{
				Logger.WarnCh("persist", "Profile load: world is null.");
			}
		}
	}

	public override void SetWorld(TileWorld world)
	{
		base.SetWorld(world);
		// Subscribed on every SetWorld call, on the owner present after the base call.
		EntitiesOwner.OwnedBuildingFinished += HandleOwnedBuildingFinished;
	}

	void HandleOwnedBuildingFinished(EntityBuilding building)
	{
		// Only finished shuttle buildings trigger the squad shuttle migration.
		if (building.TemplateAsBuilding != null && building.TemplateAsBuilding.type == BuildingType.Shuttle)
		{
			Squads.MigrateShuttles();
		}
	}

	public void Save()
	{
		if (World != null)
		{
			// An active edit mode is cancelled before the snapshot is taken so the saved layout is
			// not mid-edit.
			var editor = World.Editor;
			if (editor != null && editor.EditMode)
			{
				editor.CancelEditMode();
			}

			// Nothing is written while no world exists.
			ProtobufPersistence.Save(PopulateToTO(), PROFILE_SAVE);
		}
	}

	public static void Delete()
	{
		ProtobufPersistence.Delete(PROFILE_SAVE);
	}

	public bool CanChangeAllianceFlag()
	{
		return AllianceMembership != null && AllianceMembership.Role != null &&
			AllianceMembership.Role.canChangeFlag;
	}

	public TimelineStatusTO GetInAppPurchaseTimeline(string timerId)
	{
		// Returns the first status with a matching timeline id, or null.
		return profileExtraTo.timelineStatuses.FirstOrDefault(t => t.timelineId == timerId);
	}

	public InAppPurchaseBundle GetTimelineBundleActive(string skuId)
	{
		// Walks each timeline the player has a status for, finds its current step in config and
		// returns the first bundle step whose SKU matches. Timelines missing from config are
		// skipped.
		foreach (var timeline in profileExtraTo.timelineStatuses)
		{
			var config = Config.Shared.GetInAppPurchaseBundleTimelineById(timeline.timelineId);
			if (config != null)
			{
				var step = ArrayUtils.Find(config.steps, s => s.id == timeline.timelineStepId);
				var stepBundle = step as InAppPurchaseTimelineStepBundle;
				if (stepBundle != null && stepBundle.bundle != null && stepBundle.bundle.sku_id == skuId)
				{
					return stepBundle.bundle;
				}
			}
		}

		return null;
	}

	public void ConfirmRateGame()
	{
		// Records the fixed client version string that HasAlreadyRatedGame compares against, plus
		// the confirm time.
		profileExtraTo.rateGameClientVersion = "1.28.0.13061";
		profileExtraTo.rateGameConfirmedTime = ServerTime.Instance.GetCurrentTimeLong();
		SendRateGame();
	}

	public void DismissRateGame()
	{
		profileExtraTo.rateGameDismissedTime = ServerTime.Instance.GetCurrentTimeLong();
		SendRateGame();
	}

	public void ClearRateGame()
	{
		// Resets all rate-game fields and still sends them, so the server copy is cleared too.
		profileExtraTo.rateGameClientVersion = string.Empty;
		profileExtraTo.rateGameConfirmedTime = 0;
		profileExtraTo.rateGameDismissedTime = 0;
		SendRateGame();
	}

	public bool HasAlreadyRatedGame()
	{
		return "1.28.0.13061" == profileExtraTo.rateGameClientVersion;
	}

	public void ConfirmPushNotification()
	{
		profileExtraTo.pushNotificationConfirmedTime = ServerTime.Instance.GetCurrentTimeLong();
		SendPushNotificationTimes();
	}

	public void DismissPushNotification()
	{
		profileExtraTo.pushNotificationDismissedTime = ServerTime.Instance.GetCurrentTimeLong();
		SendPushNotificationTimes();
	}

	public bool HasConfirmedPushRegistrationBefore()
	{
		return profileExtraTo.pushNotificationConfirmedTime > 0;
	}

	public bool LastTimeWeAskedUserConfirmedPushRegistration()
	{
		// True only if the latest answer was a confirmation. For example, confirmed 500 and
		// dismissed 300 gives true, while a later dismissal at 600 gives false.
		return profileExtraTo.pushNotificationConfirmedTime > 0 && profileExtraTo.pushNotificationConfirmedTime > profileExtraTo.pushNotificationDismissedTime;
	}

	public void ClearPushNotification()
	{
		profileExtraTo.pushNotificationConfirmedTime = 0;
		profileExtraTo.pushNotificationDismissedTime = 0;
		SendPushNotificationTimes();
	}

	public FactionConfig GetOppositeFactionConfig()
	{
		FactionConfig other = null;
		if (Faction != null)
		{
			// Keeps the last config that differs from the player's faction, or null if there is no
			// faction or no other config.
			foreach (FactionConfig config in Config.Shared.factionConfigs)
			{
				if (config != Faction.Faction)
				{
					other = config;
				}
			}
		}
		return other;
	}

	public FactionConfig GetFactionConfig()
	{
		if (Faction != null)
		{
			return Faction.Faction;
		}
		return null;
	}

	public string GetFactionId()
	{
		if (Faction != null && Faction.Faction != null)
		{
			return Faction.Faction.id;
		}
		// Used when no faction is assigned.
		return "UNKNOWN";
	}

	public override void SendSwitches()
	{
		sendSwitches = true;
	}

	public void Update()
	{
		TrySendSwitches();
	}

	public void Dispose()
	{
		// Releases every component added in the constructor.
		DisposeComponents();
	}

	private void TrySendSwitches()
	{
		if (sendSwitches)
		{
			comms.UpdateSwitchesCommand.CreateAndEnqueue(profileExtraTo.switches);
			sendSwitches = false;
		}
	}
}
