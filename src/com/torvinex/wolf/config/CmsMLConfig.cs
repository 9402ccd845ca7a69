/*
 * Declares the int-backed enums the configuration model uses for entities, abilities, worlds,
 * battles, contests, buildings, troops, notifications, resources, leaderboards, rewards and
 * display effects. Many put an unknown, none or default member at zero, so a field left unset
 * lands on it. AbilityTag, EntityStatType and ProjectileType start at 1, so their zero default
 * matches no member. Several sequences skip numbers, so a value cast from an int can fail
 * Enum.IsDefined even when it falls between named members.
 */
namespace com.torvinex.wolf.config {
    public enum LayoutEntityType {
        UnknownEntityType = 0,
        Building = 1,
        Troop = 2,
    }

    /// <summary>
    /// Enemy is zero, so an ability target left unset reads as Enemy.
    /// </summary>
    public enum AbilityTargets {
        Enemy = 0,
        Friendly = 1,
        Self = 2,
    }

    public enum HudType {
        NoHud = 0,
        Battle = 1,
        Selectable = 2,
    }

    /// <summary>
    /// 3 is not a member because the values go 0, 1, 2, 4, 5, so a cast 3 matches no world type.
    /// </summary>
    public enum WorldType {
        UnknownWorldType = 0,
        CanvasWorldType = 1,
        BattleWorldType = 2,
        ReplayWorldType = 4,
        VisitWorldType = 5,
    }

    public enum CampaignNodeType {
        UnknownCampaignNodeType = 0,
        PvE_Attack = 1,
        PvP = 2,
        Story = 3,
        PvE_Defense = 4,
        UnusedCampaignNodeType1 = 5,
        UnusedCampaignNodeType2 = 6,
        UnusedCampaignNodeType3 = 7,
        UnusedCampaignNodeType4 = 8,
        UnusedCampaignNodeType5 = 9,
        UnusedCampaignNodeType6 = 10,
        UnusedCampaignNodeType7 = 11,
        UnusedCampaignNodeType8 = 12,
    }

    /// <summary>
    /// The numbers do not follow unit length: Milliseconds is 4, above Hours at 3, so comparing
    /// values does not order units from short to long.
    /// </summary>
    public enum DurationType {
        Unknown = 0,
        Seconds = 1,
        Minutes = 2,
        Hours = 3,
        Milliseconds = 4,
    }

    public enum BattleType {
        BTUnknown = 0,
        BTPvP = 1,
        BTCampaign = 2,
        BTWar = 3,
        BTPointEvent = 4,
        BTUnused5 = 5,
    }

    /// <summary>
    /// DamageOnly is zero and so is the value when unset.
    /// </summary>
    public enum DamageModifierDirection {
        DamageOnly = 0,
        HealOnly = 1,
        DamageOrHeal = 2,
    }

    public enum BuildingType {
        UndefinedBuildingType = 0,
        Default = 1,
        Production = 2,
        Storage = 3,
        TroopOutpost = 4,
        TroopUnlock = 5,
        TroopUpgrade = 6,
        TroopPortal = 7,
        TitanDefence = 8,
        Castle = 9,
        Chargable = 10,
        Obstacle = 11,
        TitanBattleTroop = 12,
        AlliancePortal = 13,
        Shuttle = 14,
        SpaceBridge = 15,
        UnusedType16 = 16,
        UnusedType17 = 17,
    }

    /// <summary>
    /// AtkLow, AtkMedium and AtkHigh are 1, 2 and 3, so comparing values ranks them, with AtkNone
    /// at 0 below all three.
    /// </summary>
    public enum TroopOnTroopAttackType {
        AtkNone = 0,
        AtkLow = 1,
        AtkMedium = 2,
        AtkHigh = 3,
        TroopOnTroopAttackTypeUnused1 = 4,
        TroopOnTroopAttackTypeUnused2 = 5,
        TroopOnTroopAttackTypeUnused3 = 6,
        TroopOnTroopAttackTypeUnused4 = 7,
    }

    /// <summary>
    /// Names are lower case and spelled as shown, and Enum.Parse without ignoreCase matches names
    /// exactly, so text such as "Mele" or "melee" fails to parse.
    /// </summary>
    public enum TroopClassRangeDescription {
        mele = 0,
        small = 1,
        medium = 2,
        large = 3,
    }

    public enum TroopModelType {
        Unknown = 0,
        Biped = 1,
        Quadruped = 2,
        Dinosaur = 3,
        Vehicle = 4,
        Aeroplane = 5,
        Helicopter = 6,
    }

    public enum EntityEventType {
        Killed = 0,
        Selected = 1,
        SpawnedFromOutpost = 2,
    }

