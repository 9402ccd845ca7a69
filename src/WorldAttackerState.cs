/*
 * Tracks the attacking side's resources in a battle: mana, the troop shuttle, the troops already
 * deployed and the one boost that may be cast. SetWorld copies the available boosts from Setup,
 * computes starting mana and registers this component as its own mana listener. GiveOffMana passes
 * mana from non-friendly givers to every registered listener that accepts it, and AddMana and
 * SpendMana adjust Mana and fire events. The shuttle is built lazily, either from Setup or from a
 * replay's troop list, and PopulateToSetupTo writes the shuttle's troops and the used boost back
 * into a replay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
public class WorldAttackerState : TileWorldComponent, ManaAwareWorldComponent, ManaAwareEntity
{
    /// <summary>
    /// Rebuilt from Setup.BoostsAvailable by SetWorld; GetAvailableBoosts hands out this list
    /// itself rather than a copy.
    /// </summary>
    private List<OwnedBoost> boostsAvailable = new List<OwnedBoost>();
    /// <summary>
    /// Stays null until SpendBoost succeeds; once set, CanSpendBoost returns false, so at most one
    /// boost is cast per battle.
    /// </summary>
    private BattleBoost boostUsed;
    /// <summary>
    /// Nothing here sets this to false, so the Shuttle getter always falls back to Setup.Shuttle.
    /// </summary>
    private bool useSetupTroops = true;
    public IManaDisplay ManaDisplay;
    /// <summary>
    /// Cached shuttle; null means the Shuttle getter rebuilds it on the next read.
    /// PopulateFromSetupTo and SetupTroopChanged reset it.
    /// </summary>
    private TroopShuttle _shuttle;
    /// <summary>
    /// Mana listeners without duplicates, including this component after SetWorld; GiveOffMana
    /// offers mana to each of them.
    /// </summary>
    private List<ManaAwareEntity> manaAwareEntities = new List<ManaAwareEntity>();
    /// <summary>
    /// Templates already deployed; each template can be spent once, matched with List.Contains.
    /// </summary>
    private List<TroopTemplate> TroopsSpent = new List<TroopTemplate>();


    // Event fired once mana has been added to the attacker
    public event Action<int, TileEntity> ManaAdded;
    // Event fired once mana has been removed from the attacker
    public event Action<int> ManaRemoved;
    // Event fired when the mana given to the attacker changes
    public event Action ManaGivenChanged;
    // Event fired when the troops given to the attacker changes
    public event Action TroopsGivenChanged;
    // Event fired when a boost is casted
    public event Action<BattleBoost> BoostCasted;

    // Mana available to the attacker
    public int Mana { get; private set; }

    // Maximum amount of Mana that the attacker can have
    public int MaxMana { get; private set; }

    // Total amount of mana spent
    public int ManaSpent { get; private set; }

    // Mana earned during the battle
    public int ManaEarned { get; private set; }

    public override void SetWorld (TileWorld world)
    {
        base.SetWorld (world);

        // A new list on every call, so calling SetWorld again does not duplicate boosts.
        boostsAvailable = new List<OwnedBoost> ();
        if (Setup.BoostsAvailable != null) {
            foreach (OwnedBoost boost in Setup.BoostsAvailable) {
                boostsAvailable.Add (boost);
            }
        }

        CalcStartingMana ();

        RegisterManaAware (this);
    }

    // Populate the replay with troops chosen by the player
    public void PopulateFromSetupTo (BattleReplayTO replay)
    {
        // Reset so the first troop with a known shuttle template decides the shuttle for the whole
        // replay.
        _shuttle = null;

        foreach (BattleTroopTO toTroop in replay.troops) {
            TroopTemplate tmpl = Config.Shared.GetTroopById (toTroop.troopConfigId);
            if (tmpl != null) {

                if (_shuttle == null) {
                    ShuttleTemplate shuttleTmpl = Config.Shared.GetShuttleTemplateById (toTroop.shuttleId);
                    if (shuttleTmpl != null) {
                        _shuttle = new TroopShuttle (shuttleTmpl, shuttleTmpl.index);
                    }
                }

                if (_shuttle != null) {
                    // Troops naming a different shuttle id are dropped with a warning, e.g. troops
                    // on shuttles A, A, B keep only the two on A.
                    if (_shuttle.template.id == toTroop.shuttleId) {
                        _shuttle.AddTroop (tmpl, toTroop.techniqueLevel);
                    } else {
                        Logger.Warn ("Troops with multiple shuttle ids detected: " + toTroop.shuttleId + " " + toTroop.troopConfigId);
                    }
                } else {
                    Logger.Warn ("Shuttle for troop not found: " + toTroop.shuttleId);
                }
            } else {
                Logger.Warn ("Troop template not found: " + toTroop.troopConfigId);
            }
        }
    }

    // Change the replay object by injecting in it the staff used by the attacker
    public BattleReplayTO PopulateToSetupTo (BattleReplayTO replay)
    {
        replay.configVersion = Config.WorldConfig.battleConfigVersion;
        replay.engineVersion = Constants.BATTLE_ENGINE_VERSION;

        var troopsTO = new List<BattleTroopTO> ();
        // Goes through the Shuttle getter, which may build the shuttle from Setup at this point.
        TroopShuttle shuttle = World.AttackerState.Shuttle;
        if (shuttle != null) {
            Dictionary<TroopTemplate, int> levels = shuttle.GetTroopsAndLevels ();
            foreach (TroopTemplate troop in shuttle.GetTroops()) {
                var troopTO = new BattleTroopTO ();
                troopTO.troopConfigId = troop.id;
                troopTO.shuttleId = shuttle.template.id;
                // Looked up by the same template object that GetTroops returned.
                troopTO.techniqueLevel = levels [troop];
                troopsTO.Add (troopTO);
            }
        }
        replay.troops = troopsTO.ToArray ();

        if (World.AttackerState.boostUsed != null) {
            // Appends to the replay's existing boostsUsed array instead of replacing it.
            ArrayUtils.AddToArray (ref replay.boostsUsed, World.AttackerState.boostUsed.id);
        }

        return replay;
    }

    // To be called after the titan entity has been created from the setup
    public void SetTitanFromSetup ()
    {
        CalcStartingMana ();
    }


    /// <summary>
    /// Target mana is battleConfig.startingMana plus bonusStartMana of every building in the
    /// attacker's own world, e.g. 10 + 3 + 3 = 16. AddMana then adds only the difference from the
    /// current Mana. A second call after SetTitanFromSetup with Mana at 16 and a new target of 20
    /// adds 4, and ManaEarned also grows by that difference. MaxMana is fixed at 30, so a target of
    /// 40 leaves Mana at 30.
    /// </summary>
    private void CalcStartingMana ()
    {
        MaxMana = 30;

        int mana = Config.Shared.battleConfig.startingMana;

        if (Setup != null && Setup.Attacker != null && Setup.Attacker.Profile != null
            && Setup.Attacker.Profile.World != null) {

            WorldEntities worldEntities = Setup.Attacker.Profile.World.Entities;
            if (worldEntities != null) {
                foreach (TileEntity e in worldEntities.Entities) {
                    if (e.TemplateAsBuilding != null) {
                        mana += e.TemplateAsBuilding.bonusStartMana;
                    }
                }
            }
        }

        // Fires before the new mana is applied, so handlers still see the old Mana value.
        if (ManaGivenChanged != null) {
            ManaGivenChanged ();
        }
        AddMana (mana - Mana);
    }

    public TroopShuttle Shuttle {
        get {
            if (_shuttle == null) {
                // Without this flag, only a shuttle already stored by PopulateFromSetupTo is
                // returned; a missing one gives null and an error log.
                if (!World.Setup.GetTroopsFromUser) {
                    Logger.ErrorCh (LogChannels.TileWorld, ErrorCodes.TileWorld, "Squad given is blank because GetSquadsFromUser is not set. Are you not populating the BattleReplayTO ?");
                    return null;
                }

                // if I have a squad from setup use that
                if (useSetupTroops && Setup.Shuttle != null) {
                    // A new shuttle that gets the troops and levels from Setup.Shuttle, passing 0
                    // where PopulateFromSetupTo passes the template index.
                    _shuttle = new TroopShuttle (Setup.Shuttle.template, 0);
                    Dictionary<TroopTemplate, int> configs = Setup.Shuttle.GetTroopsAndLevels ();
                    foreach (TroopTemplate template in configs.Keys) {
                        _shuttle.AddTroop (template, configs [template]);
                    }
                }
            }
            // Still null if Setup has no shuttle, so the next read tries again.
            return _shuttle;
        }
    }

    public void SetupTroopChanged ()
    {
        if (!World.Setup.GetTroopsFromUser) {
            return;
        }

        // Troop changes are accepted only before the battle starts or in a tutorial; clearing
        // _shuttle makes the next Shuttle read rebuild it from Setup.
        if (World.BattleDirector == null ||
            World.BattleDirector.Stage == BattleDirectorStage.NotStarted ||
            World.Setup.HasTutorialScript ()) {

            _shuttle = null;
            if (TroopsGivenChanged != null) {
                TroopsGivenChanged ();
            }

        } else {
            Logger.ErrorCh ("tileworld", ErrorCodes.TileWorld, "Trying to change squad after battle is started");
        }
    }

    // Register a component to receive mana event
    public void RegisterManaAware (ManaAwareEntity component)
    {
        // The Contains check keeps a listener from being added twice, which would make it absorb
        // the same mana twice.
        if (!manaAwareEntities.Contains (component)) {
            manaAwareEntities.Add (component);
        }
    }

    // Remove registered mana aware component
    public void UnregisterManaAware (ManaAwareEntity component)
    {
        manaAwareEntities.Remove (component);
    }

    public void GiveOffMana (TileEntity giver, int mana)
    {
        // Mana from givers friendly to the offensive owner is ignored.
        if (giver.Owner.IsFriendly (World.OffensiveOwner)) {
            return;
        }

        // All accepting listeners are collected first, so each one gets the full list of sharers
        // in AbsorbMana.
        List<ManaAwareEntity> shares = manaAwareEntities.FindAll (e => e.CanAbsorbMana (giver, mana));

        foreach (ManaAwareEntity e in shares) {
            // Every sharer is passed the full amount; how it splits that amount is up to its own
            // AbsorbMana.
            e.AbsorbMana (giver, mana, shares);
        }
    }

    public bool CanAbsorbMana (TileEntity giver, int mana)
    {
        return true;
    }

    /// <summary>
    /// Takes the whole amount and does not divide it by the number of sharers.
    /// </summary>
    public void AbsorbMana (TileEntity giver, int totalManaAmount, List<ManaAwareEntity> shares)
    {
        // ignore myself so troops and emitters can cooperate
        int myMana = totalManaAmount;
        if (myMana != 0) {
            AddMana (myMana, giver);
        }
    }

    /// <summary>
    /// ManaEarned grows by the unclamped amount, while Mana is clamped to 0..MaxMana: with Mana 28
    /// and MaxMana 30, adding 5 gives Mana 30 but ManaEarned +5.
    /// </summary>
    public void AddMana (int manaEarned, TileEntity giver = null)
    {
        ManaEarned += manaEarned;
        Mana = Mathf.Clamp (Mana + manaEarned, 0, MaxMana);
        if (ManaAdded != null) {
            ManaAdded (manaEarned, giver);
        }
    }

    /// <summary>
    /// Returns false for null or an already spent template; otherwise records it as spent.
    /// </summary>
    public bool SpendTroop (TroopTemplate t)
    {
        if (t != null && CanSpendTroop (t)) {
            TroopsSpent.Add (t);
            return true;
        }
        return false;
    }

    public bool CanSpendTroop (TroopTemplate t)
    {
        return !TroopsSpent.Contains (t);
    }

    public bool HasSpentTroop (TroopTemplate t)
    {
        return TroopsSpent.Contains (t);
    }

    /// <summary>
    /// False when there is no entity or no technique; otherwise the technique decides against the
    /// current Mana.
    /// </summary>
    public bool HasEnoughManaForTechnique (TileEntity troopEntity)
    {
        return troopEntity != null && troopEntity.Technique != null && troopEntity.Technique.CanDoTechnique (Mana);
    }

    // Spend a chunk of mana
    public void SpendMana (int mana)
    {
        // Unlike AddMana there is no clamping, so Mana drops by the full amount.
        Mana -= mana;

        ManaSpent += mana;

        if (ManaRemoved != null) {
            ManaRemoved (mana);
        }
    }

    /// <summary>
    /// Only one shuttle exists, so this returns it if any of its troops has the id, and null
    /// otherwise.
    /// </summary>
    public TroopShuttle GetShuttleForTroop (string troopId)
    {
        TroopShuttle shuttle = Shuttle;
        if (shuttle != null) {
            foreach (TroopTemplate template in shuttle.GetTroops ()) {
                if (template.id == troopId) {
                    return shuttle;
                }
            }
        }

        return null;
    }

    public bool SpendBoost (BattleBoost boost)
    {
        // Only the first successful call sets boostUsed and fires BoostCasted; later calls are
        // written to the session log and return false.
        bool canSpendBoost = CanSpendBoost ();
        if (canSpendBoost) {
            boostUsed = boost;
            if (BoostCasted != null) {
                BoostCasted (boost);
            }
            return true;
        }
        World.WorldSession.RecordLog ("FAILED boost: {0}", boost.id);
        return false;
    }

    public bool CanSpendBoost ()
    {
        return boostUsed == null;
    }

    public List<OwnedBoost> GetAvailableBoosts ()
    {
        return boostsAvailable;
    }

    public BattleBoost GetBoostUsed ()
    {
        return boostUsed;
    }

    /// <summary>
    /// Returns the first troop template in the shuttle with the id, or null when there is none or
    /// no shuttle.
    /// </summary>
    public TroopTemplate GetDeployableTroop (string troopId)
    {
        TroopShuttle shuttle = Shuttle;
        if (shuttle != null) {
            foreach (TroopTemplate template in shuttle.GetTroops ()) {
                if (template.id == troopId) {
                    return template;
                }
            }
        }

        return null;
    }
}
