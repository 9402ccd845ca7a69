using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// The world: built from a WorldSetup, it creates its components, lets the setup attach its own,
/// places the layout's entities and then steps every component tick by tick, in the order they
/// were added. Nothing in a tick reads the clock or an outside random, so the same setup and the
/// same inputs always give the same result.
/// </summary>
public class TileWorld
{
	/// <summary>
	/// The world the views show and the UI works on.
	/// </summary>
	public static TileWorld Primary { get; set; }

	public WorldSetup Setup { get; private set; }

	public BattleWorldSetup BattleSetup {
		get {
			return Setup as BattleWorldSetup;
		}
	}

	private readonly List<TileWorldComponent> components = new List<TileWorldComponent>();

	public WorldSession WorldSession { get; private set; }
	public WorldDeterminism Determinism { get; private set; }
	public TileMap Tiles { get; private set; }
	public WorldEntities Entities { get; private set; }
	public EntityFactory Factory { get; private set; }
	public WorldTasksRunner TaskRunner { get; private set; }
	public EffectsFactory EffectsCaster { get; private set; }
	public AbilityCaster AbilitiesCaster { get; private set; }
	public WorldEntityOwners Owners { get; private set; }
	public InputProcessor InputProcessor { get; private set; }
	public WorldInputs Inputs { get; private set; }
	public WorldTriggers Triggers { get; private set; }
	public WorldDisplayBridge DisplayBridge { get; private set; }
	public DeployabilityMap DeployMap { get; private set; }
	public Decollider Decollider { get; private set; }

	/// <summary>
	/// Drawn from only inside the tick, so replays draw the same numbers.
	/// </summary>
	public readonly TileRandom Random = new TileRandom();

	/// <summary>
	/// For looks only (villagers, drones): never feeds the battle's outcome.
	/// </summary>
	public readonly TileRandom UnSyncedRandom = new TileRandom((int)DateTime.Now.Ticks);

	public uint TickNumber { get; set; }
	public float TickDeltaTime { get; private set; }
	public float EntityTickRate { get; set; }
	public float AppTimeAtTick { get; private set; }
	public bool WithinEngine { get; private set; }
	public bool ActionFocused { get; set; }
	public bool PausedForDialog { get; set; }

	private readonly DateTime startServerTime;
	private double secondsTicked;

	private bool populated;

	public event Action<bool> PauseChanged;

	private bool paused;
	public bool Paused {
		get {
			return paused;
		}
		set {
			if (paused != value) {
				paused = value;
				if (PauseChanged != null) {
					PauseChanged(value);
				}
			}
		}
	}

	public TileWorld(WorldSetup setup)
	{
		Setup = setup;
		EntityTickRate = 1f;
		TickDeltaTime = Constants.WORLD_DELTA_TIME;
		// Draws belong to the tick; outside it they are reported.
		Random.Allowed = false;

		// A replay runs on the clock of the battle it shows; anything else starts now.
		startServerTime = setup.StartingServerTimeStamp > 0
			? DateUtils.UnixMsToDateTime(setup.StartingServerTimeStamp)
			: ServerTime.Instance.GetCurrentTime();

		// The order matters: each part may use those added before it in its SetWorld, the owners
		// create their entities through the factory, and BattleDirector (added by the setup)
		// hooks the owners and the input processor.
		WorldSession = (WorldSession)Activator.CreateInstance(setup.WorldSession ?? typeof(WorldSession));
		AddWithoutHelpers(WorldSession);
		AddWithoutHelpers(Determinism = new WorldDeterminism());
		AddWithoutHelpers(Tiles = new TileMap());
		AddWithoutHelpers(Entities = new WorldEntities());
		AddWithoutHelpers(Factory = (EntityFactory)Activator.CreateInstance(setup.Factory));
		AddWithoutHelpers(TaskRunner = new WorldTasksRunner());
		AddWithoutHelpers(EffectsCaster = new EffectsFactory());
		AddWithoutHelpers(AbilitiesCaster = new AbilityCaster());
		AddWithoutHelpers(Decollider = new Decollider());
		AddWithoutHelpers(InputProcessor = new InputProcessor());
		AddWithoutHelpers(Inputs = new WorldInputs());
		AddWithoutHelpers(Triggers = new WorldTriggers());
		AddWithoutHelpers(DisplayBridge = new WorldDisplayBridge());
		AddWithoutHelpers(DeployMap = new DeployabilityMap());
		AddWithoutHelpers(Owners = new WorldEntityOwners());
		AddWithoutHelpers(new WorldLineOfSightTracker());

		setup.AttachWorldComponents(this);

		if (setup.Layout != null) {
			Factory.PopulateFromLayoutTO(setup.Layout);
		}

		populated = true;
		for (int i = 0; i < components.Count; i++) {
			components[i].InitialEntitiesPopulated();
		}
	}

