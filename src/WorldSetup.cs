/*
 * Describes how a tile world is to be built and scored: its layout, its two players, the entity
 * factory and session types, canvas bounds and walkable edges, the troops and boosts on offer, and
 * the rewards. The constructor fills players and canvas geometry from shared config. Subclasses
 * then set the factory, session and world type, and add components through AttachWorldComponents.
 * Players are indexed by position, and the Attacker and Defender properties read them through
 * GetPlayer. At battle end PopulateToBattleResult builds the result and calls
 * AddInputsAndXpAndReturnTimesToBattleResult to add replay inputs, troop XP and use times.
 */
using System.Linq;

public abstract class WorldSetup
{
	/// <summary>
	/// Fixed indices into Players: a setup lists the defender first and the attacker second, and
	/// the default constructor and the PVP and replay setups all build their lists in that order.
	/// </summary>
	public const int DEFENDER_IDX = 0;
	public const int ATTACKER_IDX = 1;
	
	/// <summary>
	/// Village layout the world is built from; when none is given, the constructor builds one from
	/// Config.Root.
	/// </summary>
	public com.torvinex.wolf.config.VillageLayout Layout;
	/// <summary>
	/// Factory and WorldSession hold types, not instances; subclasses assign the entity factory and
	/// session class for their world type, and the base leaves them null.
	/// </summary>
	public System.Type Factory;
	public System.Type WorldSession;
	public bool GetTroopsFromUser;
	public TroopShuttle Shuttle;
	public com.torvinex.wolf.model.RaidableTO Raidable;
	public BattleSetupRewards Rewards;
	public bool IsUserHomeworld;
	public bool ShowUIOverlays;
	public bool ShowManaTargetOverlays;
	public bool CanUseDonatedTroops;
	public bool CanUseBoosts;
	/// <summary>
	/// Server time in milliseconds at which the battle began; the replay setup derives it from the
	/// recorded result, and it stays 0 where nothing sets it.
	/// </summary>
	public long StartingServerTimeStamp;
	/// <summary>
	/// Zone whose id goes into the battle result and whose xpMultiplier scales troop XP; when it is
	/// null, neither happens.
	/// </summary>
	public com.torvinex.wolf.config.BattleZoneTemplate battleZone;

	public abstract com.torvinex.wolf.config.WorldType GetWorldType ();
	public abstract TroopSubViewComponent.AnimatorControllerType GetTroopsAnimatorControllerType ();

	public WorldSetup (com.torvinex.wolf.config.VillageLayout layout = null, System.Collections.Generic.List<WorldPlayerInfo> players = null)
	{
		// A null layout falls back to a fresh one from Config.Root, so Layout is set once this
		// line runs.
		this.Layout = layout != null ? layout : new com.torvinex.wolf.config.VillageLayout (Config.Root);
		// Without a player list, two placeholder players are made with no profile or faction:
		// index 0, the defender, is tinted red and index 1, the attacker, blue.
		if (players == null) {
			for (int i = 0; i < 2; i++) {
				WorldPlayerInfo p = new WorldPlayerInfo (i, null, null);
				p.Color = i == DEFENDER_IDX ? new UnityEngine.Color (0.8f, 0.33f, 0.33f) : new UnityEngine.Color (0.33f, 0.33f, 0.8f);
				this.Players.Add (p);
			}
		} else {
			// A supplied list replaces the field itself, so the setup and the caller share that
			// list object.
			this.Players = players;
		}
		
		Rewards = new BattleSetupRewards ();
		
		// Canvas geometry comes from the shared default canvas layout; when config has none, the
		// world falls back to 48 by 48 with zero cuts, no walkable edges and SetBuildingPositions
		// left null.
		CanvasLayout = Config.Shared.globals.defaultCanvasLayout;
		if (CanvasLayout != null) {
			Width = CanvasLayout.width;
			Height = CanvasLayout.height;

			CutTopLeft = CanvasLayout.cutTopLeft;
			CutTopRight = CanvasLayout.cutTopRight;
			CutBottomLeft = CanvasLayout.cutBottomLeft;
			CutBottomRight = CanvasLayout.cutBottomRight;

			WalkTopLeft = CanvasLayout.walkableTopLeft;
			WalkBottomLeft = CanvasLayout.walkableBottomLeft;
			WalkTopRight = CanvasLayout.walkableTopRight;
			WalkBottomRight = CanvasLayout.walkableBottomRight;
			WalkTop = CanvasLayout.walkableTop;
			WalkBottom = CanvasLayout.walkableBottom;
			WalkLeft = CanvasLayout.walkableLeft;
			WalkRight = CanvasLayout.walkableRight;
			
			// Maps an upgrade path id to a fixed canvas position; entries lacking an upgrade path
			// are skipped, and a repeated id keeps the last entry's coordinates because the
			// indexer overwrites.
			SetBuildingPositions = new System.Collections.Generic.Dictionary<string, UnityEngine.Vector2> ();
			foreach (com.torvinex.wolf.config.BuildingPosition buildingPosition in CanvasLayout.setBuildingPositions) {
			if (buildingPosition != null && buildingPosition.upgradePath != null) 
				SetBuildingPositions[buildingPosition.upgradePath.id] = new UnityEngine.Vector2 (buildingPosition.x, buildingPosition.y);
			}
			
		} else {
			Width = 48;
			Height = 48;
		}
	}