    /// <summary>
    /// Values 1 to 6 rise in listed order from ContestStageNone to ContestStageFinished, so a
    /// numeric comparison follows that order.
    /// </summary>
    public enum ContestStageType {
        ContestStageUnknown = 0,
        ContestStageNone = 1,
        ContestStageWaiting = 2,
        ContestStagePre = 3,
        ContestStageInProgress = 4,
        ContestStagePost = 5,
        ContestStageFinished = 6,
        ContestStageReserved1 = 7,
        ContestStageReserved2 = 8,
        ContestStageReserved3 = 9,
    }

    public enum BattleDirectorStage {
        NotStarted = 0,
        Started = 1,
        Finished = 2,
        Any = 3,
    }

    public enum ContestType {
        ContestTypeUnknown = 0,
        War = 1,
        PersonalTournament = 2,
        KingdomLeague = 3,
        EliteMode = 4,
        Unused3 = 5,
        Unused4 = 6,
        Unused5 = 7,
    }

    /// <summary>
    /// Common is zero, so an unset frequency reads as Common.
    /// </summary>
    public enum ChestFrequency {
        Common = 0,
        Uncommon = 1,
        Rare = 2,
    }

    public enum AllianceRoleKingdomRaidMode {
        AllowOnRaidMap = 0,
        NeverOnRaidMap = 1,
        AlwaysOnRaidMap = 2,
    }

    /// <summary>
    /// No member is zero, so default(AbilityTag) is the unnamed value 0; values 1 to 6 run without
    /// gaps.
    /// </summary>
    public enum AbilityTag {
        Primary = 1,
        SpawnAnyDir = 2,
        SpawnOnTarget = 3,
        PreferenceOnly = 4,
        ManualCast = 5,
        DistractsTarget = 6,
    }

    public enum EntityStatType {
        Number = 1,
        Seconds = 2,
        EntityStatType3 = 3,
        EntityStatType4 = 4,
        EntityStatType5 = 5,
        EntityStatType6 = 6,
        EntityStatType7 = 7,
    }

    public enum VFXNodeType {
        NoType = 0,
        ProjectileSpawn = 1,
        VehicleTrail = 2,
        TroopWalk = 3,
        TroopMelee = 4,
        VehicleRam = 5,
        ImpactPhysical = 6,
        ImpactLaser = 7,
        Damage = 8,
        TroopSpawn = 9,
        Continual = 10,
        ProjectileThrow = 11,
        GunOnly = 12,
        VehicleWeapon = 13,
        GunLeft = 14,
        GunRight = 15,
    }

    public enum DevicePlatform {
        UnknownPlatform = 0,
        IOS = 1,
        Android = 2,
        StandAlone = 3,
    }

    public enum DialogChoice {
        NoDialog = 0,
        NameVillage = 1,
        PersonalFlag = 2,
        IAPDependant = 3,
    }

    /// <summary>
    /// False and True are 0 and 1, as Convert.ToInt32 gives for a bool, so casting
    /// Convert.ToInt32(true) yields True. DontCare at 2 is a third state that no bool maps to.
    /// </summary>
    public enum BooleanOrDontCare {
        False = 0,
        True = 1,
        DontCare = 2,
    }

    public enum ProjectileType {
        Tracking = 1,
        Position = 2,
    }

    public enum PostCastRetargetStrategy {
        NoRetarget = 0,
        RetargetDefaultAbilities = 1,
        RetargetPreferSameAbility = 2,
    }

    /// <summary>
    /// LowShake, MidShake and HighShake are 2, 3 and 4, so a numeric comparison ranks them;
    /// NoScreenShake (0) and AutoShake (1) also compare below all three.
    /// </summary>
    public enum ScreenShakeScale {
        NoScreenShake = 0,
        AutoShake = 1,
        LowShake = 2,
        MidShake = 3,
        HighShake = 4,
    }

    /// <summary>
    /// Values rise in the listed order, so a test such as state &gt;= Completed holds for both
    /// Completed and Claimed.
    /// </summary>
    public enum QuestStates {
        Hidden = 0,
        Active = 1,
        Completed = 2,
        Claimed = 3,
    }

    /// <summary>
    /// 8 is skipped between LocalStonesFull (7) and LocalRaidComplete (9).
    /// </summary>
    public enum NotificationGroup {
        NotificationGroupUnknown = 0,
        DefenceWon = 1,
        DefenceLost = 2,
        ChatNotification = 3,
        WarStarted = 4,
        LocalBuildingComplete = 5,
        LocalUpgradeComplete = 6,
        LocalStonesFull = 7,
        LocalRaidComplete = 9,
        LocalRemindInMins = 10,
        LocalRemindAtTime = 11,
        VipInvite = 12,
        RewardReceived = 13,
        LocalTimeLimitedBundle = 14,
        CrystalAvailable = 15,
        TroopsReturned = 16,
    }

