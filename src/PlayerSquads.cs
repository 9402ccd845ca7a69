/*
 * Keeps the player's troop squads, each a TroopShuttle, in step with the battle setups saved in
 * the profile's extra data. Squads are built lazily on the first GetActiveShuttle or
 * GetSquadForIndex call: one shuttle per allowed squad, all on the first shuttle template from
 * prototype config or from the player's buildings. They are then refilled from saved squad
 * selections (or the older single previous setup) and may be auto-filled with the best available
 * troops. Most changes, such as count corrections, swapped-out troops, fills and clears, end in
 * UpdateBattleSetups, which rewrites every saved selection from the current shuttles and enqueues
 * a server command through the profile.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class PlayerSquads : PlayerComponent
{
    private List<TroopShuttle> _squads;
    /// <summary>
    /// Set when no saved setup exists, so PopulateSquads fills the active shuttle right after
    /// restoring even if fill mode is off; cleared once used.
    /// </summary>
    private bool shouldAutofillShuttles = false;
    /// <summary>
    /// When set by PopulateFromPrototype, these templates replace the ones gathered from buildings.
    /// </summary>
    private List<ShuttleTemplate> protoTypeShuttles = null;
	/// <summary>
	/// Index into _squads; changed only by GetSquadForIndex.
	/// </summary>
	private int activeSquadIndex = 0;
    private static string SWITCH_ID_PREFILL_SQUADS = "ui-hasConfirmedSquad";
    /// <summary>
    /// Boost id written into every saved setup; loaded from the first saved selection and replaced
    /// by UpdateBattleSetups(string).
    /// </summary>
    private string _lastBoostUsed;
    
    public string SelectedBoostID
    {
        get
        {
            return _lastBoostUsed;
        }
    }
    
    /// <summary>
    /// Builds the squads on first use, as random debug squads when DebugTroops is on. Returns null
    /// when the active index is past the squad count, e.g. index 2 after the count shrank to 2.
    /// Every call re-checks the returned shuttle's troops, which may rewrite and send the battle
    /// setups.
    /// </summary>
    public TroopShuttle GetActiveShuttle()
    {
        if (_squads == null)
        {
            if (DeviceSettings.DebugTroops)
            {
                PopulateDebugSquads();
            }
            else
            {
                PopulateSquads();
            }
        }
		if (activeSquadIndex < _squads.Count)
		{
            TroopShuttle shuttle = _squads[activeSquadIndex];
            CheckTroopsForSquad(shuttle);
            return shuttle;
		}
		return null;
    }
    
    private ShuttleTemplate _activeShuttleTemplate;
    
    private ShuttleTemplate ActiveShuttleTemplate
    {
        get
        {
            // Caches the first available template; while none is available it stays null and the
            // lookup is retried on every access. MigrateShuttles clears the cache.
            if (_activeShuttleTemplate == null)
            {
                List<ShuttleTemplate> templates = GetAvailableShuttleTemplates();
                if (templates.Count > 0)
                {
                    _activeShuttleTemplate = templates[0];
                }
            }
            return _activeShuttleTemplate;
        }
    }
	
    public void PopulateFromPrototype(PrototypeConfig proto)
    {
        protoTypeShuttles = new List<ShuttleTemplate>();
        protoTypeShuttles.AddRange(proto.shuttles);
    }
    
    /// <summary>
    /// Moves the older single previousBattleSetup into per-squad selections when no selections
    /// exist yet: one setup per allowed squad, only the first holding the old troops, all carrying
    /// its boost. With three squads allowed this yields three setups, two of them empty. They are
    /// added to to.profileExtra itself, which the profile has already stored as its extra data.
    /// </summary>
    public override void PopulateFromTO(PlayerTO to)
    {
        if (to != null && to.profileExtra != null)
        {
	        if (to.profileExtra.previousBattleSetup != null && to.profileExtra.squadSelections.Length == 0)
	        {
		        for (int i = 0; i < GetSquadCount(); i++)
		        {
			        BattleSetupTO setup = new BattleSetupTO();
			        if (i == 0)
			        {
				        ArrayUtils.AddToArray<BattleTroopTO>(ref setup.troops, to.profileExtra.previousBattleSetup.troops);
			        }
			        setup.selectedBattleBoostId = to.profileExtra.previousBattleSetup.selectedBattleBoostId;
			        ArrayUtils.AddToArray<BattleSetupTO>(ref to.profileExtra.squadSelections, setup);
		        }
	        }
	        if (to.profileExtra.squadSelections.Length > 0)
	        {
		        // The first selection's boost becomes the current boost.
		        BattleSetupTO setup = to.profileExtra.squadSelections[0];
                _lastBoostUsed = setup.selectedBattleBoostId;
	        }
        }
    }
    
    /// <summary>
    /// Gathers the shuttle templates of every building that provides them, in the order the world
    /// visits buildings; empty when there is no profile, world or entity set.
    /// </summary>
    private List<ShuttleTemplate> GetAvailableShuttleTemplates()
    {
        if (protoTypeShuttles != null)
        {
            return protoTypeShuttles;
        }
        
        List<ShuttleTemplate> shuttleTemplates = new List<ShuttleTemplate>();
        if (Profile != null && Profile.World != null && Profile.World.Entities != null)
        {
            Profile.World.Entities.ForEachBuilding(delegate (EntityBuilding building)
            {
                if (building != null && building.TemplateAsBuilding != null && 
                    EntityConfigUtils.ProvidesShuttles(building.TemplateAsBuilding))
                {
                    shuttleTemplates.AddRange(building.TemplateAsBuilding.providesShuttles);
                }
                return true;
            });
        }
        return shuttleTemplates;
    }
    
    /// <summary>
    /// Creates one shuttle per allowed squad, indices 0 to n-1, all on ActiveShuttleTemplate, then
    /// restores their troops from saved setups.
    /// </summary>
    private void PopulateSquads()
    {
        _squads = new List<TroopShuttle>();
        
        int squadsAllowed = GetSquadCount();
        
        for (int i = 0; i < squadsAllowed; i++)
        {
            TroopShuttle squad = new TroopShuttle(ActiveShuttleTemplate, i);
            _squads.Add(squad);
        }
        
        RecreateSquadsFromPreviousBattleSetup();
        
        bool didPrefillShuttle = false;
        // Auto-fill runs when nothing was restored or fill mode is on. GetActiveShuttle returns an
        // existing shuttle here because _squads is already assigned.
        if (shouldAutofillShuttles || TroopShuttle.ShouldFillShuttles())
        {
            shouldAutofillShuttles = false;
            TroopShuttle activeShuttle = GetActiveShuttle();
            if (activeShuttle != null)
            {
                // Adds the best available troop at the player's technique level until the shuttle
                // is full or no candidate remains.
                while (!activeShuttle.IsFull())
                {
                    TroopTemplate troopTemplate = activeShuttle.FindHighestLevelAvailableTroop(Profile.Troops);
                    if (troopTemplate == null)
                    {
                        break;
                    }
                    int techLevel = Profile.Troops.GetTechniqueLevelForTemplate(troopTemplate);
                    activeShuttle.AddTroop(troopTemplate, techLevel);
                    didPrefillShuttle = true;
                }
            }
        }
        
        if (_squads.Count > 0)
        {
            // Saved setups are rewritten and sent only when something was auto-filled.
            if (didPrefillShuttle)
            {
                UpdateBattleSetups();
            }
        }
    }

    /// <summary>
    /// Encodes only the active shuttle's troop ids and shuttle id, without technique levels or
    /// boost; expects an active shuttle to exist.
    /// </summary>
    public BattleSetupTO CreateBattleSetupTO()
    {
        BattleSetupTO setup = new BattleSetupTO();
        TroopShuttle shuttle = GetActiveShuttle();
        foreach (TroopTemplate troopTemplate in shuttle.GetTroops())
        {
            BattleTroopTO battleTroop = new BattleTroopTO();
            battleTroop.troopConfigId = troopTemplate.id;
            battleTroop.shuttleId = shuttle.template.id;
            ArrayUtils.AddToArray<BattleTroopTO>(ref setup.troops, battleTroop);
        }
        return setup;
    }
    
    /// <summary>
    /// Debug mode builds a single shuttle on the first shared shuttle template, or none when no
    /// templates are configured.
    /// </summary>
    private void PopulateDebugSquads()
    {
        List<TroopTemplate> allTroops = new List<TroopTemplate>();
        allTroops.AddRange(Profile.Troops.GetTroopsAvailable());
        _squads = new List<TroopShuttle>();
        
        if (Config.Shared.shuttleTemplates.Length > 0)
        {
            _squads.Add(CreateDebugShuttle(allTroops, Config.Shared.shuttleTemplates[0], 0));
        }
    }

    private TroopShuttle CreateDebugShuttle(List<TroopTemplate> allTroops, ShuttleTemplate template, int index)
    {
        TroopShuttle shuttle = new TroopShuttle(template, index);
        PopulateDebugShuttle(allTroops, shuttle);
        return shuttle;
    }

    private void PopulateDebugShuttle(List<TroopTemplate> allTroops, TroopShuttle shuttle)
    {
        System.Random r = new System.Random();
        // Draws distinct troops at random, removing each from the pool, until the slots or the
        // pool run out: 5 slots with 3 troops adds 3.
        for (int i = 0; i < shuttle.template.numSlots && allTroops.Count > 0; i++)
        {
            int rand = r.Next(0, allTroops.Count);
            shuttle.AddTroop(allTroops[rand], Profile.Troops.GetTechniqueLevelForTemplate(allTroops[rand]));
            allTroops.RemoveAt(rand);
        }
    }
    
    public void ApplyUpgradeTroop(TroopTemplate nextTroopTemplate, TroopLevelTO troopLevel)
    {
        // Does nothing before squads are built; afterwards each shuttle decides whether to take
        // the upgraded troop.
        if (_squads != null)
        {
            foreach (TroopShuttle shuttle in _squads)
            {
                shuttle.ConsiderSwappingInUpgradedTroop(nextTroopTemplate, troopLevel.techniqueLevel);
            }
        }
    }

    public void PopulateToBattleSetup(WorldSetup setup)
    {
        setup.Shuttle = GetActiveShuttle();
    }

    /// <summary>
    /// Empties every shuttle, then hands out saved setups in order, so shuttle i gets setup i.
    /// Saved selections win over the older single setup. Extra shuttles stay empty and extra setups
    /// are ignored, e.g. three shuttles and one setup leave shuttles 1 and 2 empty.
    /// </summary>
    private void RecreateSquadsFromPreviousBattleSetup()
    {
        foreach (TroopShuttle shuttle in _squads)
        {
            shuttle.ClearTroops();
        }
        
        List<BattleSetupTO> setups = new List<BattleSetupTO>();
        
        if (profileExtraTo.squadSelections.Length > 0)
        {
            setups.AddRange(profileExtraTo.squadSelections);
        }
        else if (profileExtraTo.previousBattleSetup != null)
        {
            setups.Add(profileExtraTo.previousBattleSetup);
        }
        
        if (setups.Count > 0)
        {
            foreach (TroopShuttle shuttle in _squads)
            {
                if (setups.Count > 0)
                {
                    BattleSetupTO setup = setups[0];
                    foreach (BattleTroopTO troopTo in setup.troops)
                    {
                        // Each saved troop id is mapped to the player's current template on the
                        // same upgrade path; troops at level 0 there are skipped with a warning,
                        // as are unknown ids.
                        TroopTemplate template = Config.Shared.GetTroopById(troopTo.troopConfigId);
                        if (template != null)
                        {
                            template = Profile.Troops.GetTemplateByUpgradePath(template.troopUpgradePath);
                            if (template != null && template.level > 0)
                            {
                                shuttle.AddTroop(template, troopTo.techniqueLevel);
                            }
                            else
                            {
                                Logger.Warn("Troop was not unlocked! Not adding to default setup! " + troopTo.troopConfigId);
                            }
                        }
                        else
                        {
                            Logger.Warn("Troop template not found: " + troopTo.troopConfigId);
                        }
                    }
                    setups.RemoveAt(0);
                }
            }
        }
        else
        {
            // Nothing saved at all, so PopulateSquads auto-fills.
            shouldAutofillShuttles = true;
        }
    }
    
    /// <summary>
    /// Reads the switch that ChangedSquadSelection sets.
    /// </summary>
    public bool ShouldPrefillSquadSlots()
    {
        return Profile.Info.HasSwitch(SWITCH_ID_PREFILL_SQUADS);
    }
    
    public void ChangedSquadSelection()
    {
        Profile.Info.SetSwitch(SWITCH_ID_PREFILL_SQUADS, true, true);
    }
    
    /// <summary>
    /// Drops the cached template so it is looked up again. Unbuilt squads are built with the fresh
    /// template; built ones all switch to it when the active shuttle's template differs.
    /// </summary>
    public void MigrateShuttles()
    {
        _activeShuttleTemplate = null;
        if (_squads == null)
        {
            GetActiveShuttle();
        }
        else
        {
            TroopShuttle shuttle = GetActiveShuttle();
            if (shuttle.template != ActiveShuttleTemplate)
            {
                foreach (TroopShuttle squad in _squads)
                {
                    squad.UpdateTemplate(ActiveShuttleTemplate);
                }
            }
        }
    }

    /// <summary>
    /// Like GetSlotsAvailable, returns 0 when there is no active shuttle.
    /// </summary>
    public int GetCurrentSquadPower()
    {
        int power = 0;
        TroopShuttle shuttle = GetActiveShuttle();
        if (shuttle != null)
        {
            power = shuttle.GetShuttlePower();
        }
        return power;
    }

    public int GetSlotsAvailable()
    {
        int slots = 0;
        TroopShuttle shuttle = GetActiveShuttle();
        if (shuttle != null)
        {
            slots = shuttle.GetNumberSlots();
        }
        return slots;
    }

    public int GetActiveSquadIndex()
    {
        return this.activeSquadIndex;
    }

    /// <summary>
    /// Reconciles the squad count first. A valid index also becomes the active squad; an
    /// out-of-range index returns null and leaves the active squad unchanged.
    /// </summary>
    public List<TroopTemplate> GetSquadForIndex(int index)
    {
        CheckShuttles();
        if (index < 0 || index >= _squads.Count)
        {
            return null;
        }
		this.activeSquadIndex = index;
        TroopShuttle shuttle = _squads[index];
        return shuttle.GetTroops();
    }
	
	/// <summary>
	/// Replaces an existing squad's troops, each at technique level 1; the saved setups are not
	/// rewritten or sent here.
	/// </summary>
	public void SaveSquadToIndex(int index, List<TroopTemplate> squad)
	{
		if (index < 0 || index >= _squads.Count)
		{
			return;
		}
        TroopShuttle shuttle = _squads[index];
        shuttle.ClearTroops();
        foreach (TroopTemplate troop in squad)
        {
            shuttle.AddTroop(troop, 1);
        }
	}
    
	/// <summary>
	/// One squad unless the SquadSelect feature flag is on, then the configured squadsAllowed.
	/// </summary>
	public int GetSquadCount()
	{
        if (ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.SquadSelect))
        {
    		return Config.Shared.globals.squadsAllowed;
        }
        else
        {
            return 1;
        }
	}
    
    /// <summary>
    /// Rebuilds squadSelections from every shuttle in index order, so selection i matches squad i,
    /// then enqueues the update through the profile.
    /// </summary>
    public void UpdateBattleSetups()
    {
        ArrayUtils.ClearArray(ref (profileExtraTo.squadSelections));
        for (int i = 0; i < _squads.Count; i++)
        {
            TroopShuttle shuttle = _squads[i];
            BattleSetupTO setup = CreateBattleSetupTOFromShuttle(shuttle);
            ArrayUtils.AddToArray(ref (profileExtraTo.squadSelections), setup);
        }
        Profile.SendPreviousBattleSetup();
    }
    
    /// <summary>
    /// Sets the boost first so every rebuilt setup carries it.
    /// </summary>
    public void UpdateBattleSetups(string boostSelected)
    {
        _lastBoostUsed = boostSelected;
        UpdateBattleSetups();
    }
    
    /// <summary>
    /// Unlike CreateBattleSetupTO, records each troop's current technique level and the selected
    /// boost.
    /// </summary>
    private BattleSetupTO CreateBattleSetupTOFromShuttle(TroopShuttle shuttle)
    {
        BattleSetupTO setup = new BattleSetupTO();
        
        foreach (TroopTemplate troop in shuttle.GetTroops())
        {
            BattleTroopTO battleTroopTO = new BattleTroopTO();
            battleTroopTO.troopConfigId = troop.id;
            battleTroopTO.shuttleId = shuttle.template.id;
            battleTroopTO.techniqueLevel = Profile.Troops.GetTechniqueLevelForTemplate(troop);
            ArrayUtils.AddToArray<BattleTroopTO>(ref setup.troops, battleTroopTO);
        }
        
        setup.selectedBattleBoostId = _lastBoostUsed;
        
        return setup;
    }

    /// <summary>
    /// Grows or shrinks the squad list to the allowed count. With one squad and three allowed,
    /// empty shuttles 1 and 2 are appended; extra squads are dropped from the end. Any change
    /// rewrites the saved setups.
    /// </summary>
    private void CheckShuttles()
    {
        bool mustUpdateBattleSetups = false;
        if (_squads == null)
        {
            GetActiveShuttle();
        }
        int squadsAllowed = GetSquadCount();

        while (_squads.Count < squadsAllowed)
        {
            _squads.Add(new TroopShuttle(ActiveShuttleTemplate, _squads.Count));
            mustUpdateBattleSetups = true;
        }
        while (_squads.Count > squadsAllowed)
        {
            _squads.RemoveAt(_squads.Count - 1);
            mustUpdateBattleSetups = true;
        }

        if (mustUpdateBattleSetups)
        {
            UpdateBattleSetups();
        }
    }

    /// <summary>
    /// Two passes: the shuttle first clears troops it considers unavailable, then troops not
    /// available for battle are swapped for replacements. The second list is gathered before
    /// swapping so the shuttle is not changed while its troops are enumerated.
    /// </summary>
    private void CheckTroopsForSquad(TroopShuttle shuttle)
    {
        bool mustUpdateBattleSetups = false;
        if (shuttle != null)
        {
	        if (shuttle.ClearUnavailableTroops())
	        {
	            mustUpdateBattleSetups = true;
	        }
        }
        if (shuttle != null && Profile != null)
        {
            PlayerTroops troops = Profile.Troops;
            List<TroopTemplate> squadTroops = shuttle.GetTroops();
            List<TroopTemplate> unavailableTroops = new List<TroopTemplate>();
            foreach (TroopTemplate troopTemplate in squadTroops)
            {
                if (!troops.IsAvailableForBattle(troopTemplate, true, false))
                {
                    unavailableTroops.Add(troopTemplate);
                }
            }
            foreach (TroopTemplate unavailableTemplate in unavailableTroops)
            {
                Logger.InfoCh("troops", "Swapping out unavailable troop " + unavailableTemplate.id + " from shuttle " + shuttle.GetIndex());
                shuttle.SwapOutUnavailableTroop(unavailableTemplate, Profile.Troops);
                mustUpdateBattleSetups = true;
            }
        }
        if (mustUpdateBattleSetups)
        {
            UpdateBattleSetups();
        }
    }

    /// <summary>
    /// Only in fill mode: adds the best available troop at its technique level until full or no
    /// candidate remains, and saves the setups when anything was added.
    /// </summary>
    public bool MaybeFillShuttle(TroopShuttle shuttle)
    {
        bool wasFilled = false;
        if (TroopShuttle.ShouldFillShuttles())
        {
            PlayerTroops troops = Profile.Troops;
            if (troops != null)
            {
                while (!shuttle.IsFull())
                {
                    TroopTemplate troopTemplate = shuttle.FindHighestLevelAvailableTroop(troops);
                    if (troopTemplate == null)
                    {
                        break;
                    }
                    int techLevel = troops.GetTechniqueLevelForTemplate(troopTemplate);
                    shuttle.AddTroop(troopTemplate, techLevel);
                    wasFilled = true;
                }
            }
        }
        if (wasFilled)
        {
            Logger.InfoCh("troops", "Filled shuttle " + shuttle.GetIndex());
            UpdateBattleSetups();
        }
        return wasFilled;
    }
    
    /// <summary>
    /// Only in empty mode: clears the shuttle and saves the setups, even if it was already empty.
    /// </summary>
    public bool MaybeClearShuttle(TroopShuttle shuttle)
    {
        bool wasCleared = false;
        if (TroopShuttle.ShouldEmptyShuttles())
        {
            Logger.InfoCh("troops", "Clearing shuttle " + shuttle.GetIndex());
            shuttle.ClearTroops();
            wasCleared = true;
            UpdateBattleSetups();
        }
        return wasCleared;
    }
    
    public bool MaybeEmptyOrFillShuttle(TroopShuttle shuttle)
    {
        // Short-circuits: filling is tried only when the shuttle was not cleared.
        return MaybeClearShuttle(shuttle) || MaybeFillShuttle(shuttle);
    }
}