	public WorldPlayerInfo UserPlayer {
		get {
			// Null when no session profile exists; otherwise the first player whose Clide matches
			// the profile's, or null if none does.
			if (!Session.HasProfile)
				return null;

			return Players.Find (p => Session.Instance.Profile.Clide == p.Clide);
		}
	}

	public int Width {
		get;
		private set;
	}

	public int Height {
		get;
		private set;
	}

	public int CutTopLeft {
		get;
		private set;
	}

	public int CutTopRight {
		get;
		private set;
	}

	public int CutBottomLeft {
		get;
		private set;
	}

	public int CutBottomRight {
		get;
		private set;
	}

	public bool WalkTopLeft {
		get;
		private set;
	}

	public bool WalkTopRight {
		get;
		private set;
	}

	public bool WalkBottomLeft {
		get;
		private set;
	}
	
	public bool WalkBottomRight {
		get;
		private set;
	}

	public bool WalkTop {
		get;
		private set;
	}
	
	public bool WalkRight {
		get;
		private set;
	}
	
	public bool WalkLeft {
		get;
		private set;
	}
	
	public bool WalkBottom {
		get;
		private set;
	}

	public com.torvinex.wolf.config.CanvasLayoutConfig CanvasLayout {
		get;
		private set;
	}
	
	public com.torvinex.wolf.config.LandingPadTemplate[] LandingZones {
		get {
			// Reads straight through CanvasLayout, so it needs a configured canvas layout.
			return CanvasLayout.landingZones;
		}
	}
	
	public System.Collections.Generic.Dictionary<string, UnityEngine.Vector2> SetBuildingPositions {
		get;
		private set;
	}

	public virtual com.torvinex.wolf.config.BattleType GetBattleType()
	{
		return com.torvinex.wolf.config.BattleType.BTUnknown;
	}
	
	public virtual void AttachWorldComponents(TileWorld world)
	{
	}

	/// <summary>
	/// Only canvas and visit worlds count as peaceful; this drives the faction choice, the canvas
	/// config and whether views register models.
	/// </summary>
	public bool IsPeaceful {
		get {
			var worldType = GetWorldType ();
			return worldType == com.torvinex.wolf.config.WorldType.CanvasWorldType ||
				worldType == com.torvinex.wolf.config.WorldType.VisitWorldType;
		}
	}

	public WorldPlayerInfo GetPlayer (int index)
	{
		// An index past the end gives null instead of throwing, so Attacker and Defender are null
		// on a setup with fewer players.
		if (index >= Players.Count)
			return null;

		return Players [index];
	}

