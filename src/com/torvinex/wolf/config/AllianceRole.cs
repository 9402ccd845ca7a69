/*
 * Defines one alliance role: the permissions it grants, its icons, its perk, and the roles it may
 * change others to. ReadKey maps stream keys onto fields, with two enums carried as uint values
 * and cast back. Write leaves out every field that equals its default. Icon, large icon and perk
 * are resolved one at a time through GameConfig when _IsPropertyDirty flags them. changeRoles
 * resolves an id list into AllianceRole objects of this same class and caches the array.
 */
namespace com.torvinex.wolf.config {
    using raksha;
    using System.ComponentModel;
    using JsonFx.Json;

    public class AllianceRole : RakshaItem {
        
        #pragma warning disable 414, 3021

        private UnityAsset _icon;
        /// <summary>
        /// Caches the single PerkTemplate that the one string in perks_id resolves to.
        /// </summary>
        private PerkTemplate _perks;
        /// <summary>
        /// Cached array of roles from changeRoles_id, filled only while it is null.
        /// </summary>
        private AllianceRole[] _changeRoles;
        private UnityAsset _largeIcon;

        #pragma warning restore 414, 3021
        
        [DefaultValue("")]
        public string id = string.Empty;
        [DefaultValue(false)]
        public bool approveJoiner = false;
        [DefaultValue(false)]
        public bool inviteJoiner = false;
        [DefaultValue("")]
        public string icon_id = string.Empty;
        [DefaultValue(0L)]
        public uint maxLimit = 0;
        [DefaultValue("")]
        public string perks_id = string.Empty;
        public string[] changeRoles_id = new string[]{};
        /// <summary>
        /// Unassigned is the default, and only other values are written, as their uint form under
        /// key 11.
        /// </summary>
        [DefaultValue(PerkModifierType.Unassigned)]
        public PerkModifierType perkModifierType = PerkModifierType.Unassigned;
        [DefaultValue(false)]
        public bool canChangeFlag = false;
        [DefaultValue(false)]
        public bool canChangeSettings = false;
        [DefaultValue(false)]
        public bool canChangeName = false;
        /// <summary>
        /// AllowOnRaidMap is the default, so a reader that sees no key 23 keeps it.
        /// </summary>
        [DefaultValue(AllianceRoleKingdomRaidMode.AllowOnRaidMap)]
        public AllianceRoleKingdomRaidMode kingdomRaidMode = AllianceRoleKingdomRaidMode.AllowOnRaidMap;
        [DefaultValue("")]
        public string color = string.Empty;
        /// <summary>
        /// A signed value, read with ReadIntZ and written with WriteZ.
        /// </summary>
        [DefaultValue(0)]
        public int warRelevance = 0;
        [DefaultValue(false)]
        public bool roleIsDisabled = false;
        [DefaultValue("")]
        public string largeIcon_id = string.Empty;
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[]{};
        
        public AllianceRole() {}
        
        public AllianceRole(RakshaRoot root) : base(root) {}

        [JsonIgnore]
        public UnityAsset icon {
            get {
                if (_IsPropertyDirty(_icon, icon_id)) {
                    _icon = GetDb<GameConfig>().GetUnityAssetById(icon_id);
                }
                return _icon;
            }
        }

        [JsonIgnore]
        public PerkTemplate perks {
            get {
                // perks_id resolves through GetPerkById to one perk, refreshed when
                // _IsPropertyDirty flags it.
                if (_IsPropertyDirty(_perks, perks_id)) {
                    _perks = GetDb<GameConfig>().GetPerkById(perks_id);
                }
                return _perks;
            }
        }

        [JsonIgnore]
        public AllianceRole[] changeRoles {
            get {
                if (_changeRoles == null) {
                    // Uses GetAllianceRoleConfigsList. The results are AllianceRole objects, and
                    // each one resolves its own changeRoles separately when that property is read.
                    _changeRoles = GetDb<GameConfig>().GetAllianceRoleConfigsList(changeRoles_id);
                }
                return _changeRoles;
            }
        }

