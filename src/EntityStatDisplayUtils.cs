/*
 * Builds display-ready stat lists for troops and buildings from their config templates and turns
 * those stats into localised text. GenerateStats is the core: it merges template health, passive
 * effects, live-entity effects, damage figures, type-specific stats and hand-authored stats into
 * one list. GenerateStatsWithMinMaxLevels calls it for the current template and for the first and
 * top levels of its upgrade path, pairing each stat with its level-1 and max-level counterparts by
 * name. CreateStat is the single factory every computed stat passes through, and the string
 * helpers (FindStat, GenerateDiffValueString, CombinedStatsString, the LocaliseValue overloads)
 * format those stats, including upgrade diffs and tooltips. The technique helpers at the end
 * format a single technique stat value with its unit.
 */
using System.Linq;
using com.torvinex.wolf.config;
using System.Collections.Generic;
using System;

public static class EntityStatDisplayUtils
{
    /// <summary>
    /// Returns an empty list for a null template. When statNames is given, only stats whose name
    /// appears in it are kept, and min and max are filled only for those names. Stats with no
    /// upgrade path keep min and max unset.
    /// </summary>
    public static List<EntityStatWithMinMax> GenerateStatsWithMinMaxLevels(EntityTemplate template, List<string> statNames = null, EntityStatSettings settings = null)
    {
        if (template == null)
        {
            return new List<EntityStatWithMinMax>();
        }

        if (settings == null)
        {
            settings = new EntityStatSettings();
        }

        List<EntityStat> stats = GenerateStats(template, settings);

        if (statNames != null)
        {
            // Filtering happens before the dictionary is built, so level-1 and max-level stats
            // outside the filter find no entry and are ignored below.
            stats = stats.FindAll(s => statNames.Contains(s.name));
        }

        List<EntityStatWithMinMax> statsWithMinMax = stats.ConvertAll(s =>
        {
            EntityStatWithMinMax statWithMinMax = new EntityStatWithMinMax();
            statWithMinMax.current = s;
            return statWithMinMax;
        });

        // ToDictionary throws if two stats share a name; GenerateStats skips manual stats whose
        // name is already present, which keeps the computed names unique.
        var dict = statsWithMinMax.ToDictionary(s => s.current.name);

        // Troops and buildings take the same steps through different lookup helpers. When the
        // template is itself the first or top level, current is reused for min or max rather than
        // regenerated. The same settings object is passed to every GenerateStats call here, so
        // anything those calls write into it is seen by later calls.
        if (template is TroopTemplate && ((template as TroopTemplate).troopUpgradePath != null))
        {
            TroopTemplate level1 = TroopUtils.GetTroopLevel((template as TroopTemplate).troopUpgradePath, 1);
            if (level1 == template)
            {
                statsWithMinMax.ForEach(s => s.min = s.current);
            }
            else if (level1 != null)
            {
                // Stats present at level 1 but not at the current level are dropped, since only
                // names already in dict are matched.
                foreach (EntityStat stat in GenerateStats(level1, settings))
                {
                    EntityStatWithMinMax withMinMax;
                    if (dict.TryGetValue(stat.name, out withMinMax))
                    {
                        withMinMax.min = stat;
                    }
                }
            }

            TroopTemplate maxLevel = TroopUtils.GetMaxTroopLevel((template as TroopTemplate).troopUpgradePath);
            if (maxLevel == template)
            {
                statsWithMinMax.ForEach(s => s.max = s.current);
            }
            else if (maxLevel != null)
            {
                foreach (EntityStat stat in GenerateStats(maxLevel, settings))
                {
                    EntityStatWithMinMax withMinMax;
                    if (dict.TryGetValue(stat.name, out withMinMax))
                    {
                        withMinMax.max = stat;
                    }
                }
            }
        }
        else if (template is BuildingTemplate && ((template as BuildingTemplate).buildingUpgradePath != null))
        {
            BuildingTemplate level1 = ConfigUtils.GetBuildingLevel((template as BuildingTemplate).buildingUpgradePath, 1);
            if (level1 == template)
            {
                statsWithMinMax.ForEach(s => s.min = s.current);
            }
            else if (level1 != null)
            {
                foreach (EntityStat stat in GenerateStats(level1, settings))
                {
                    EntityStatWithMinMax withMinMax;
                    if (dict.TryGetValue(stat.name, out withMinMax))
                    {
                        withMinMax.min = stat;
                    }
                }
            }

            BuildingTemplate maxLevel = ConfigUtils.GetMaxBuildingLevel((template as BuildingTemplate).buildingUpgradePath);
            if (maxLevel == template)
            {
                statsWithMinMax.ForEach(s => s.max = s.current);
            }
            else if (maxLevel != null)
            {
                foreach (EntityStat stat in GenerateStats(maxLevel, settings))
                {
                    EntityStatWithMinMax withMinMax;
                    if (dict.TryGetValue(stat.name, out withMinMax))
                    {
                        withMinMax.max = stat;
                    }
                }
            }
        }

        // When the top-level value does not exceed the current one and current is positive, the
        // current level is treated as the ceiling. Range, attack speed and walk speed then get a
        // feature-configured cap as max, so their display has a fixed upper bound.
        foreach (EntityStatWithMinMax s in statsWithMinMax)
        {
            if (s != null && s.current != null && s.max != null && s.max.value <= s.current.value && s.current.value > 0)
            {
                // max may be the very object held in current (set just above when the template is
                // the top level); a copy is made first so that writing max.value cannot change
                // current.
                if (s.max == s.current)
                {
                    s.max = CreateStat(s.current.name, s.current.value, s.current.maxValue);
                }
                if (s.current.name.Equals("stats-att-range"))
                {
                    s.max.value = GameFeatures.Instance.StatDisplay_MaxRange;
                }
                if (s.current.name.Equals("stats-att-speed"))
                {
                    s.max.value = GameFeatures.Instance.StatDisplay_MaxAttackSpeed;
                }
                if (s.current.name.Equals("stat-speed"))
                {
                    s.max.value = GameFeatures.Instance.StatDisplay_MaxWalkSpeed;
                }
            }
        }

        return statsWithMinMax;
    }