	public WorldPlayerInfo Attacker {
		get {
			return GetPlayer (ATTACKER_IDX);
		}
	}

	public WorldPlayerInfo Defender {
		get {
			return GetPlayer (DEFENDER_IDX);
		}
	}

	public readonly System.Collections.Generic.List<WorldPlayerInfo> Players = new System.Collections.Generic.List<WorldPlayerInfo>();

	/// <summary>
	/// Default for battle setups; the canvas setup raises it to int.MaxValue.
	/// </summary>
	public int MaxDeployabilityGridCycle = 60;
	/// <summary>
	/// Starts as an empty array, so HasTutorialScript is false until triggers are added.
	/// </summary>
	public com.torvinex.wolf.config.WorldTrigger[] Triggers = new com.torvinex.wolf.config.WorldTrigger[0];
	public System.Collections.Generic.List<com.torvinex.wolf.config.TroopTemplate> TroopsAvailable = new System.Collections.Generic.List<com.torvinex.wolf.config.TroopTemplate>();
	public System.Collections.Generic.List<OwnedBoost> BoostsAvailable = new System.Collections.Generic.List<OwnedBoost>();
	public bool CanHaveUpgradingState = true;
	public bool ShowResultScreen = true;
	public System.Collections.Generic.List<com.torvinex.wolf.model.TroopLevelTO> PreBattleTroopLevels = new System.Collections.Generic.List<com.torvinex.wolf.model.TroopLevelTO> ();

	public virtual bool HasTutorialScript() {
		return Triggers != null && Triggers.Length > 0;
	}

	public float GetOffenceBonusResourceMultiplier (com.torvinex.wolf.config.ResourceType res) {
		// Starts at 0, and only gold is adjusted, through the attacker's OffensiveGoldBonus perk;
		// other resources, a missing attacker or missing perks all return 0.
		var add = 0f;

		var att = Attacker;
		var perks = att == null ? null : att.Perks;
		if (perks != null) {
			if (res == com.torvinex.wolf.config.ResourceType.Gold) {
				add = perks.GetAddedValue (com.torvinex.wolf.config.PerkModifierType.OffensiveGoldBonus, add);
			}
		}

		return add;
	}

	public virtual void GetRequiredAssetBundles(GetBundlesVisitor visitor)
	{
	}
	
	public virtual void CopyTo(WorldSetup target)
	{
		// Only the fields listed here move; Shuttle, battleZone, Triggers, Factory, WorldSession
		// and the other flags keep the target's values.
		target.Width = Width;
		target.Height = Height;
		
		// The target keeps its own Players list but ends up holding the same WorldPlayerInfo
		// objects as this setup.
		target.Players.Clear ();
		target.Players.AddRange (Players);
		
		target.Layout = Layout;
		// Rewards, TroopsAvailable and BoostsAvailable are assigned by reference, so both setups
		// then share those objects.
		target.Rewards = Rewards;
		target.TroopsAvailable = TroopsAvailable;
		target.Raidable = Raidable;
		target.IsUserHomeworld = IsUserHomeworld;
		target.CanHaveUpgradingState = CanHaveUpgradingState;
		target.ShowUIOverlays = ShowUIOverlays;
		target.BoostsAvailable = BoostsAvailable;
	}
	
	protected void SetDebugTroops()
	{
		// Replaces the available troops with every level-1 troop in shared config.
		TroopsAvailable.Clear ();
		TroopsAvailable.AddRange (Config.Shared.troops.Where (t => t.level == 1));
	}
	
	public int FindTotalResourceGivenToRaid(com.torvinex.wolf.config.ResourceType type)
	{
		// Sums the amounts of one resource type over all raidable buildings; gold entries of 100
		// and 250 in two buildings give 350, and a setup with no raidable gives 0.
		int total = 0;
		
		if (Raidable != null) {
			foreach (com.torvinex.wolf.model.RaidableBuildingTO building in Raidable.buildings) {
				foreach (com.torvinex.wolf.config.Resource resource in building.resource) {
					if (resource.type == type) {
						total += resource.amount;
					}
				}
			}
		}
		return total;
	}

