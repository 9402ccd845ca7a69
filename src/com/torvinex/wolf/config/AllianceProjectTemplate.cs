/*
 * Describes one level of an alliance project: its donation setup, rewards and visuals, plus the
 * perks, requirement and upgrade path it links to by id. ReadKey maps keys 1 to 19 and 100 onto
 * the fields. Write omits each field that still holds its declared default, so the DefaultValue
 * attributes, the field initializers and the Write checks must agree. Single linked objects are
 * re-resolved whenever _IsPropertyDirty flags them, while the perks array is cached once it is
 * non-null. Three prefab properties share GetUnityAssetById but keep separate caches.
 */
namespace com.torvinex.wolf.config {
    using raksha;
    using System.ComponentModel;
    using JsonFx.Json;

    public class AllianceProjectTemplate : RakshaItem {
        
        #pragma warning disable 414, 3021

        /// <summary>
        /// Cached perk array. It is looked up only while null.
        /// </summary>
        private PerkTemplate[] _perks;
        private RequirementTemplate _requirement;
        private ScalingSprite _uiImage;
        private UnityAsset _prefab;
        private UnityAsset _upgradingPrefab;
        private UnityAsset _zeroProgressPrefab;
        private BuildingUpgradePath _upgradePath;

        #pragma warning restore 414, 3021
        
        [DefaultValue("")]
        public string id = string.Empty;
        [DefaultValue("")]
        public string name = string.Empty;
        [DefaultValue(0)]
        public int level = 0;
        public string[] perks_id = new string[]{};
        [DefaultValue("")]
        public string requirement_id = string.Empty;
        [DefaultValue(null)]
        public Resource resourceRequired = null;
        [DefaultValue("")]
        public string uiImage_id = string.Empty;
        [DefaultValue(null)]
        public MapNode mapNode = null;
        [DefaultValue("")]
        public string description = string.Empty;
        /// <summary>
        /// The default is 20, and Write skips the value when it is 20. For example, data with no
        /// key 11 reads back as donationChunks = 20.
        /// </summary>
        [DefaultValue(20)]
        public int donationChunks = 20;
        /// <summary>
        /// 36000 seconds is 10 hours. Like donationChunks, the value is written only when it
        /// differs from this default.
        /// </summary>
        [DefaultValue(36000)]
        public int cooldownSeconds = 36000;
        public RewardsPerResource[] donationRewards = new RewardsPerResource[]{};
        [DefaultValue("")]
        public string prefab_id = string.Empty;
        [DefaultValue("")]
        public string upgradingPrefab_id = string.Empty;
        [DefaultValue("")]
        public string zeroProgressPrefab_id = string.Empty;
        /// <summary>
        /// The default is 1, not 0. A project with famePoints 1 writes no key 17 and reads back as
        /// 1.
        /// </summary>
        [DefaultValue(1)]
        public uint famePoints = 1;
        [DefaultValue(false)]
        public bool mainProject = false;
        [DefaultValue("")]
        public string upgradePath_id = string.Empty;
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[]{};
        
        public AllianceProjectTemplate() {}
        
        public AllianceProjectTemplate(RakshaRoot root) : base(root) {}

        [JsonIgnore]
        public PerkTemplate[] perks {
            get {
                if (_perks == null) {
                    // Resolved from perks_id only while _perks is null. Edits to perks_id after a
                    // non-null result are not reflected.
                    _perks = GetDb<GameConfig>().GetPerksList(perks_id);
                }
                return _perks;
            }
        }

        [JsonIgnore]
        public RequirementTemplate requirement {
            get {
                // Re-resolved when _IsPropertyDirty flags the cached requirement against
                // requirement_id.
                if (_IsPropertyDirty(_requirement, requirement_id)) {
                    _requirement = GetDb<GameConfig>().GetRequirementById(requirement_id);
                }
                return _requirement;
            }
        }

        [JsonIgnore]
        public ScalingSprite uiImage {
            get {
                if (_IsPropertyDirty(_uiImage, uiImage_id)) {
                    _uiImage = GetDb<GameConfig>().GetScalingSpriteById(uiImage_id);
                }
                return _uiImage;
            }
        }

        [JsonIgnore]
        public UnityAsset prefab {
            get {
                if (_IsPropertyDirty(_prefab, prefab_id)) {
                    // prefab, upgradingPrefab and zeroProgressPrefab all call GetUnityAssetById,
                    // each with its own cache, so the three can hold different assets.
                    _prefab = GetDb<GameConfig>().GetUnityAssetById(prefab_id);
                }
                return _prefab;
            }
        }

        [JsonIgnore]
        public UnityAsset upgradingPrefab {
            get {
                if (_IsPropertyDirty(_upgradingPrefab, upgradingPrefab_id)) {
                    _upgradingPrefab = GetDb<GameConfig>().GetUnityAssetById(upgradingPrefab_id);
                }
                return _upgradingPrefab;
            }
        }