    /// <summary>
    /// Returns an empty list for a null template. Order in the result: health, damage stats,
    /// building or troop stats, then any manual stats whose names are not already taken.
    /// </summary>
    public static List<EntityStat> GenerateStats(EntityTemplate template, EntityStatSettings settings = null)
    {
        List<EntityStat> result = new List<EntityStat>();
        if (template == null)
        {
            return result;
        }
        if (settings == null)
        {
            settings = new EntityStatSettings();
        }

        EntityStat[] manualStats = template.stats;
        // A template with no stats of its own borrows the hand-authored stats of the first level
        // of its entity.
        if (manualStats == null || manualStats.Length == 0)
        {
            EntityTemplate level1 = ConfigUtils.GetFirstLevelOfEntity(template);
            if (level1 != null)
            {
                manualStats = level1.stats;
            }
        }

        List<EntityEffect> passiveEffects = null;
        EffectTemplate[] entityPassives = EntityTemplateCommonUtils.GetPassiveEffects(template);

        // A live entity overrides the template's passives. Effects it carries that are not among
        // its template's passives are applied to settings, filling the Eff* modifiers read below,
        // so this must run before health and the Populate calls.
        if (settings.Entity != null)
        {
            entityPassives = settings.Entity.GetPassiveEffects();
            passiveEffects = settings.Entity.Effects.List.FindAll(eff => !ArrayUtils.Contains(EntityTemplateCommonUtils.GetPassiveEffects(eff.Template), eff.EffectTemplate));
            passiveEffects.ForEach(eff => eff.ApplyToEntityStatSetting(settings));
        }

        float hp = template.hp;
        // Only the first passive with a bonusHealth entry counts. Additive adds, otherwise it
        // multiplies: hp 200 with an additive 50 gives 250, with a multiplier 1.5 gives 300.
        EffectTemplate bonusHealthPassive = ArrayUtils.Find(entityPassives, p => (p != null && p.bonusHealth != null));
        if (bonusHealthPassive != null)
        {
            if (bonusHealthPassive.bonusHealth.additive)
            {
                hp += bonusHealthPassive.bonusHealth.value;
            }
            else
            {
                hp *= bonusHealthPassive.bonusHealth.value;
            }
        }

        hp += settings.EffHealthAdd;

        if (hp != 0)
        {
            // The name is derived from the runtime type: TroopTemplate gives "stat-health-troop",
            // BuildingTemplate gives "stat-health-building". The value is rounded to a whole
            // number, and a total of exactly 0 adds no health stat.
            result.Add(CreateStat("stat-health-" + template.GetType().Name.Replace("Template", string.Empty).ToLower(), UnityEngine.Mathf.Round(hp)));
        }

        if (ShouldShowDamageStats(settings))
        {
            PopulateDamageStats(result, template, settings);
        }

        if (template is BuildingTemplate)
        {
            PopulateBuildingStats(result, (BuildingTemplate)template, settings);
        }

        if (template is TroopTemplate)
        {
            PopulateTroopStats(result, (TroopTemplate)template, settings);
        }

        // Manual stats never replace computed ones; a manual stat is added only if no stat with
        // its name exists yet, so a computed value wins over an authored one.
        if (manualStats != null)
        {
            foreach (EntityStat manualStat in manualStats)
            {
                if (!result.Exists(s => s.name == manualStat.name))
                {
                    result.Add(manualStat);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Returns true for every settings value, so GenerateStats always calls PopulateDamageStats.
    /// </summary>
    static bool ShouldShowDamageStats(EntityStatSettings settings)
    {
        return true;
    }

    /// <summary>
    /// Per-second production is shown per hour: 0.5 per second becomes 1800. A resource cap is
    /// shown only alongside production. Storage and shuttle slots are added only when positive;
    /// slots sum numSlots over non-null shuttle templates.
    /// </summary>
    static void PopulateBuildingStats(List<EntityStat> result, BuildingTemplate buildingTemplate, EntityStatSettings settings = null)
    {
        if (buildingTemplate.productionResourcePerSec > 0)
        {
            result.Add(CreateStat("stat-gold-generation", buildingTemplate.productionResourcePerSec * 3600));
            if (buildingTemplate.productionResourceCap > 0)
            {
                result.Add(CreateStat("stat-resource-cap", buildingTemplate.productionResourceCap));
            }
        }
        if (buildingTemplate.resourceStorageAmount > 0)
        {
            result.Add(CreateStat("stat-maximum-storage", buildingTemplate.resourceStorageAmount));
        }
        if (buildingTemplate.providesShuttles != null
            && buildingTemplate.providesShuttles.Length > 0)
        {
            int slots = 0;

            foreach (ShuttleTemplate shuttleTemplate in buildingTemplate.providesShuttles)
            {
                if (shuttleTemplate != null)
                {
                    slots += shuttleTemplate.numSlots;
                }
            }

            if (slots > 0)
            {
                result.Add(CreateStat("stat-shuttle-slots", slots));
            }
        }
    }
        
    /// <summary>
    /// settings is dereferenced without a null check; GenerateStats replaces a null settings with a
    /// default before calling here.
    /// </summary>
    static void PopulateTroopStats(List<EntityStat> result, TroopTemplate troopTemplate, EntityStatSettings settings = null)
    {
        EntityStat speedStat = CreateStat("stat-speed", TroopUtils.GetSpeed(troopTemplate));
        // A multiplier of exactly 1 means no effect; any other value scales the speed and marks
        // the stat so it is shown in the effect colour.
        if (settings.EffWalkSpeedMulti != 1)
        {
            speedStat.value *= settings.EffWalkSpeedMulti;
            speedStat.modifiedByEffect = true;
        }
        result.Add(speedStat);
    }

    /// <summary>
    /// Picks a damage range, applies multipliers, then emits a DPS stat plus attack damage, speed,
    /// range and damage type, either as DPS substats or as separate list entries. With no ability
    /// to time, a single "stats-cat-damage" stat is added instead.
    /// </summary>
    static void PopulateDamageStats(List<EntityStat> result, EntityTemplate template, EntityStatSettings settings)
    {
        float minDmg = 0f;
        float maxDmg = 0f;
        bool isSinglehit = true;
        string damageType = null;

        AbilityTemplate displayedAbility = null;

        // Ability choice: the live entity's primary ability; otherwise the first template ability
        // tagged Primary; otherwise the first ability in the array.
        if (settings.Entity != null)
        {
            displayedAbility = settings.Entity.Abilities.PrimaryAbility;
        }
        else if (template != null && EntityTemplateCommonUtils.GetAbilities(template) != null && EntityTemplateCommonUtils.GetAbilities(template).Length > 0)
        {
            displayedAbility = ArrayUtils.Find(EntityTemplateCommonUtils.GetAbilities(template), a => a != null && ArrayUtils.Contains(a.tags, AbilityTag.Primary));

            if (displayedAbility == null)
            {
                displayedAbility = EntityTemplateCommonUtils.GetAbilities(template)[0];
            }
        }

        if (EntityTemplateCommonUtils.GetBaseDmgStat(template) != null)
        {
            FloatRange baseDmgStat = EntityTemplateCommonUtils.GetBaseDmgStat(template);

            if(baseDmgStat != null)
            {
                // The base damage range wins over any ability damage. When both bounds are
                // negative it is shown as healing with positive numbers: -10 to -20 becomes 10 to
                // 20.
                if (baseDmgStat.min != 0f || baseDmgStat.max != 0f)
                {
                    if (baseDmgStat.min < 0f && baseDmgStat.max < 0f)
                    {
                        damageType = Lang.Tran("dmgtype-healing", "Healing");
                        minDmg = UnityEngine.Mathf.Abs(baseDmgStat.min);
                        maxDmg = UnityEngine.Mathf.Abs(baseDmgStat.max);
                    }
                    else
                    {
                        minDmg = baseDmgStat.min;
                        maxDmg = baseDmgStat.max;
                        damageType = Lang.Tran("dmgtype-physical", string.Empty);
                    }
                }
            }
        }
        
        // Ability damage is used only when the base range produced nothing. The fallback order is
        // the ability's own damage, then the first spawned projectile's payload, then that
        // projectile's first on-destroy ability. Area range marks the hit as splash.
        if (minDmg == 0f && maxDmg == 0f && displayedAbility != null)
        {
            if (AbilityCaster.HasDamage(displayedAbility.damage))
            {
                minDmg = displayedAbility.damage.min;
                maxDmg = displayedAbility.damage.max;

                if (ConfigUtils.HasRange(displayedAbility.areaRange))
                {
                    isSinglehit = false;
                }

                damageType = displayedAbility.damage.type;
            }
            else if (displayedAbility.spawnProjectiles.Length > 0
                && displayedAbility.spawnProjectiles[0] != null)
            {
                ProjectileTemplate projTemplate = displayedAbility.spawnProjectiles[0];

                if (AbilityCaster.HasDamage(projTemplate.payloadDamage))
                {
                    minDmg = projTemplate.payloadDamage.min;
                    maxDmg = projTemplate.payloadDamage.max;
                }
                else if (EntityTemplateCommonUtils.GetAbilitiesOnDestroy(projTemplate).Length > 0)
                {
                    AbilityTemplate destroyAbility = EntityTemplateCommonUtils.GetAbilitiesOnDestroy(projTemplate)[0];

                    if (AbilityCaster.HasDamage(destroyAbility.damage))
                    {
                        minDmg = destroyAbility.damage.min;
                        maxDmg = destroyAbility.damage.max;

                        if (ConfigUtils.HasRange(destroyAbility.areaRange))
                        {
                            isSinglehit = false;
                        }

                        damageType = destroyAbility.damage.type;
                    }
                }
            }
        }

        if (minDmg != 0f || maxDmg != 0f)
        {
            // Damage is scaled by the template multiplier and then by the first template passive
            // carrying a damage production modifier, additive or multiplicative, in that order.
            minDmg *= template.damageMultiplier;
            maxDmg *= template.damageMultiplier;

            EffectTemplate dmgProdMultPassive = ArrayUtils.Find(EntityTemplateCommonUtils.GetPassiveEffects(template), p => p != null && p.dmgProductionModifier != null);
            if(dmgProdMultPassive != null)
            {
                if(dmgProdMultPassive.dmgProductionModifier.additive)
                {
                    minDmg += dmgProdMultPassive.dmgProductionModifier.value;
                    maxDmg += dmgProdMultPassive.dmgProductionModifier.value;
                }
                else
                {
                    minDmg *= dmgProdMultPassive.dmgProductionModifier.value;
                    maxDmg *= dmgProdMultPassive.dmgProductionModifier.value;
                }
            }

            if (displayedAbility != null)
            {
                // Cycle time is cast plus post-cast time, plus the mean of each per-cast array
                // when present. Example: castTime 0.5, postCastTime 0.5, castTimes {0.2, 0.4}
                // gives 1.0 + 0.3 = 1.3 seconds.
                float castPostcastTime = displayedAbility.castTime + displayedAbility.postCastTime;
                if (displayedAbility.castTimes.Length > 0)
                {
                    float avgCastTime = 0f;
                    foreach (float t in displayedAbility.castTimes)
                    {
                        avgCastTime += t;
                    }
                    avgCastTime /= displayedAbility.castTimes.Length;
                    castPostcastTime += avgCastTime;
                }
                if (displayedAbility.postCastTimes.Length > 0)
                {
                    float avgPostCast = 0f;
                    foreach (float t in displayedAbility.postCastTimes)
                    {
                        avgPostCast += t;
                    }
                    avgPostCast /= displayedAbility.postCastTimes.Length;
                    castPostcastTime += avgPostCast;
                }

                // Buildings get no attack damage stat, so dmg stays null for them and the effect
                // multiplier below is skipped.
                EntityStat dmg = template is BuildingTemplate ? null : CreateStat(isSinglehit ? "stats-att-dmg" : "stats-att-splashdmg", minDmg, maxDmg);
                // Negative ability damage (healing) replaces the damage stat with a heal stat
                // holding the absolute values.
                if (minDmg < 0 && maxDmg < 0)
                {
                    dmg = CreateStat("stats-att-heal", UnityEngine.Mathf.Abs(minDmg), UnityEngine.Mathf.Abs(maxDmg));
                }
                if (settings.EffDmgMulti != 1 && dmg != null)
                {
                    minDmg = minDmg * settings.EffDmgMulti;
                    maxDmg = maxDmg * settings.EffDmgMulti;
                    dmg.value = minDmg;
                    dmg.maxValue = maxDmg;
                    dmg.modifiedByEffect = true;
                }

                // The stat is created with the cycle time, and its value is then replaced by
                // attacks per second times the cast speed multiplier: a 1.3 s cycle at multiplier
                // 1 shows about 0.77.
                EntityStat attSpd = template is BuildingTemplate ? null : CreateStat("stats-att-speed", castPostcastTime);
                if (attSpd != null)
                {
                    attSpd.value = (1 / (castPostcastTime)) * settings.EffCastSpeedMulti;
                }

                // The cycle is shortened by the same multiplier so DPS reflects faster casting:
                // multiplier 2 turns 1.3 s into 0.65 s.
                castPostcastTime /= settings.EffCastSpeedMulti;

                if (settings.EffCastSpeedMulti != 1 && attSpd != null)
                {
                    attSpd.modifiedByEffect = true;
                }

                // DPS is the mean of min and max damage per cycle. Example: 10 to 20 damage over
                // 1.3 s gives 7.69 and 15.38, so avgDps is about 11.54. A negative average is
                // shown as healing per second.
                float minDps = minDmg / castPostcastTime;
                float maxDps = maxDmg / castPostcastTime;
                float avgDps = (minDps + maxDps) / 2;

                EntityStat stat = CreateStat("stats-att-dps", avgDps);

                if (avgDps < 0)
                {
                    stat = CreateStat("stats-att-healpersec", UnityEngine.Mathf.Abs(avgDps));
                }

                // DPS is marked as modified whenever either of its inputs was changed by an
                // effect.
                if ((dmg != null && dmg.modifiedByEffect) || (attSpd != null && attSpd.modifiedByEffect))
                {
                    stat.modifiedByEffect = true;
                }

                EntityStat typeStat = null;
                // A damage type stat is built only for buildings, and only when its "dmgtype-"
                // entry has a translation; otherwise it is logged and left out.
                if (!string.IsNullOrEmpty(damageType) && template is BuildingTemplate)
                {
                    string dmgTypeEntryId = "dmgtype-" + damageType;
                    if (Lang.HasTran(dmgTypeEntryId))
                    {
                        typeStat = CreateStat("stats-att-dmgtype", Lang.Tran(dmgTypeEntryId));
                    }
                    else
                    {
                        Logger.InfoCh("UI", "No localization for damage type: " + damageType + " will not be showing the stat.");
                    }
                }

                EntityStat rangeStat = null;
                // Range is a text stat bucketed against three feature thresholds (melee, small,
                // medium, high) from the ability's maximum range. Abilities without projectiles
                // are always melee; projectile abilities with no range get no range stat.
                if (displayedAbility.spawnProjectiles.Length > 0)
                {
                    if (displayedAbility.range != null)
                    {
                        float range = displayedAbility.range.max;
                        if (range < GameFeatures.Instance.RangeThreshold_Small)
                        {
                            rangeStat = CreateStat("stats-att-range", Lang.Tran("stats-att-melee"));
                        }
                        else if (range < GameFeatures.Instance.RangeThreshold_Med)
                        {
                            rangeStat = CreateStat("stats-att-range", Lang.Tran("stats-att-range-low", "Small"));
                        }
                        else if (range < GameFeatures.Instance.RangeThreshold_Large)
                        {
                            rangeStat = CreateStat("stats-att-range", Lang.Tran("stats-att-range-med", "Medium"));
                        }
                        else
                        {
                            rangeStat = CreateStat("stats-att-range", Lang.Tran("stats-att-range-high", "High"));
                        }
                    }
                }
                else
                {
                    rangeStat = CreateStat("stats-att-range", Lang.Tran("stats-att-melee"));
                }

                result.Add(stat);

                // ToolTip attaches speed, damage, range and type as substats of the DPS stat;
                // MainStat appends them to the list after DPS; any other display type shows DPS
                // alone.
                if (settings.SubstatDisplay == EntityStatSettings.SubStateDisplayType.ToolTip)
                {
                    List<EntityStat> substats = new List<EntityStat>();
                    if (attSpd != null)
                    {
                        substats.Add(attSpd);
                    }
                    if (dmg != null)
                    {
                        substats.Add(dmg);
                    }
                    if (rangeStat != null)
                    {
                        substats.Add(rangeStat);
                    }
                    if (typeStat != null)
                    {
                        substats.Add(typeStat);
                    }

                    ArrayUtils.AddToArray(ref stat.subStats, substats);
                }
                else if (settings.SubstatDisplay == EntityStatSettings.SubStateDisplayType.MainStat)
                {
                    if (dmg != null)
                    {
                        result.Add(dmg);
                    }
                    if (attSpd != null)
                    {
                        result.Add(attSpd);
                    }
                    if (rangeStat != null)
                    {
                        result.Add(rangeStat);
                    }
                    if (typeStat != null)
                    {
                        result.Add(typeStat);
                    }
                }
            }
            else
            {
                result.Add(CreateStat("stats-cat-damage", minDmg, maxDmg));
            }
        }
    }

    /// <summary>
    /// Text stats carry value -1; GetLocalisedValue uses that negative value to return textValue as
    /// given instead of treating it as a translation key. Any range-name text set by the inner call
    /// is overwritten.
    /// </summary>
    static EntityStat CreateStat(string name, string str)
    {
        EntityStat result = CreateStat(name, 0f, 0f);
        result.value = -1;
        result.textValue = str;
        return result;
    }

    /// <summary>
    /// Every stat built here is checked against the shared UI config's stat range names. The first
    /// entry with the same stat name whose range holds the value sets textValue; the range includes
    /// min and excludes max. Example: a range of 0 to 10 matches 0 and 9.9 but not 10.
    /// </summary>
    public static EntityStat CreateStat(string name, float value = 0f, float maxValue = 0f)
    {
        EntityStat result = new EntityStat(Config.Root);
        result.name = name;
        result.value = value;
        result.maxValue = maxValue;

        foreach (StatRangeName statRangeName in Config.Shared.uiConfig.statRangeNames)
        {
            if (statRangeName.statName == name
                && statRangeName.valueRange != null
                && value >= statRangeName.valueRange.min
                && value < statRangeName.valueRange.max)
            {
                result.textValue = statRangeName.statValueText;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Depth-first search in list order: a stat is checked before its substats, and the recursive
    /// call always searches nested substats too. Returns null when nothing matches.
    /// </summary>
    public static EntityStat FindStat(IEnumerable<EntityStat> stats, string name, bool includeSubStats = true)
    {
        foreach (EntityStat stat in stats)
        {
            if (stat.name == name)
            {
                return stat;
            }

            if (includeSubStats)
            {
                EntityStat subStat = FindStat(stat.subStats, name);

                if (subStat != null)
                {
                    return subStat;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns names from nextStats that are absent from thisStats or whose localised text differs.
    /// Stats present only in thisStats are not reported.
    /// </summary>
    public static List<string> GetChangedStatNames(List<EntityStat> thisStats, List<EntityStat> nextStats)
    {
        return nextStats.Where(nextStat =>
        {
            EntityStat thisStat = FindStat(thisStats, nextStat.name);
            return thisStat == null || thisStat.GetLocalisedValue() != nextStat.GetLocalisedValue();
        }).Select(s => s.name).ToList();
    }

    /// <summary>
    /// Shows the current value followed by a coloured change. The change is averaged over the
    /// range: 10-20 going to 14-26 gives differences 4 and 6, shown as "+5". A null nextStat leaves
    /// the difference at 0, so it returns before nextStat is read.
    /// </summary>
    public static string GenerateDiffValueString(EntityStat thisStat, EntityStat nextStat)
    {
        float value = thisStat == null ? 0 : thisStat.value;
        float maxValue = thisStat == null ? 0 : thisStat.maxValue;
        float nextValue = nextStat == null ? value : nextStat.value;
        float nextMaxValue = nextStat == null ? maxValue : nextStat.maxValue;
        bool lessIsBetter = nextStat == null ? thisStat.lessIsBetter : nextStat.lessIsBetter;

        float diffValue = nextValue - value;
        float diffMaxValue = nextMaxValue - maxValue;

        // Only the first value is compared; a change confined to maxValue returns the plain
        // current value with no diff.
        if (diffValue == 0)
        {
            return thisStat == null ? string.Empty : thisStat.GetLocalisedValue();
        }

        string result = thisStat == null ? string.Empty : thisStat.GetLocalisedValue();

        string diff = nextStat.LocaliseValue(diffValue, diffMaxValue, true);

        // Increases use the first colour. Decreases use it too when lessIsBetter is true,
        // otherwise the red tag.
        if (diffValue > 0)
        {
            result += " [F9D385]+" + diff + "[-]";
        }
        else if (diffValue < 0 && lessIsBetter != false)
        {
            result += " [F9D385]" + diff + "[-]";
        }
        else
        {
            result += " [FF0000]" + diff + "[-]";
        }

        return result;
    }

    /// <summary>
    /// Inserts each root stat's substats directly after it in the same list. Incrementing i while
    /// inserting steps past the new entries, so substats are not themselves expanded. The list is
    /// changed in place, so a second call inserts the same substats again.
    /// </summary>
    public static void UnrollSubStats(List<EntityStat> stats)
    {
        for (int i = 0; i < stats.Count; i++)
        {
            EntityStat rootStat = stats[i];

            if (rootStat.subStats != null)
            {
                foreach (EntityStat subStat in rootStat.subStats)
                {
                    i++;
                    stats.Insert(i, subStat);
                }
            }
        }
    }

    /// <summary>
    /// With next stats, only stats that have a same-named next stat are listed, each with its diff
    /// string; without them every stat is listed as "name: value". Lines are joined with newlines.
    /// </summary>
    public static string CombinedStatsString(List<EntityStat> stats, List<EntityStat> nextStats = null)
    {
        List<string> statsStrings = new List<string>();

        if (nextStats != null && nextStats.Count > 0)
        {
            foreach (EntityStat s in stats)
            {
                EntityStat nextStat = FindStat(nextStats, s.name);
                if (nextStat != null)
                {
                    statsStrings.Add(string.Format("{0}: {1}", s.GetLocalisedName(), GenerateDiffValueString(s, nextStat)));
                }
            }
        }
        else
        {
            foreach (EntityStat s in stats)
            {
                statsStrings.Add(s.GetLocalisedName() + ": " + s.GetLocalisedValue());
            }
        }

        return string.Join("\n", statsStrings.ToArray());
    }

    public static string GetLocalisedName(this EntityStat stat)
    {
        return Lang.Tran(stat.name);
    }

    /// <summary>
    /// No textValue gives the formatted number. A negative value means textValue is literal text
    /// (see the string CreateStat); otherwise textValue is a translation key from the range names.
    /// </summary>
    public static string GetLocalisedValue(this EntityStat stat)
    {
        if (string.IsNullOrEmpty(stat.textValue))
        {
            return stat.LocaliseValue(stat.value, stat.maxValue);
        }
        if (stat.value < 0)
        {
            return stat.textValue;
        }
        return Lang.Tran(stat.textValue);
    }

    /// <summary>
    /// With average set, a true range collapses to its midpoint: 10 and 20 become 15. A zero or
    /// equal maxValue shows a single number, otherwise "min - max", with up to two decimals, then
    /// wrapped in the effect colour when modified.
    /// </summary>
    public static string LocaliseValue(this EntityStat stat, float value, float maxValue = 0f, bool average = false)
    {
        if (average && maxValue != 0 && maxValue != value)
        {
            value = maxValue = (value + maxValue)/2;
        }

        string valueString;

        if (maxValue == 0 || value == maxValue)
        {
            valueString = stat.LocaliseValue(value.AddCommasToNumber(2));
        }
        else
        {
            valueString = stat.LocaliseValue(value.AddCommasToNumber(2) + " - " + maxValue.AddCommasToNumber(2));
        }

        return WrapColorIfModifier(stat, valueString);
    }

    static string WrapColorIfModifier(this EntityStat stat, string value)
    {
        return stat.modifiedByEffect ? "[00FF00]" + value + "[-]" : value;
    }

    /// <summary>
    /// Uses a per-type template such as "stat-value-" plus the lowercased type name, filling its
    /// "value" argument, when a translation exists; otherwise the raw string is returned.
    /// </summary>
    static string LocaliseValue(this EntityStat stat, string value)
    {
        string entryId = "stat-value-" + stat.type.ToString().ToLower();
        if (Lang.HasTran(entryId))
        {
            return Lang.Tran(entryId, new Dictionary<string, string>
            {
                {"value", value }
            });
        }
        else
        {
            return value;
        }
    }

    /// <summary>
    /// An explicit tooltip wins. Otherwise a stat with substats gets a combined list of itself and
    /// its substats, with diffs when nextStat is given; a stat without substats returns null.
    /// </summary>
    public static string GetTooltipString(this EntityStat stat, EntityStat nextStat = null)
    {
        if (!string.IsNullOrEmpty(stat.tooltip))
        {
            return stat.tooltip;
        }
        else
        {
            if (stat.subStats.Length > 0)
            {
                List<EntityStat> statsForString = new List<EntityStat>();
                statsForString.Add(stat);
                statsForString.AddRange(stat.subStats);
                if (nextStat != null)
                {
                    List<EntityStat> nextStatsForString = new List<EntityStat>();
                    nextStatsForString.Add(nextStat);
                    nextStatsForString.AddRange(nextStat.subStats);
                    return CombinedStatsString(statsForString, nextStatsForString);
                }

                return CombinedStatsString(statsForString, null);
            }
        }

        return null;
    }

    public static EntityStat SetLessIsBetter(this EntityStat stat)
    {
        stat.lessIsBetter = true;
        return stat;
    }

    public static string TranStatColonValue(this TechniqueTemplate technique, TechniqueLevelTemplate level, TroopTemplate troop)
    {
        string value = GetStatDisplayValue(technique, level, troop);
        return TranNameColonValue(technique.statName, value, technique.statUnit);
    }
    /// <summary>
    /// Values below 20 keep one decimal and larger ones none, so 12.34 is shown with one decimal
    /// and 45.6 with none.
    /// </summary>
    public static string TranNameColonValue(string nameId, float value, StatUnit unit = StatUnit.None)
    {
        string valueStr = StringUtils.AddCommasToNumber(value, value < 20 ? 1 : 0);
        return TranNameColonValue(nameId, valueStr, unit);
    }

    static string TranNameColonValue(string nameId, string valueStr, StatUnit unit)
    {
        string result = null;
        var arguments = new Dictionary<string, string>
        {
            {"StatName", Lang.TranWithoutDebug(nameId)},
            {"Value", valueStr},
        };
        // Each unit has its own translation key and fallback pattern; a unit outside these cases
        // leaves result null.
        switch (unit)
        {
            case StatUnit.None:
                result = Lang.Tran("stat-name-colon-value", arguments, "[StatName]: [Value]");
                break;
            case StatUnit.Seconds:
                result = Lang.Tran("stat-name-colon-value-seconds", arguments, "[StatName]: [Value] sec");
                break;
            case StatUnit.Damage:
                result = Lang.Tran("stat-name-colon-value-damage", arguments, "[StatName]: [Value] dmg");
                break;
            case StatUnit.Healing:
                result = Lang.Tran("stat-name-colon-value-healing", arguments, "[StatName]: heal [Value]");
                break;
            case StatUnit.Percent:
                result = Lang.Tran("stat-name-colon-value-percent", arguments, "[StatName]: [Value]%");
                break;
            default:
                break;
        }
        return result;
    }

    /// <summary>
    /// Fills the technique description's StatValue argument with the formatted level value; a null
    /// level gives an empty string.
    /// </summary>
    public static string TranslateDescription(this TechniqueTemplate technique, TechniqueLevelTemplate level, TroopTemplate troop)
    {
        if (level != null)
        {
            string valueStr = GetStatDisplayValue(technique, level, troop);
            return Lang.Tran(technique.description, "StatValue", valueStr);
        }
        return string.Empty;
    }

    /// <summary>
    /// For damage-percentage techniques the level value is a percentage of the troop's damage
    /// multiplier: multiplier 40 and value 150 give 60. The same one-decimal rule below 20 applies.
    /// </summary>
    static string GetStatDisplayValue(this TechniqueTemplate technique, TechniqueLevelTemplate level, TroopTemplate troop)
    {
        float value = level.statValue;
        if (technique.statIsDamagePercentage)
        {
            value = (troop.damageMultiplier * level.statValue) / 100f;
        }
        int digitsAfterDecimal = value < 20 ? 1 : 0;
        return StringUtils.AddCommasToNumber(value, digitsAfterDecimal);
    }

    /// <summary>
    /// Same unit switch as TranNameColonValue but without the stat name; an unlisted unit returns
    /// null.
    /// </summary>
    public static string TranValue(this TechniqueTemplate technique, TechniqueLevelTemplate level, TroopTemplate troop)
    {
        string value = GetStatDisplayValue(technique, level, troop);
        string result = null;
        var arguments = new Dictionary<string, string> { { "Value", value } };
        switch (technique.statUnit)
        {
            case StatUnit.None:
                result = Lang.Tran("stat-value", arguments, "[Value]");
                break;
            case StatUnit.Seconds:
                result = Lang.Tran("stat-value-seconds", arguments, "[Value] sec");
                break;
            case StatUnit.Damage:
                result = Lang.Tran("stat-value-damage", arguments, "[Value] dmg");
                break;
            case StatUnit.Healing:
                result = Lang.Tran("stat-value-healing", arguments, "heal [Value]");
                break;
            case StatUnit.Percent:
                result = Lang.Tran("stat-value-percent", arguments, "[Value]%");
                break;
            default:
                break;
        }
        return result;
    }
} //end class EntityStatDisplayUtils