	public virtual System.Collections.Generic.List<com.torvinex.wolf.config.Resource> GetAttackerRewardResourcesForDisplay (bool won) {
		// With no rewards an empty list is returned; otherwise the winning or losing store, chosen
		// by won, is turned into a list.
		if (Rewards == null) {
			return new System.Collections.Generic.List<com.torvinex.wolf.config.Resource>();
		}else{
			var resources = won ? Rewards.WinningResources.GetList() : Rewards.LosingResources.GetList();
			return resources;
		}
	}

	public virtual bool ShouldViewRegisterModels () {
		return !IsPeaceful;
	}

	public com.torvinex.wolf.model.BattleSetupTO PopulateToTO() {
		var setupTo = new com.torvinex.wolf.model.BattleSetupTO ();

		var troops = new System.Collections.Generic.List<com.torvinex.wolf.model.BattleTroopTO> ();
		// Adds one troop entry per troop the shuttle returns, each tagged with the same shuttle
		// template id; without a shuttle the array is empty.
		if (Shuttle != null) {
			foreach (var troop in Shuttle.GetTroops ()) {
				var troopTo = new com.torvinex.wolf.model.BattleTroopTO ();
				troopTo.troopConfigId = troop.id;
				troopTo.shuttleId = Shuttle.template.id;
				troops.Add (troopTo);
			}
		}
		setupTo.troops = troops.ToArray ();

		return setupTo;
	}

	public virtual float[] GetPathfinderRadiuses() {
		// An empty radius range in config falls back to the two radii 0 and 1.
		if (Config.Shared.battleConfig.collidableRadiusRanges.Length < 1)
			return new float[] { 0f, 1f };

		return Config.Shared.battleConfig.collidableRadiusRanges.ToArray ();
	}

	public virtual com.torvinex.wolf.model.BattleResultTO PopulateToBattleResult(TileWorld world)
	{
		// The raidable snapshot is rebuilt against the finished world; setups with nothing to raid
		// report null.
		com.torvinex.wolf.model.RaidableTO raidableTo = null;
		if (Raidable != null)
			raidableTo = ResourceDistributionUtils.CreateRaided (Raidable, world);

		var defender = Defender;
		// A setup with no defender uses an empty Clide.
		var defenderClide = defender == null ? string.Empty : defender.Clide;

		var retVal = new com.torvinex.wolf.model.BattleResultTO {
			raidable = raidableTo,
			defenderClide = defenderClide,
			defenderName = defender == null ? string.Empty : defender.Name,
			attackerClide = Attacker == null ? string.Empty : Attacker.Clide,
			attackerName = Attacker == null ? string.Empty : Attacker.Name,
			type = GetBattleType()
		};

		BattleDirector battleDirector = world.BattleDirector;

		// The director's server finish time wins when set and is converted to Unix milliseconds;
		// default(DateTime) means it was never set, so the current server time is used.
		if (battleDirector != null && battleDirector.ServerTimeFinished != default(System.DateTime))
		{
			retVal.timestamp = (ulong) DateUtils.DateTimeToUnixMs(battleDirector.ServerTimeFinished);
		}
		else
		{
			retVal.timestamp = (ulong)ServerTime.Instance.GetCurrentTimeLong();
		}

		// Adds replay inputs, troop XP and use times; the XP split is worked out in that method.
		AddInputsAndXpAndReturnTimesToBattleResult(retVal, world);

		var castle = world.Entities.FindCastle();
		// Destruction is the share of health lost: a castle at 0.25 health gives 0.75, and a world
		// without a castle counts as fully destroyed.
		if (castle != null) {
			retVal.castleDestruction = 1f - castle.Status.HealthRatio;
		} else {
			retVal.castleDestruction = 1f;
		}

		if (Attacker != null && Attacker.Alliance != null) {
			retVal.attackerAlliance = Attacker.Alliance.PopulateToTO ();
		}

		if (battleZone != null)
		{
			retVal.battleZoneId = battleZone.id;
		}

		return retVal;
	}

