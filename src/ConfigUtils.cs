/*
 * Static helpers that answer questions about the loaded game config (Config.Shared) and, for some
 * methods, the current session's profile or alliance, so they need that state to exist before they
 * are called. They cover id and upgrade-level lookups, seeded avatar and flag picks, PvP battle
 * config selection, resolving environment-specific values, reward aggregation and analytics
 * events, shop category searches, and a natural string sort. Every shop search visits a category's
 * grouped items before its loose items, through the three traversal helpers near the end. All five
 * Resolve overloads rank their entries with one shared scoring function, MatchesEnv.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using comms;
using Fabric;
using UnityEngine;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using raksha;
using JsonFx.Json;

public static class ConfigUtils
{
  /// <summary>
  /// Step length in seconds for one simulation tick: headless sessions use a fixed 1/15 s (15 ticks
  /// per second), others use Unity's physics step. GetTimeTaken turns replay tick numbers into
  /// seconds with it.
  /// </summary>
  public static float fixedDeltaTime { 
    get
    {
      return Session.IsHeadless ? (1f / 15f) : Time.fixedDeltaTime;
    } 
  }

  public static string GetId(this EntityTemplate template)
  {
    // Only the three template types known to carry an id are unwrapped. Any other type falls back
    // to its ToString() text, and a null template gives an empty string, because concatenating
    // null with a string gives "".
    if (template is BuildingTemplate)
      return (template as BuildingTemplate).id;
    else if (template is TroopTemplate)
      return (template as TroopTemplate).id;
    else if (template is ProjectileTemplate)
      return (template as ProjectileTemplate).id;
    return template + string.Empty;
  }

  public static string GetId(this RequirementContext context)
  {
    // A chest context is identified by its chest item, or by an empty string when it has none.
    // Every other context uses the id of its target entity.
    if (context is ChestRequirementContext)
    {
      var chestContext = context as ChestRequirementContext;
      if (chestContext.ChestItem != null)
        return chestContext.ChestItem.id;
      else
        return string.Empty;
    }
    return GetId(context.Target);
  }

  public static bool HasCost(this Resource res)
  {
    // A null resource, a zero or negative amount, or the NA type all count as costing nothing.
    return res != null && res.amount > 0 && res.type != ResourceType.NA;
  }

  public static bool HasCap(ResourceType type)
  {
    // Returns false when no resource template exists for the type. IsShard and
    // CanBeTransferedFromPremium below handle a missing template the same way.
    var template = GetResourceTemplateByType(type);
    return template != null && template.capped;
  }

  public static bool IsShard(ResourceType type)
  {
    var template = GetResourceTemplateByType(type);
    return template != null && template.isShard;
  }

  public static bool HasRange(IntRange range)
  {
    // A null range, or one whose min and max are both zero, counts as having no range.
    return range != null && (range.min != 0 || range.max != 0);
  }

  public static bool HasRange(this FloatRange range)
  {
    return range != null && (range.min != 0 || range.max != 0f);
  }

  public static bool CanBeTransferedFromPremium(ResourceType type)
  {
    var template = GetResourceTemplateByType(type);
    return template != null && template.canBeTransferedFromPremium;
  }

  public static Resource CreateResource(ResourceType type, int amount)
  {
    Resource res = new Resource();
    res.amount = amount;
    res.type = type;
    return res;
  }

  public static bool SameUpgradePath(string id1, string id2)
  {
    // Example: "cannon-3" and "cannon-7" both reduce to "cannon", so they are on the same path.
    return GetIdPrefix(id1) == GetIdPrefix(id2);
  }

  public static bool MatchesBooleanOrDontCare(this bool value, BooleanOrDontCare requirement)
  {
    // Any requirement other than DontCare or True is treated as False, so the value must then be
    // false to match.
    if (requirement == BooleanOrDontCare.DontCare)
      return true;
    else if (requirement == BooleanOrDontCare.True)
      return value;
    else
      return !value;
  }

  public static bool NewValueIfWeCare(bool currentValue, BooleanOrDontCare newValue)
  {
    // DontCare keeps the current value; any value other than DontCare or True sets false.
    switch (newValue)
    {
    case BooleanOrDontCare.DontCare :
      return currentValue;
    case BooleanOrDontCare.True :
      return true;
    default :
      return false;
    }                 
  }

  public static string GetIdPrefix(string id)
  {
    // Strips a trailing "-<number>" level suffix. The substring keeps the '-', so "cannon-3" gives
    // "-3", which parses as -3 and leaves "cannon". "a-b" gives "-b", which does not parse, so the
    // id is returned whole. An id with no '-' is also returned unchanged.
    string prefix = id;
    var index = id.LastIndexOf('-');
    if (index >= 0)
    {
      string sub = id.Substring(index, id.Length - index);
      int l;
      if (Int32.TryParse(sub, out l))
        prefix = id.Substring(0, index);
    }
    return prefix;
  }

  public static string GetIdLevel(string idPrefix, int level)
  {
    // Inverse of GetIdPrefix: ("cannon", 3) gives "cannon-3".
    return idPrefix + "-" + level;
  }

  public static EntityTemplate GetFirstLevelOfEntity(EntityTemplate template)
  {
    // Finds the level-1 template sharing the troop's or building's upgrade path id. Returns null
    // for other template types or when no level 1 exists.
    TroopTemplate troop = template as TroopTemplate;
    if (troop != null)
      return Config.Shared.troops.FirstOrDefault(t => t.troopUpgradePath_id == troop.troopUpgradePath_id && t.level == 1);

    BuildingTemplate building = template as BuildingTemplate;
    if (building != null)
      return Config.Shared.buildings.FirstOrDefault(t => t.buildingUpgradePath_id == building.buildingUpgradePath_id && t.level == 1);

    return null;
  }

  public static List<TroopTemplate> GetAllLevelsBelow(TroopTemplate template)
  {
    // Includes the given template's own level. Path membership compares the upgrade path objects
    // with ==, not their ids.
    List<TroopTemplate> all = new List<TroopTemplate>();
    foreach (var troop in Config.Shared.troops)
    {
      if (troop.troopUpgradePath == template.troopUpgradePath && troop.level <= template.level)
        all.Add(troop);
    }

    // Sorts by ascending level, so the first entry is the lowest level found.
    all.Sort(new Comparison<TroopTemplate>((a, b) => a.level - b.level));

    return all;
  }

  public static TimeSpan GetTimeTaken(this BattleResultTO result, bool ignorePreBattleStage = true)
  {
    var timeTaken = TimeSpan.Zero;
    // With no replay or no inputs the result is zero. The last input's tick marks the end of the
    // battle. Example in a headless session: last tick 900 gives 60 s; a first tick of 150
    // subtracts 10 s, giving 50 s.
    if (result.replay != null && result.replay.inputs.Length > 0)
    {
      PlayerInputTO last = result.replay.inputs.Last();
      float timeTakenInSeconds = last.tickNumber * fixedDeltaTime;
      if (ignorePreBattleStage)
      {
        var first = result.replay.inputs.First();
        // With a single input, first and last are the same object, so nothing is subtracted.
        if (first != last)
        {
          timeTakenInSeconds -= first.tickNumber * fixedDeltaTime;
        }
      }
      timeTaken = TimeSpan.FromSeconds(timeTakenInSeconds);
    }
    return timeTaken;
  }

  public static List<Resource> GetRaidedResources(this BattleResultTO resultTo)
  {
    List<Resource> list = new List<Resource>();
    if (resultTo.raided != null)
    {
      foreach (var raided in resultTo.raided.resources)
      {
        // Each raided entry reports mine and storage loot separately; they are summed into one
        // resource per entry. A result with no raided data gives an empty list.
        list.Add(new Resource {type = raided.type, amount = raided.mineAmount + raided.storageAmount});
      }
    }
    return list;
  }

  public static AlliancePortalTemplate GetAlliancePortalLevel(int level)
  {
    return Config.Shared.alliancePortals.FirstOrDefault(p => p.portalLevel == level);
  }

  public static AllianceProjectTemplate GetNextLevel(this AllianceProjectTemplate template)
  {
    // Returns null when no template exists at the next level, for example at the top of the path.
    // GetPreviousLevel below does the same at level 1.
    return Config.Shared.allianceProjects.FirstOrDefault(t => t.upgradePath_id == template.upgradePath_id && t.level == template.level + 1);
  }

  public static AllianceProjectTemplate GetPreviousLevel(this AllianceProjectTemplate template)
  {
    return Config.Shared.allianceProjects.FirstOrDefault(t => t.upgradePath_id == template.upgradePath_id && t.level == template.level - 1);
  }

  public static T PickSeeded<T>(ICollection<T> list, ref int seed)
  {
    // An empty collection gives default(T). A single element is returned without consuming any of
    // the seed.
    if (list.Count == 0)
      return default(T);
    else if (list.Count == 1)
      return list.ElementAt(0);

    // Reads the seed as a mixed-radix number: the remainder picks the element and the quotient is
    // passed back for the next pick. Example: seed 23 over 5 items picks index 3 and leaves seed
    // 4; a second pick over 5 items takes index 4 and leaves 0. A negative seed would give a
    // negative remainder, which is why RandomAllianceFlag makes it positive first.
    int pick = seed % list.Count;
    seed = seed / list.Count;
    return list.ElementAt(pick);
  }

  public static AllianceFlag RandomAllianceFlag(int seed)
  {
    if (seed < 0)
      seed = -seed;

    AllianceFlag flag = new AllianceFlag();
    // The three picks must run in this order and share the same seed variable. Each pick consumes
    // part of the seed, so the same seed always gives the same emblem and colours.
    flag.emblem_id = PickSeeded(Config.Shared.emblems, ref seed).id;
    flag.background_id = PickSeeded(Config.Shared.flagColours, ref seed).id;
    flag.foreground_id = PickSeeded(Config.Shared.flagColours, ref seed).id;
    return flag;
  }

  public static PersonalFlag RandomPersonalFlag(string clide)
  {
    PersonalFlag flag = new PersonalFlag();
    flag.avatar_id = RandomAvatarId(clide);
    return flag;
  }

  public static PersonalFlag RandomPersonalFlag(int seed)
  {
    PersonalFlag flag = new PersonalFlag();
    flag.avatar_id = RandomAvatarId(seed);
    return flag;
  }

  public static string RandomAvatarId(string clide)
  {
    // Without an id, the seed is a Unity random int in [0, 1000000), so the avatar differs from
    // call to call. With an id, the string's hash code is the seed, so the same id gives the same
    // avatar.
    if (string.IsNullOrEmpty(clide))
      return RandomAvatarId(UnityEngine.Random.Range(0, 1000000));
    return RandomAvatarId(clide.GetHashCode());
  }

  public static string RandomAvatarId(int seed)
  {
    // Hidden avatars are never picked. The filter is lazy, so Any, Count and ElementAt each run it
    // again over the avatar list.
    var avatars =Config.Shared.avatars.Where(a => !a.hidden);
    if (!avatars.Any())
      return string.Empty;

    // Example: seed -17 with 5 visible avatars gives 17 % 5 = 2, the third visible avatar. Returns
    // an empty string when no avatar is visible.
    int index = Mathf.Abs(seed) % avatars.Count();
    return avatars.ElementAt(index).id;
  }

  public static PersonalFlag RandomPersonalFlagForFaction(string clide, FactionConfig faction)
  {
    PersonalFlag flag = new PersonalFlag();
    flag.avatar_id = RandomAvatarIdForFaction(clide, faction, false);
    return flag;
  }

  public static string RandomAvatarIdForFaction(string clide, FactionConfig faction, bool allowNeutral)
  {
    if (string.IsNullOrEmpty(clide))
      return RandomAvatarIdForFaction(UnityEngine.Random.Range(0, 1000000), faction, allowNeutral);
    return RandomAvatarIdForFaction(clide.GetHashCode(), faction, allowNeutral);
  }

  public static string RandomAvatarIdForFaction(int seed, FactionConfig faction, bool allowNeutral)
  {
    // Same seeded pick as RandomAvatarId(int), but restricted to avatars that IsAvatarAvailable
    // accepts for the faction.
    var avatars = Config.Shared.avatars.Where(a => IsAvatarAvailable(a, faction, allowNeutral));
    if (!avatars.Any())
      return string.Empty;

    int index = Mathf.Abs(seed) % avatars.Count();
    return avatars.ElementAt(index).id;
  }

  public static bool IsAvatarAvailable(AvatarTemplate avatar, FactionConfig faction, bool allowNeutral)
  {
    // Hidden avatars are always rejected. An avatar with no faction is accepted only when
    // allowNeutral is set. Otherwise the faction ids must match, and the faction argument is read
    // only in that case.
    if (avatar.hidden)
      return false;

    if (avatar.faction == null)
    {
      if (allowNeutral)
        return true;
    }

    return avatar.faction != null && avatar.faction.id == faction.id;
  }

  public static bool IsFemale(PersonalFlag flag, string clide = null)
  {
    // Uses the stored avatar when the flag has one. Otherwise it looks up the avatar that the id's
    // hash code would seed, which for a non-empty id is the same avatar RandomAvatarId(string)
    // assigns. It returns false when neither is available.
    if (flag != null && !string.IsNullOrEmpty(flag.avatar_id))
    {
      var avatar = Config.Shared.GetAvatarById(flag.avatar_id);
      return avatar != null && avatar.female;
    }
    else if (clide != null)
    {
      var avatar = Config.Shared.GetAvatarById(ConfigUtils.RandomAvatarId(clide.GetHashCode()));
      return avatar != null && avatar.female;
    }
    return false;
  } 

  public static PVPBattleConfig FindPvpBattleConfig(int castleLevel, int battleStage)
  {
    PVPBattleConfig matchedCfg = null;

    // Among configs at or below both the castle level and the stage, picks the highest castle
    // level, then the highest stage within it. Example: castle 3, stage 2, configs (2,1), (3,0),
    // (3,2), (3,4). (3,4) is excluded and (3,2) is chosen. Returns null if nothing qualifies.
    foreach (var config in Config.Shared.pvpBattleConfig)
    {
      if (config.castleLevel <= castleLevel && config.battleStage <= battleStage)
      {
        if (matchedCfg == null || config.castleLevel > matchedCfg.castleLevel || (config.castleLevel >= matchedCfg.castleLevel && config.battleStage > matchedCfg.battleStage))
          matchedCfg = config;
      }
    }

    return matchedCfg;
  }

  // Returns the next pvp battle config, or the next one that has a chest if the 
  // immediate next one doesn't have a chest.
  public static PVPBattleConfig FindNextPvpBattleConfigWithChest(int castleLevel, int currentStage)
  {
    PVPBattleConfig next = ConfigUtils.FindPvpBattleConfig(castleLevel, currentStage + 1);
    // If we don't have a chest at this level, look for a higher level that does have a chest...
    if (next != null && next.chest == null)
    {
      // The lambda reads next while this expression is evaluated, before the assignment, so it
      // filters on the first config's castle level and stage. The result is null when no later
      // stage at that castle level has a chest.
      next = Config.Shared.pvpBattleConfig
        .Where(c => c.castleLevel == next.castleLevel && c.battleStage > next.battleStage && c.chest != null)
        .OrderBy(c => c.battleStage)
        .FirstOrDefault();
    }
    return next;
  }

  // For the given castle level returns what winning streak battle is required
  // to be eligible for honour.
  public static int GetStreakWhereHonourAwarded(int castleLevel)
  {
    int streakNumber = 0;
    PVPBattleConfig config;
    // Keep incrementing the streak number, stopping when we hit a streak that awards
    // honour. This assumes honour isn't awarded on consequtive battles - not really
    // an unreasonable assumption.
    while ((config = Config.Shared.pvpBattleConfig.FirstOrDefault(c => c.castleLevel == castleLevel && c.battleStage == streakNumber)) != null)
    {
      if (config.attackLossHonor > 0)
        break;
      ++streakNumber;
    }
    return streakNumber;
  }

  public static bool MatchesClientContext(BuildingSelector selector, BuildingSelector clientContextSelector)
  {
    // Both selectors are serialized for the log line before the null checks below.
    Logger.InfoCh("actions", string.Format("Testing selector {0} against client context {1}", RakshaJson.Serialize(selector) as object, JsonWriter.Serialize(clientContextSelector) as object));
    // Exactly one null means no match, and both null means a match. A null upgradePath, a DontCare
    // flag or a null level range on the selector each act as a wildcard. A set level range
    // requires the client's range to lie inside it.
    if ((selector == null) != (clientContextSelector == null))
      return false;
    return selector == null ||
    (
        (selector.upgradePath == null || selector.upgradePath_id == clientContextSelector.upgradePath_id)
        && (selector.underConstruction == clientContextSelector.underConstruction || selector.underConstruction == BooleanOrDontCare.DontCare)
        && (selector.readyToFinish == clientContextSelector.readyToFinish || selector.readyToFinish == BooleanOrDontCare.DontCare)
        && (selector.levelRange == null || (clientContextSelector.levelRange.min >= selector.levelRange.min && clientContextSelector.levelRange.max <= selector.levelRange.max))
    );
  }

  #region Environment string

  private static int MatchesEnv(
    string serverEnv,
    string clientEnv,
    DevicePlatform platform,
    string envGroup
  )
  {
    // Scores how well an entry fits the running build. The base score is 1, and each field that is
    // set and matches adds 1. Any field that is set but does not match returns 0, and empty fields
    // add nothing. Example: an entry with only the current environment set scores 2.
    int score = 1;

    if (serverEnv == EnvironmentPrefs.environment)
      score++;
    else if (!string.IsNullOrEmpty(serverEnv))
      return 0;

    if (envGroup == AppConfig.Selected().group)
      score++;
    else if (!string.IsNullOrEmpty(envGroup))
      return 0;

    // For the build env field, only "ptr" counts as a match.
    if (clientEnv == "ptr")
      score++;
    else if (!string.IsNullOrEmpty(clientEnv))
      return 0;

    // UnknownPlatform acts as the wildcard, and only Android counts as a match.
    if (platform != DevicePlatform.UnknownPlatform)
      if (platform == DevicePlatform.Android)
        score++;
      else
        return 0;

    return score;
  }

  public static string Resolve(this ICollection<EnvironmentString> envs, string def = null)
  {
    // The highest-scoring entry wins. Because the comparison is strict, the first of tied entries
    // is kept. An empty collection, or one where every entry scores 0, returns def. Example: a
    // bare entry (score 1) and one matching the environment (score 2) resolve to the second. The
    // four overloads below work the same way.
    int max = 0;
    foreach (EnvironmentString env in envs)
    {
      int score = MatchesEnv(env.environment, env.buildEnv, env.platform, env.envGroup);

      if (score > max) {
        max = score;
        def = env.value;
      }
    }

    return def;
  }

  public static bool Resolve(this ICollection<EnvironmentBool> envs, bool def = false)
  {
    int max = 0;
    foreach (EnvironmentBool env in envs)
    {
      int score = MatchesEnv(env.environment, env.buildEnv, env.platform, env.envGroup);

      if (score > max) {
        max = score;
        def = env.value;
      }
    }

    return def;
  }

  public static long Resolve(this ICollection<EnvironmentLong> envs, long def = 0)
  {
    int max = 0;
    foreach (EnvironmentLong env in envs)
    {
      int score = MatchesEnv(env.environment, env.buildEnv, env.platform, env.envGroup);

      if (score > max) {
        max = score;
        def = env.value;
      }
    }

    return def;
  }

  public static int Resolve(this ICollection<EnvironmentInt> envs, int def = 0)
  {
    int max = 0;
    foreach (EnvironmentInt env in envs)
    {
      int score = MatchesEnv(env.environment, env.buildEnv, env.platform, env.envGroup);

      if (score > max) {
        max = score;
        def = env.value;
      }
    }

    return def;
  }

  public static int Resolve(this ICollection<EnvironmentSeconds> envs, int def = 0)
  {
    int max = 0;
    foreach (EnvironmentSeconds env in envs)
    {
      int score = MatchesEnv(env.environment, env.buildEnv, env.platform, env.envGroup);

      if (score > max) {
        max = score;
        def = env.value;
      }
    }

    return def;
  }

  #endregion

  public static string GetChestName(string chestId)
  {
    var clientChest = Config.Shared.GetClientChestById(chestId);
    // Uses the faction-specific chest name when one exists. Otherwise it translates the key
    // "<chestId>-name".
    var chestDetails = clientChest == null ? null : FactionUtils.CreateChestDetailsForFaction(clientChest);
    return Lang.Tran(chestDetails != null && !string.IsNullOrEmpty(chestDetails.name) ? chestDetails.name : chestId + "-name");
  }

  public static bool CanAggregate(BaseReward o1, BaseReward o2)
  {
    // Currency rewards aggregate only when both type and amount are equal. Boosters and chests
    // need the same id. Any other pair of reward types never aggregates.
    if (o1 is CurrencyReward && o2 is CurrencyReward)
    {
      Resource r1 = (o1 as CurrencyReward).resource, r2 = (o2 as CurrencyReward).resource;
      return r1.type == r2.type && r1.amount == r2.amount;
    }
    else if (o1 is BattleBoosterReward && o2 is BattleBoosterReward)
    {
      var t1 = o1 as BattleBoosterReward;
      var t2 = o2 as BattleBoosterReward;
      return t1.boost_id == t2.boost_id;
    }
    else if (o1 is ChestReward && o2 is ChestReward)
    {
      var c1 = o1 as ChestReward;
      var c2 = o2 as ChestReward;
      return c1.chestId_id == c2.chestId_id;
    }
    return false;
  }

  public static bool CanAggregateWithSource(BaseReward o1, BaseReward o2)
  {
    // Rewards from different source types never aggregate, even if CanAggregate would allow it.
    if (o1.sourceType != o2.sourceType)
      return false;

    return CanAggregate(o1, o2);
  }

  public static int DonationChunkAmount(this AllianceProjectTemplate template)
  {
    // Rounds up so the chunks cover the whole cost. Example: 1000 over 3 chunks is 333.33, which
    // gives 334. A null template or a null required resource gives 0.
    return template != null && template.resourceRequired != null ? Mathf.CeilToInt((float) template.resourceRequired.amount / (float) template.donationChunks) : 0;
  }

  public static bool IsScheduled(this ShopCategoryItem item)
  {
    // An item is scheduled only when it has a positive cooldown and a non-empty item id.
    return item.scheduledCoolDownInHours > 0 && !string.IsNullOrEmpty(item.itemId);
  }

  public static int GetRoosterCountForShopCategory(ShopCategory category)
  {
    // A category whose own requirement fails counts nothing.
    if (category == null || !Requirements.Eval(category.requirement))
      return 0;

    var count = 0;
    var profile = Session.Instance.Profile;
    // One context is shared by every item; GetRoosterCountForItem overwrites its Target each time.
    var context = new RequirementContext(profile);

    category.ForEachItemMeetingCondition(
      item => true,
      item => {
        count += GetRoosterCountForItem(item, context, profile);
      }
    );

    return count;
  }

  private static int GetRoosterCountForItem(ShopCategoryItem shopCategoryItem, RequirementContext context, UserProfile profile)
  {
    // A visible building with no premium cost counts when its requirements pass, or fail only on
    // cost, and then returns without checking the chest. Hidden or premium-priced buildings fall
    // through to the chest check.
    var building = shopCategoryItem.building;
    if (building != null && !building.GetTags().Contains("hidden"))
    {
      if (!ArrayUtils.Exists(building.costs, res => res.type == ResourceType.Premium))
      {
        context.Target = building;
        var result = Requirements.EvalBuilding(context);
        if (result.Passed || result.IsCostRelatedRequirementOnly())
          return 1;
        return 0;
      }
    }
    
    var chest = shopCategoryItem.chest;
    // A chest counts only when it is scheduled and the profile reports it ready now.
    if (chest != null && shopCategoryItem.IsScheduled() &&
        profile.ScheduledItems.IsItemReady(shopCategoryItem))
      return 1;

    return 0;
  }

  public static List<KeyValuePair<ShopCategoryItem, DateTime>> GetTimesWhenFreeCrystalsBecomeAvailable(UserProfile profile)
  {
    var result = new List<KeyValuePair<ShopCategoryItem, DateTime>>();

    // Only the first category holding any chest is searched. Ready chests are skipped, so the list
    // holds only chests still on cooldown, each paired with its next available time.
    var category = GetChestShopCategory();
    if (category != null)
    {
      category.ForEachItemMeetingCondition(
        item => item.chest != null && item.IsScheduled(),
        item => {
          if (!profile.ScheduledItems.IsItemReady(item))
          {
            DateTime when = profile.ScheduledItems.GetNextAvailableTime(item);
            result.Add(new KeyValuePair<ShopCategoryItem, DateTime>(item, when));
          }
        }
      );
    }

    return result;
  }

  public static int GetRoosterCountForChestShopCategory()
  {
    var category = GetChestShopCategory();
    if (category != null)
      return GetRoosterCountForShopCategory(category);

    return 0;
  }

  public static ShopCategory GetChestShopCategory(string chestId = "")
  {
    // Categories are tried in config order. An empty chestId matches any chest, and null is
    // returned when no category holds a matching chest.
    foreach (var category in Config.Shared.shopCategories)
    {
      ShopCategoryItem match = category.GetFirstItemMeetingCondition(
          item => item.chest != null && (string.IsNullOrEmpty(chestId) || item.chest.id == chestId)
      );

      if (match != null)
        return category;
    }

    return null;
  }

  public static ShopCategory GetIAPShopCategory()
  {
    foreach (var category in Config.Shared.shopCategories)
    {
      // Returns the first category holding any in-app purchase bundle, or null.
      ShopCategoryItem match = category.GetFirstItemMeetingCondition(item => item.inAppPurchaseBundle != null);
  
      if (match != null)
        return category;
    }
 
    return null;
  }

  public static Color? GetRoleColor(AllianceRole role)
  {
    // Returns null when the role has no colour string.
    var hex = role.color;
    if (!string.IsNullOrEmpty(hex))
    {
      var color = StringUtils.GetColorFromHexString(hex);
      return color;
    }
    return null;
  }

  public static string GetRoleBonusDescription(AllianceRole role)
  {
    Alliance alliance = Session.Instance.MyAlliance;
    // Reads the session's current alliance, so it must be called while the player has one.
    var pairs = alliance.Projects.GetProjectStatusPairs();

    // Only projects whose current state is complete and whose template carries perks are
    // considered.
    List<AllianceProjectTemplate> completedProjectsWithPerks = pairs.FindAll(p => p.Current != null && p.Current.Complete && p.Current.Template.perks != null && p.Current.Template.perks.Length > 0)
      .ConvertAll(a => a.Current.Template);

    foreach (var completedProjectWithPerk in completedProjectsWithPerks)
    {
      foreach (var perk in completedProjectWithPerk.perks)
      {
        if (perk != null && perk.requirement != null)
        {
          List<AllianceRoleRequirement> requirements = new List<AllianceRoleRequirement>();

          // A perk's requirement may be one role requirement, or a combinator whose referenced
          // requirement ids are looked up and filtered down to role requirements. The first perk
          // naming this role wins; with none, the result is an empty string.
          if (perk.requirement is AllianceRoleRequirement)
          {
            requirements.Add(perk.requirement as AllianceRoleRequirement);
          }
          else if (perk.requirement is RequirementCombinator)
          {
            var combinator = (perk.requirement as RequirementCombinator);
            foreach (var combinedRequirementId in combinator.requirements_id)
            {
              var roleRequirement = Config.Shared.GetRequirementById(combinedRequirementId) as AllianceRoleRequirement;
              if (roleRequirement != null)
                requirements.Add(roleRequirement);
            }
          }

          if (requirements.Any(r => r.role_id == role.id))
            return GetLocalisedPerk(perk);
          
        }
      }
    }

    return string.Empty;
  }

  public static string GetLocalisedPerk(PerkTemplate perk)
  {
    string result = string.Empty;
    // Perks other than ValueModifierPerk give an empty string.
    if (perk != null && perk is ValueModifierPerk)
    {
      ValueModifierPerk valuePerk = perk as ValueModifierPerk;
      // The name key is "perk-<type>-name", falling back to the lowercased type name. The
      // description template falls back to "[PerkName] +[PerkValue]%".
      string perkName = Lang.Tran("perk-" + valuePerk.perkType + "-name", valuePerk.perkType.ToString().ToLower());
      Dictionary<string, string> replacements = new Dictionary<string, string> { { "PerkName", perkName }, { "PerkValue", StringUtils.Percent(valuePerk.value) } };
      result = Lang.Tran("perk-" + valuePerk.perkType + "-desc", replacements, "[PerkName] +[PerkValue]%");
    }
    return result;
  }

  public static void SetRaritySpriteColour(UISprite raritySprite, Rarity rarity)
  {
    if (raritySprite != null)
    {
      raritySprite.color = CmsConverter.ParseColor(rarity.colour);
    }
  }

  public static void TrackEventForAward(string eventName, string duplicateTroop = null)
  {
    // Without a reward, the duplicate-troop branch of the main overload builds the event.
    TrackEventForAward(eventName, (BaseReward) null, duplicateTroop);
  }

  public static void TrackEventForAward(string eventName, RewardTO reward)
  {
    // Unwraps the transfer object to its reward template. A null reward is passed on as null.
    TrackEventForAward(eventName, reward == null ? null : reward.rewardTemplate);
  }

  public static void TrackEventForAward(string eventName, BaseReward reward, string duplicateTroop = null)
  {
    string itemName = string.Empty;
    // The quantity defaults to 1 for reward types that have no count of their own.
    int itemQuantity = 1;
    string currencyType = string.Empty;
    string itemGroup = string.Empty;
    if (reward != null)
    {
      itemGroup = reward.sourceType.ToString();
      if (reward is AllianceRoleReward)
      {
        itemName = (reward as AllianceRoleReward).role_id;
      }
      else if (reward is BattleBoosterReward)
      {
        itemName = (reward as BattleBoosterReward).boost_id;
      }
      else if (reward is BuildingReward)
      {
        itemName = (reward as BuildingReward).building_id;
      }
      else if (reward is ChestReward)
      {
        itemName = (reward as ChestReward).chestId_id;
        itemQuantity = (reward as ChestReward).quantity;
      }
      else if (reward is CurrencyReward)
      {
        itemName = (reward as CurrencyReward).resource.type.ToString();
        itemQuantity = (reward as CurrencyReward).resource.amount;
      }
      else if (reward is LeagueLevelReward)
      {
        itemName = "LeagueLevel" + (reward as LeagueLevelReward).level;
      }
      else if (reward is PlayerNameChangeReward)
      {
        itemName = "NameChange";
        itemQuantity = (reward as PlayerNameChangeReward).changes;
      }
      else if (reward is TroopUnlockReward)
      {
        itemName = (reward as TroopUnlockReward).troopUpgradePath_id;
      }
    }
    else if (!string.IsNullOrEmpty(duplicateTroop))
    {
      // Used only when there is no reward. It reports the spark amount granted for a duplicate
      // unlock, and keeps quantity 1 when the upgrade path is not found.
      TroopUpgradePath dupTroop = Config.Shared.GetTroopUpgradePathById(duplicateTroop);
      if (dupTroop != null)
      {
        itemQuantity = dupTroop.sparkOnDuplicateUnlock;
      }
      itemName = "duplicate-troop";
      currencyType = "Spark";
      itemGroup = "resource";
    }

    Dictionary<string, string> eventParameters = new Dictionary<string, string>
    {
      {"ig_item_group", itemGroup},
      {"ig_item", itemName},
      {"ig_item_quantity", itemQuantity.ToString()}
    };

    if (!string.IsNullOrEmpty(currencyType))
      eventParameters["ig_item_currency_type"] = currencyType;

    // Chest-sourced rewards also record the chest id as the spent item, with quantity "1".
    if (reward != null && reward.sourceType == RewardSourceType.Chest)
    {
      eventParameters["ig_currency_type_spend"] = reward.sourceId;
      eventParameters["ig_currency_quantity_spend"] = "1";
    }

    Analytics.TrackEvent(eventName, eventParameters);
  }

  public static bool IsTroopUpgradeAvailableRightNow(UserProfile profile, TroopTemplate troop)
  {
    // Checks affordability only; no other upgrade requirement is tested.
    return profile.Resources.CanAfford(troop.costs);
  }

  public static int GetPoolSize(AssetPoolConfig poolConfig)
  {
    // A null config gives 0. Low-performance devices use the low-LOD pool size.
    return poolConfig == null ? 0 : (WolfDevice.IsLowPerformance ? poolConfig.sizeLowLOD : poolConfig.sizeHighLOD);
  }

  public static void ShowQuest(this QuestTemplate template)
  {
    Session.Instance.Actions.Run(template.showActions);
  }

  public static BuildingTemplate GetBuildingLevel(this BuildingUpgradePath upgradePath, int level)
  {
    // A null upgrade path makes the condition always false, so the result is null.
    return Config.Shared.buildings.FirstOrDefault(troop => upgradePath != null && troop.buildingUpgradePath_id == upgradePath.id && troop.level == level);
  }

  public static BuildingTemplate GetMaxBuildingLevel(this BuildingUpgradePath upgradePath)
  {
    // An empty list leaves max null and skips the loop, so null is returned. Among equal levels
    // the first one is kept.
    List<BuildingTemplate> list = Config.Shared.buildings.Where(t => t.buildingUpgradePath_id == upgradePath.id).ToList();
    BuildingTemplate max = list.FirstOrDefault();
    foreach (BuildingTemplate template in list)
    {
      if (template.level > max.level)
        max = template;
    }
    return max;
  }

  public static BuildingTemplate GetNextLevel(this BuildingTemplate buildingTemplate)
  {
    // Returns null for a null template, a template with no path, or the top level. Path membership
    // compares path objects with ==.
    return buildingTemplate == null || buildingTemplate.buildingUpgradePath == null ? null : Config.Shared.buildings.FirstOrDefault(building => building.buildingUpgradePath == buildingTemplate.buildingUpgradePath && building.level == buildingTemplate.level + 1);
  }

  public static ShopChestItem GetShopChestItem(this ClientChestTemplate clientChest)
  {
    if (clientChest != null)
    {
      // Returns the shop chest of the first item, by category order, whose chest ids include this
      // client chest's id. Returns null when none does or the client chest is null.
      foreach (ShopCategory category in Config.Shared.shopCategories)
      {
        ShopCategoryItem match = category.GetFirstItemMeetingCondition(item =>
        {
          if (item.chest != null)
            foreach (var id in  item.chest.chestIds)
             if (id == clientChest.chest)
                return true;
         
          return false;
        });
        
        if (match != null)
          return match.chest;
      }
    }

    return null;
  }

  public static int GetItemCount(this ShopCategory shopCategory)
  {
    int count = 0;
    // Counts loose items plus the items of every group.
    count += shopCategory.items.Length;
    foreach (ShopCategoryGroupItem groupItem in shopCategory.groupItems)
      count += groupItem.items.Length;

    return count;
  }

  public static bool HasItemMeetingCondition(this ShopCategory shopCategory, Func<ShopCategoryItem, bool> Condition)
  {
    // Array.Find returns null when nothing matches, so this finds the first group holding a
    // matching item. Grouped items are checked before loose ones.
    if (Array.Find(shopCategory.groupItems, delegate(ShopCategoryGroupItem x) {
      return (Array.Find(x.items, y => Condition(y)) != null);
    }) != null)
      return true;

    if (Array.Find(shopCategory.items, y => Condition(y)) != null)
      return true;

    return false;
  }

  public static ShopCategoryItem GetFirstItemMeetingCondition(this ShopCategory shopCategory, Func<ShopCategoryItem, bool> Condition)
  {
    // Grouped items are searched before loose items, so a match inside a group wins over a loose
    // one.
    foreach (ShopCategoryGroupItem groupItem in shopCategory.groupItems)
      foreach (ShopCategoryItem item in groupItem.items)
        if (Condition(item))
          return item;

    foreach (ShopCategoryItem item in shopCategory.items)
      if (Condition(item))
        return item;

    return null;
  }

  public static void ForEachItemMeetingCondition(this ShopCategory shopCategory, Func<ShopCategoryItem, bool> Condition, Action<ShopCategoryItem> ItemAction)
  {
    // Visits matching items in the same order as GetFirstItemMeetingCondition: groups first, then
    // loose items.
    foreach (ShopCategoryGroupItem groupItem in shopCategory.groupItems)
      foreach (ShopCategoryItem item in groupItem.items)
        if (Condition(item))
          ItemAction(item);

    foreach (ShopCategoryItem item in shopCategory.items)
      if (Condition(item))
        ItemAction(item);
  }

  public static void TryBuy(this ClientChestTemplate chest)
  {
    // Does nothing when the chest is not sold in any shop category. The purchase command starts
    // only after the cost action reports success.
    var shopChest = chest.GetShopChestItem();
    if (shopChest != null)
    {
      Requirements.Act(shopChest.cost, result =>
      {
        if (result.Success)
          BuyChestCommand.StartCoroutine(shopChest, string.Empty);
      });
    }
  }

  public static Vector3 ToUnityVector(this Vector3f i)
  {
    return new Vector3(i.x, i.y, i.z);
  }

  public static ResourceTemplate GetResourceTemplateByType(this GameConfig config, ResourceType type)
  {
    // Returns the first template of the type, or null when none exists.
    return config.resourceTemplates.FirstOrDefault(t => t.type == type);
  }

  public static ResourceTemplate GetResourceTemplateByType(ResourceType type)
  {
    return GetResourceTemplateByType(Config.Shared, type);
  }

  public static bool IsFromSupplyDrop(this BaseReward reward)
  {
    bool result = false;
    // Without loaded config, a reward is never treated as from a supply drop.
    if (Config.Shared != null)
    {
      ClientChestTemplate chest = Config.Shared.GetClientChestById(reward.sourceId);
      result = chest != null && chest.supplyDrop;
    }
    return result;
  }

  public static int? GetUsersCurrentTechniqueLevel(this TroopTemplate template)
  {
    // Null means there is no session profile, or the profile has no entry for this troop's upgrade
    // path.
    int? usersLevel = null;
    if (Session.HasProfile)
    {
      TroopLevelTO troopLevelTO = Session.Instance.Profile.Troops.GetTroopLevelByUpgradePathId(template.troopUpgradePath_id);
      if (troopLevelTO != null)
      {
        usersLevel = troopLevelTO.techniqueLevel;

        // A stored technique level of 0 is reported as 1, so callers never see level 0.
        if (usersLevel == 0 && usersLevel.HasValue)
          usersLevel = 1;
      }
    }
    return usersLevel;
  }

  /// <summary>
  /// Natural, human, alphanumeric string comparer. 
  /// Returns negative number if aStr is before bStr, 
  /// zero if aStr and bStr are equal, and positive if aStr is after bStr.
  /// </summary>
  /// <param name="aStr">The first string to be compared.</param>
  /// <param name="bStr">The second string to be compared.</param>
  /// <returns>Number representing how the strings should be be sorted.</returns>
  public static int NaturalSortCompare(string aStr, string bStr)
  {
    int a = 0, b = 0;
    int diff = 0;
    char[] aArr = aStr.ToCharArray(), bArr = bStr.ToCharArray();

    // Walks both strings in step and stops at the first difference or when either runs out.
    // Example: "file9" vs "file10" matches "file", then compares 9 with 10 as numbers and gives
    // -1.
    while (diff == 0 && a < aArr.Length && b < bArr.Length)
    {
      if (char.IsDigit(aArr[a]) && char.IsDigit(bArr[b]))
      {
        //compare numbers
        int aEnd = Array.FindIndex(aArr, a, c => !char.IsDigit(c));
        if (aEnd == -1)
          aEnd = aArr.Length;
        int bEnd = Array.FindIndex(bArr, b, c => !char.IsDigit(c));
        if (bEnd == -1)
          bEnd = bArr.Length;

        //len(strAAsNum) == 5 and len(strBAsNum) == 20 
        //and int.MaxValue == 2147483647 and Int32.Parse("99999999999999999999") = 2147483647.
        //So, Int64 here is used to avoid overflow.
        diff =
          Math.Sign(
            Int64.Parse(aStr.Substring(a, aEnd - a)) -
            Int64.Parse(bStr.Substring(b, bEnd - b))
          );

        // Both indexes jump past their digit runs, so "a01" and "a1" compare equal at this point.
        a = aEnd;
        b = bEnd;
      }
      else
      {
        //compare chars
        diff = char.ToLower(aArr[a++]) - char.ToLower(bArr[b++]);
      }
    }

    // When one string is a prefix of the other, the longer string sorts after the shorter one.
    if (diff == 0)
    {
      if (a < aArr.Length)
        diff = 1;
      if (b < bArr.Length)
        diff = -1;
    }

    return diff;
  }
}
