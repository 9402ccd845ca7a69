/// <summary>
/// Groups string and integer constants used as animation triggers, tags, stat, switch and language
/// keys, notification actions, a log channel and error codes. Because every member is const, C#
/// copies each value into every place that uses it at compile time, so after a value changes, every
/// assembly that reads it must be rebuilt. String values match only when written exactly, so casing
/// matters; for example, the all-lowercase fistpump sits beside PascalCase triggers elsewhere.
/// </summary>
public static class BattleAnimationTriggers
{
	public const string Flinch = "Flinch";
}

public static class BuildingUpgradePaths
{
	public const string Workshop = "uti-workshop";
}

public static class CanvasAnimationTriggers
{
	public const string Celebrate = "Celebrate";
}

public static class CommonAnimationTriggers
{
	public const string MinionSpin = "MinionSpin";
	public const string MinionLand = "MinionLand";
}

public static class EntityTags
{
	public const string Hidden = "hidden";
}

/// <summary>
/// The codes are plain ints, not an enum, so nothing stops two constants from sharing a value;
/// check the list before adding one. Values run from -1 to 89, with 1 to 8 and 21 unused, and
/// PLAYING_ON_ANOTHER_DEVICE stands apart at 1033.
/// </summary>
public static class ErrorCodes
{
	public const int NotError = 0;
	/// <summary>
	/// Has the same value as SharedErrorCodes.UNITY_ERROR, which is also -1.
	/// </summary>
	public const int UnityError = -1;
	public const int Net = 9;
	public const int GatewayError = 10;
	public const int RpcError = 11;
	public const int ConfigLoad = 12;
	public const int ResourceMissing = 13;
	public const int SpriteMissing = 14;
	public const int CommsQueueError = 15;
	public const int PrefabSetup = 16;
	public const int HarvestResource = 17;
	public const int ResourceDistribution = 18;
	public const int SceneTransition = 19;
	public const int TileWorld = 20;
	public const int SoundInit = 22;
	public const int AllianceRoleChange = 23;
	public const int AllianceContestNotFound = 24;
	public const int LeaderboardLoad = 25;
	public const int AssetError = 26;
	public const int Actions = 27;
	public const int LoadProfile = 28;
	public const int PlayerStat = 29;
	public const int PluginError = 30;
	public const int AssetBundleError = 31;
	public const int ObbError = 32;
	public const int Profile = 33;
	public const int Troop = 34;
	public const int RoosterError = 35;
	public const int BuildingError = 36;
	public const int UserFingerprintError = 37;
	public const int MapNodeViewError = 38;
	public const int ReplayRandomSeedOutOfSync = 39;
	public const int PurchaseNotInProgress = 40;
	public const int PurchaseIncorrectSku = 41;
	public const int PurchaseBadDeveloperPayload = 42;
	public const int PurchaseFailed = 43;
	public const int Reward = 44;
	public const int RequirementSwitchPredicate = 45;
	public const int ConfigParse = 46;
	public const int EntityUID = 47;
	public const int DefenderTitanLevel = 48;
	public const int AssetBundleManifestDownloadFail = 49;
	public const int TroopDonation = 50;
	public const int TileWorldDeterminism = 51;
	public const int ReplayOutOfSync = 52;
	public const int Feedback = 53;
	public const int SessionError = 54;
	public const int HardCrash = 55;
	public const int BattleValidatorFail = 56;
	public const int InvalidSwitch = 57;
	public const int TooManyVertPanel = 58;
	public const int UnlocalisedText = 59;
	public const int UISetup = 60;
	public const int MeshUnreadable = 61;
	public const int NoFaction = 62;
	public const int TroopMissing = 63;
	public const int NotEnoughXpAndSpark = 64;
	public const int NoCampaign = 65;
	public const int InvalidVariant = 66;
	public const int GoogleConversionTrackingError = 67;
	public const int CannotLogEventFacebookNotInitialized = 68;
	public const int RestoreIAPFailed = 69;
	public const int PurchaseValidationFailed = 70;
	public const int ConsumeComplete = 71;
	public const int Swrve_Error = 72;
	public const int MissingIAPParameters = 73;
	public const int TimelineError = 74;
	public const int AssetBundleDownloadError = 75;
	public const int EGL_Error = 76;
	public const int GooglePlayLoginError = 77;
	public const int Audio = 78;
	public const int AnalyticsError = 79;
	public const int ProjectileError = 80;
	public const int AssetBundleNotLoadedError = 81;
	public const int NotEnoughDiskSpaceForAssetBundles = 82;
	public const int CanNotGetDiskSpaceAvailable = 83;
	public const int AttributionErrorCodeNotValid = 84;
	public const int AttributionNotInited = 85;
	public const int SoundAddAudioPrefab = 86;
	public const int InvalidContestConfig = 87;
	public const int SceneLoadFail = 88;
	public const int UnknownBattleType = 89;
	/// <summary>
	/// Sits far above the 0 to 89 run, so codes added in sequence after 89 cannot collide with it
	/// until the run reaches 1033.
	/// </summary>
	public const int PLAYING_ON_ANOTHER_DEVICE = 1033;
}

