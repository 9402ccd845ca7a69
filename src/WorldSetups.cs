/*
 * Provides the concrete world setups for the home canvas, PVP battles, battle replays and visits
 * to another player's base, plus the per-player record they share. Each setup fixes its world
 * type, its entity factory and session types, the components it adds to a TileWorld, its animator
 * controller type and its loading text. A PVP setup is built by Create from a PlayerToAttackTO and
 * later given rewards through PopulatePvPBattleRewards. A replay setup rebuilds players, perks,
 * names, shuttle and start time from a recorded BattleResultTO, and a visit setup hands the
 * visited profile to the defender. Each CopyTo override calls the base copy first and then moves
 * its own extra fields.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;
using System.Linq;

public class CanvasWorldSetup : WorldSetup
{
	public CanvasWorldSetup(VillageLayout layout, List<WorldPlayerInfo> players = null)
		: base(layout, players)
	{
		// Canvas worlds lift the deployability grid cycle limit to int.MaxValue and count as the
		// user's homeworld with UI overlays shown.
		MaxDeployabilityGridCycle = int.MaxValue;
		Factory = typeof(CanvasEntityFactory);
		WorldSession = typeof(CanvasWorldSession);
		ShowUIOverlays = true;
		IsUserHomeworld = true;
	}

	public override WorldType GetWorldType()
	{
		return WorldType.CanvasWorldType;
	}

	public override void AttachWorldComponents(TileWorld world)
	{
		// The base adds nothing, so the editor, director, troop and drone controllers here are the
		// whole canvas component set.
		base.AttachWorldComponents(world);

		world.Add(new WorldEditor());
		world.Add(new CanvasDirector());
		world.Add(new CanvasTroopController());
		world.Add(new DroneController());
	}

	/// <summary>
	/// Return an array of radii to populate the static WorldPathfinder instance with.
	/// </summary>
	public override float[] GetPathfinderRadiuses()
	{
		// Uses the canvas radius ranges, falling back to 0 and 1 when they are empty, as the
		// battle default does.
		if(Config.Shared.battleConfig.collidableRadiusRangesCanvas.Length < 1)
		{
			return new float[]{ 0f, 1f };
		}
		return Config.Shared.battleConfig.collidableRadiusRangesCanvas.ToArray();
	}

	public override TroopSubViewComponent.AnimatorControllerType GetTroopsAnimatorControllerType()
	{
		return TroopSubViewComponent.AnimatorControllerType.Canvas;
	}

	public override string GetLoadingString()
	{
		return Lang.Tran("loading-world-canvas", "Returning to the base of operations...");
	}
}

public class PVPWorldSetup : BattleWorldSetup
{
	public string battleId;
	public long villageSnapshotTimestamp;
	public string ContestNodeId;
	public bool AdvancePvpBattleStage;
	public int BattleStreak;
	public int BestBattleStreak;
	public MatchMakingPickStats MatchMakingPickStats;
	public bool IsWar;
	public BattleType battleType;
	/// <summary>
	/// Event points the server offers for a win; GetEventPointsOnWin reports them only for
	/// point-event battles.
	/// </summary>
	int eventPointsOnWin;
	public PlayerToAttackTO PlayerToAttack;
	/// <summary>
	/// Server-sent win and loss amounts; they reach Rewards only when PopulatePvPBattleRewards adds
	/// them.
	/// </summary>
	StoredResources winResources = new StoredResources();
	StoredResources lossResources = new StoredResources();

	/// <summary>
	/// Turns on donated troops and sets the session type; battle type, raid data, reward amounts
	/// and triggers are filled in by Create.
	/// </summary>
	public PVPWorldSetup(string battleId, VillageLayout layout, long villageSnapshotTimestamp, List<WorldPlayerInfo> players, MatchMakingPickStats matchMakingPickStats)
		: base(layout, players)
	{
		this.battleId = battleId;
		this.villageSnapshotTimestamp = villageSnapshotTimestamp;
		MatchMakingPickStats = matchMakingPickStats;
		CanUseDonatedTroops = true;
		WorldSession = typeof(PVPBattleWorldSession);
	}

	public static PVPWorldSetup Create(PlayerToAttackTO battle)
	{
		// Builds the defender from the server's player data and the attacker from the session
		// user, then fills in the battle details; the list is defender first and attacker second
		// to match the index constants.
		PlayerTO player = battle.player;
		Logger.LogCh("comms", "PVPWorldSetup.Create - Entities.Count = " + player.villageLayout.entities.Length);

		UserProfile toProfile = Session.Instance.Profile;

		PlayerProfile fromProf = new PlayerProfile();
		fromProf.PopulateFromTO(player, false, true);

		// Player may have no name, as it's not essential for the game to run, so generate a fallback.
		if (string.IsNullOrEmpty(fromProf.Name))
		{
			fromProf.Name = NameGen.MakeName(false);
		}

		WorldPlayerInfo fromInfo = new WorldPlayerInfo(DEFENDER_IDX, fromProf);
		fromInfo.Perks = new PerksCollection(battle.defenderPerkIds);

		WorldPlayerInfo toInfo = new WorldPlayerInfo(ATTACKER_IDX, toProfile);
		if (string.IsNullOrEmpty(toInfo.Name))
		{
			// An unnamed session user is shown with a localized placeholder.
			toInfo.Name = Lang.Tran("myname-placeholder", "You");
		}
		toInfo.Perks = new PerksCollection(battle.attackerPerkIds);

		PVPWorldSetup setup = new PVPWorldSetup(
			battle.battleId,
			player.villageLayout,
			battle.villageSnapshotTimestamp,
			new List<WorldPlayerInfo>{ fromInfo, toInfo },
			battle.pickStats
		);
		if (setup.Shuttle != null)
		{
			setup.Shuttle.UpdateTroops(toProfile);
		}
		setup.PlayerToAttack = battle;
		toProfile.Squads.PopulateToBattleSetup(setup);

		setup.Raidable = battle.raidable;
		setup.battleType = battle.battleType;

		setup.winResources.NegativeAllowed = true;
		setup.winResources.SetFrom(battle.winResources);

		setup.lossResources.NegativeAllowed = true;
		setup.lossResources.SetFrom(battle.lossResources);

		setup.eventPointsOnWin = battle.eventPointsOnWin;

		// A defender without a flag gets a random personal flag, picked with their Clide as input.
		if (fromProf.Info.Flag == null)
		{
			fromProf.Info.SetPersonalFlag(ConfigUtils.RandomPersonalFlag(fromProf.Clide));
		}

		setup.PreviousProgress = battle.progress;

		ArrayUtils.AddToArray(ref setup.Triggers, battle.triggers);

		return setup;
	}

	public override BattleResultTO PopulateToBattleResult(TileWorld world)
	{
		BattleResultTO bto = base.PopulateToBattleResult(world);

		// The before balance is the session profile's current event points; the delta is the
		// director's figure, not the stored eventPointsOnWin field, which the local below shadows.
		// With 120 points and 15 from the director, the result shows 120, 135 and 15; with no
		// director the delta is 0.
		int beforeEventPoints = Session.Instance.Profile.EventPoints.eventPoints;

		bto.beforeEventPointsBalance = beforeEventPoints;

		int eventPointsOnWin = (world.BattleDirector != null) ? world.BattleDirector.GetEventPointsOrPotentialEventPoints(true) : 0;

		bto.afterEventPointsBalance = beforeEventPoints + eventPointsOnWin;
		bto.deltaEventPoints = eventPointsOnWin;

		return bto;
	}

	public override void AttachWorldComponents(TileWorld world)
	{
		// Records the battle id for logging before any component is added.
		LogstashLogger.SetLastBattleId(this.battleId);

		base.AttachWorldComponents(world);

		world.Add(new AuditInputRecorder());

		// Camera tracking is added only when the feature flag resolves to true, with false as the
		// default.
		if (ConfigUtils.Resolve(Config.Shared.feature.battleCameraTracking, false))
		{
			world.Add(new CameraTracker());
		}
	}

	public override BattleType GetBattleType()
	{
		return battleType;
	}

	public override void CopyTo(WorldSetup target)
	{
		// Beyond the base fields only BattleStreak is copied; battle id, battle type and the
		// reward stores stay as the target has them.
		base.CopyTo(target);

		if (target is PVPWorldSetup)
		{
			(target as PVPWorldSetup).BattleStreak = BattleStreak;
		}
	}

	public void PopulatePvPBattleRewards(BattleZoneTemplate zone)
	{
		// The zone is stored before the profile check, so it is kept even when the method returns
		// early for an attacker whose profile is not a UserProfile.
		battleZone = zone;

		UserProfile userProfile = Attacker.Profile as UserProfile;

		if (null == userProfile)
		{
			return;
		}

		BattleStreak = userProfile.Records.BattleStreak;
		BestBattleStreak = (int)userProfile.Stats.GetStat("battle-best-streak");

		// Runs the zone reward step first, then adds the server's win and loss amounts on top.
		PopulateRewardsForBattleZone();

		Rewards.WinningResources.Add(winResources.GetList());
		Rewards.LosingResources.Add(lossResources.GetList());
	}

	public override string GetLoadingString()
	{
		return Lang.Tran("loading-world-pvp", "Arriving at enemy base");
	}

	public override int GetEventPointsOnWin()
	{
		return (battleType == BattleType.BTPointEvent) ? eventPointsOnWin : 0;
	}
}

public class ReplayWorldSetup : WorldSetup
{
	// @HACK - This is so Replay knows whether we need to show defense results or not.
	// We need a better replay results system, so things like defense results for the replay player,
	// and traditional attacker/defender ratings can be handled like normally, but custom for a replay player.
	public bool IsUserAttackedReplay = false;

	public Action CancelledReplayOverride;
	public Action EndedReplayOverride;
	public BattleReplayId ReplayId;
	/// <summary>
	/// Recorded result the replay is rebuilt from; the field is readonly, yet the constructor
	/// writes missing faction ids into the object before storing it.
	/// </summary>
	public readonly BattleResultTO resultTo;
	/// <summary>
	/// Defender-side rewards, holding the recorded honour change.
	/// </summary>
	public StoredResources DefenceRewards;

	public bool ImmediateReplay;

	public BattleType battleType;
	int eventPointsOnWin;

	static int ValidatorRequestNumber;

	public ReplayWorldSetup(VillageLayout layout, BattleResultTO resultTo, TroopLevelsTO troops) : base(null, null)
	{
		if (null != resultTo)
		{
			// When the result names no factions, the session user's faction is filled in for
			// whichever side they played, with the attacker checked first.
			if (string.IsNullOrEmpty(resultTo.attackerFaction) && string.IsNullOrEmpty(resultTo.defenderFaction))
			{
				if (Session.HasProfile && resultTo.attackerClide == Session.Instance.Profile.Clide)
				{
					if (Session.Instance.Profile.Faction != null && Session.Instance.Profile.Faction.Faction != null)
					{
						resultTo.attackerFaction = Session.Instance.Profile.Faction.Faction.id;
					}
				}
				else if (Session.HasProfile && resultTo.defenderClide == Session.Instance.Profile.Clide)
				{
					if (Session.Instance.Profile.Faction != null && Session.Instance.Profile.Faction.Faction != null)
					{
						resultTo.defenderFaction = Session.Instance.Profile.Faction.Faction.id;
					}
				}
			}

			// When any faction is known, the players are rebuilt as profile-less entries carrying
			// those factions, colours and Clides.
			if (!string.IsNullOrEmpty(resultTo.attackerFaction) || !string.IsNullOrEmpty(resultTo.defenderFaction))
			{
				Players.Clear();

				for (int i = 0; i < 2; i++)
				{
					PlayerFaction playerFaction = new PlayerFaction();
					if (i == DEFENDER_IDX)
					{
						playerFaction.SetFaction(Config.Shared.GetFactionConfigById(resultTo.defenderFaction));
					}
					else
					{
						playerFaction.SetFaction(Config.Shared.GetFactionConfigById(resultTo.attackerFaction));
					}

					WorldPlayerInfo npcInfo = new WorldPlayerInfo(i, null, playerFaction);
					npcInfo.Color = (i == DEFENDER_IDX) ? new UnityEngine.Color(0.8f, 0.33f, 0.33f) : new UnityEngine.Color(0.33f, 0.33f, 0.8f);

					if (i == DEFENDER_IDX)
					{
						npcInfo.Clide = resultTo.defenderClide;
					}
					else
					{
						npcInfo.Clide = resultTo.attackerClide;
					}

					Players.Add(npcInfo);
				}
			}

			if (!string.IsNullOrEmpty(resultTo.battleZoneId))
			{
				// battleType is still its default at this point, since the constructor never
				// assigns it and CopyTo sets it only after construction, so the result's own type
				// picks the event zone branch.
				if (resultTo.type == BattleType.BTPointEvent)
				{
					// Point-event zones are looked up through the event zone config, which holds
					// the zone template; an unknown id leaves battleZone null.
					EventBattleZoneTemplate eventBattleZoneTemplate = Config.Shared.GetEventBattleZoneConfigById(resultTo.battleZoneId);
					if (eventBattleZoneTemplate != null)
					{
						battleZone = eventBattleZoneTemplate.battleZoneConfig;
					}
				}
				else
				{
					battleZone = Config.Shared.GetBattleZoneConfigById(resultTo.battleZoneId);
				}
			}
		}

		Layout = layout;
		WorldSession = typeof(ReplayWorldSession);
		this.resultTo = resultTo;
		DefenceRewards = new StoredResources();

		// Results from a contest node turn off the upgrading state.
		if (!string.IsNullOrEmpty(resultTo.contestNodeId))
		{
			CanHaveUpgradingState = false;
		}

		WorldPlayerInfo offensiveInfo = Attacker;
		WorldPlayerInfo defensiveInfo = Defender;

		// Perks and Clides come straight from the result for both sides, while names are replaced
		// only when present.
		offensiveInfo.Perks = new PerksCollection(resultTo.attackerPerkIds);
		defensiveInfo.Perks = new PerksCollection(resultTo.defenderPerkIds);

		offensiveInfo.Clide = resultTo.attackerClide;
		defensiveInfo.Clide = resultTo.defenderClide;

		// Name's are supplied as clide -> name mappings on resultTo
		if (!string.IsNullOrEmpty(resultTo.attackerName))
		{
			offensiveInfo.Name = resultTo.attackerName;
		}

		if (!string.IsNullOrEmpty(resultTo.defenderName))
		{
			defensiveInfo.Name = resultTo.defenderName;
		}

		// Alliances are resolved only when a session exists.
		if (Session.Exists)
		{
			if (resultTo.attackerAlliance != null)
			{
				offensiveInfo.Alliance = Session.Instance.Alliances.PopulateFromTO(resultTo.attackerAlliance, true);
			}

			if (resultTo.defenderAlliance != null)
			{
				defensiveInfo.Alliance = Session.Instance.Alliances.PopulateFromTO(resultTo.defenderAlliance, true);
			}
		}

		DefenceRewards.Add(ResourceType.Honour, resultTo.defenderHonourChange);

		Factory = typeof(BattleEntityFactory);

		Raidable = resultTo.raidable;

		eventPointsOnWin = resultTo.deltaEventPoints;

		// The start time is the result timestamp minus the battle's duration: a timestamp of
		// 1,000,000 ms with 90 s taken gives 910,000.
		StartingServerTimeStamp = (long)(resultTo.timestamp - ConfigUtils.GetTimeTaken(resultTo, false).TotalMilliseconds);

		// A profile is created for a defender without one, so the recorded troop levels have
		// somewhere to go.
		if (Defender.Profile == null)
		{
			Defender.Profile = new PlayerProfile();
		}

		Defender.Profile.Troops.PopulateFromTroopsTO(troops);

		BattleReplayTO replay = resultTo.replay;
		if (replay != null)
		{
			BattleTroopTO[] battleTroops = replay.troops;
			if (battleTroops != null)
			{
				int troopIndex = 0;
				List<ShuttleTemplate> shuttles = new List<ShuttleTemplate>();

				// Only the first shuttle template that resolves from the recorded troops becomes
				// Shuttle, with 0 as its second argument; the list only keeps a template from
				// being handled twice.
				Shuttle = null;

				foreach (BattleTroopTO bto in battleTroops)
				{
					ShuttleTemplate st = Config.Shared.GetShuttleTemplateById(bto.shuttleId);

					if ((null != st) && (!shuttles.Contains(st)))
					{
						shuttles.Add(st);

						if (null == Shuttle)
						{
							Shuttle = new TroopShuttle(st, 0);
							troopIndex++;
						}
					}
				}
			}
		}
	}

	public override WorldType GetWorldType()
	{
		return WorldType.ReplayWorldType;
	}

	public override void AttachWorldComponents(TileWorld world)
	{
		base.AttachWorldComponents(world);

		// The attacker state is filled from the recorded replay, then the director, the replay
		// input provider and the InputRecorder are added; that recorder is what
		// AddInputsAndXpAndReturnTimesToBattleResult looks up.
		WorldAttackerState attackState = new WorldAttackerState();
		world.Add(attackState);

		if (resultTo != null)
		{
			attackState.PopulateFromSetupTo(resultTo.replay);
		}

		world.Add(new BattleDirector(0f));

		ReplayInputProvider replayInputProvider = new ReplayInputProvider();
		replayInputProvider.PopulateFromTO(resultTo.replay.inputs);
		world.Add(replayInputProvider);
		world.Add(new InputRecorder());
	}

	public override void GetRequiredAssetBundles(GetBundlesVisitor visitor)
	{
		base.GetRequiredAssetBundles(visitor);

		FactionConfig attackerFaction = null;

		if (ATTACKER_IDX < Players.Count && Players[ATTACKER_IDX] != null)
		{
			attackerFaction = Players[ATTACKER_IDX].Faction.Faction;
		}

		if (Shuttle != null)
		{
			visitor.VisitList(Shuttle.GetTroops());
		}
		visitor.VisitList(TroopsAvailable);

		// We need any troops used in this replay.
		// PVP doesn't need to do this as the rules to fill up using reinforcements and bases is always the same.
		// In the replay, we need to download any troops that may not currently exist.
		if (resultTo != null && resultTo.replay != null)
		{
			BattleReplayTO replay = resultTo.replay;

			List<PlayerInputTO> troops = new List<PlayerInputTO>(replay.inputs);

			// Each deploy input's troop is resolved by id and visited; ids with no matching troop
			// are skipped.
			foreach (PlayerInputTO pto in troops)
			{
				if (pto.type == PlayerInputTO.Type.DeployTroop && pto.deployTroop != null)
				{
					TroopTemplate troop = Config.Shared.GetTroopById(pto.deployTroop.troopId);

					if (troop != null)
					{
						visitor.Visit(troop);
					}
				}
			}
		}
	}

	public override void CopyTo(WorldSetup target)
	{
		base.CopyTo(target);

		if (target is ReplayWorldSetup)
		{
			(target as ReplayWorldSetup).CancelledReplayOverride = CancelledReplayOverride;
			(target as ReplayWorldSetup).EndedReplayOverride = EndedReplayOverride;

			// Keep the battle type for the replay info
			(target as ReplayWorldSetup).battleType = this.battleType;
		}
	}

	public override TroopTemplate[] GetOffensiveTroops()
	{
		// Returns one template per deploy input in input order, so a troop deployed three times
		// appears three times, and the base XP code adds an entry for each occurrence.
		return resultTo.replay.inputs
			.Where(i => (i.deployTroop != null))
			.Select(i => Config.Shared.GetTroopById(i.deployTroop.troopId))
			.ToArray();
	}
	
	public override TroopSubViewComponent.AnimatorControllerType GetTroopsAnimatorControllerType()
	{
		return TroopSubViewComponent.AnimatorControllerType.Battle;
	}

	public override string GetLoadingString()
	{
		return (IsUserAttackedReplay) ? Lang.Tran("loading-replay-defensive", "Replaying historical defense archive") : Lang.Tran("loading-replay-offensive", "Replaying historical archive");
	}

	public override bool IsOriginalBattleOrReplay()
	{
		return ImmediateReplay;
	}

	public override BattleType GetBattleType()
	{
		return battleType;
	}

	public override int GetEventPointsOnWin()
	{
		// Unlike PVP, reports the recorded event point delta whatever the battle type.
		return eventPointsOnWin;
	}
}

/// <summary>
/// Plain data holder with no behaviour.
/// </summary>
public class BattleReplayId
{
	public string AttackClide;
	public string ReplayId;
	public BattleType battleType;
}

public class VisitWorldSetup : WorldSetup
{
	public VisitWorldSetup(VillageLayout layout, PlayerProfile profile)
		: base(layout, null)
	{
		// A visit keeps the placeholder attacker from the base constructor and gives the visited
		// profile to the defender, which takes its name, Clide, alliance, perks and faction.
		Factory = typeof(VisitEntityFactory);
		WorldSession = typeof(VisitWorldSession);

		Defender.SetProfile(profile);
	}

	public override WorldType GetWorldType()
	{
		return WorldType.VisitWorldType;
	}

	public override void AttachWorldComponents(TileWorld world)
	{
		base.AttachWorldComponents(world);

		// We don't use any battle related stuff whatsoever in a visit, but we do need to be able to summon the homeworld craft.
		world.Add(new VisitModeTroopController());
	}

	public override void CopyTo(WorldSetup target)
	{
		base.CopyTo(target);

		if (target is VisitWorldSetup)
		{
			(target as VisitWorldSetup).ExitOverride = this.ExitOverride;
		}
	}

	public Action ExitOverride;

	/// <summary>
	/// Without an override the scene manager goes to home or the last attack; CopyTo carries the
	/// override over to a copied visit setup.
	/// </summary>
	public void Exit()
	{
		if(null == ExitOverride)
		{
			Session.Instance.Scenes.GoToHomeOrLastAttack(); // @HACK - Need to go back to the attack or battle replay.
		}
		else
		{
			ExitOverride();
		}
	}

	public override TroopSubViewComponent.AnimatorControllerType GetTroopsAnimatorControllerType()
	{
		return TroopSubViewComponent.AnimatorControllerType.Canvas;
	}

	public override string GetLoadingString()
	{
		return Lang.Tran("loading-world-visit", "Preparing for observation");
	}
}

/// <summary>
/// Holds per-player identity and battle data; SetProfile copies fields out of a profile, and the
/// setups also set them directly.
/// </summary>
public class WorldPlayerInfo
{
	public int Index;
	public string Name = string.Empty;
	public Color Color;
	public PlayerProfile Profile;
	public string Clide;
	public Alliance Alliance;
	public PerksCollection Perks;
	public PlayerFaction Faction;

	public WorldPlayerInfo(int index, PlayerProfile profile, PlayerFaction faction = null)
	{
		Index = index;
		// The faction argument is applied after the profile, so when both are given it replaces
		// the profile's faction.
		if (profile != null)
		{
			SetProfile(profile);
		}
		if (faction != null)
		{
			Faction = faction;
		}
	}

	public void SetProfile(PlayerProfile profile)
	{
		Profile = profile;
		// An empty profile name keeps the current Name; every other field is overwritten, even
		// with null values.
		if(!string.IsNullOrEmpty(profile.Name))
		{
			Name = profile.Name;
		}
		Clide = profile.Clide;
		Alliance = profile.Alliance;
		Perks = profile.Perks;
		Faction = profile.Faction;
	}
}
