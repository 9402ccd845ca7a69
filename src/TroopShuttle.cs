/*
 * Models one numbered shuttle as a slot template plus a dictionary from troop template to
 * technique level. Because keys are unique, a template occupies at most one slot. Index 0 is the
 * main shuttle and higher indexes are reinforcements. Unavailable troops can be dropped outright
 * or replaced by the highest-level available troop whose identity is not already aboard, and
 * upgrades refresh entries in place.
 */
using System.Collections.Generic;
using com.torvinex.wolf.config;

 public class TroopShuttle {

    public ShuttleTemplate template;
    private Dictionary<TroopTemplate, int> troops = new Dictionary<TroopTemplate, int>();
    private int index;

    public TroopShuttle(ShuttleTemplate shuttle, int index) {
        this.template = shuttle;
        this.index = index;
    }

    public int GetIndex() {
        return this.index;
    }

    public void AddTroop(TroopTemplate troop, int techniqueLevel) {
        // Indexer assignment overwrites an existing entry, so re-adding a troop updates its level
        // without taking another slot.
        troops[troop] = techniqueLevel;
    }

    public List<TroopTemplate> GetTroops() {
        List<TroopTemplate> list = new List<TroopTemplate>();
        if (troops != null) {
            foreach (KeyValuePair<TroopTemplate, int> pair in troops) {
                list.Add(pair.Key);
            }
        }
        return list;
    }

    public Dictionary<TroopTemplate, int> GetTroopsAndLevels() {
        return troops;
    }

    public int GetTroopCount() {
        return troops.Count;
    }

    public bool SwapIn(TroopTemplate newTroop, int newTroopLevel, TroopTemplate oldTroop) {
        // The swap succeeds only when the old troop is aboard and the new one is not, so a
        // template never appears twice. A null new troop turns the swap into a plain removal, and
        // on false nothing changes.
        if (TroopsContains(oldTroop) && (newTroop == null || !TroopsContains(newTroop))) {
            this.RemoveTroop(oldTroop);
            if (newTroop != null) {
                this.AddTroop(newTroop, newTroopLevel);
            }
            return true;
        } else {
            return false;
        }
    }

    private void RemoveTroop(TroopTemplate troop) {
        if (troop != null && troops.ContainsKey(troop)) {
            troops.Remove(troop);
        }
    }

    private bool TroopsContains(TroopTemplate troop) {
        return troops != null ? troops.ContainsKey(troop) : false;
    }

    public void ClearTroops ( ) {
        troops.Clear();
    }

    public bool ClearUnavailableTroops() {
        bool hasChanges = false;

        UserProfile profile = Session.Instance.Profile;
        List<TroopTemplate> troopsToClear = null;
        foreach (KeyValuePair<TroopTemplate, int> kvp in troops) {
            // Each troop the profile reports as not available for battle is queued. The method
            // returns true only if at least one was removed.
            if (!profile.Troops.IsAvailableForBattle(kvp.Key, true, true)) {
                if (troopsToClear == null) {
                    troopsToClear = new List<TroopTemplate>();
                }
                troopsToClear.Add(kvp.Key);
            }
        }

        // single remove so we dont edit collection while iterating
        if (troopsToClear != null) {
            foreach (TroopTemplate troop in troopsToClear) {
                troops.Remove(troop);
            }
            hasChanges = true;
        }

        return hasChanges;
    }

    public void UpdateTroops(PlayerProfile profile) {
        // Rebuilds the dictionary rather than editing it in place. Each troop is looked up again
        // by its upgrade path to get the profile's current template and technique level, and
        // troops whose path has no template are dropped.
        Dictionary<TroopTemplate, int> updatedTroops = new Dictionary<TroopTemplate, int>();
        foreach (TroopTemplate troop in this.troops.Keys) {
            if (troop != null) {
                TroopTemplate template = profile.Troops.GetTemplateByUpgradePath(troop.troopUpgradePath);
                if (template != null) {
                    var troopTechniqueLevel = profile.Troops.GetTechniqueLevelForTemplate(template);
                    updatedTroops[template] = troopTechniqueLevel;
                }
            }
        }
        this.troops = updatedTroops;
    }

    public static bool ShouldFillShuttles() {
        return GameFeatures.Instance.Shuttle_AutoFillEmptySpaces;
    }

    public bool IsFull() {
        // Full only on an exact match, such as 3 troops in a 3-slot shuttle. A shuttle with no
        // template has 0 slots, so it counts as full when empty.
        return GetTroopCount() == GetNumberSlots();
    }

    public int GetNumberSlots() {
        return template == null ? 0 : template.numSlots;
    }

    public bool IsReinforcements() {
        // Index 0 is the main shuttle, and any later index is a reinforcement shuttle.
        return index > 0;
    }

    public TroopTemplate FindHighestLevelAvailableTroop(PlayerTroops playerTroops) {
        TroopTemplate replacementTroop = null;

        if (playerTroops != null) {
            List<TroopTemplate> troopsAvailableForBattle = playerTroops.GetTroopsAvailableForBattle();
            // Picks the highest level among battle-ready troops that are neither aboard nor share
            // a troop identity with one aboard. Only a strictly higher level replaces the choice,
            // so ties keep the first found. With identity A aboard, a level-5 A is skipped and a
            // level-4 B beats a level-2 B.
            foreach (TroopTemplate troop in troopsAvailableForBattle) {
                bool shouldAddTroop = true;
                

                if (ContainsTroop(troop)) {
                    shouldAddTroop = false;
                }

                foreach (TroopTemplate existingTroop in GetTroops()) {
                    if (existingTroop != null && existingTroop.troopUpgradePath != null && troop.troopUpgradePath != null &&
                        existingTroop.troopUpgradePath.troopIdentity == troop.troopUpgradePath.troopIdentity) {
                        shouldAddTroop = false;
                    }
                }

                if (shouldAddTroop) {
                    if (replacementTroop == null || troop.level > replacementTroop.level) {
                        replacementTroop = troop;
                    }
                }
            }
        }

        return replacementTroop;
    }

    public void SwapOutUnavailableTroop(TroopTemplate troopTemplate, PlayerTroops playerTroops) {
        if (troops.ContainsKey(troopTemplate)) {
            // The old troop is removed before searching, so its own identity becomes eligible
            // again and a better available variant of it can take the slot.
            troops.Remove(troopTemplate);
            TroopTemplate replacementTroop = FindHighestLevelAvailableTroop(playerTroops);
            if (replacementTroop != null) {
                int troopTechniqueLevel = playerTroops.GetTechniqueLevelForTemplate(replacementTroop);
                troops[replacementTroop] = troopTechniqueLevel;
            }
        }
    }

    private bool ContainsTroop(TroopTemplate temp) {
        return troops != null ? troops.ContainsKey(temp) : false;
    }

    // when upgrading a troop we want to swap it in, so this is how we call swap.
    public void ConsiderSwappingInUpgradedTroop(TroopTemplate nextTroopTemplate, int techniqueLevel) {
        if (nextTroopTemplate != null) {
            TroopTemplate existingTemplate = null;
            if (troops != null) {
                // Matches upgrade paths by reference, so the entry replaced is another level of
                // the same troop. If several match, the last one enumerated is used, and nothing
                // is added when none is aboard.
                foreach (var troop in troops.Keys) {
                    if ( troop != null && troop.troopUpgradePath == nextTroopTemplate.troopUpgradePath ) {
                        existingTemplate = troop;
                    }
                }
            }

            if (existingTemplate != null && troops.ContainsKey(existingTemplate)) {
                troops.Remove(existingTemplate);
                troops[nextTroopTemplate] = techniqueLevel;
            }
        }
    }

    public static bool ShouldEmptyShuttles() {
        return ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.EmptyShuttleOnTroopSelect);
    }

    public int GetShuttlePower() {
        int power = 0;
        foreach (TroopTemplate troop in this.GetTroops()) {
            power += TroopUtils.GetTroopPower(troop);
        }
        return power;
    }

    public void UpdateTemplate( ShuttleTemplate newTemplate )
    {
        // A new template is accepted only if it has at least as many slots, so existing troops
        // still fit. A smaller one is logged and ignored.
        if ( template.numSlots <= newTemplate.numSlots ) {
            template = newTemplate;
        } else {
            Logger.ErrorCh(LogChannels.Troops, "Error updating shuttle template, less troops that previous");
        }
    }
}