	public EntityOwner DefensiveOwner {
		get {
			return Owners.GetOwner(WorldSetup.DEFENDER_IDX);
		}
	}

	public EntityOwner OffensiveOwner {
		get {
			return Owners.GetOwner(WorldSetup.ATTACKER_IDX);
		}
	}

	public bool HasOffensiveOwner()
	{
		return OffensiveOwner != null;
	}

	public WorldAttackerState AttackerState {
		get {
			return FindComponent<WorldAttackerState>();
		}
	}

	public BattleDirector BattleDirector {
		get {
			return FindComponent<BattleDirector>();
		}
	}

	public WorldEditor Editor {
		get {
			return FindComponent<WorldEditor>();
		}
	}

	/// <summary>
	/// The first provider added; live inputs go to it.
	/// </summary>
	public InputProvider InputProvider {
		get {
			return FindComponent<InputProvider>();
		}
	}

	public DateTime ServerTimeAtTick {
		get {
			return startServerTime.AddSeconds(secondsTicked);
		}
	}

	/// <summary>
	/// Adds the component and, once the layout is in, tells it so at once, as it would have been
	/// told had it been there from the start.
	/// </summary>
	public void Add(TileWorldComponent component)
	{
		AddWithoutHelpers(component);
		if (populated) {
			component.InitialEntitiesPopulated();
		}
	}

	/// <summary>
	/// Adds the component and hands it the world, nothing more.
	/// </summary>
	public void AddWithoutHelpers(TileWorldComponent component)
	{
		components.Add(component);
		component.SetWorld(this);
	}

	public T FindComponent<T>() where T : class
	{
		for (int i = 0, n = components.Count; i < n; i++) {
			T found = components[i] as T;
			if (found != null) {
				return found;
			}
		}
		return null;
	}

	public void ForEachComponent<T>(Action<T> callback) where T : class
	{
		for (int i = 0; i < components.Count; i++) {
			T found = components[i] as T;
			if (found != null) {
				callback(found);
			}
		}
	}

	/// <summary>
	/// One step of the world. A paused world, or one paused behind a dialog, does not move: no
	/// component ticks and TickNumber stays.
	/// </summary>
	public void Tick(float deltaTime)
	{
		AppTimeAtTick = Time.time;
		if (Paused || PausedForDialog) {
			return;
		}

		TickDeltaTime = deltaTime;
		WithinEngine = true;
		bool randomAllowed = Random.Allowed;
		Random.Allowed = true;
		try {
			// Components added during the tick join on the next one.
			for (int i = 0, n = components.Count; i < n; i++) {
				components[i].Tick(deltaTime);
			}
		} finally {
			Random.Allowed = randomAllowed;
			WithinEngine = false;
		}

		secondsTicked += deltaTime;
		TickNumber++;
	}

	/// <summary>
	/// The asset bundles the world's setup and entities need.
	/// </summary>
	public IEnumerable<string> GetBundlesToLoad()
	{
		var visitor = new GetBundlesVisitor(Setup.GetWorldFaction(), Setup.IsPeaceful ? GetBundlesVisitor.Context.Canvas : GetBundlesVisitor.Context.Battle);
		visitor.Visit(this);
		return visitor.GetAssetBundleNames();
	}