        [JsonIgnore]
        public UnityAsset zeroProgressPrefab {
            get {
                if (_IsPropertyDirty(_zeroProgressPrefab, zeroProgressPrefab_id)) {
                    _zeroProgressPrefab = GetDb<GameConfig>().GetUnityAssetById(zeroProgressPrefab_id);
                }
                return _zeroProgressPrefab;
            }
        }

        [JsonIgnore]
        public BuildingUpgradePath upgradePath {
            get {
                if (_IsPropertyDirty(_upgradePath, upgradePath_id)) {
                    // The upgrade path goes through GetBuildingUpgradePathById and follows the
                    // same dirty check as the other single links.
                    _upgradePath = GetDb<GameConfig>().GetBuildingUpgradePathById(upgradePath_id);
                }
                return _upgradePath;
            }
        }

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch (_key) {
                case 1:
                    id = _input.ReadString();
                    break;
                
                case 2:
                    name = _input.ReadString();
                    break;
                
                case 3:
                    // level is read with ReadIntZ and written with WriteZ. The same pairing is
                    // used for donationChunks and cooldownSeconds and must be kept.
                    level = _input.ReadIntZ();
                    break;
                
                case 5:
                    perks_id = _input.ReadStrings();
                    break;
                
                case 6:
                    requirement_id = _input.ReadString();
                    break;
                
                case 7:
                    resourceRequired = (Resource)_input.ReadObject(typeof(Resource));
                    break;
                
                case 8:
                    uiImage_id = _input.ReadString();
                    break;
                
                case 9:
                    // Read as a single nested object, and stays null when key 9 is absent.
                    mapNode = (MapNode)_input.ReadObject(typeof(MapNode));
                    break;
                
                case 10:
                    description = _input.ReadString();
                    break;
                
                case 11:
                    donationChunks = _input.ReadIntZ();
                    break;
                
                case 12:
                    cooldownSeconds = _input.ReadIntZ();
                    break;
                
                case 13:
                    // Rewards arrive as nested RewardsPerResource objects under key 13.
                    donationRewards = (RewardsPerResource[])_input.ReadObjects(typeof(RewardsPerResource));
                    break;
                
                case 14:
                    prefab_id = _input.ReadString();
                    break;
                
                case 15:
                    upgradingPrefab_id = _input.ReadString();
                    break;
                
                case 16:
                    zeroProgressPrefab_id = _input.ReadString();
                    break;
                
                case 17:
                    famePoints = _input.ReadUint();
                    break;
                
                case 18:
                    mainProject = _input.ReadBool();
                    break;
                
                case 19:
                    upgradePath_id = _input.ReadString();
                    break;
                
                case 100:
                    extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
                    break;
                
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output) {
            if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
            // The check compares with string.Empty rather than calling IsNullOrEmpty, so a null
            // name is still passed to Write.
            if ((name != string.Empty)) { _output.Write(2, name); }
            if ((level != 0)) { _output.WriteZ(3, level); }
            // perks_id is passed to Write without any check.
            _output.Write(5, perks_id);
            if (!string.IsNullOrEmpty(requirement_id)) { _output.Write(6, requirement_id); }
            if ((resourceRequired != null)) { _output.Write(7, resourceRequired); }
            if (!string.IsNullOrEmpty(uiImage_id)) { _output.Write(8, uiImage_id); }
            if ((mapNode != null)) { _output.Write(9, mapNode); }
            if ((description != string.Empty)) { _output.Write(10, description); }
            // Compares against 20, the same value as the initializer. Changing one without the
            // other would make a reader restore a different value than the one that was skipped.
            if ((donationChunks != 20)) { _output.WriteZ(11, donationChunks); }
            // Same rule with 36000: the literal here must match the field's initializer and
            // DefaultValue.
            if ((cooldownSeconds != 36000)) { _output.WriteZ(12, cooldownSeconds); }
            if (donationRewards != null) { _output.Write(13, donationRewards); }
            if (!string.IsNullOrEmpty(prefab_id)) { _output.Write(14, prefab_id); }
            if (!string.IsNullOrEmpty(upgradingPrefab_id)) { _output.Write(15, upgradingPrefab_id); }
            if (!string.IsNullOrEmpty(zeroProgressPrefab_id)) { _output.Write(16, zeroProgressPrefab_id); }
            // Skipped at 1, matching the initializer, so a value of 0 is written.
            if ((famePoints != 1)) { _output.Write(17, famePoints); }
            if ((mainProject)) { _output.Write(18, mainProject); }
            if (!string.IsNullOrEmpty(upgradePath_id)) { _output.Write(19, upgradePath_id); }
            if (extensions != null) { _output.Write(100, extensions); }
        }
    }
}
