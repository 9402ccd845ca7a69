/*
 * ContestUtils groups rank-sorted items into reward buckets and works out positions, totals, final
 * end times and league labels. UserContests keeps one stage handler per contest type, created
 * lazily on first access. It replaces a handler whenever a server state names a stage the current
 * one cannot handle, then raises StageChanged. Live updates replace handlers through
 * TransitionLiveFrom, while load-time updates only call UpdateState. Poll, battle, alliance and
 * HUD calls fan out to every handler over a snapshot. League change notifications are held per
 * contest id until they are consumed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using com.torvinex.wolf.commands;

public static class ContestUtils
{
    /// <summary>
    /// Item index i stands for rank i+1. Example: items A,B,C with reward X for ranks 1–2 and Y for
    /// rank 3 give buckets [A,B] with X (MinRank 0, MaxRank 1) and [C] with Y (2,2). MinRank and
    /// MaxRank hold zero-based indexes.
    /// </summary>
    public static List<RewardBucket<Item>> GenerateRewardBucket<Item>(Item[] sortedItems, BaseReward[] rewardsArr)
    {
        int rank, i, n;
        BaseReward r;
        int itemCount = sortedItems.Length;
        List<BaseReward>[] sortedRewardsPerRank = new List<BaseReward>[itemCount];

        for (i = 0; i < itemCount; i++)
        {
            sortedRewardsPerRank[i] = new List<BaseReward>();
        }
        for (i = 0, n = rewardsArr.Length; i < n; i++)
        {
            r = rewardsArr[i];
            for (rank = r.minRank; rank <= r.maxRank; rank++)
            {
                int idx = rank - 1; // adjust to index
                // Ranks below 1 or beyond the item count are dropped.
                if (idx >= 0 && idx < itemCount)
                {
                    // multiple rewards can go into one bucket
                    sortedRewardsPerRank[idx].Add(r);
                }
            }
        }

        List<RewardBucket<Item>> buckets = new List<RewardBucket<Item>>();
        RewardBucket<Item> bucket = null;
        List<BaseReward> previousRewards = null;

        // in one pass, go through the reward groups
        // groups can share the same rewards
        // to simplify iteration at runtime, pre-group (bucket) shared rewards
        for (i = 0; i < itemCount; i++)
        {
            List<BaseReward> currentRewards = sortedRewardsPerRank[i];
            // Rewards are added in rewardsArr order, so SequenceEqual merges adjacent ranks that
            // have identical reward sets. Equal sets that are not adjacent get separate buckets.
            // Adjacent ranks with no rewards share one bucket with an empty list.
            if (previousRewards != null && currentRewards.SequenceEqual(previousRewards))
            {
                // append items to existing bucket
                bucket.Items.Add(sortedItems[i]);
                bucket.MaxRank = i;
            }
            else
            {
                // create new bucket
                bucket = new RewardBucket<Item>();
                bucket.Rewards = currentRewards;
                bucket.Items = new List<Item>();
                bucket.Items.Add(sortedItems[i]);
                bucket.MinRank = i;
                bucket.MaxRank = i;
                buckets.Add(bucket);
                previousRewards = currentRewards;
            }
        }

        return buckets;
    }

    public static List<List<Item>> RewardBucketToSectionList<Item>(List<RewardBucket<Item>> list)
    {
        var itemsList = new List<List<Item>>();
        foreach(var bucket in list)
        {
            // Copies each bucket's list, so changes to the result leave the buckets untouched.
            itemsList.Add(new List<Item>(bucket.Items));
        }
        return itemsList;
    }
    
    /// <summary>
    /// Gives a one-based position. With buckets of 2 and 3 items, an item at index 1 of the second
    /// bucket is 1+2+1 = 4. An item that is not found gives total+1.
    /// </summary>
    public static int FindPosition<Item>(List<RewardBucket<Item>> list, Item item)
    {
        int position = 1;
        foreach(var bucket in list)
        {
            int index = bucket.Items.IndexOf(item);
            if (index >= 0)
            {
                position += index;
                break;
            }
            position += bucket.Items.Count;
        }
        return position;
    }

    public static int GetTotal<Item>(List<RewardBucket<Item>> list)
    {
        int total = 0;
        foreach(var bucket in list)
        {
            total += bucket.Items.Count;
        }
        return total;
    }

    /// <summary>
    /// Starts from the current expiry, or from now when the stage has no duration, and adds every
    /// later stage's duration in template order. Example: expiry 12:00 and later durations of 3600
    /// and 0 give 13:00. Gives MaxValue without a stage template.
    /// </summary>
    public static DateTime CalcFinalEndTime(ContestStageBase contest)
    {
        if (contest.StageTemplate != null)
        {
            DateTime time;
            if (ConfigUtils.Resolve(contest.StageTemplate.envDurationSeconds, 0) > 0) {
                time = contest.ExpireTime;
            }
            else {
                time = ServerTime.Instance.GetCurrentTime();
            }

            ContestStage[] stages = contest.ContestTemplate.stages;
            int currentStageIndex = Array.FindIndex(stages, s => s == contest.StageTemplate);
            if (currentStageIndex >= 0)
            {
                for (int i = currentStageIndex+1; i < stages.Length; ++i)
                {
                    ContestStage stage = stages[i];
                    if (ConfigUtils.Resolve(stage.envDurationSeconds, 0) > 0) {
                        time = time.AddSeconds(ConfigUtils.Resolve(stage.envDurationSeconds, 0));
                    }
                }
            }
            return time;
        }
        return DateTime.MaxValue;
    }


    public static string GetPersonalLeagueName(int leagueNum)
    {
        // For league 3 the key is tournament-3.
        string leagueKey = "tournament-" + leagueNum;
        return Lang.Tran(leagueKey, "Tournament " + leagueNum);
    }

    public static string GetAllianceLeagueName(int leagueNum)
    {
        string leagueKey = "league-" + leagueNum;
        return Lang.Tran(leagueKey, "League " + leagueNum);
    }

    public static UnityAsset GetAllianceLeagueIcon(int leagueNum)
    {
        UnityAsset[] icons = Config.UIConfig.kingdomLeagueIcons;
        // Null when no icons are configured or leagueNum is past the end.
        return icons != null && icons.Length > leagueNum ? icons[leagueNum] : null;
    }
}

public class RewardBucket<Item>
{
    public int MinRank;
    public int MaxRank;
    public List<BaseReward> Rewards = new List<BaseReward>();
    public List<Item> Items = new List<Item>();

    /// <summary>
    /// MinRank and MaxRank are inclusive, so indexes 0 to 1 give 2.
    /// </summary>
    public int MaxCount { get { return MaxRank + 1 - MinRank; } }
}

public class UserContests : PlayerComponent
{
    public event Action<ContestType> StageChanged;
    public event Action<string> NewLeagueChangeNotification;

    /// <summary>
    /// One handler per contest type; entries are replaced rather than changed when the stage
    /// changes.
    /// </summary>
    readonly Dictionary<ContestType, ContestStageBase> stagesByType = new Dictionary<ContestType, ContestStageBase>();

    // bookkeeping:
    private Alliance alliance;
    /// <summary>
    /// A later notification for the same contest id overwrites an unconsumed earlier one.
    /// </summary>
    private readonly Dictionary<string, AllianceLeagueChangeTO> unshownLeagueChangeNotifications = new Dictionary<string, AllianceLeagueChangeTO>();

    public override void SetParent(PlayerProfile profile)
    {
        base.SetParent(profile);
        // The starting alliance is recorded so HandleAllianceMembershipChanged can detect a real
        // change.
        alliance = base.Profile.Alliance;
        profile.AllianceMembershipChanged += HandleAllianceMembershipChanged;

        // pre-initialize elite mode with no contest info
        Get(ContestType.EliteMode);
    }

    // accessors:
    public ContestStageBase Get(ContestType type)
    {
        if (!stagesByType.ContainsKey(type))
        {
            // Missing types get a handler for the shared None stage and no contest template.
            stagesByType[type] = ContestHandlersMapping.Create(this, type, NoneStageTemplate, null);
        }
        return stagesByType[type];
    }

    /// <summary>
    /// These casts with as give null whenever the stored handler is not of that class.
    /// </summary>
    public WarContestStage War { get { return Get(ContestType.War) as WarContestStage; } }
    public PersonalTournamentStage PersonalTournament { get { return Get(ContestType.PersonalTournament) as PersonalTournamentStage; } }
    public KingdomLeagueStage KingdomLeague { get { return Get(ContestType.KingdomLeague) as KingdomLeagueStage; } }
    public EliteModeStage EliteMode { get { return Get(ContestType.EliteMode) as EliteModeStage; } }
    // logic:
    public void PopulateFromTOs(ContestTO[] contests)
    {
        // when war is also present, process the kingdom league first
        int kingdomIndex = FindContestTypeIndex(contests, ContestType.KingdomLeague);
        // Kingdom League is moved to the front only when it is not already first and a war is
        // present. The swap changes the caller's array: [War, Kingdom] becomes [Kingdom, War].
        if (kingdomIndex > 0)
        {
            int warIndex = FindContestTypeIndex(contests, ContestType.War);
            if (warIndex >= 0) // war available
            {
                var warSwapTemp = contests[kingdomIndex];
                contests[kingdomIndex] = contests[0];
                contests[0] = warSwapTemp;
            }
        }

        foreach (ContestTO state in contests)
        {
            // Load period: new handlers get UpdateState only, and the old handlers are not
            // notified.
            UpdateState(state, ContestStateUpdatePeriod.Load);
        }
    }

    /// <summary>
    /// Entries whose template id is unknown never match.
    /// </summary>
    private int FindContestTypeIndex(ContestTO[] contests, ContestType type) {
        if (contests == null) {
            return -1;
        }

        for (int i=0;i<contests.Length;++i) {
            ContestTO contestTO = contests[i];
            ContestTemplate contestTemplate = Config.Shared.GetContestById(contestTO.contestTemplateId);
            if (contestTemplate != null && contestTemplate.type == type) {
                // found it!
                return i;
            }
        }

        return -1;
    }

    private ContestTO FindContestType(List<ContestTO> contests, ContestType type) {
        return contests.Find((ContestTO c) => {
        ContestTemplate contestTemplate = Config.Shared.GetContestById(c.contestTemplateId);
        return (contestTemplate != null && contestTemplate.type == type);
        });
    }

    public void UpdateState(ContestTO state, ContestStateUpdatePeriod period)
    {
        if (state == null)
        {
            return;
        }

        ContestStage stageTemplate = null;

        ContestTemplate contest = Config.Shared.GetContestById(state.contestTemplateId);
        if (contest != null)
        {
            // An unknown stage id is logged and falls through to the None template, so the contest
            // is handled as having no stage.
            var foundStage = contest.stages.FirstOrDefault(s => s.id == state.contestStage);
            if (foundStage != null)
            {
                stageTemplate = foundStage;
            }
            else
            {
                Logger.ErrorCh("contests", ErrorCodes.InvalidContestConfig, "Contest stage id " + state.contestStage + " for " + contest.id + " does not exist...");
            }
        }
        else {
            Logger.ErrorCh("contests", ErrorCodes.InvalidContestConfig, "Contest id " + state.contestTemplateId + " does not exist...");
            // An unknown contest id leaves every handler as it was.
            return;
        }

        ContestType contestType = contest.type;
        if (contestType == ContestType.ContestTypeUnknown) {
            return;
        }

        if (stageTemplate == null)
        {
            stageTemplate = NoneStageTemplate;
        }

        ContestStageBase stage = Get(contestType);

        // The same template object keeps the handler and only refreshes its state.
        if (stage.CanHandleStage(stageTemplate))
        {
            Logger.InfoCh("contests", "UpdateState for", contestType, "@", stageTemplate.id, ": continue current stage handler: " + stage);
            stage.UpdateState(state);
        }
        else
        {
            ContestStageBase oldHandler = stage;
            stage = ContestHandlersMapping.Create(this, contestType, stageTemplate, contest);
            if (stage == null)
            {
                // If no handler is created, the old one stays registered.
                return;
            }
            stagesByType[contestType] = stage;

            Logger.InfoCh("contests", "UpdateState for", contestType, "@", stageTemplate.id, ": new stage handler: " + stage + " from " + oldHandler);
            // Only a Live update runs TransitionLiveFrom, which also makes the old handler raise
            // TransitionedOut.
            if (period == ContestStateUpdatePeriod.Live)
            {
                stage.TransitionLiveFrom(oldHandler, state);
            }
            else
            {
                stage.UpdateState(state);
            }

            // StageChanged fires only when a handler is replaced, not on refreshes.
            if (StageChanged != null)
            {
                StageChanged(contestType);
            }
        }
    }

    public void ClearContest(ContestType contestType)
    {
        ContestStage stageTemplate = NoneStageTemplate;
        ContestStageBase stage = Get(contestType);
        // Nothing happens if the handler already has the None stage, which works because
        // NoneStageTemplate is one shared object.
        if (!stage.CanHandleStage(stageTemplate))
        {
            Logger.InfoCh("contests", "Clear contest for", contestType);
            var newStage = ContestHandlersMapping.Create(this, contestType, stageTemplate, null);
            stagesByType[contestType] = newStage;
            newStage.TransitionLiveFrom(stage, null);
            if (StageChanged != null)
            {
                StageChanged(contestType);
            }
        }
    }

    public void StateEnteredPreSync(ContestTO pastState)
    {
        var contestTemplate = Config.Shared.GetContestById(pastState.contestTemplateId);
        if (contestTemplate != null)
        {
            var contestType = contestTemplate.type;
            if (contestType == ContestType.ContestTypeUnknown)
            {
                return;
            }
            var stageTemplate = ArrayUtils.Find(contestTemplate.stages, s => s.id == pastState.contestStage);
            if (stageTemplate != null)
            {
                // The handler is built only to run its pre-sync hook and is never stored. States
                // with an unknown stage are skipped rather than mapped to None.
                ContestStageBase stageHandler = ContestHandlersMapping.Create(this, contestTemplate.type, stageTemplate, contestTemplate);
                if (stageHandler != null)
                {
                    Logger.InfoCh("contests", "Contest stage entered per sync: ", contestTemplate.type.ToString(), " id:", stageTemplate.id + " handler: " + stageHandler.GetType());
                    stageHandler.StateEnteredPreSync(pastState);
                }
            }
        }
    }

    ContestStage _noneStageTemplate;
    ContestStage NoneStageTemplate
    {
        get
        {
            // Built once and reused, so reference equality in CanHandleStage matches every None
            // handler.
            return _noneStageTemplate ?? (_noneStageTemplate = new ContestStage { type = ContestStageType.ContestStageNone });
        }
    }

    void HandleAllianceMembershipChanged()
    {
        // Compares references, so handlers hear only about a different alliance object.
        if (Profile.Alliance != alliance)
        {
            alliance = Profile.Alliance;
            ForEachContest(stage => stage.OnUserAllianceChange(alliance));
        }
    }

    public void OnPrePollNotification()
    {
        ForEachContest((stage) => stage.OnPrePollNotification());
    }

    public void OnBattleFinished(TileWorld world)
    {
        ForEachContest(stage => stage.OnBattleFinished(world));
    }

    public void PopulateCanvasDisplays(UIWidget area)
    {
        // The result of each handler is ignored; each may load its own panel into the same area.
        ForEachContest(stage => stage.PopulateCanvasDisplay(area));
    }

    void ForEachContest(Action<ContestStageBase> handler)
    {
        // Loops over a copy, so a handler may replace entries in stagesByType mid-loop without
        // breaking the Dictionary enumeration.
        foreach(var entry in new List<ContestStageBase>(stagesByType.Values))
        {
            handler(entry);
        }
    }


    public void ProcessLeagueChangeNotification(AllianceLeagueChangeTO leagueChange) {
        if (leagueChange != null && !String.IsNullOrEmpty(leagueChange.contestId)) {
            // The notification is stored before the event fires, so listeners can consume it
            // straight away.
            unshownLeagueChangeNotifications[leagueChange.contestId] = leagueChange;
            if (NewLeagueChangeNotification != null) {
                NewLeagueChangeNotification(leagueChange.contestId);
            }
        }
    }

    public AllianceLeagueChangeTO ConsumeLeagueChangeNotification(string contestId) {
        AllianceLeagueChangeTO result = null;
        if (!String.IsNullOrEmpty(contestId)) {
            // Removed on read, so each notification is handed out once; an unknown or empty id
            // gives null.
            if (unshownLeagueChangeNotifications.TryGetValue(contestId, out result)) {
                unshownLeagueChangeNotifications.Remove(contestId);
            }
        }
        return result;
    }

}