	public void OnPromotedToPrimaryWorld()
	{
		ForEachComponent<TileWorldComponent>(c => c.OnPromotedToPrimaryWorld());
	}

	public void OnDemotedFromPrimaryWorld()
	{
		ForEachComponent<TileWorldComponent>(c => c.OnDemotedFromPrimaryWorld());
	}

	/// <summary>
	/// The attacker's living troop made from the template with this id.
	/// </summary>
	public TileEntity GetOffensiveTroopById(string troopId)
	{
		EntityOwner owner = OffensiveOwner;
		if (owner == null) {
			return null;
		}
		return Entities.Entities.Find(e => e.Owner == owner && !e.IsRemoved && e.TemplateAsTroop != null && e.TemplateAsTroop.id == troopId);
	}

	/// <summary>
	/// The troop a deploy or technique button stands for; each troop is deployed once per battle.
	/// </summary>
	public TileEntity GetUniqueEntityForTroopButton(TroopTemplate template)
	{
		return template == null ? null : GetOffensiveTroopById(template.id);
	}

	/// <summary>
	/// Whether one of the attacker's troops already stands on the tile.
	/// </summary>
	public bool HasDeployedAt(int x, int y)
	{
		EntityOwner owner = OffensiveOwner;
		return owner != null && Entities.Entities.Exists(e => e.Owner == owner && !e.IsRemoved && e.TemplateAsTroop != null
			&& Mathf.FloorToInt(e.CenterPosition.x) == x && Mathf.FloorToInt(e.CenterPosition.y) == y);
	}

	/// <summary>
	/// Techniques are cast only while the battle runs; with Technique_OneAtATime only while no
	/// other technique is in progress.
	/// </summary>
	public bool MayDeployTechnique()
	{
		BattleDirector director = BattleDirector;
		if (director == null || director.Stage == BattleDirectorStage.Finished) {
			return false;
		}
		if (GameFeatures.Instance.Technique_OneAtATime) {
			EntityOwner owner = OffensiveOwner;
			return !Entities.Entities.Exists(e => e.Owner == owner && !e.IsRemoved && e.Technique != null && e.Technique.TechniqueIsInProgress());
		}
		return true;
	}

	/// <summary>
	/// Back home after watching an attack on this village: each building shows the damage the
	/// attack left (the surviving share of its health; one point for those the attack destroyed)
	/// until it is repaired.
	/// </summary>
	public void NotifyBuildingsOfLastAttack(com.torvinex.wolf.model.BattleReplayTO replay)
	{
		if (replay == null || replay.survivingBuildings == null) {
			return;
		}
		Entities.ForEachBuilding(building => {
			EntityStatus status = building.Status;
			if (status.MaxHealth > 0) {
				string id = building.Entity.Id.ToString();
				var surviving = Array.Find(replay.survivingBuildings, s => s.buildingId == id);
				status.SetHealth(Mathf.Max(1f, surviving == null ? 0f : status.MaxHealth * surviving.healthPercentage));
			}
			return true;
		});
	}

	/// <summary>
	/// A destroyed defensive building takes strongholdDamageRatio of the castle's maximum health
	/// off the castle, but never brings it below strongholdDamageMinThreshold of its maximum.
	/// </summary>
	public void DoDamageToStrongholdForDestroyedBuilding()
	{
		BattleConfig battleConfig = Config.WorldConfig;
		TileEntity castle = Entities.FindCastle();
		if (battleConfig == null || castle == null || castle.IsRemoved || !castle.Status.Alive || battleConfig.strongholdDamageRatio <= 0) {
			return;
		}
		float max = castle.Status.MaxHealth;
		float floor = max * battleConfig.strongholdDamageMinThreshold;
		float health = Mathf.Max(castle.Status.Health - max * battleConfig.strongholdDamageRatio, floor);
		if (health < castle.Status.Health) {
			castle.Status.SetHealth(health);
		}
	}
}