public static class LangKeys
{
	public const string Japan = "jp";
	public const string Korea = "ko";
	public const string ChinaHongKong = "zh-hk";
	public const string ChinaTaiwan = "zh-tw";
	/// <summary>
	/// zh and zh-cn are separate constants, so code that compares a language key against one of
	/// them will not match the other.
	/// </summary>
	public const string ChinaSimplified = "zh";
	public const string ChinaSimplifiedFull = "zh-cn";
	public const string Russia = "ru";
	public const string Turkey = "tr";
}

public static class NotificationActions
{
	public const string ReminderAnalytic = "reminderAnalytic";
	public const string ReplayId = "replayId";
}

public static class RakshaConsts
{
	/// <summary>
	/// PredicateCombinator passes this as the channel to Logger.WarnCh when a sub-predicate is
	/// null, so those warnings are filed under config.
	/// </summary>
	public const string LOG_CH = "config";
}

public static class SharedErrorCodes
{
	public const int UNITY_ERROR = -1;
	/// <summary>
	/// Starts at 20000, clear of every ErrorCodes value, so a code from either class shows which
	/// class it came from; only UNITY_ERROR overlaps, by sharing -1.
	/// </summary>
	public const int BASE_64_CONVERSION = 20000;
	public const int LOGGING_ERROR = 20001;
	public const int RAND_ERROR = 20002;
}

public static class SpellTags
{
	public const string IgnoreTroopDeploy = "ignoreTroopDeploy";
	/// <summary>
	/// The value delaysEnd differs from the constant's name, so search by value, not by name, when
	/// tracing where it is read.
	/// </summary>
	public const string DelaysBattleEnd = "delaysEnd";
}

public static class StatNames
{
	public const string PVPStart = "pvp-start";
	public const string OffenceEasyWon = "offence-easy-won";
	public const string OffenceMediumWon = "offence-medium-won";
	public const string OffenceHardWon = "offence-hard-won";
	public const string DefenceWon = "defence-won";
	public const string OffenceWon = "offence-won";
	/// <summary>
	/// Ends with a hyphen, so it forms a stat name only after a suffix is appended.
	/// </summary>
	public const string TitanOffenceWonPrefix = "titan-offence-won-";
	public const string BattleBestStreak = "battle-best-streak";
	public const string EliteBestStreak = "elite-best-streak";
	public const string IAPSpend = "iap-spend";
	public const string IAPCount = "iap-count";
	public const string IAPBestSpend = "best-iap-spend";
	public const string LoyaltyEarned = "loyalty-earned";
	public const string PointEventStart = "point-event-start";
}

public static class SwitchNames
{
	public const string TutorialFinished = "tutorialfinished";
	public const string JoinedAlliance = "alliancejoined";
	public const string FactionConfirmed = "faction-confirmed";
}

public static class TitanTags
{
	/// <summary>
	/// Has the same value as EntityTags.Hidden, so a check against the string alone cannot tell the
	/// two apart.
	/// </summary>
	public const string Hidden = "hidden";
}

public static class TroopTags
{
	/// <summary>
	/// The value uses camelCase while other tag and switch values are lowercase or hyphenated, so
	/// copy values exactly rather than normalising them.
	/// </summary>
	public const string DeployAnywhere = "deployAnywhere";
	public const string Villager = "villager";
}

public static class UIAnimationTriggers
{
	public const string FistPump = "fistpump";
}