	public virtual void AddInputsAndXpAndReturnTimesToBattleResult(com.torvinex.wolf.model.BattleResultTO battleResult, TileWorld world)
	{
		if (battleResult != null && world != null)
		{
			// Nothing is added without an InputRecorder in the world, and XP and use times are
			// only worked out when the recorder leaves replay inputs on the result.
			InputRecorder recorder = world.FindComponent<InputRecorder>();
			if (recorder != null)
			{
				recorder.PopulateToTO(battleResult);
				if (battleResult.replay != null && battleResult.replay.inputs != null) {
					// Collects the troop id of each deploy input, so a troop deployed twice counts
					// twice.
					var troopsUsed = System.Array.ConvertAll<com.torvinex.wolf.model.PlayerInputTO, string> (ArrayUtils.FindAll (battleResult.replay.inputs, i => i.deployTroop != null), i => i.deployTroop.troopId);

					int xp = ResourceDistributionUtils.CalculateDestructionXP(world);

					bool enableReturnTimes = TroopReturnTimeUtil.IsReturnTimeEnabled();
					if (troopsUsed.Length > 0) {
						if (enableReturnTimes || xp > 0) {
							// Integer division splits the destruction XP over deploys: 100 XP over
							// 3 deploys gives 33 each, while 2 XP over 3 gives 0, in which case no
							// XP array is created.
							int xpEach = xp / troopsUsed.Length;

							Logger.LogCh("troops", "XP per troop: " + xpEach);

							if (xpEach > 0) {
								battleResult.troopsExperienceEarned = new com.torvinex.wolf.model.TroopExperienceEarnedTO[0];
							}

							if (enableReturnTimes) {
								battleResult.troopLastUsedTimes = new com.torvinex.wolf.model.TroopUseTimeTO[0];
							}

							if (world.Setup != null) {
								// Each template from GetOffensiveTroops whose id appears among the
								// deploys gets one XP entry and, when return times are enabled,
								// one use-time entry stamped with the current server time.
								foreach (var t in world.Setup.GetOffensiveTroops()) {
									if (t != null && ArrayUtils.Contains(troopsUsed, t.id)) {
										if (xpEach > 0) {
											ArrayUtils.AddToArray(ref battleResult.troopsExperienceEarned, new com.torvinex.wolf.model.TroopExperienceEarnedTO {
												troopId = t.id,
												xpEarned = xpEach
											});
										}
										if (enableReturnTimes) {
											ArrayUtils.AddToArray(ref battleResult.troopLastUsedTimes, new com.torvinex.wolf.model.TroopUseTimeTO {
												troopId = t.id,
												lastUsedTime = ServerTime.Instance.GetCurrentTimeLong()
											});
										}
									}
								}
							}
						}
					}

					// The zone multiplier is applied after the split and floored: 33 XP with a 1.5
					// multiplier becomes 49.
					if (this.battleZone != null && battleResult.troopsExperienceEarned != null) {
						// apply battle zone multiplier, round down
						foreach (var troopToXpEarned in battleResult.troopsExperienceEarned) {
							troopToXpEarned.xpEarned = UnityEngine.Mathf.FloorToInt(troopToXpEarned.xpEarned * this.battleZone.xpMultiplier);
							Logger.LogCh("troops", "After battlezone multiplier, " + troopToXpEarned.troopId + " earns " + troopToXpEarned.xpEarned);
						}
					}
				}
			}
		}
	}
		