    public enum NotificationPref {
        NotificationPrefUnknown = 0,
        DefenceNotification = 1,
        AllianceNotification = 2,
        OneToOneNotification = 3,
        PromotionNotification = 4,
        StonesNotification = 5,
        BuildingNotification = 6,
    }

    /// <summary>
    /// 9 is skipped between Morale (8) and PlayerXp (10). Shard numbers do not follow star count:
    /// Shard2Star is 17, after Shard5Star at 16, so sorting by value puts 3, 4 and 5 stars before
    /// 2.
    /// </summary>
    public enum ResourceType {
        NA = 0,
        Platinum = 1,
        Premium = 2,
        Stones = 3,
        Honour = 4,
        Gold = 5,
        Onyx = 6,
        ContestPoints = 7,
        Morale = 8,
        PlayerXp = 10,
        Custom = 11,
        Alloy = 12,
        Spark = 13,
        Shard3Star = 14,
        Shard4Star = 15,
        Shard5Star = 16,
        Shard2Star = 17,
        EventPoints = 18 
    }

    /// <summary>
    /// 11 is skipped between EliteLeaderboardByStreakAllTime (10) and AllianceTitanMastery (12).
    /// </summary>
    public enum LeaderboardType {
        UnknownLeaderboard = 0,
        PlayerHonour = 1,
        AllianceRank = 2,
        DailyPlatinum = 3,
        DailyPlatinumYesterday = 4,
        AllianceWarsWon = 5,
        PlayerTitanMastery = 6,
        EliteLeaderboard = 7,
        EliteLeaderboardByStreak = 8,
        EliteLeaderboardAllTime = 9,
        EliteLeaderboardByStreakAllTime = 10,
        AllianceTitanMastery = 12,
        PointsEventLeaderboard = 13,
        UnusedLeaderboard14 = 14,
        UnusedLeaderboard15 = 15,
        UnusedLeaderboard16 = 16,
        UnusedLeaderboard17 = 17,
        UnusedLeaderboard18 = 18,
        UnusedLeaderboard19 = 19,
        UnusedLeaderboard20 = 20,
    }

    /// <summary>
    /// Members run from 0 to 18 with no gap, so every int in that range casts to a named source.
    /// </summary>
    public enum RewardSourceType {
        UnknownRewardSourceType = 0,
        Chest = 1,
        IAP = 2,
        Admin = 3,
        AllianceWarReward = 4,
        PersonalTournamentReward = 5,
        KingdomLeagueReward = 6,
        EliteModeReward = 7,
        CampaignReward = 8,
        Quest = 9,
        AllianceProjectDonation = 10,
        TroopDonation = 11,
        PromoCode = 12,
        SrcBuildingUpgrade = 13,
        SrcTroopUpgrade = 14,
        SrcTroopUnlock = 15,
        SrcDispatchMission = 16,
        PointsEvent = 17,
        PointsEventLeaderboard = 18,
    }

    /// <summary>
    /// AnyDraggingState is zero, so an unset dragging state reads as AnyDraggingState.
    /// </summary>
    public enum BattleDraggingState {
        AnyDraggingState = 0,
        NotDragging = 1,
        DraggingTroop = 2,
        DraggingSpell = 3,
    }

    /// <summary>
    /// Members run from 0 to 16 with no gap.
    /// </summary>
    public enum PerkModifierType {
        Unassigned = 0,
        OffensiveGoldBonus = 1,
        DefensiveHpMultiplier = 2,
        AllianceMemberCapAdd = 3,
        AllianceLordCapAdd = 4,
        AllianceTreasurerCapAdd = 5,
        AllianceChampionCapAdd = 6,
        AllianceDefenderCapAdd = 7,
        HarvestGoldBonus = 8,
        OffensivePlatinumBonus = 9,
        AllianceSquireCapAdd = 10,
        AllianceMaxPortalLevel = 11,
        PerkModifierType12 = 12,
        PerkModifierType13 = 13,
        PerkModifierType14 = 14,
        PerkModifierType15 = 15,
        PerkModifierType16 = 16,
    }

    public enum WorldGameEventType {
        Init = 0,
        BattleInProgress = 1,
        BattleFinished = 2,
    }

    /// <summary>
    /// Add is zero, so a mode left unset reads as Add.
    /// </summary>
    public enum WorldVariableMode {
        Add = 0,
        Set = 1,
        Max = 2,
    }

    public enum StatUnit {
        None = 0,
        Seconds = 1,
        Damage = 2,
        Healing = 3,
        Percent = 4,
    }
}