        [JsonIgnore]
        public UnityAsset largeIcon {
            get {
                // largeIcon uses the same asset lookup as icon but keeps a separate cache.
                if (_IsPropertyDirty(_largeIcon, largeIcon_id)) {
                    _largeIcon = GetDb<GameConfig>().GetUnityAssetById(largeIcon_id);
                }
                return _largeIcon;
            }
        }

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch (_key) {
                case 1:
                    id = _input.ReadString();
                    break;
                
                case 3:
                    approveJoiner = _input.ReadBool();
                    break;
                
                case 4:
                    inviteJoiner = _input.ReadBool();
                    break;
                
                case 5:
                    icon_id = _input.ReadString();
                    break;
                
                case 8:
                    maxLimit = _input.ReadUint();
                    break;
                
                case 9:
                    perks_id = _input.ReadString();
                    break;
                
                case 10:
                    changeRoles_id = _input.ReadStrings();
                    break;
                
                case 11:
                    // The uint is cast to the enum without a range check, so an unknown number
                    // becomes an enum value with no named member.
                    perkModifierType = (PerkModifierType)_input.ReadUint();
                    break;
                
                case 20:
                    canChangeFlag = _input.ReadBool();
                    break;
                
                case 21:
                    canChangeSettings = _input.ReadBool();
                    break;
                
                case 22:
                    canChangeName = _input.ReadBool();
                    break;
                
                case 23:
                    // Same uint-to-enum cast as key 11, paired with the (uint) cast in Write.
                    kingdomRaidMode = (AllianceRoleKingdomRaidMode)_input.ReadUint();
                    break;
                
                case 24:
                    color = _input.ReadString();
                    break;
                
                case 25:
                    warRelevance = _input.ReadIntZ();
                    break;
                
                case 26:
                    roleIsDisabled = _input.ReadBool();
                    break;
                
                case 27:
                    largeIcon_id = _input.ReadString();
                    break;
                
                case 1000:
                    extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
                    break;
                
                // Unknown keys are skipped, so data with extra keys still reads.
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output) {
            if (!string.IsNullOrEmpty(id)) { _output.Write(1, id); }
            if ((approveJoiner)) { _output.Write(3, approveJoiner); }
            if ((inviteJoiner)) { _output.Write(4, inviteJoiner); }
            if (!string.IsNullOrEmpty(icon_id)) { _output.Write(5, icon_id); }
            if ((maxLimit != 0L)) { _output.Write(8, maxLimit); }
            if (!string.IsNullOrEmpty(perks_id)) { _output.Write(9, perks_id); }
            // changeRoles_id is passed to Write without a check, unlike most other fields here.
            _output.Write(10, changeRoles_id);
            // The enum is written as its uint value, matching the ReadUint cast in ReadKey.
            if ((perkModifierType != PerkModifierType.Unassigned)) { _output.Write(11, (uint)perkModifierType); }
            if ((canChangeFlag)) { _output.Write(20, canChangeFlag); }
            if ((canChangeSettings)) { _output.Write(21, canChangeSettings); }
            if ((canChangeName)) { _output.Write(22, canChangeName); }
            // Written only when it differs from AllowOnRaidMap, the same default the field is
            // initialized to.
            if ((kingdomRaidMode != AllianceRoleKingdomRaidMode.AllowOnRaidMap)) { _output.Write(23, (uint)kingdomRaidMode); }
            if (!string.IsNullOrEmpty(color)) { _output.Write(24, color); }
            if ((warRelevance != 0)) { _output.WriteZ(25, warRelevance); }
            if ((roleIsDisabled)) { _output.Write(26, roleIsDisabled); }
            if (!string.IsNullOrEmpty(largeIcon_id)) { _output.Write(27, largeIcon_id); }
            if (extensions != null) { _output.Write(1000, extensions); }
        }
    }
}
