/*
 * Keeps the player's owned troop levels and workshop upgrade slots, loads and saves them through
 * transfer objects, and applies level-ups, technique steps, unlocks, experience, return times and
 * building or mission assignments to them. Each troop is a TroopLevelTO whose troopId names the
 * template for its current level, so moving up a level swaps that id. Most lookups go through
 * GetTroopLevelByTroopId or the upgrade-path lookups, which can fall back to another level of the
 * same path. Upgrade and unlock methods finish with SignalTroopsChanged, which resets the cached
 * troop list and squad power and raises TroopsChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;

public class PlayerTroops : PlayerComponent
{
    /// <summary>
    /// Owned troops, one entry per troop, holding current template id, xp, technique progress,
    /// timestamps and building or mission assignments.
    /// </summary>
    private readonly List<TroopLevelTO> troopLevels = new List<TroopLevelTO>();
    /// <summary>
    /// One entry per configured workshop slot once loaded: null means locked, an empty
    /// WorkshopSlotTO means free, and a troopId means that troop is in a stage upgrade.
    /// </summary>
    private readonly List<WorkshopSlotTO> workshopSlots = new List<WorkshopSlotTO>();
    /// <summary>
    /// -1 means "not computed"; GetMaxSquadPower fills it and SignalTroopsChanged or a technique
    /// level-up resets it.
    /// </summary>
    private int maxSquadPower = -1;
    /// <summary>
    /// Shared list handed out by GetTroopsAvailable; it is cleared in place when troops change, so
    /// callers holding it see it empty until the next call refills it.
    /// </summary>
    private List<TroopTemplate> cachedTroopsAvailable;
    private float _defensivePower;
    /// <summary>
    /// Starts true so the first read of either power property computes both values.
    /// </summary>
    private bool powerLevelsInvalid = true;
    private float _offensivePower;
    /// <summary>
    /// Upgrade path of the troop last unlocked, kept until ClearJustUnlockedTroop so other code can
    /// ask HasJustUnlockedTroop.
    /// </summary>
    private TroopUpgradePath justUnlockedTroop;

    /// <summary>
    /// The int is the workshop slot index; UpgradeFinished passes -1 for instant upgrades and
    /// unlocks, and the slot index, or -1 if none matched, when a stage upgrade ends.
    /// </summary>
    public event Action<int, TroopLevelTO> UpgradeStarted;
    public event Action<int, TroopLevelTO> UpgradeFinished;
    public event Action<int, TroopLevelTO> OnSparkAdded;
    public event Action<int, TroopLevelTO> OnTechniqueLevelUpgraded;
    public event Action TroopsChanged;
    public event Action<int> WorkshopSlotUnlocked;

    /// <summary>
    /// Returns the live list, not a copy, so changes made by callers change this component's state.
    /// </summary>
    public List<TroopLevelTO> GetTroopLevels()
    {
        return troopLevels;
    }

    public override void PopulateToTO(PlayerTO to)
    {
        to.troopLevels = PopulateToTroopTO();
    }

    /// <summary>
    /// Only non-null slots are written, so locked slots are left out; PopulateFromTroopsTO pads
    /// them back in on load.
    /// </summary>
    public TroopLevelsTO PopulateToTroopTO()
    {
        var to = new TroopLevelsTO();

        ArrayUtils.ClearArray(ref to.levels);
        ArrayUtils.AddToArray(ref to.levels, troopLevels);

        ArrayUtils.ClearArray(ref to.slots);
        ArrayUtils.AddToArray(ref to.slots, workshopSlots.FindAll(ws => ws != null));

        return to;
    }

    public override void PopulateFromTO(PlayerTO to)
    {
        if (to != null)
        {
            PopulateFromTroopsTO(to.troopLevels);
        }
    }

    /// <summary>
    /// Replaces all state from a transfer object. Levels whose template can't be found are dropped,
    /// a technique level of 0 is raised to 1, and slots are padded with nulls up to the configured
    /// slot count. For example with three configured slots and one saved slot, the list becomes
    /// that slot followed by two nulls. A null argument leaves no troops and all slots locked.
    /// </summary>
    public void PopulateFromTroopsTO(TroopLevelsTO to)
    {
        troopLevels.Clear();
        workshopSlots.Clear();
        if (to != null)
        {
            troopLevels.AddRange(to.levels);
            troopLevels.RemoveAll(tl =>
            {
                var remove = TroopUtils.GetTemplate(tl) == null;
                if (remove)
                {
                    Logger.Warn("Removing troop " + tl.troopId + " because no config found for it");
                }
                return remove;
            });
            foreach (TroopLevelTO level in troopLevels)
            {
                if(level.techniqueLevel == 0)
                {
                    level.techniqueLevel = 1;
                    Logger.WarnCh("troops", "Troop " + level.troopId + " had an invalid technique level of 0, updating it to 1");
                }
            }
            workshopSlots.AddRange(to.slots);
        }

        // The padding is what lets AutoUnlockSlots and ApplyUnlockSlot index workshopSlots by
        // configured slot number.
        var slotCount = Config.Shared.globals.workshopSlots.Length;
        while (workshopSlots.Count < slotCount)
        {
            workshopSlots.Add(null);
        }
    }

    /// <summary>
    /// Prototype troops are taken as given, without mapping to the player's faction, and all get
    /// the prototype's technique level.
    /// </summary>
    public void PopulateFromPrototype(PrototypeConfig proto)
    {
        SetNewTroops(proto.troops, false, proto.techniqueLevel);
    }

    public List<WorkshopSlotTO> GetUpgradeSlots()
    {
        return workshopSlots;
    }

    public string GetUpgradingTroopId()
    {
        // Returns the troop id in the first slot that holds one, or null when no slot is busy.
        return workshopSlots.FindAll(s => s != null && !string.IsNullOrEmpty(s.troopId)).ConvertAll(s => s.troopId)
            .FirstOrDefault();
    }

    /// <summary>
    /// Drops troops whose faction is the player's rival faction. Troops with no template, upgrade
    /// path or faction are kept rather than removed. Does nothing until the player has a faction.
    /// </summary>
    public void PruneInvalidTroops()
    {
        if (Profile.Faction.Faction == null)
        {
            return;
        }

        troopLevels.RemoveAll(tl =>
        {
            TroopTemplate troopTemplate = TroopUtils.GetTemplate(tl);
            if (troopTemplate == null || troopTemplate.troopUpgradePath == null ||
                TroopUtils.GetTroopFaction(troopTemplate) == null)
            {
                return false;
            }

            bool removeTroop = TroopUtils.GetTroopFaction(troopTemplate) == Profile.Faction.Faction.rivalFaction;

            if (removeTroop)
            {
                Logger.Info("Removing troop from profile " + troopTemplate.id);
            }
            return removeTroop;
        });
    }

    /// <summary>
    /// Adds a troop level for each seeded troop of the player's faction whose upgrade path the
    /// player does not yet own, keeping existing levels untouched; null seeds are logged and
    /// skipped.
    /// </summary>
    public void EnsureDefaultTroops()
    {
        if (Profile.Faction.Faction == null)
        {
            return;
        }

        foreach (TroopTemplate troopTemplate in Profile.Faction.Faction.seededTroops)
        {
            if (troopTemplate == null)
            {
                Logger.WarnCh("config", "Null troop in seededTroops");
                continue;
            }
            // The lookup also matches a level on the rival path. With DebugTroops on it can return
            // a new unlisted level, and then nothing is added.
            TroopLevelTO tlt = GetTroopLevelByUpgradePathId(troopTemplate.troopUpgradePath_id);
            if (tlt == null)
            {
                Logger.Info("Adding troop to profile " + troopTemplate.id);
                troopLevels.Add(new TroopLevelTO { troopId = troopTemplate.id });
            }
        }
    }

    /// <summary>
    /// The cache is rebuilt whenever it is empty, so an empty result is recomputed on every call.
    /// Unlike GetTroopsUnlocked this keeps owned level-0 templates, and owned ids with no template
    /// are logged and skipped.
    /// </summary>
    public List<TroopTemplate> GetTroopsAvailable()
    {
        if (cachedTroopsAvailable == null)
        {
            cachedTroopsAvailable = new List<TroopTemplate>();
        }

        if (cachedTroopsAvailable.Count == 0)
        {
            // Debug mode lists every level-1 template whose id starts with "a-" or "d-", leaving
            // out ids containing "drone", "shuttle" or "-min-", whatever the player owns.
            if (DeviceSettings.DebugTroops)
            {
                foreach (TroopTemplate troopTemplate in Config.Shared.troops)
                {
                    if ((troopTemplate.level == 1) &&
                        ((troopTemplate.id.StartsWith("a-")) || (troopTemplate.id.StartsWith("d-"))))
                    {
                        if (!troopTemplate.id.Contains("drone") && !troopTemplate.id.Contains("shuttle") &&
                            !troopTemplate.id.Contains("-min-"))
                        {
                            cachedTroopsAvailable.Add(troopTemplate);
                        }
                    }
                }
            }
            else if ((troopLevels != null) && (troopLevels.Count > 0))
            {
                foreach (TroopLevelTO tlt in troopLevels)
                {
                    TroopTemplate troopTemplate = TroopUtils.GetTemplate(tlt);
                    if (troopTemplate != null)
                    {
                        cachedTroopsAvailable.Add(troopTemplate);
                    }
                    else
                    {
                        Logger.WarnCh("config", "Could not find owned troop id: " + tlt.troopId);
                    }
                }
            }

            EntityConfigUtils.Sort(cachedTroopsAvailable);
        }
        return cachedTroopsAvailable;
    }

    /// <summary>
    /// Builds a new sorted list each call, using the same debug filter as GetTroopsAvailable.
    /// Otherwise it keeps owned troops but skips level-0 templates.
    /// </summary>
    public List<TroopTemplate> GetTroopsUnlocked()
    {
        List<TroopTemplate> returnList = new List<TroopTemplate>();

        if (DeviceSettings.DebugTroops)
        {
            foreach (TroopTemplate troopTemplate in Config.Shared.troops)
            {
                if ((troopTemplate.level == 1) &&
                    ((troopTemplate.id.StartsWith("a-")) || (troopTemplate.id.StartsWith("d-"))))
                {
                    if (!troopTemplate.id.Contains("drone") && !troopTemplate.id.Contains("shuttle") &&
                        !troopTemplate.id.Contains("-min-"))
                    {
                        returnList.Add(troopTemplate);
                    }
                }
            }

            return returnList;
        }
        else
        {
            if ((troopLevels != null) && (troopLevels.Count > 0))
            {
                foreach (TroopLevelTO tlt in troopLevels)
                {
                    TroopTemplate troopTemplate = TroopUtils.GetTemplate(tlt);
                    if (troopTemplate != null)
                    {
                        if (troopTemplate.level == 0)
                        {
                            continue;
                        }
                        returnList.Add(troopTemplate);
                    }
                    else
                    {
                        Logger.WarnCh("config", "Could not find owned troop id: " + tlt.troopId);
                    }
                }
            }
        }

        EntityConfigUtils.Sort(returnList);
        return returnList;
    }

    public List<TroopTemplate> GetTroopsAvailableForBattle()
    {
        // Filters the cached list with the default rules, so return time is checked and only an
        // exact troop id match counts as owned.
        return GetTroopsAvailable().FindAll(t => IsAvailableForBattle(t));
    }

    public List<TroopTemplate> GetTroopsAvailableForBattleIgnoringReturnTime()
    {
        return GetTroopsAvailable().FindAll(t => IsAvailableForBattle(t, true));
    }

    public bool HasTroopsAvailableForBattle()
    {
        var list = GetTroopsAvailableForBattle();
        return list.Count > 0;
    }

    /// <summary>
    /// A troop qualifies only if its template is level 1 or above, the player owns that exact id
    /// (or, if asked, another level of its path), that level is not upgrading, and its return time
    /// has passed. The return-time check applies only when the feature is on and ignoreReturnTime
    /// is false.
    /// </summary>
    public bool IsAvailableForBattle(TroopTemplate troop, bool ignoreReturnTime = false, bool includeUpgradePathMatches=false)
    {
        var available = troop != null && troop.level >= 1;
        if (available)
        {
            var owned = GetTroopLevelByTroopId(troop.id, includeUpgradePathMatches);
            available = owned != null && !TroopUtils.IsUpgrading(owned);
        }

        if (available && TroopReturnTimeUtil.IsReturnTimeEnabled() && !ignoreReturnTime &&
            !TroopReturnTimeUtil.CanTroopBeUsed(troop.troopUpgradePath))
        {
            available = false;
        }
        return available;
    }

    public List<TroopTemplate> GetTroopsAvailableForOutpost(TroopAssignableBuilding outpost)
    {
        return GetTroopsAvailable().FindAll(t => CanBeAssignedToOutpost(t, outpost));
    }

    /// <summary>
    /// True for any level-1+ template not in a stage upgrade; a troop the player doesn't own also
    /// counts, since a null owned level passes the check.
    /// </summary>
    public bool IsAvailableForOutpost(TroopTemplate troop)
    {
        if (troop == null || troop.level < 1)
        {
            return false;
        }

        var owned = GetTroopLevelByTroopId(troop.id);
        return owned == null || owned.upgradeStageStartTime == 0L;
    }

    public bool IsAssignedToOutpost(TroopTemplate troop)
    {
        if (troop == null || troop.level < 1)
        {
            return false;
        }

        var owned = GetTroopLevelByTroopId(troop.id);
        // Same stage-upgrade test as IsAvailableForOutpost, combined with whether the owned level
        // is assigned to a building.
        return (owned == null || owned.upgradeStageStartTime == 0L) && TroopUtils.IsAssignedToBuilding(owned);
    }

    /// <summary>
    /// Returns true only when the troop, or another level of its path, is ready for battle (return
    /// time ignored) and no owned troop blocks it. canBeAssigned turns true when any level assigned
    /// to a building is the same template or path, or shares the troop identity while sitting in a
    /// different building than this outpost, and then the result is false.
    /// </summary>
    public bool CanBeAssignedToOutpost(TroopTemplate troop, TroopAssignableBuilding outpost)
    {
        var available = false;
        var canBeAssigned = false;

        if (troop == null)
        {
            return false;
        }

        var availableTroops = GetTroopsAvailableForBattleIgnoringReturnTime();

        foreach (var availableTroop in availableTroops)
        {
            if (availableTroop == null)
            {
                continue;
            }

            // Matching by upgrade path lets a template of another level of the same owned path
            // count as available.
            if (troop == availableTroop || troop.troopUpgradePath == availableTroop.troopUpgradePath)
            {
                available = true;
            }
        }

        if (troopLevels != null)
        {
            foreach (var troopLevel in troopLevels)
            {
                var troopTemplate = TroopUtils.GetTemplate(troopLevel);

                // Levels with no building assignment (id 0 or less) never block.
                if (troopLevel == null || troopTemplate == null || troopLevel.assignedBuildingId <= 0)
                {
                    continue;
                }

                if (troop == troopTemplate || troop.troopUpgradePath == troopTemplate.troopUpgradePath ||
                    (troop.troopUpgradePath != null && troopTemplate.troopUpgradePath != null &&
                     troop.troopUpgradePath.troopIdentity == troopTemplate.troopUpgradePath.troopIdentity &&
                     outpost.Entity.Id != troopLevel.assignedBuildingId))
                {
                    canBeAssigned = true;
                }
            }
        }

        return available && !canBeAssigned;
    }

    private List<TroopTemplate> GetTroopAssignedToBuildings()
    {
        List<TroopTemplate> troops = new List<TroopTemplate>();
        if (troopLevels != null)
        {
            foreach (TroopLevelTO troopLevel in troopLevels)
            {
                if (troopLevel != null && troopLevel.assignedBuildingId > 0)
                {
                    troops.Add(TroopUtils.GetTemplate(troopLevel));
                }
            }
        }
        return troops;
    }

    /// <summary>
    /// Lookup order: exact troopId, then in debug mode a new unlisted level for any level-1
    /// template, then when orUpgradePathMatches is set the first owned level on the same upgrade
    /// path. The debug level is not added to troopLevels, so changes to it are not kept. Returns
    /// null if all three fail.
    /// </summary>
    public TroopLevelTO GetTroopLevelByTroopId(string troopId, bool orUpgradePathMatches = true, bool withWarning = true)
    {
        var tlt = troopLevels.Find(tl => tl.troopId == troopId);

        if (tlt == null && DeviceSettings.DebugTroops)
        {
            var troopTemplate = Config.Shared.GetTroopById(troopId);
            if (troopTemplate != null && troopTemplate.level == 1)
            {
                tlt = new TroopLevelTO() {troopId = troopTemplate.id};
            }
        }

        if (tlt == null)
        {
            if (orUpgradePathMatches)
            {
                var requestedTroop = Config.Shared.GetTroopById(troopId);
                if (requestedTroop != null && requestedTroop.troopUpgradePath != null){
                    foreach (var tl in troopLevels){
                        var t2 = Config.Shared.GetTroopById(tl.troopId);
                        if (t2.troopUpgradePath != null && t2.troopUpgradePath.id == requestedTroop.troopUpgradePath.id)
                        {
                            tlt = tl;
                            break;
                        }
                    }
                }

                if (withWarning && tlt != null)
                {
                    // A path match means the caller asked for a different level than the one
                    // owned, for example an old id held by a command from before an upgrade.
                    Logger.WarnCh("troops", "Tried to get troop by id " + troopId + " but found alternative troop level " + tlt.troopId + " with matching upgrade path");
                }
            }
        }

        return tlt;
    }

    /// <summary>
    /// Returns the template for the owned level on this path, or the path's level-0 template when
    /// the player doesn't own it.
    /// </summary>
    public TroopTemplate GetTemplateByUpgradePath(TroopUpgradePath upgradePath)
    {
        if (upgradePath == null)
        {
            return null;
        }

        var troopLevel = GetTroopLevelByUpgradePathId(upgradePath.id);
        return troopLevel == null ? TroopUtils.GetTroopLevel(upgradePath, 0) : TroopUtils.GetTemplate(troopLevel);
    }

    public TroopLevelTO GetTroopLevelByUpgradePathId(string upgradePathId)
    {
        // Plain lookup: never adds to the list, and only in debug mode creates an unlisted level
        // from the path's level-1 template.
        return GetTroopLevelByUpgradePathIdInner(upgradePathId, defaultLevel: 1, createIfMissing: DeviceSettings.DebugTroops, addIfMissing: false);
    }

    public TroopLevelTO EnsureTroopLevelByUpgradePathId(string upgradePathId)
    {
        // Returns the owned level, or adds a new one at the path's level-0 template, which other
        // code treats as not yet unlocked. Returns null only when that template can't be found.
        return GetTroopLevelByUpgradePathIdInner(upgradePathId, defaultLevel: 0, createIfMissing: true, addIfMissing: true);
    }

    private TroopLevelTO GetTroopLevelByUpgradePathIdInner(string upgradePathId, int defaultLevel, bool createIfMissing,
        bool addIfMissing)
    {
        var tlt = troopLevels.Find(tl =>
        {
            TroopTemplate troopTemplate = Config.Shared.GetTroopById(tl.troopId);
            // Matches a level whose own path is the requested one, or whose path's rival is, so a
            // request for one faction's path finds the player's other-faction equivalent.
            return troopTemplate != null &&
                   (troopTemplate.troopUpgradePath_id == upgradePathId ||
                    (troopTemplate.troopUpgradePath.rivalUpgradePath != null &&
                     troopTemplate.troopUpgradePath.rivalUpgradePath_id == upgradePathId));
        });
        if (createIfMissing && tlt == null)
        {
            TroopUpgradePath troopUpgradePath = Config.Shared.GetTroopUpgradePathById(upgradePathId);
            TroopTemplate tt = EntityConfigUtils.FindTroopByPathAndLevel(troopUpgradePath, defaultLevel);
            if (tt != null)
            {
                tlt = new TroopLevelTO { troopId = tt.id };
                if (addIfMissing)
                {
                    troopLevels.Add(tlt);
                }
            }
        }

        return tlt;
    }

    /// <summary>
    /// Replaces every troop level with fresh entries for the given templates, each with the given
    /// technique level and the current server time as unlock time. With ensureFaction, seeds from
    /// another faction are mapped to the same level on the rival path, and seeds with no rival path
    /// are dropped. If ensureFaction is set but the player has no faction yet, the list ends up
    /// empty.
    /// </summary>
    public void SetNewTroops(IEnumerable<TroopTemplate> seededTroops, bool ensureFaction = true, int techLevel = 1)
    {
        List<TroopTemplate> tts = new List<TroopTemplate>();
        if (ensureFaction && Profile.Faction != null && Profile.Faction.Faction != null)
        {
            var faction = Profile.Faction.Faction;
            foreach (TroopTemplate seeded in seededTroops)
            {
                var originalFaction = TroopUtils.GetTroopFaction(seeded);
                if (originalFaction == faction)
                {
                    tts.Add(seeded);
                }
                else if (seeded.troopUpgradePath != null && seeded.troopUpgradePath.rivalUpgradePath != null)
                {
                    tts.Add(TroopUtils.GetTroopLevel(seeded.troopUpgradePath.rivalUpgradePath, seeded.level));
                }
            }
        }
        else if (!ensureFaction && seededTroops != null)
        {
            tts.AddRange(seededTroops);
        }

        troopLevels.Clear();
        troopLevels.AddRange(tts.Select(template => new TroopLevelTO
        {
            troopId = template.id,
            techniqueLevel = techLevel,
            unlockedTime = ServerTime.Instance.GetCurrentTimeLong()
        }));
    }

    /// <summary>
    /// Uses the upgrade-path lookup, so the returned template may be on the rival path. Returns
    /// null when nothing is owned.
    /// </summary>
    public TroopTemplate GetOwnedTroopTemplate(TroopUpgradePath upgradePath)
    {
        var tlt = GetTroopLevelByUpgradePathId(upgradePath.id);
        return tlt == null ? null : Config.Shared.GetTroopById(tlt.troopId);
    }

    /// <summary>
    /// Owned troops whose next level is reached by a timed workshop stage rather than an instant
    /// upgrade.
    /// </summary>
    public List<TroopTemplate> FindStageUpgradeableTroops()
    {
        return GetTroopsAvailable().FindAll(troop =>
        {
            var nextLevel = TroopUtils.GetNextLevel(troop);
            return nextLevel != null && nextLevel.troopStage != null;
        });
    }

    /// <summary>
    /// Returns the next-level template of each owned troop that has one. Successes sort before the
    /// rest, then by troop identity sortOrder ascending, with a missing path or identity sorting as
    /// 1000.
    /// </summary>
    public List<TroopTemplate> FindUpgradableTroops(bool includeFailedRequirements = false)
    {
        var troops = new List<TroopTemplate>();
        var successes = new HashSet<TroopTemplate>();

        foreach (var troop in GetTroopsAvailable())
        {
            var nextLevel = EntityConfigUtils.FindNextLevel(troop);
            if (nextLevel != null)
            {
                var pass = true;
                if (pass || includeFailedRequirements)
                {
                    if (pass)
                    {
                        successes.Add(nextLevel);
                    }

                    troops.Add(nextLevel);
                }
            }
        }

        troops.Sort((a, b) =>
        {
            var aOk = successes.Contains(a);
            var bOk = successes.Contains(b);
            if (aOk == bOk)
            {
                var aIdentity = a.troopUpgradePath == null || a.troopUpgradePath.troopIdentity == null
                    ? 1000
                    : a.troopUpgradePath.troopIdentity.sortOrder;
                var bIdentity = b.troopUpgradePath == null || b.troopUpgradePath.troopIdentity == null
                    ? 1000
                    : b.troopUpgradePath.troopIdentity.sortOrder;
                // Subtraction compare: for sortOrder 3 and 7 it returns -4, placing the first one
                // earlier.
                return aIdentity - bIdentity;
            }

            return aOk ? -1 : 1;
        });
        return troops;
    }

    /// <summary>
    /// Adds battle xp to each listed troop, matching by id with upgrade-path fallback, and sends
    /// one analytics event per troop that was found. Earned xp for troops not owned is only logged.
    /// </summary>
    public void AddExperience(BattleResultTO result)
    {
        TroopExperienceEarnedTO[] experiences = result.troopsExperienceEarned;

        foreach (TroopExperienceEarnedTO troopExperience in experiences)
        {
            var level = GetTroopLevelByTroopId(troopExperience.troopId);
            if (level != null)
            {
                level.xp += troopExperience.xpEarned;

                // Analytics for troop xp earned.
                var eventName = "troop.xp.gain";
                Dictionary<string, string> attribs = new Dictionary<string, string>();
                attribs.Add("transaction_id", result.battleId);
                attribs.Add("ig_item", level.troopId);
                attribs.Add("ig_item_quantity", string.Empty + troopExperience.xpEarned);
                attribs.Add("ig_item_currency_type", "troop_xp");
                attribs.Add("pv_battlezone", string.Empty + result.battleZoneId);
                // Logged as "True" when the castle was fully destroyed, meaning castleDestruction
                // of 1 or more.
                attribs.Add("pv_hq_destroy", string.Empty + (result.castleDestruction >= 1f));
                attribs.Add("ig_item_group", "xp");
                Analytics.TrackEvent(eventName, attribs);
            }
            else
            {
                Logger.Warn("Earned xp on troop we don't have " + troopExperience.troopId);
            }
        }
    }

    /// <summary>
    /// Copies each troop's last-used time from the battle result, and only when return time is
    /// enabled. Reminders are invalidated afterwards because next-usable times have moved.
    /// </summary>
    public void AddReturnTimes(BattleResultTO result)
    {
        if (TroopReturnTimeUtil.IsReturnTimeEnabled())
        {
            TroopUseTimeTO[] troopUseTimes = result.troopLastUsedTimes;

            foreach (TroopUseTimeTO troopUseTime in troopUseTimes)
            {
                var level = GetTroopLevelByTroopId(troopUseTime.troopId);
                if (level != null)
                {
                    level.lastUsedTime = troopUseTime.lastUsedTime;
                }
                else
                {
                    Logger.Warn("Tried to set return time on troop we don't have " + troopUseTime.troopId);
                }
            }
            Session.Instance.Reminders.Invalidate();
        }
    }

    /// <summary>
    /// Turns a locked (null) slot into an empty, usable slot. The index must be within the padded
    /// slot list.
    /// </summary>
    public void ApplyUnlockSlot(int slotIndex)
    {
        workshopSlots[slotIndex] = new WorkshopSlotTO();
        if (WorkshopSlotUnlocked != null)
        {
            WorkshopSlotUnlocked(slotIndex);
        }
    }

    /// <summary>
    /// Instant level-up: the costs of the next level are spent only when the XP check passes and
    /// the troop changes. Leftover XP carries over, for
    /// example 120 xp with 100 required leaves 20. A missing target template is only logged, and
    /// the next line will then throw.
    /// </summary>
    public void ApplyUpgradeTroop(TroopLevelTO troopLevel)
    {
        var sourceTroopTemplate = TroopUtils.GetTemplate(troopLevel);
        var upgradePath = sourceTroopTemplate.troopUpgradePath;
        var targetTroopTemplate = TroopUtils.GetTroopLevel(upgradePath, sourceTroopTemplate.level + 1);
        if (targetTroopTemplate == null)
        {
            Logger.ErrorCh("config",ErrorCodes.TroopMissing, "Missing troop template level " + (sourceTroopTemplate.level + 1) + " for upgrade path " +
                      sourceTroopTemplate.troopUpgradePath_id);
        }

        var ok = false;

        var sparkCost = targetTroopTemplate.xpRequired;
        var sparkLeft = troopLevel.xp - sparkCost;
        if (sparkLeft >= 0)
        {
            Profile.Resources.Spend(targetTroopTemplate.costs);
            troopLevel.troopId = targetTroopTemplate.id;
            troopLevel.xp = sparkLeft;
            ok = true;
            if (UpgradeFinished != null)
            {
                UpgradeFinished(-1, troopLevel);
            }
        }
        else
        {
            Logger.Error(ErrorCodes.NotEnoughXpAndSpark, "Not enough XP (" + troopLevel.xp + ")  to level up from " + sourceTroopTemplate.id + " to " +
                      targetTroopTemplate.id);
        }

        // Squads are refreshed only after the troop id actually changed.
        if (ok)
        {
            Profile.Squads.ApplyUpgradeTroop(targetTroopTemplate, troopLevel);
        }

        // Runs even when the xp check failed, so caches are reset either way.
        SignalTroopsChanged();
    }

    /// <summary>
    /// Call after any change to troop ids or levels: it resets the squad-power cache and clears the
    /// shared available-troops list so the next read rebuilds them.
    /// </summary>
    private void SignalTroopsChanged()
    {
        maxSquadPower = -1;
        if (TroopsChanged != null)
        {
            TroopsChanged();
        }

        if (cachedTroopsAvailable != null)
        {
            cachedTroopsAvailable.Clear();
        }
    }

    /// <summary>
    /// Runs one technique step on a throwaway copy of the level, so the real level is not advanced.
    /// Returns the per-step cost of the next technique level, or an empty list when the troop is at
    /// max level or has no technique.
    /// </summary>
    public List<Resource> GetCostApplyUpgradeTechnique(TroopLevelTO realLevel)
    {
        var dummyLevel = new TroopLevelTO();
        if (realLevel != null)
        {
            dummyLevel.techniqueStep = realLevel.techniqueStep;
            dummyLevel.techniqueLevel = realLevel.techniqueLevel;
            dummyLevel.troopId = realLevel.troopId;
        }
        var cost = new List<Resource>();
        DoTechniqueLevelUpgrade(dummyLevel, cost);
        return cost;
    }

    /// <summary>
    /// Advances one technique step and spends that step's cost even when the level doesn't change.
    /// Squads, the event and the squad-power cache are updated only when the step completes a
    /// level.
    /// </summary>
    public void ApplyUpgradeTechnique(TroopLevelTO troopLevel)
    {
        List<Resource> cost = new List<Resource>();

        var oldLevel = troopLevel.techniqueLevel;
        DoTechniqueLevelUpgrade(troopLevel, cost);
        Profile.Resources.Spend(cost);

        if (troopLevel.techniqueLevel != oldLevel)
        {
            maxSquadPower = -1;
            Profile.Squads.ApplyUpgradeTroop(TroopUtils.GetTemplate(troopLevel), troopLevel);
            if (OnTechniqueLevelUpgraded != null)
            {
                OnTechniqueLevelUpgraded(oldLevel, troopLevel);
            }
        }

        var troopTemplate = Config.Shared.GetTroopById(troopLevel.troopId);
        if (troopTemplate != null)
        {
            var techTemplate = EntityConfigUtils.GetTechnique(troopTemplate);
            var techName = string.Empty;
            if (techTemplate != null)
            {
                techName = techTemplate.id;
            }

            if (cost != null)
            {
                // The first non-null cost piece sends one ability-upgrade event. Then every
                // non-null piece sends an ig.buy event when the level changed.
                var callCounted = false;
                foreach (Resource costPiece in cost)
                {
                    if (costPiece != null)
                    {
                        if (!callCounted)
                        {
                            Dictionary<string, string> attribs = new Dictionary<string, string>();
                            attribs.Add("ig_item", troopTemplate.id + "|" + techName);
                            attribs.Add("ig_currency_type_spend", string.Empty + costPiece.type);
                            attribs.Add("ig_currency_quantity_spend", string.Empty + costPiece.amount);
                            attribs.Add("ig_item_group", "ability-upgrade");
                            callCounted = true;
                            Analytics.TrackEvent("troop.ability.level.up", attribs);
                        }
                        if (troopLevel.techniqueLevel != oldLevel)
                        {
                            Dictionary<string, string> attribs = new Dictionary<string, string>();
                            attribs.Add("ig_item", troopTemplate.id + "|" + techName + "-" + troopLevel.techniqueLevel);
                            attribs.Add("ig_currency_type_spend", string.Empty + costPiece.type);
                            attribs.Add("ig_currency_quantity_spend", string.Empty + costPiece.amount);
                            attribs.Add("ig_item_group", "ability-upgrade");
                            Analytics.TrackEvent("ig.buy", attribs);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Increments techniqueStep and, once it reaches the next level's stepsToReach, resets it to 0
    /// and sets the new level. For example step 2 with stepsToReach 3 becomes step 3, then step 0
    /// at the next level. The next level's per-step costs are merged into costs. Nothing happens at
    /// max level or when any config link is missing.
    /// </summary>
    private void DoTechniqueLevelUpgrade(TroopLevelTO troopLevel, List<Resource> costs)
    {
        var troopTemplate = troopLevel == null ? null : TroopUtils.GetTemplate(troopLevel);
        if (troopTemplate != null)
        {
            var upgradePath = troopTemplate.troopUpgradePath;
            if (upgradePath != null)
            {
                var technique = upgradePath.technique;
                if (technique != null)
                {
                    var currentTechniqueLevel = EntityConfigUtils.GetTechniqueLevelTemplate(technique, troopLevel.techniqueLevel);
                    if (currentTechniqueLevel != null)
                    {
                        var nextTechniqueLevel = EntityConfigUtils.GetNextTechniqueLevel(currentTechniqueLevel, technique);

                        if (nextTechniqueLevel != null)
                        {
                            troopLevel.techniqueStep++;
                            if (troopLevel.techniqueStep >= nextTechniqueLevel.stepsToReach)
                            {
                                troopLevel.techniqueStep = 0;
                                troopLevel.techniqueLevel = (int) nextTechniqueLevel.level;
                            }

                            // Cost
                            if (nextTechniqueLevel.costsPerStep != null)
                            {
                                foreach (var cost in nextTechniqueLevel.costsPerStep)
                                {
                                    AddCost(costs, cost);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds to an existing entry of the same type, or appends a copy. Because config resources are
    /// copied, later merges never change costsPerStep in config.
    /// </summary>
    private void AddCost(List<Resource> costs, Resource resource)
    {
        var appended = false;
        if (resource != null)
        {
            foreach (Resource existingResource in costs)
            {
                if (existingResource.type == resource.type)
                {
                    existingResource.amount += resource.amount;
                    appended = true;
                    break;
                }
            }
        }

        if (!appended && resource != null)
        {
            costs.Add(new Resource { type = resource.type, amount = resource.amount });
        }
    }

    /// <summary>
    /// Marks the troop as upgrading by storing the start time in Unix milliseconds and putting its
    /// id in the slot. The slot at slotIndex must be unlocked (non-null) and the source troop must
    /// be owned.
    /// </summary>
    public void ApplyStartUpgradeTroopStage(int slotIndex, TroopTemplate sourceTroopTemplate,
        TroopTemplate targetTroopTemplate, DateTime startTime)
    {
        var slot = workshopSlots[slotIndex];

        var sourceLevel = GetTroopLevelByTroopId(sourceTroopTemplate.id);
        sourceLevel.upgradeStageStartTime = DateUtils.DateTimeToUnixMSTimestamp(startTime);
        slot.troopId = sourceTroopTemplate.id;

        if (UpgradeStarted != null)
        {
            UpgradeStarted(slotIndex, sourceLevel);
        }
        SignalTroopsChanged();
    }

    public void ApplyFinishUpgradeTroopStage(TroopLevelTO troopLevel)
    {
        // The slot is found before troopId changes below; after the swap it would no longer match
        // and the slot would stay busy.
        var slotIdx = workshopSlots.FindIndex(slot => slot != null && slot.troopId == troopLevel.troopId);
        if (slotIdx != -1)
        {
            var slot = workshopSlots[slotIdx];
            slot.troopId = null;
        }

        // Stage upgrades reset xp to 0 rather than carrying any over as ApplyUpgradeTroop does.
        troopLevel.xp = 0;
        var nextTroopTemplate = TroopUtils.GetTargetTemplate(troopLevel);
        troopLevel.troopId = nextTroopTemplate.id;
        // Zero marks the level as no longer in a stage upgrade; IsAvailableForOutpost checks for
        // this value.
        troopLevel.upgradeStageStartTime = 0;

        if (UpgradeFinished != null)
        {
            UpgradeFinished(slotIdx, troopLevel);
        }
        SignalTroopsChanged();
    }

    /// <summary>
    /// Moves a level-0 (locked) troop to its path's level-1 template, stamps the unlock time and
    /// records it as just unlocked. Already unlocked troops are left as they are, but the change
    /// signal still fires.
    /// </summary>
    public void ApplyUnlockTroop(TroopLevelTO troopLevel)
    {
        var sourceTroopTemplate = TroopUtils.GetTemplate(troopLevel);
        if (sourceTroopTemplate.level < 1)
        {
            var upgradePath = sourceTroopTemplate.troopUpgradePath;
            var targetTroopTemplate = TroopUtils.GetTroopLevel(upgradePath, 1);
            if (targetTroopTemplate == null)
            {
                Logger.ErrorCh("config",ErrorCodes.TroopMissing, "Missing troop " + upgradePath.id + " level 1");
            }
            else
            {
                troopLevel.troopId = targetTroopTemplate.id;
                troopLevel.unlockedTime = ServerTime.Instance.GetCurrentTimeLong();

                if (UpgradeFinished != null)
                {
                    UpgradeFinished(-1, troopLevel);
                }
                justUnlockedTroop = upgradePath;
            }
        }

        SignalTroopsChanged();
    }

    /// <summary>
    /// Lazily yields the owned level for each slot that holds a troop id, using the lookup with
    /// upgrade-path fallback.
    /// </summary>
    public IEnumerable<TroopLevelTO> IterateUpgradingStages()
    {
        foreach (var slot in workshopSlots)
        {
            if (slot != null && !string.IsNullOrEmpty(slot.troopId))
            {
                var troopLevel = GetTroopLevelByTroopId(slot.troopId);
                yield return troopLevel;
            }
        }
    }

    public IEnumerable<TroopLevelTO> IteratePendingUpgradeStages()
    {
        foreach (var troopLevel in IterateUpgradingStages())
        {
            if (TroopUtils.IsUpgradeStageFinished(troopLevel))
            {
                yield return troopLevel;
            }
        }
    }

    /// <summary>
    /// Starts a finish command for every stage upgrade whose time is up, and returns whether any
    /// were started.
    /// </summary>
    public bool TryFinishUpgrades()
    {
        var anyFinished = false;
        foreach (var troopLevel in IteratePendingUpgradeStages())
        {
            FinishUpgradeTroopStageCommand.StartSequence(troopLevel, ServerTime.Instance.GetCurrentTimeLong());
            anyFinished = true;
        }

        return anyFinished;
    }

    /// <summary>
    /// Computed on first read together with OffensivePower. If the world isn't loaded yet the flag
    /// stays set and the value stays as before (0 at first), so a later read tries again.
    /// </summary>
    public float DefensivePower
    {
        get
        {
            if (powerLevelsInvalid)
            {
                RefreshPowerLevels();
            }

            return _defensivePower;
        }
        private set { _defensivePower = value; }
    }

    public float OffensivePower
    {
        get
        {
            if (powerLevelsInvalid)
            {
                RefreshPowerLevels();
            }

            return _offensivePower;
        }
        private set { _offensivePower = value; }
    }

    public void RefreshPowerLevels()
    {
        if (Profile.World != null)
        {
            DefensivePower = PowerLevel.GetDefensivePower(Profile.World);
            OffensivePower = PowerLevel.GetOffensivePower(Profile.World);
            powerLevelsInvalid = false;

            Logger.InfoCh("analytics", "defensive: ", DefensivePower, "offensive: ", OffensivePower, Profile.Clide);
        }
        else
        {
            Logger.WarnCh("analytics", "can't determine power levels");
        }
    }

    /// <summary>
    /// Looks up by the troop's upgrade path, so any owned level of that path gives its unlock time;
    /// returns 0 when not owned or the id is unknown.
    /// </summary>
    public long GetTroopUnlockTime(string troopId)
    {
        var tt = Config.Shared.GetTroopById(troopId);
        if (tt != null)
        {
            var tlt = GetTroopLevelByUpgradePathId(tt.troopUpgradePath_id);
            if (tlt != null)
            {
                return tlt.unlockedTime;
            }
        }

        return 0L;
    }

    private bool IsShuttlePresent(TroopShuttle shuttle, List<ShuttleTemplate> shuttleTemplates)
    {
        foreach (ShuttleTemplate template in shuttleTemplates)
        {
            if (template.id == shuttle.template.id)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Puts the troop's level on this building and takes any other troop off it, so a building
    /// holds one troop. The troop's own old building id is overwritten, so it moves.
    /// </summary>
    public void AssignTroopToBuilding(TroopTemplate troop, TroopAssignableBuilding building)
    {
        if (troop != null && building != null)
        {
            foreach (TroopLevelTO troopLevel in troopLevels)
            {
                var troopTemplate = TroopUtils.GetTemplate(troopLevel);

                if (troopTemplate == troop)
                {
                    if (building == null)
                    {
                        UnassignTroopFromBuilding(troopLevel);
                    }
                    else
                    {
                        troopLevel.assignedBuildingId = building.Entity.Id;
                    }
                }
                else if (building != null && troopLevel.assignedBuildingId == building.Entity.Id)
                {
                    UnassignTroopFromBuilding(troopLevel);
                }
            }
        }
    }

    /// <summary>
    /// Clears the level's building id and tells the matching troop-outpost component in the world
    /// to drop its assigned troop.
    /// </summary>
    private void UnassignTroopFromBuilding(TroopLevelTO troop)
    {
        var buildingId = troop.assignedBuildingId;

        troop.assignedBuildingId = 0;

        if (Profile != null && Profile.World != null && Profile.World.Entities != null)
        {
            foreach (TileEntity entity in Profile.World.Entities.Entities)
            {
                if (entity.TemplateAsBuilding != null && entity.Id == buildingId && entity.TemplateAsBuilding.type == BuildingType.TroopOutpost)
                {
                    TroopAssignableBuilding related = entity.FindComponent<TroopAssignableBuilding>();
                    if (related != null)
                    {
                        related.SetAssignedTroop(null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the template of the first level assigned to this building, or null.
    /// </summary>
    public TroopTemplate GetTroopAssignedToBuilding(TroopAssignableBuilding building)
    {
        if (building != null)
        {
            var buildingId = building.Entity.Id;
            foreach (TroopLevelTO troopLevel in troopLevels)
            {
                if (troopLevel.assignedBuildingId == buildingId)
                {
                    return TroopUtils.GetTemplate(troopLevel);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Ids not owned are skipped silently; lookups use the upgrade-path fallback.
    /// </summary>
    public void SetTroopsOnDispatch(List<string> troops, string missionId)
    {
        foreach (string troop in troops)
        {
            var tlt = GetTroopLevelByTroopId(troop);
            if (tlt != null)
            {
                tlt.assignedMissionId = missionId;
            }
        }
    }

    public void UnassignTroopFromMission(string troop)
    {
        var tlt = GetTroopLevelByTroopId(troop);
        if (tlt != null)
        {
            tlt.assignedMissionId = null;
        }
    }

    public void AddExperience(string troop, int xp)
    {
        var tlt = GetTroopLevelByTroopId(troop);
        if (tlt != null)
        {
            tlt.xp += xp;
        }
    }

    /// <summary>
    /// Adds reward xp to the troop, creating a level-0 entry if the path isn't owned. It then walks
    /// following levels while the total xp covers each requirement and no stage is needed. Each
    /// step compares against the same unreduced total, so 250 xp with levels needing 100 and 200
    /// checks both and can queue two instant upgrades, each only if its requirements pass.
    /// </summary>
    public void AddXpTroopXpReward(AdminTroopXpReward xpReward)
    {
        var ownedTroop = EnsureTroopLevelByUpgradePathId(xpReward.troopUpgradePath_id);
        if (ownedTroop != null)
        {
            ownedTroop.xp += xpReward.xp;
            var troopTemplate = TroopUtils.GetTemplate(ownedTroop);
            for (var nextTemplate = TroopUtils.GetNextLevel(troopTemplate);
                 nextTemplate != null && nextTemplate.xpRequired <= ownedTroop.xp && nextTemplate.troopStage == null;
                 nextTemplate = TroopUtils.GetNextLevel(nextTemplate))
            {
                var predicate = Requirements.GetTroopPredicate(nextTemplate, Session.Instance.Profile);
                Requirements.Eval(predicate).Act(result =>
                {
                    if (result.Success)
                    {
                        var ot2 = TroopUtils.GetTemplate(ownedTroop);
                        if (ot2 != null)
                        {
                            UpgradeTroopInstantCommand.CreateAndEnqueue(ownedTroop);
                        }
                    }

                });
            }
        }
    }

    /// <summary>
    /// Defaults to 1 when the template is null or not owned, matching the lowest valid technique
    /// level.
    /// </summary>
    public int GetTechniqueLevelForTemplate(TroopTemplate temp)
    {
        if (temp != null)
        {
            var tlt = GetTroopLevelByTroopId(temp.id);
            if (tlt != null)
            {
                return tlt.techniqueLevel;
            }
        }

        return 1;
    }

    /// <summary>
    /// Queues an unlock command for every still-locked slot whose configured unlock cost amount is
    /// 0. Relies on workshopSlots being padded to the config length.
    /// </summary>
    public void AutoUnlockSlots()
    {
        Resource[] slotUnlocks = Config.Shared.globals.workshopSlots;

        for (var slot = 0; slot < slotUnlocks.Length; slot++)
        {
            if (workshopSlots[slot] == null && slotUnlocks[slot].amount == 0)
            {
                UnlockWorkshopSlotCommand.CreateAndEnqueue(slot);
            }
        }
    }

    /// <summary>
    /// Counts unlocked (level 1 or more) troops that are either not yet viewed or ready for the
    /// workshop; it stays 0 while no session profile or viewed-state data exists.
    /// </summary>
    public int GetTeamRoosterCount()
    {
        var roosterCount = 0;

        foreach (TroopLevelTO tlt in troopLevels)
        {
            TroopTemplate troopTemplate = TroopUtils.GetTemplate(tlt);

            if (troopTemplate != null && troopTemplate.level >= 1 && troopTemplate.troopUpgradePath != null &&
                Session.HasProfile && Session.Instance.Profile.RoosterData != null)
            {
                if (!Session.Instance.Profile.RoosterData.HasTroopBeenViewed(troopTemplate.troopUpgradePath.id) ||
                    TroopUtils.IsReadyForWorkshop(tlt))
                {
                    roosterCount++;
                }
            }
        }

        return roosterCount;
    }

    /// <summary>
    /// Gives a troop from a reward, swapped to the rival path when the reward's identity belongs to
    /// another faction. A locked or missing-in-action troop is unlocked and its upgrade rewards are
    /// granted. A troop the player already has gets the duplicate rewards, or spark when none are
    /// set. Returns false only when no level could be found or created.
    /// </summary>
    public bool UnlockTroop(TroopUnlockReward troopUnlockReward)
    {
        var upgradePath = troopUnlockReward.troopUpgradePath;

        if (upgradePath != null
            && upgradePath.troopIdentity != null
            && upgradePath.troopIdentity.faction != Session.Instance.Profile.GetFactionConfig()
            && upgradePath.rivalUpgradePath != null
            )
        {
            upgradePath = upgradePath.rivalUpgradePath;
        }

        var tlt = EnsureTroopLevelByUpgradePathId(upgradePath.id);
        if (tlt != null)
        {
            if (OnSparkAdded != null)
            {
                OnSparkAdded(0, tlt);
            }

            // A newly created entry sits at level 0, so it lands in this branch and gets unlocked.
            var state = TroopUtils.GetTroopState(tlt);
            if (TroopUtils.HasState(state, TroopUtils.TroopState.StasisLocked) || state == TroopUtils.TroopState.MissingInAction)
            {
                ApplyUnlockTroop(tlt);

                var targetTemplate = TroopUtils.GetTemplate(tlt);
                if (targetTemplate != null && targetTemplate.upgradeRewards.Length > 0)
                {
                    foreach (var br in targetTemplate.upgradeRewards)
                    {
                        Session.Instance.Profile.Records.ApplyReward(br, Session.Instance.Profile.Inventory);
                    }
                    RewardDialog.EnqueueNoClaim(targetTemplate.upgradeRewards, targetTemplate.id, RewardSourceType.SrcTroopUnlock, false);
                    justUnlockedTroop = targetTemplate.troopUpgradePath;
                }
            }
            else
            {
                // Duplicate handling reads the reward's original path id, not the swapped rival
                // path.
                var troopConfigById = Config.Shared.GetTroopUpgradePathById(troopUnlockReward.troopUpgradePath_id);
                if (troopConfigById != null)
                {
                    if (troopConfigById.duplicateRewards != null && troopConfigById.duplicateRewards.Length > 0)
                    {
                        foreach (var br in troopConfigById.duplicateRewards)
                        {
                            Session.Instance.Profile.Records.ApplyReward(br, Session.Instance.Profile.Inventory);
                            ConfigUtils.TrackEventForAward("reward.receive", br, null);
                        }
                    }
                    else
                    {
                        Profile.Resources.Add(ResourceType.Spark, troopConfigById.sparkOnDuplicateUnlock);
                        ConfigUtils.TrackEventForAward("reward.receive", troopUnlockReward.troopUpgradePath_id);
                    }
                }
            }

            return true;
        }

        Logger.ErrorCh("config",ErrorCodes.TroopMissing, "Can't add spark for " + troopUnlockReward.troopUpgradePath +
                  ", troopLevel object not found and not creatable");
        return false;
    }

    public bool HasJustUnlockedTroop(string upgradePathId)
    {
        return justUnlockedTroop != null && justUnlockedTroop.id == upgradePathId;
    }

    public void ClearJustUnlockedTroop()
    {
        justUnlockedTroop = null;
    }

    /// <summary>
    /// Cached greedy estimate: unlocked troops sorted by power, highest first, taking at most one
    /// per troop identity until the squad slot count is reached. For example with 2 slots and
    /// powers 50 (identity A), 40 (A) and 30 (B), the result is 50 + 30 = 80.
    /// </summary>
    public int GetMaxSquadPower()
    {
        if (maxSquadPower != -1)
        {
            return maxSquadPower;
        }

        maxSquadPower = 0;
        var troops = GetTroopsUnlocked();
        // Compare is b minus a, so higher power sorts first.
        troops.Sort(((a, b) => TroopUtils.GetTroopPower(b) - TroopUtils.GetTroopPower(a)));
        var troopsForSquads = new List<TroopTemplate>();

        var maxSlots = Profile.Squads.GetSlotsAvailable();
        foreach (TroopTemplate troop in troops)
        {
            if (troopsForSquads.Count < maxSlots)
            {
                var pass = true;
                foreach (TroopTemplate existing in troopsForSquads)
                {
                    if (existing != null && existing.troopUpgradePath != null && troop.troopUpgradePath != null &&
                        existing.troopUpgradePath.troopIdentity == troop.troopUpgradePath.troopIdentity)
                    {
                        pass = false;
                    }
                }

                if (pass)
                {
                    maxSquadPower += TroopUtils.GetTroopPower(troop);
                    troopsForSquads.Add(troop);
                }
            }
            else
            {
                break;
            }
        }

        return maxSquadPower;
    }

    /// <summary>
    /// Returns the time in milliseconds when the troop is next usable: lastUsedTime plus
    /// returnTimeSeconds times 1000. For example 1,000,000 plus 60 seconds gives 1,060,000. Returns
    /// 0 when the path or template is missing.
    /// </summary>
    public long GetTroopNextUsableTime(TroopUpgradePath troop)
    {
        if (troop != null)
        {
            var troopLevel = GetTroopLevelByUpgradePathId(troop.id);
            if (troopLevel != null)
            {
                var troopTemplate = TroopUtils.GetTemplate(troopLevel);
                if (troopTemplate != null)
                {
                    return troopLevel.lastUsedTime + (troopTemplate.returnTimeSeconds*1000);
                }
            }
        }

        return 0L;
    }

    public void ClearTroopReturnTime(String troopId)
    {
        var troopLevel = GetTroopLevelByTroopId(troopId);
        if(troopLevel != null)
        {
            // A last-used time of 0 makes the next usable time equal to the return time itself,
            // which is far in the past, so the troop counts as usable again.
            troopLevel.lastUsedTime = 0;
        }
    }
}
