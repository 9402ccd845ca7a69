/*
 * Holds one record of game-wide tuning values as public fields. ReadKey fills the fields from a
 * keyed input stream, and Write puts them back out, with the same key number naming a field in
 * both. Fields ending in _id hold only identifiers. The [JsonIgnore] properties further down turn
 * those identifiers into config objects by looking them up in GameConfig through GetDb, and cache
 * each result in a private field. Write leaves out most fields that are still at their default, so
 * reading its output leaves those fields at their initializers. Keys that ReadKey does not handle
 * are skipped.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// Game-wide settings: seeded resources, name and comment limits, alliance rules, network timings,
	/// memory thresholds, shared effects and assets.
	/// </summary>
	public class Globals : RakshaItem {
		/// <summary>
		/// Each [DefaultValue] here equals the field's initializer or zero value, and Write omits
		/// exactly those empty or zero values. If an initializer were made nonzero, a field set to
		/// 0 would be left out by Write and read back as that initializer.
		/// </summary>
		[DefaultValue("")]
		public string abTestTrackerGroup1 = string.Empty;
		[DefaultValue("")]
		public string abTestTrackerGroup2 = string.Empty;
		[DefaultValue("")]
		public string abTestTrackerGroup3 = string.Empty;
		[DefaultValue("")]
		public string abTestTrackerGroup4 = string.Empty;
		[DefaultValue("")]
		public string abTestTrackerName1 = string.Empty;
		[DefaultValue("")]
		public string abTestTrackerName2 = string.Empty;
		[DefaultValue("")]
		public string abTestTrackerName3 = string.Empty;
		[DefaultValue("")]
		public string abTestTrackerName4 = string.Empty;
		[DefaultValue(0u)]
		public uint abTestTrackerTutorialGroup;
		/// <summary>
		/// A nested Resource, read with ReadObject; it stays null when key 10 is absent, so code
		/// using it has to allow for null.
		/// </summary>
		[DefaultValue(null)]
		public Resource allianceCreateCost;
		/// <summary>
		/// Stores only the identifier; the allianceCreatorRole property resolves it through
		/// GetAllianceRoleConfigById.
		/// </summary>
		[DefaultValue("")]
		public string allianceCreatorRole_id = string.Empty;
		[DefaultValue("")]
		public string allianceDefaultRole_id = string.Empty;
		[DefaultValue(0u)]
		public uint allianceMaxMembers;
		/// <summary>
		/// Object arrays start empty rather than null. ReadKey replaces the whole array with what
		/// ReadObjects returns for key 14, passing BaseAction.ReadAndCreate to build the elements.
		/// </summary>
		public BaseAction[] baseRebuildingActions = new BaseAction[0];
		/// <summary>
		/// Read the same way as baseRebuildingActions, under key 15.
		/// </summary>
		public BaseAction[] battleBtnNeedsUnwrapAction = new BaseAction[0];
		/// <summary>
		/// The two damage ids resolve through GetUnityAssetById and the two pool ids through
		/// GetPoolById, each in its own cached property below.
		/// </summary>
		[DefaultValue("")]
		public string buildingDamage_id = string.Empty;
		[DefaultValue("")]
		public string buildingDamagePool_id = string.Empty;
		[DefaultValue("")]
		public string troopDamage_id = string.Empty;
		[DefaultValue("")]
		public string troopDamagePool_id = string.Empty;
		[DefaultValue("")]
		public string buildingDestroyed_id = string.Empty;
		[DefaultValue("")]
		public string buildingFinished_id = string.Empty;
		[DefaultValue("")]
		public string buildingStarted_id = string.Empty;
		/// <summary>
		/// Unlike most fields, Write emits key 23 even when this array is empty.
		/// </summary>
		public string[] chatBBCodeChannels = new string[0];
		[DefaultValue("")]
		public string defaultCanvasLayout_id = string.Empty;
		[DefaultValue("")]
		public string defaultDroneTemplate_id = string.Empty;
		[DefaultValue(0u)]
		public uint eliteModeHonourThreshold;
		/// <summary>
		/// These EnvironmentString arrays are read with ReadObjects given only the element type,
		/// whereas the BaseAction arrays also pass BaseAction.ReadAndCreate.
		/// </summary>
		public EnvironmentString[] feedbackBody = new EnvironmentString[0];
		public EnvironmentString[] feedbackEmail = new EnvironmentString[0];
		public EnvironmentString[] feedbackSubject = new EnvironmentString[0];
		[DefaultValue("")]
		public string fightSelfPrototypeConfig_id = string.Empty;
		/// <summary>
		/// Signed int fields such as this one are read with ReadIntZ and written with WriteZ. Uint
		/// fields use ReadUint and plain Write. Each field's read and write calls must stay paired
		/// for its value to round-trip.
		/// </summary>
		[DefaultValue(0)]
		public int gameCenterLoginTimeoutWithCintaSeconds;
		[DefaultValue(0)]
		public int gameCenterLoginTimeoutWithoutCintaSeconds;
		/// <summary>
		/// Both error-code lists are read with ReadIntsZ and passed to WriteZ on every Write, even
		/// when empty.
		/// </summary>
		public int[] ignoredErrorCodes = new int[0];
		public int[] passableUnityErrorCodes = new int[0];
		[DefaultValue(0)]
		public int initialFreeBattleStoneTopups;
		[DefaultValue("")]
		public string introCamera_id = string.Empty;
		[DefaultValue(0)]
		public int lodLowAndroidGraphicsMemory;
		/// <summary>
		/// Float fields are written only when nonzero, so a stored 0.0 comes back as the 0f
		/// default.
		/// </summary>
		[DefaultValue(0f)]
		public float lodLowJpgScaling;
		[DefaultValue(0)]
		public int lowMemoryThresholdMb;
		[DefaultValue(0u)]
		public uint maxAllianceComment;
		[DefaultValue(0u)]
		public uint maxAllianceName;
		[DefaultValue(0u)]
		public uint minAllianceName;
		[DefaultValue(0u)]
		public uint maxApproveMembershipCommentLength;
		[DefaultValue(0u)]
		public uint maxKickMemberCommentLength;
		[DefaultValue(0u)]
		public uint maxRequestMembershipCommentLength;
		[DefaultValue(0u)]
		public uint maxMinutesForTimeLimitedBundleNotification;
		[DefaultValue(0u)]
		public uint maxPlayerName;
		[DefaultValue(0u)]
		public uint minPlayerName;
		[DefaultValue(0)]
		public int maximumSpark;
		[DefaultValue(0u)]
		public uint minDiamondConfirmation;
		[DefaultValue(0)]
		public int minSendDelayAfterResponseMs;
		[DefaultValue(0)]
		public int networkBatchSize;
		[DefaultValue(0)]
		public int networkConnectInterval;
		[DefaultValue(0)]
		public int networkFlushInterval;
		[DefaultValue(0)]
		public int networkPollInterval;
		[DefaultValue(0)]
		public int pointsEventMyLeaderboardEntryExpiry;
		/// <summary>
		/// These are the id lists behind preloadAssets and preloadBuildings. Write emits both even
		/// when empty. Their resolved arrays are built once and are not rebuilt when these lists
		/// change.
		/// </summary>
		public string[] preloadAssets_id = new string[0];
		public string[] preloadBuildings_id = new string[0];
		[DefaultValue(0)]
		public int rateGameBattleCount;
		[DefaultValue(0)]
		public int rateGameCastleLevel;
		public EnvironmentString[] rateGameLink = new EnvironmentString[0];
		public ResBarVisibility[] resBarVisibility = new ResBarVisibility[0];
		[DefaultValue(0)]
		public int resumeRestartAfterSecs;
		/// <summary>
		/// The seeded amounts are signed ints read with ReadIntZ, so negative values are accepted;
		/// Write omits zero.
		/// </summary>
		[DefaultValue(0)]
		public int seededAlloy;
		[DefaultValue(0)]
		public int seededGold;
		[DefaultValue(0)]
		public int seededHonour;
		[DefaultValue(0)]
		public int seededPlatinum;
		[DefaultValue(0)]
		public int seededPremium;
		[DefaultValue(0)]
		public int seededSpark;
		[DefaultValue(0)]
		public int seededStones;
		[DefaultValue(0)]
		public int squadsAllowed;
		[DefaultValue(0u)]
		public uint stoneRechargeTimeSeconds;
		[DefaultValue(0u)]
		public uint stonesCap;
		/// <summary>
		/// Read with ReadFloats and written on every Write call, even when empty.
		/// </summary>
		public float[] vfxDamageHealthThresholds = new float[0];
		/// <summary>
		/// Write skips this array only when it is null, so an empty array is still passed to the
		/// output.
		/// </summary>
		public Resource[] workshopSlots = new Resource[0];
		/// <summary>
		/// Keys 76 to 79, the highest numbers ReadKey handles, fill these two ints and two floats.
		/// </summary>
		[DefaultValue(0)]
		public int logstashMaximumQueueSizeKB;
		[DefaultValue(0)]
		public int logstashMessageThrottleInitial;
		[DefaultValue(0f)]
		public float logstashMessageThrottleMultiple;
		[DefaultValue(0f)]
		public float logstashSendErrorWaitTime;

		/// <summary>
		/// Leaves every field at its initializer; ReadKey then overwrites only the fields whose
		/// keys appear in the input.
		/// </summary>
		public Globals() : base() {
		}

		public Globals(RakshaRoot root) : base(root) {
		}

		/// <summary>
		/// When _IsPropertyDirty reports the cached role as stale for allianceCreatorRole_id, this
		/// resolves it again through GetAllianceRoleConfigById; otherwise it returns the cached
		/// role. [JsonIgnore] keeps the resolved object out of JSON, leaving the id field to carry
		/// the reference.
		/// </summary>
		[JsonIgnore]
		public AllianceRole allianceCreatorRole {
			get {
				if (_IsPropertyDirty(_allianceCreatorRole, allianceCreatorRole_id)) {
					_allianceCreatorRole = GetDb<GameConfig>().GetAllianceRoleConfigById(allianceCreatorRole_id);
				}
				return _allianceCreatorRole;
			}
		}
		/// <summary>
		/// Cache for allianceCreatorRole; neither ReadKey nor Write touches it.
		/// </summary>
		private AllianceRole _allianceCreatorRole;

		/// <summary>
		/// Uses the same lookup-and-cache steps as allianceCreatorRole, keyed on
		/// allianceDefaultRole_id.
		/// </summary>
		[JsonIgnore]
		public AllianceRole allianceDefaultRole {
			get {
				if (_IsPropertyDirty(_allianceDefaultRole, allianceDefaultRole_id)) {
					_allianceDefaultRole = GetDb<GameConfig>().GetAllianceRoleConfigById(allianceDefaultRole_id);
				}
				return _allianceDefaultRole;
			}
		}
		private AllianceRole _allianceDefaultRole;

		/// <summary>
		/// Resolved with GetUnityAssetById. The same pattern serves troopDamage, buildingDestroyed,
		/// buildingFinished, buildingStarted and introCamera.
		/// </summary>
		[JsonIgnore]
		public UnityAsset buildingDamage {
			get {
				if (_IsPropertyDirty(_buildingDamage, buildingDamage_id)) {
					_buildingDamage = GetDb<GameConfig>().GetUnityAssetById(buildingDamage_id);
				}
				return _buildingDamage;
			}
		}
		private UnityAsset _buildingDamage;

		/// <summary>
		/// Pool lookups go through GetPoolById rather than GetUnityAssetById, here and in
		/// troopDamagePool.
		/// </summary>
		[JsonIgnore]
		public AssetPoolConfig buildingDamagePool {
			get {
				if (_IsPropertyDirty(_buildingDamagePool, buildingDamagePool_id)) {
					_buildingDamagePool = GetDb<GameConfig>().GetPoolById(buildingDamagePool_id);
				}
				return _buildingDamagePool;
			}
		}
		private AssetPoolConfig _buildingDamagePool;

		[JsonIgnore]
		public UnityAsset troopDamage {
			get {
				if (_IsPropertyDirty(_troopDamage, troopDamage_id)) {
					_troopDamage = GetDb<GameConfig>().GetUnityAssetById(troopDamage_id);
				}
				return _troopDamage;
			}
		}
		private UnityAsset _troopDamage;

		[JsonIgnore]
		public AssetPoolConfig troopDamagePool {
			get {
				if (_IsPropertyDirty(_troopDamagePool, troopDamagePool_id)) {
					_troopDamagePool = GetDb<GameConfig>().GetPoolById(troopDamagePool_id);
				}
				return _troopDamagePool;
			}
		}
		private AssetPoolConfig _troopDamagePool;

		[JsonIgnore]
		public UnityAsset buildingDestroyed {
			get {
				if (_IsPropertyDirty(_buildingDestroyed, buildingDestroyed_id)) {
					_buildingDestroyed = GetDb<GameConfig>().GetUnityAssetById(buildingDestroyed_id);
				}
				return _buildingDestroyed;
			}
		}
		private UnityAsset _buildingDestroyed;

		[JsonIgnore]
		public UnityAsset buildingFinished {
			get {
				if (_IsPropertyDirty(_buildingFinished, buildingFinished_id)) {
					_buildingFinished = GetDb<GameConfig>().GetUnityAssetById(buildingFinished_id);
				}
				return _buildingFinished;
			}
		}
		private UnityAsset _buildingFinished;

		[JsonIgnore]
		public UnityAsset buildingStarted {
			get {
				if (_IsPropertyDirty(_buildingStarted, buildingStarted_id)) {
					_buildingStarted = GetDb<GameConfig>().GetUnityAssetById(buildingStarted_id);
				}
				return _buildingStarted;
			}
		}
		private UnityAsset _buildingStarted;

		/// <summary>
		/// Resolved with GetCanvasLayoutById.
		/// </summary>
		[JsonIgnore]
		public CanvasLayoutConfig defaultCanvasLayout {
			get {
				if (_IsPropertyDirty(_defaultCanvasLayout, defaultCanvasLayout_id)) {
					_defaultCanvasLayout = GetDb<GameConfig>().GetCanvasLayoutById(defaultCanvasLayout_id);
				}
				return _defaultCanvasLayout;
			}
		}
		private CanvasLayoutConfig _defaultCanvasLayout;

		/// <summary>
		/// Looked up among troop entries with GetTroopById.
		/// </summary>
		[JsonIgnore]
		public TroopTemplate defaultDroneTemplate {
			get {
				if (_IsPropertyDirty(_defaultDroneTemplate, defaultDroneTemplate_id)) {
					_defaultDroneTemplate = GetDb<GameConfig>().GetTroopById(defaultDroneTemplate_id);
				}
				return _defaultDroneTemplate;
			}
		}
		private TroopTemplate _defaultDroneTemplate;

		/// <summary>
		/// Resolved with GetPrototypeConfigById.
		/// </summary>
		[JsonIgnore]
		public PrototypeConfig fightSelfPrototypeConfig {
			get {
				if (_IsPropertyDirty(_fightSelfPrototypeConfig, fightSelfPrototypeConfig_id)) {
					_fightSelfPrototypeConfig = GetDb<GameConfig>().GetPrototypeConfigById(fightSelfPrototypeConfig_id);
				}
				return _fightSelfPrototypeConfig;
			}
		}
		private PrototypeConfig _fightSelfPrototypeConfig;

		[JsonIgnore]
		public UnityAsset introCamera {
			get {
				if (_IsPropertyDirty(_introCamera, introCamera_id)) {
					_introCamera = GetDb<GameConfig>().GetUnityAssetById(introCamera_id);
				}
				return _introCamera;
			}
		}
		private UnityAsset _introCamera;

		/// <summary>
		/// Unlike the single-object properties, this cache is filled only while it is null. The
		/// first read converts the whole preloadAssets_id list with GetUnityAssetsList, and later
		/// changes to preloadAssets_id are not seen by later reads.
		/// </summary>
		[JsonIgnore]
		public UnityAsset[] preloadAssets {
			get {
				if (_preloadAssets == null) {
					_preloadAssets = GetDb<GameConfig>().GetUnityAssetsList(preloadAssets_id);
				}
				return _preloadAssets;
			}
		}
		private UnityAsset[] _preloadAssets;

		/// <summary>
		/// Uses the same null-only cache as preloadAssets, converting preloadBuildings_id with
		/// GetBuildingsList.
		/// </summary>
		[JsonIgnore]
		public BuildingTemplate[] preloadBuildings {
			get {
				if (_preloadBuildings == null) {
					_preloadBuildings = GetDb<GameConfig>().GetBuildingsList(preloadBuildings_id);
				}
				return _preloadBuildings;
			}
		}
		private BuildingTemplate[] _preloadBuildings;

		/// <summary>
		/// Each case overwrites one field, so if the same key is read twice the later value wins.
		/// Key numbers here must match the ones Write uses.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: abTestTrackerGroup1 = _input.ReadString(); break;
				case 2: abTestTrackerGroup2 = _input.ReadString(); break;
				case 3: abTestTrackerGroup3 = _input.ReadString(); break;
				case 4: abTestTrackerGroup4 = _input.ReadString(); break;
				case 5: abTestTrackerName1 = _input.ReadString(); break;
				case 6: abTestTrackerName2 = _input.ReadString(); break;
				case 7: abTestTrackerName3 = _input.ReadString(); break;
				case 8: abTestTrackerName4 = _input.ReadString(); break;
				case 9: abTestTrackerTutorialGroup = _input.ReadUint(); break;
				// ReadObject is given the target type, and its result is cast to Resource; the
				// other single-object keys follow the same shape.
				case 10: allianceCreateCost = (Resource)_input.ReadObject(typeof(Resource)); break;
				case 11: allianceCreatorRole_id = _input.ReadString(); break;
				case 12: allianceDefaultRole_id = _input.ReadString(); break;
				case 13: allianceMaxMembers = _input.ReadUint(); break;
				// ReadObjects builds each element through the BaseAction.ReadAndCreate factory.
				case 14: baseRebuildingActions = (BaseAction[])_input.ReadObjects(typeof(BaseAction), BaseAction.ReadAndCreate); break;
				case 15: battleBtnNeedsUnwrapAction = (BaseAction[])_input.ReadObjects(typeof(BaseAction), BaseAction.ReadAndCreate); break;
				case 16: buildingDamage_id = _input.ReadString(); break;
				case 17: buildingDamagePool_id = _input.ReadString(); break;
				case 18: troopDamage_id = _input.ReadString(); break;
				case 19: troopDamagePool_id = _input.ReadString(); break;
				case 20: buildingDestroyed_id = _input.ReadString(); break;
				case 21: buildingFinished_id = _input.ReadString(); break;
				case 22: buildingStarted_id = _input.ReadString(); break;
				case 23: chatBBCodeChannels = _input.ReadStrings(); break;
				case 24: defaultCanvasLayout_id = _input.ReadString(); break;
				case 25: defaultDroneTemplate_id = _input.ReadString(); break;
				case 26: eliteModeHonourThreshold = _input.ReadUint(); break;
				case 27: feedbackBody = (EnvironmentString[])_input.ReadObjects(typeof(EnvironmentString)); break;
				case 28: feedbackEmail = (EnvironmentString[])_input.ReadObjects(typeof(EnvironmentString)); break;
				case 29: feedbackSubject = (EnvironmentString[])_input.ReadObjects(typeof(EnvironmentString)); break;
				case 30: fightSelfPrototypeConfig_id = _input.ReadString(); break;
				case 31: gameCenterLoginTimeoutWithCintaSeconds = _input.ReadIntZ(); break;
				case 32: gameCenterLoginTimeoutWithoutCintaSeconds = _input.ReadIntZ(); break;
				case 33: ignoredErrorCodes = _input.ReadIntsZ(); break;
				case 34: passableUnityErrorCodes = _input.ReadIntsZ(); break;
				case 35: initialFreeBattleStoneTopups = _input.ReadIntZ(); break;
				case 36: introCamera_id = _input.ReadString(); break;
				case 37: lodLowAndroidGraphicsMemory = _input.ReadIntZ(); break;
				case 38: lodLowJpgScaling = _input.ReadFloat(); break;
				case 39: lowMemoryThresholdMb = _input.ReadIntZ(); break;
				case 40: maxAllianceComment = _input.ReadUint(); break;
				case 41: maxAllianceName = _input.ReadUint(); break;
				case 42: minAllianceName = _input.ReadUint(); break;
				case 43: maxApproveMembershipCommentLength = _input.ReadUint(); break;
				case 44: maxKickMemberCommentLength = _input.ReadUint(); break;
				case 45: maxRequestMembershipCommentLength = _input.ReadUint(); break;
				case 46: maxMinutesForTimeLimitedBundleNotification = _input.ReadUint(); break;
				case 47: maxPlayerName = _input.ReadUint(); break;
				case 48: minPlayerName = _input.ReadUint(); break;
				case 49: maximumSpark = _input.ReadIntZ(); break;
				case 50: minDiamondConfirmation = _input.ReadUint(); break;
				case 51: minSendDelayAfterResponseMs = _input.ReadIntZ(); break;
				case 52: networkBatchSize = _input.ReadIntZ(); break;
				case 53: networkConnectInterval = _input.ReadIntZ(); break;
				case 54: networkFlushInterval = _input.ReadIntZ(); break;
				case 55: networkPollInterval = _input.ReadIntZ(); break;
				case 56: pointsEventMyLeaderboardEntryExpiry = _input.ReadIntZ(); break;
				case 57: preloadAssets_id = _input.ReadStrings(); break;
				case 58: preloadBuildings_id = _input.ReadStrings(); break;
				case 59: rateGameBattleCount = _input.ReadIntZ(); break;
				case 60: rateGameCastleLevel = _input.ReadIntZ(); break;
				case 61: rateGameLink = (EnvironmentString[])_input.ReadObjects(typeof(EnvironmentString)); break;
				case 62: resBarVisibility = (ResBarVisibility[])_input.ReadObjects(typeof(ResBarVisibility)); break;
				case 63: resumeRestartAfterSecs = _input.ReadIntZ(); break;
				case 64: seededAlloy = _input.ReadIntZ(); break;
				case 65: seededGold = _input.ReadIntZ(); break;
				case 66: seededHonour = _input.ReadIntZ(); break;
				case 67: seededPlatinum = _input.ReadIntZ(); break;
				case 68: seededPremium = _input.ReadIntZ(); break;
				case 69: seededSpark = _input.ReadIntZ(); break;
				case 70: seededStones = _input.ReadIntZ(); break;
				case 71: squadsAllowed = _input.ReadIntZ(); break;
				case 72: stoneRechargeTimeSeconds = _input.ReadUint(); break;
				case 73: stonesCap = _input.ReadUint(); break;
				case 74: vfxDamageHealthThresholds = _input.ReadFloats(); break;
				case 75: workshopSlots = (Resource[])_input.ReadObjects(typeof(Resource)); break;
				case 76: logstashMaximumQueueSizeKB = _input.ReadIntZ(); break;
				case 77: logstashMessageThrottleInitial = _input.ReadIntZ(); break;
				case 78: logstashMessageThrottleMultiple = _input.ReadFloat(); break;
				case 79: logstashSendErrorWaitTime = _input.ReadFloat(); break;
				// Keys with no case, including any above 79, are passed to Skip, and reading goes
				// on with the next key.
				default: _input.Skip(); break;
			}
		}

		/// <summary>
		/// Writes fields in ascending key order using the same numbers as ReadKey. Strings are
		/// skipped when null or empty, numbers when zero, and objects and object arrays when null.
		/// Only keys 23, 33, 34, 57, 58 and 74 are written with no check.
		/// </summary>
		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(abTestTrackerGroup1)) _output.Write(1, abTestTrackerGroup1);
			if (!string.IsNullOrEmpty(abTestTrackerGroup2)) _output.Write(2, abTestTrackerGroup2);
			if (!string.IsNullOrEmpty(abTestTrackerGroup3)) _output.Write(3, abTestTrackerGroup3);
			if (!string.IsNullOrEmpty(abTestTrackerGroup4)) _output.Write(4, abTestTrackerGroup4);
			if (!string.IsNullOrEmpty(abTestTrackerName1)) _output.Write(5, abTestTrackerName1);
			if (!string.IsNullOrEmpty(abTestTrackerName2)) _output.Write(6, abTestTrackerName2);
			if (!string.IsNullOrEmpty(abTestTrackerName3)) _output.Write(7, abTestTrackerName3);
			if (!string.IsNullOrEmpty(abTestTrackerName4)) _output.Write(8, abTestTrackerName4);
			// Unsigned fields go through plain Write, unlike the WriteZ calls used for signed ints
			// such as key 31.
			if (abTestTrackerTutorialGroup != 0) _output.Write(9, abTestTrackerTutorialGroup);
			// A null cost is omitted, so reading this output gives null again.
			if (allianceCreateCost != null) _output.Write(10, allianceCreateCost);
			if (!string.IsNullOrEmpty(allianceCreatorRole_id)) _output.Write(11, allianceCreatorRole_id);
			if (!string.IsNullOrEmpty(allianceDefaultRole_id)) _output.Write(12, allianceDefaultRole_id);
			if (allianceMaxMembers != 0) _output.Write(13, allianceMaxMembers);
			if (baseRebuildingActions != null) _output.Write(14, baseRebuildingActions);
			if (battleBtnNeedsUnwrapAction != null) _output.Write(15, battleBtnNeedsUnwrapAction);
			if (!string.IsNullOrEmpty(buildingDamage_id)) _output.Write(16, buildingDamage_id);
			if (!string.IsNullOrEmpty(buildingDamagePool_id)) _output.Write(17, buildingDamagePool_id);
			if (!string.IsNullOrEmpty(troopDamage_id)) _output.Write(18, troopDamage_id);
			if (!string.IsNullOrEmpty(troopDamagePool_id)) _output.Write(19, troopDamagePool_id);
			if (!string.IsNullOrEmpty(buildingDestroyed_id)) _output.Write(20, buildingDestroyed_id);
			if (!string.IsNullOrEmpty(buildingFinished_id)) _output.Write(21, buildingFinished_id);
			if (!string.IsNullOrEmpty(buildingStarted_id)) _output.Write(22, buildingStarted_id);
			_output.Write(23, chatBBCodeChannels);
			if (!string.IsNullOrEmpty(defaultCanvasLayout_id)) _output.Write(24, defaultCanvasLayout_id);
			if (!string.IsNullOrEmpty(defaultDroneTemplate_id)) _output.Write(25, defaultDroneTemplate_id);
			if (eliteModeHonourThreshold != 0) _output.Write(26, eliteModeHonourThreshold);
			if (feedbackBody != null) _output.Write(27, feedbackBody);
			if (feedbackEmail != null) _output.Write(28, feedbackEmail);
			if (feedbackSubject != null) _output.Write(29, feedbackSubject);
			if (!string.IsNullOrEmpty(fightSelfPrototypeConfig_id)) _output.Write(30, fightSelfPrototypeConfig_id);
			if (gameCenterLoginTimeoutWithCintaSeconds != 0) _output.WriteZ(31, gameCenterLoginTimeoutWithCintaSeconds);
			if (gameCenterLoginTimeoutWithoutCintaSeconds != 0) _output.WriteZ(32, gameCenterLoginTimeoutWithoutCintaSeconds);
			_output.WriteZ(33, ignoredErrorCodes);
			_output.WriteZ(34, passableUnityErrorCodes);
			if (initialFreeBattleStoneTopups != 0) _output.WriteZ(35, initialFreeBattleStoneTopups);
			if (!string.IsNullOrEmpty(introCamera_id)) _output.Write(36, introCamera_id);
			if (lodLowAndroidGraphicsMemory != 0) _output.WriteZ(37, lodLowAndroidGraphicsMemory);
			// The float is compared with 0, so only an exact 0.0 is left out; for example, 0.0001
			// is still written.
			if (lodLowJpgScaling != 0) _output.Write(38, lodLowJpgScaling);
			if (lowMemoryThresholdMb != 0) _output.WriteZ(39, lowMemoryThresholdMb);
			if (maxAllianceComment != 0) _output.Write(40, maxAllianceComment);
			if (maxAllianceName != 0) _output.Write(41, maxAllianceName);
			if (minAllianceName != 0) _output.Write(42, minAllianceName);
			if (maxApproveMembershipCommentLength != 0) _output.Write(43, maxApproveMembershipCommentLength);
			if (maxKickMemberCommentLength != 0) _output.Write(44, maxKickMemberCommentLength);
			if (maxRequestMembershipCommentLength != 0) _output.Write(45, maxRequestMembershipCommentLength);
			if (maxMinutesForTimeLimitedBundleNotification != 0) _output.Write(46, maxMinutesForTimeLimitedBundleNotification);
			if (maxPlayerName != 0) _output.Write(47, maxPlayerName);
			if (minPlayerName != 0) _output.Write(48, minPlayerName);
			if (maximumSpark != 0) _output.WriteZ(49, maximumSpark);
			if (minDiamondConfirmation != 0) _output.Write(50, minDiamondConfirmation);
			if (minSendDelayAfterResponseMs != 0) _output.WriteZ(51, minSendDelayAfterResponseMs);
			if (networkBatchSize != 0) _output.WriteZ(52, networkBatchSize);
			if (networkConnectInterval != 0) _output.WriteZ(53, networkConnectInterval);
			if (networkFlushInterval != 0) _output.WriteZ(54, networkFlushInterval);
			if (networkPollInterval != 0) _output.WriteZ(55, networkPollInterval);
			if (pointsEventMyLeaderboardEntryExpiry != 0) _output.WriteZ(56, pointsEventMyLeaderboardEntryExpiry);
			_output.Write(57, preloadAssets_id);
			_output.Write(58, preloadBuildings_id);
			if (rateGameBattleCount != 0) _output.WriteZ(59, rateGameBattleCount);
			if (rateGameCastleLevel != 0) _output.WriteZ(60, rateGameCastleLevel);
			if (rateGameLink != null) _output.Write(61, rateGameLink);
			if (resBarVisibility != null) _output.Write(62, resBarVisibility);
			if (resumeRestartAfterSecs != 0) _output.WriteZ(63, resumeRestartAfterSecs);
			if (seededAlloy != 0) _output.WriteZ(64, seededAlloy);
			if (seededGold != 0) _output.WriteZ(65, seededGold);
			if (seededHonour != 0) _output.WriteZ(66, seededHonour);
			if (seededPlatinum != 0) _output.WriteZ(67, seededPlatinum);
			if (seededPremium != 0) _output.WriteZ(68, seededPremium);
			if (seededSpark != 0) _output.WriteZ(69, seededSpark);
			if (seededStones != 0) _output.WriteZ(70, seededStones);
			if (squadsAllowed != 0) _output.WriteZ(71, squadsAllowed);
			if (stoneRechargeTimeSeconds != 0) _output.Write(72, stoneRechargeTimeSeconds);
			if (stonesCap != 0) _output.Write(73, stonesCap);
			_output.Write(74, vfxDamageHealthThresholds);
			if (workshopSlots != null) _output.Write(75, workshopSlots);
			if (logstashMaximumQueueSizeKB != 0) _output.WriteZ(76, logstashMaximumQueueSizeKB);
			if (logstashMessageThrottleInitial != 0) _output.WriteZ(77, logstashMessageThrottleInitial);
			if (logstashMessageThrottleMultiple != 0) _output.Write(78, logstashMessageThrottleMultiple);
			if (logstashSendErrorWaitTime != 0) _output.Write(79, logstashSendErrorWaitTime);
		}
	}
}