	public System.Nullable<UnityEngine.Vector2> GetValidPosition(TileEntity entity)
	{
		UnityEngine.Vector2 pos;
		// Gives the fixed canvas position for a building's upgrade path, or null for
		// non-buildings, buildings without a path and paths not in SetBuildingPositions.
		if (entity != null && entity.TemplateAsBuilding != null && entity.TemplateAsBuilding.buildingUpgradePath != null &&
			SetBuildingPositions.ContainsKey(entity.TemplateAsBuilding.buildingUpgradePath.id) &&
			SetBuildingPositions.TryGetValue(entity.TemplateAsBuilding.buildingUpgradePath.id, out pos))
		{
			return pos;
		}
		else
		{
			return null;
		}
	}

	public com.torvinex.wolf.model.TroopLevelsTO GetTroopLevelsTO()
	{
		// Troop levels come from the defender's profile; any missing link gives null.
		var defensiveTroops = Defender;
		if (defensiveTroops != null && defensiveTroops.Profile != null && defensiveTroops.Profile.Troops != null)
		{
			return defensiveTroops.Profile.Troops.PopulateToTroopTO();
		}
		else
		{
			return null;
		}
	}
	
	public virtual com.torvinex.wolf.config.CampaignNode GetCampaignNode()
	{
		return null;
	}
	
	public virtual com.torvinex.wolf.config.TroopTemplate[] GetOffensiveTroops()
	{
		return Shuttle == null ? new com.torvinex.wolf.config.TroopTemplate[0] : Shuttle.GetTroops().ToArray();
	}
	
	public virtual string GetLoadingString()
	{
		return Lang.Tran("loading-world");
	}
	
	public virtual bool IsOriginalBattleOrReplay()
	{
		return false;
	}
	
	public virtual com.torvinex.wolf.config.FactionConfig GetWorldFaction()
	{
		com.torvinex.wolf.config.FactionConfig retVal = null;
		// The defender's faction is preferred; without one, the session user's faction is used,
		// and outside peaceful worlds it is swapped for its rival when a rival is set.
		if (Defender != null && Defender.Faction != null)
			retVal = Defender.Faction.Faction;

		if (retVal == null)
		{
			retVal = Session.Instance.Profile.Faction.Faction;

			if (retVal != null && !IsPeaceful)
				retVal = retVal.rivalFaction != null ? retVal.rivalFaction : retVal;
		}

		return retVal;
	}
	
	public com.torvinex.wolf.config.CanvasConfig GetCanvasConfig()
	{
		com.torvinex.wolf.config.CanvasConfig retVal;

		// The home canvas comes from shared config, falling back to the baked copy when it is
		// missing or has an empty scene bundle; a null sceneBundle does not trigger the fallback.
		retVal = Config.Shared.GetCanvaseById("home");
		if (retVal == null || (retVal.sceneBundle!=null && retVal.sceneBundle.Length<1))
			retVal = Config.SharedBaked.GetCanvaseById("home");
		// Battle worlds use the baked pvp canvas, except a replay in which the session user was
		// the defender, which keeps the home canvas.
		if (!IsPeaceful)
		{
			var replay = this as ReplayWorldSetup;
			var isDefender = Defender.Clide == Session.Instance.Profile.Clide;
			if (replay == null || !isDefender)
				retVal = Config.SharedBaked.GetCanvaseById("pvp");
		}
		
		return retVal;
	}

	/// <summary>
	/// Zero by default; the PVP and replay setups override it.
	/// </summary>
	public virtual int GetEventPointsOnWin() {
		return 0;
	}
}

public class BattleSetupRewards
{
    /// <summary>
    /// Both stores are built and flagged NegativeAllowed in the constructor, and the private
    /// setters keep them in place; WinningRewards stays null unless assigned.
    /// </summary>
    public StoredResources WinningResources { get; private set; }
    public StoredResources LosingResources { get; private set; }
    public System.Collections.Generic.List<com.torvinex.wolf.config.BaseReward> WinningRewards;

    public BattleSetupRewards()
    {
        WinningResources = new StoredResources();
        WinningResources.NegativeAllowed = true;
        LosingResources = new StoredResources();
        LosingResources.NegativeAllowed = true;
    }
}
