/*
 * Counts the profile's available troops that pass every filter in a troop requirement and checks
 * that count against an optional quantity range, also giving progress numbers and localized
 * messages. GetNumMatching feeds evaluation, progress and the short message. When faction
 * resolution is on and the profile's faction differs, a required troop identity is swapped for its
 * rival, found through the shared troop config.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using com.torvinex.wolf.config;

public class TroopPredicate : Predicate<TroopRequirement> {
    public TroopPredicate(TroopRequirement requirement) :
        base(requirement)
    {
    }

    public override bool Evaluate(RequirementContext context) {
        int count = GetNumMatching(context);

        // With no quantity range, owning at least one matching troop is enough; otherwise the
        // count must lie within min and max inclusive, e.g. min 2, max 5 with 3 matches gives
        // true.
        if (template.quantityRequired == null) {
            return count > 0;
        }

        return count >= template.quantityRequired.min &&
              count <= template.quantityRequired.max;
    }

    private int GetNumMatching(RequirementContext context) {
        int count = 0;

        if (context != null &&
            context.Profile != null &&
            context.Profile.Troops != null) {
            IList<TroopTemplate> troops = context.Profile.Troops.GetTroopsAvailable();

            foreach (TroopTemplate troop in troops) {
                if (troop == null) {
                    continue;
                }

                // Without a level range, troops at level 0 or below are skipped, so only troops
                // with a positive level count.
                if (template.levelRangeRequired != null) {
                    if (!template.levelRangeRequired.InRangeInclusive(troop.level)) {
                        continue;
                    }
                } else {
                    if (troop.level <= 0) {
                        continue;
                    }
                }

                if (template.rarityStarRequired != null) {
                    // Troops without an upgrade path fail the star, class and identity filters
                    // whenever those filters are set.
                    if (troop.troopUpgradePath == null ||
                        !template.rarityStarRequired.InRangeInclusive(troop.troopUpgradePath.troopStars)) {
                        continue;
                    }
                }

                if (template.specificTroopRequired != null) {
                    if (troop.troopUpgradePath != template.specificTroopRequired) {
                        continue;
                    }
                }

                if (template.troopClassRequired != null) {
                    if (troop.troopUpgradePath == null ||
                        TroopUtils.GetTroopClass(troop) != template.troopClassRequired) {
                        continue;
                    }
                }

                if (template.troopIdentityRequired != null) {
                    TroopIdentityTemplate identity = template.troopIdentityRequired;

                    // When resolving faction, a required identity from another faction is replaced
                    // by its rival; if no rival is found the original identity stays.
                    if (template.resolveFaction) {
                        if (identity.faction != context.Profile.Faction.Faction) {
                            TroopIdentityTemplate rival = GetRivalIdentity(identity);
                            identity = (rival == null) ? identity : rival;
                        }
                    }

                    if (troop.troopUpgradePath == null ||
                        troop.troopUpgradePath.troopIdentity != identity) {
                        continue;
                    }
                }

                count++;
            }
        }

        return count;
    }

    public override int GetGoalProgress() {
        // Zero when no quantity is set, which also keeps GetShortMessage from reading
        // quantityRequired.min, since a count is never below zero.
        return (template.quantityRequired != null) ? template.quantityRequired.min : 0;
    }

    public override int GetCurrentProgress(RequirementContext context) {
        return GetNumMatching(context);
    }

    public override string GetShortMessage(RequirementContext context) {
        if (GetNumMatching(context) < GetGoalProgress()) {
            return Lang.Tran(
                "requires-n-troops",
                new Dictionary<string, string> {
                    {
                        "NumberRequired",
                        template.quantityRequired.min.ToString()
                    }
                },
                "Requires [NumberRequired] [UserFaction]"
            );
        }
        else {
            return base.GetShortMessage(context);
        }
    }

    public override string GetDescription(RequirementContext context) {
        // Returns null when no identity is required; otherwise names the identity after the same
        // faction resolution GetNumMatching uses.
        if (template.troopIdentityRequired != null) {
            TroopIdentityTemplate identity = template.troopIdentityRequired;

            if (template.resolveFaction) {
                if (identity.faction != context.Profile.Faction.Faction) {
                    TroopIdentityTemplate rival = GetRivalIdentity(identity);
                    identity = (rival == null) ? identity : rival;
                }
            }

            return Lang.Tran(
                "own-troop-description",
                new Dictionary<string, string> {
                    {"Troop", Lang.Tran(identity.name, null)}
                },
                "Own [Troop]"
            );
        }
        else {
            return null;
        }
    }

    /// <summary>
    /// Scans the shared troops for the first one whose upgrade path has this identity and returns
    /// that path's rival identity; it returns null if that path has no rival identity or no troop
    /// matches, and later troops are not checked.
    /// </summary>
    private TroopIdentityTemplate GetRivalIdentity(TroopIdentityTemplate identity) {
        foreach (TroopTemplate troop in Config.Shared.troops) {
            if (troop.troopUpgradePath == null ||
                troop.troopUpgradePath.troopIdentity != identity) {
                continue;
            }

            TroopUpgradePath rivalPath = troop.troopUpgradePath.rivalUpgradePath;

            if (rivalPath != null && rivalPath.troopIdentity != null) {
                return rivalPath.troopIdentity;
            }

            return null;
        }

        return null;
    }
}
