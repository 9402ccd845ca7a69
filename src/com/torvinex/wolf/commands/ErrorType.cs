/*
 * Declares the request kinds, start results, store types, response statuses and name-change
 * results of the command layer as int-backed enums. Every member has an explicit number, so
 * reordering members keeps their values. Zero is an unknown member in each enum except StoreType,
 * where it is GOOGLE_PLAY.
 */
namespace com.torvinex.wolf.commands {
    /// <summary>
    /// The numbers have gaps: 6, 8, 12 and 13, for example, are not members, and the sequence jumps
    /// from 109 to 200 and from 204 to 211. A value cast from an int can therefore be one that
    /// Enum.IsDefined rejects. A new member needs a number no other member uses, or two names would
    /// share one value.
    /// </summary>
    public enum ReqRepType
    {
        UnknownReqRepType = 0,
        Batch = 1,
        Sync = 2,
        FindPlayerToAttack = 3,
        GetCMS = 4,
        EditVillage = 5,
        SaveBattle = 7,
        BuyBuilding = 9,
        UpgradeBuilding = 10,
        FinishBuilding = 11,
        PayToSkipBuilding = 14,
        BuyResource = 15,
        HarvestResource = 16,
        SendChat = 17,
        GetChat = 18,
        Poll = 19,
        HarvestStones = 22,
        ReconcileAttacks = 24,
        ClaimReward = 26,
        CreateAlliance = 27,
        LeaveAlliance = 29,
        GetAllianceMembers = 30,
        FindAlliance = 31,
        ChangeRole = 33,
        KickMember = 34,
        ContributeToAllianceProject = 36,
        GetAllianceProjects = 37,
        StartContest = 38,
        NudgeContest = 39,
        GetWarProgress = 40,
        AttackContestNode = 41,
        ClaimChest = 44,
        LeaderboardDashboard = 45,
        Replay = 46,
        Leaderboard = 47,
        SetPersonalFlag = 48,
        SetAllianceFlag = 49,
        VisitPlayer = 50,
        GetAllianceContestHistory = 51,
        NameVillage = 52,
        PayToSkipContest = 53,
        OnlineStatus = 55,
        CompleteQuest = 56,
        RegisterDevice = 57,
        UpdateAllianceSettings = 58,
        RequestMembership = 59,
        ClaimMembership = 60,
        ApproveMembership = 61,
        BuyChest = 67,
        PayForBattle = 68,
        CancelWaitingContest = 69,
        ChargeBuilding = 70,
        SetAllianceName = 71,
        ReconcileEliteStage = 72,
        ChangeBuilding = 73,
        StartPurchase = 75,
        ConsumePurchase = 76,
        FreeTopup = 77,
        StartCampaignBattle = 80,
        SaveCampaignBattle = 81,
        SetInAppPurchaseTimelines = 82,
        StashReward = 83,
        ConsumeInventory = 84,
        PayToSkipProjectDonation = 85,
        UpdateRoosters = 87,
        ReportOffence = 88,
        GetAllianceRecommendations = 89,
        RecordOngoingBattleStart = 90,
        RecordOngoingBattleInput = 91,
        RequestTroopDonation = 92,
        DonateTroop = 93,
        RedeemPromoCode = 94,
        UpdatePreviousBattleSetup = 96,
        UpdateDisabledNotifications = 97,
        UpdateSwitches = 98,
        UpdatePushNotificationTimes = 99,
        UpdateRateGame = 100,
        StartKingdomLeague = 101,
        StartPersonalTournament = 102,
        StartEliteMode = 103,
        SelectFaction = 104,
        ConfirmFaction = 105,
        UpgradeTroop = 106,
        UpgradeTroopStage = 107,
        FinishTroopStage = 108,
        PayToSkipTroopStage = 109,
        UnlockTroop = 200,
        UnlockWorkshopSlot = 201,
        PlayerLevelUp = 202,
        AssignTroopToBuilding = 203,
        SwitchBuildingVariant = 204,
        UpgradeTechnique = 211,
        Abdicate = 212,
        CancelMembership = 213,
        PreSync = 214,
        ClaimTutorialGift = 215,
        PayToSkipTroopReturnTime = 216,
        ConsumeInventoryChest = 217,
        ScoutWarRival = 218,
        PointsEventContributionLeaderboard = 219,
        AlliancePointsEventLeaderboard = 220,
    }
    /// <summary>
    /// Members run from 0 to 6 with no gap, so any int in that range casts to a named member.
    /// </summary>
    public enum StartStatus
    {
        UnknownStartStatus = 0,
        Ok = 1,
        AlreadyStarted = 2,
        NotAllowed = 3,
        Unused4 = 4,
        Unused5 = 5,
        Unused6 = 6,
    }
    /// <summary>
    /// GOOGLE_PLAY is zero, so an unset StoreType reads as GOOGLE_PLAY, not as an unknown store.
    /// </summary>
    public enum StoreType
    {
        GOOGLE_PLAY = 0,
        APP_STORE = 1,
    }
    /// <summary>
    /// The numbers 200, 401, 409, 500, 502 and 503 equal HTTP status codes, so casting such a code
    /// gives the member with that number. The named values are 0, 200, 401, 409, 500 and 502 to
    /// 507, and any other cast number matches none of them.
    /// </summary>
    public enum RespStatus
    {
        UNKNOWN_RESP = 0,
        OK = 200,
        NOT_AUTHORIZED = 401,
        RELOAD = 409,
        SERVER_ERROR = 500,
        SERVER_BUSY = 502,
        PLAYING_ON_ANOTHER_DEVICE = 503,
        UNUSED1 = 504,
        UNUSED2 = 505,
        UNUSED3 = 506,
        UNUSED4 = 507,
    }
    public enum SetNameResult
    {
        UnknownSetNameResult = 0,
        NameChangeOk = 1,
        NoPermissionsToChangeName = 2,
        NoNameChangesAvailable = 3,
    }
}
