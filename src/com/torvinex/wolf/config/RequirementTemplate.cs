/*
 * Defines a family of requirement configuration records that are read from and written to a keyed
 * binary stream through the raksha ProtoInput and ProtoOutput classes. Each subclass writes the
 * shared id and extensions fields at top level, then nests its own fields in a sub-message under a
 * key unique to that subtype (for example 36 for troops or 7 for alliance roles).
 * RequirementTemplate.ReadAndCreate scans a message once to pick the subclass from the first
 * subtype key it finds, rewinds, and then reads the whole message into that instance. Each
 * subclass keeps a private _rwself flag so its ReadKey and Write can tell the outer call apart
 * from the nested call the stream makes back into the same object. Several subclasses store a
 * string id and resolve the referenced config object lazily from GameConfig.
 */
namespace com.torvinex.wolf.config
{
    /// <summary>
    /// Base record for the fields all requirements share. It is created directly only when
    /// ReadAndCreate finds no subtype key; otherwise it supplies the top-level half of each
    /// subclass's two-level encoding.
    /// </summary>
    public class RequirementTemplate : raksha.RakshaItem, raksha.DerivedRakshaItem {
        /// <summary>
        /// Stream key 1. An empty id is not written, so when the key is absent on read the field
        /// keeps this initializer's empty string.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute("")]
        public string id = string.Empty;
        /// <summary>
        /// Stream key 2. It starts as an empty array rather than null, and Write emits it whenever
        /// it is non-null, including when it is empty.
        /// </summary>
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

        public RequirementTemplate() {
        }

        public RequirementTemplate(raksha.RakshaRoot root) : base(root) {
        }

        /// <summary>
        /// Called once per field key while the stream reads into this object. Keys 1 and 2 fill the
        /// shared fields, and unknown keys are skipped so that data carrying extra keys still
        /// loads.
        /// </summary>
        protected override void ReadKey(int _key, raksha.ProtoInput _input) {
            switch (_key) {
                case 1:
                    id = _input.ReadString();
                    break;
                case 2:
                    extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
                    break;
                // These are the subtype keys that ReadAndCreate matches. A subclass intercepts its
                // own key before the call reaches here, so this branch handles a subtype key that
                // no override claimed. It reads that nested message into this same object instead
                // of skipping it.
                case 4: case 5: case 6: case 7: case 8: case 9: case 10: case 11: case 12:
                case 13: case 14: case 15: case 16: case 17: case 18: case 19: case 21: case 22:
                case 24: case 25: case 28: case 29: case 30: case 31: case 32: case 33: case 34:
                case 35: case 36: case 37: case 38: case 39: case 41: case 42: case 43:
                    _input.ReadObject(this);
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        /// <summary>
        /// Picks the concrete class from the message contents and fills it in two passes. Example:
        /// a message holding key 1 (id) and then key 36 skips key 1 and stops at 36 with a new
        /// TroopRequirement. After rewinding, the full read sends key 1 to the base ReadKey and key
        /// 36 to TroopRequirement's nested reader.
        /// </summary>
        public static RequirementTemplate ReadAndCreate(raksha.ProtoInput _input) {
            // The checkpoint marks the start of the message so the scan below can be undone.
            // RestoreCheckpoint must run before the real read, or the fields the scan consumed
            // would be lost to it.
            raksha.ProtoInput.CheckpointItem checkpoint = _input.StartCheckPoint();
            RequirementTemplate result = null;
            // Scans headers until a subtype key appears. When one matches, its value is left
            // unread, because the loop ends and the stream is rewound anyway.
            while (result == null) {
                int field = _input.ReadFieldHeader();
                // A header of 0 ends the scan, meaning the message holds no recognised subtype
                // key.
                if (field == 0) {
                    break;
                }
                switch (field) {
                    case 4: result = new CastleLevelRequirement(); break;
                    case 5: result = new ResourceRequirement(); break;
                    case 6: result = new RequirementCombinator(); break;
                    case 7: result = new AllianceRoleRequirement(); break;
                    case 8: result = new AllianceProjectRequirement(); break;
                    case 9: result = new AllianceLevelRequirement(); break;
                    case 10: result = new SwitchRequirement(); break;
                    case 11: result = new ContextRequirement(); break;
                    case 12: result = new BuildingRequirement(); break;
                    case 13: result = new WorldVariableRequirement(); break;
                    case 14: result = new ProfileRequirement(); break;
                    case 15: result = new AllianceMembersRequirement(); break;
                    case 16: result = new ContestRequirement(); break;
                    case 17: result = new ManaRequirement(); break;
                    case 18: result = new AllianceLeagueLevelRequirement(); break;
                    case 19: result = new PlayerLeagueLevelRequirement(); break;
                    case 21: result = new StatRequirement(); break;
                    case 22: result = new FreeBuilderRequirement(); break;
                    case 24: result = new TutorialGroupRequirement(); break;
                    case 25: result = new GlobalRequirement(); break;
                    case 28: result = new PerkModifierRequirement(); break;
                    case 29: result = new QuestStateRequirement(); break;
                    case 30: result = new BattleBoostRequirement(); break;
                    case 31: result = new BattleInactiveRequirement(); break;
                    case 32: result = new DateTimeRequirement(); break;
                    case 33: result = new FactionRequirement(); break;
                    case 34: result = new PlayerLevelRequirement(); break;
                    case 35: result = new CampaignCompleteRequirement(); break;
                    case 36: result = new TroopRequirement(); break;
                    case 37: result = new StatByTimeRequirement(); break;
                    case 38: result = new WorldTroopRequirement(); break;
                    case 39: result = new ChestRequirement(); break;
                    case 41: result = new CountryRequirement(); break;
                    case 42: result = new DevicePlatformRequirement(); break;
                    case 43: result = new ConstantRequirement(); break;
                    // The shared keys 1 and 2, and any key not listed here (such as 20, 23, 26, 27
                    // or 40), are skipped so the scan can move on to the next header.
                    default:
                        _input.Skip();
                        break;
                }
            }
            // With no subtype key found, the message is read as a plain RequirementTemplate that
            // holds only id and extensions.
            if (result == null) {
                result = new RequirementTemplate();
            }
            _input.RestoreCheckpoint(checkpoint);
            // Second pass over the whole message, which dispatches each key through the chosen
            // class's ReadKey override chain.
            _input.ReadObject(result);
            return result;
        }

        /// <summary>
        /// Writes only the shared fields that differ from their defaults. Subclasses call this
        /// first, so in their output the shared keys come before the nested subtype message.
        /// </summary>
        public override void Write(raksha.ProtoOutput _output) {
            if (!string.IsNullOrEmpty(id)) {
                _output.Write(1u, id);
            }
            if (extensions != null) {
                _output.Write(2u, (raksha.ProtoItem[])extensions);
            }
        }
    }

    /// <summary>
    /// Troop-based requirement whose own fields travel in a nested message under outer key 36. Its
    /// references to a troop identity, a troop class and an upgrade path are stored as id strings
    /// and resolved on demand.
    /// </summary>
    public class TroopRequirement : RequirementTemplate {
        [System.ComponentModel.DefaultValueAttribute(null)]
        public IntRange quantityRequired;
        /// <summary>
        /// Cache behind troopIdentityRequired. Only troopIdentityRequired_id is serialized; this
        /// object is rebuilt from it.
        /// </summary>
        private TroopIdentityTemplate _troopIdentityRequired;
        private TroopClass _troopClassRequired;
        [System.ComponentModel.DefaultValueAttribute(null)]
        public IntRange levelRangeRequired;
        [System.ComponentModel.DefaultValueAttribute(null)]
        public IntRange rarityStarRequired;
        private TroopUpgradePath _specificTroopRequired;
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool resolveFaction;
        /// <summary>
        /// True only while this instance is reading or writing its own nested message. ReadKey and
        /// Write use it to tell the outer call from the nested call the stream makes back into the
        /// same object.
        /// </summary>
        private bool _rwself;
        [System.ComponentModel.DefaultValueAttribute("")]
        public string troopIdentityRequired_id = string.Empty;
        [System.ComponentModel.DefaultValueAttribute("")]
        public string troopClassRequired_id = string.Empty;
        [System.ComponentModel.DefaultValueAttribute("")]
        public string specificTroopRequired_id = string.Empty;

        public TroopRequirement() {
        }

        public TroopRequirement(raksha.RakshaRoot root) : base(root) {
        }

        /// <summary>
        /// The attribute keeps this out of JSON, so only the id string is serialized. The getter
        /// calls GameConfig's lookup when _IsPropertyDirty returns true for the cached object and
        /// the id; otherwise it returns the cached object.
        /// </summary>
        [JsonFx.Json.JsonIgnoreAttribute]
        public TroopIdentityTemplate troopIdentityRequired {
            get {
                if (_IsPropertyDirty(_troopIdentityRequired, troopIdentityRequired_id)) {
                    _troopIdentityRequired = GetDb<GameConfig>().GetTroopIdentityById(troopIdentityRequired_id);
                }
                return _troopIdentityRequired;
            }
        }

        /// <summary>
        /// Resolves troopClassRequired_id through GetTroopClasseById, using the same cache check.
        /// </summary>
        [JsonFx.Json.JsonIgnoreAttribute]
        public TroopClass troopClassRequired {
            get {
                if (_IsPropertyDirty(_troopClassRequired, troopClassRequired_id)) {
                    _troopClassRequired = GetDb<GameConfig>().GetTroopClasseById(troopClassRequired_id);
                }
                return _troopClassRequired;
            }
        }

        /// <summary>
        /// Resolves specificTroopRequired_id through GetTroopUpgradePathById, using the same cache
        /// check.
        /// </summary>
        [JsonFx.Json.JsonIgnoreAttribute]
        public TroopUpgradePath specificTroopRequired {
            get {
                if (_IsPropertyDirty(_specificTroopRequired, specificTroopRequired_id)) {
                    _specificTroopRequired = GetDb<GameConfig>().GetTroopUpgradePathById(specificTroopRequired_id);
                }
                return _specificTroopRequired;
            }
        }

        /// <summary>
        /// Two-level read. At top level only key 36 is taken, and it sets _rwself before reading
        /// the nested message into this object, so the recursive ReadKey calls land in the inner
        /// switch. Example: outer key 36 enclosing inner keys 1 and 7 sets quantityRequired and
        /// specificTroopRequired_id, and then _rwself returns to false.
        /// </summary>
        protected override void ReadKey(int _key, raksha.ProtoInput _input) {
            if (_rwself) {
                // Inner keys are numbered independently of the outer ones. Key 2 is not used here
                // and falls to Skip, like any unknown inner key.
                switch (_key) {
                    case 1:
                        quantityRequired = (IntRange)_input.ReadObject(typeof(IntRange));
                        break;
                    case 3:
                        troopIdentityRequired_id = _input.ReadString();
                        break;
                    case 4:
                        troopClassRequired_id = _input.ReadString();
                        break;
                    case 5:
                        levelRangeRequired = (IntRange)_input.ReadObject(typeof(IntRange));
                        break;
                    case 6:
                        rarityStarRequired = (IntRange)_input.ReadObject(typeof(IntRange));
                        break;
                    case 7:
                        specificTroopRequired_id = _input.ReadString();
                        break;
                    case 8:
                        resolveFaction = _input.ReadBool();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            } else if (_key == 36) {
                _rwself = true;
                _input.ReadObject(this);
                _rwself = false;
            } else {
                // The shared keys 1 and 2, and the keys of other subtypes, go to the base handler.
                base.ReadKey(_key, _input);
            }
        }

        /// <summary>
        /// Mirrors ReadKey. The outer call writes the shared fields, then writes this object again
        /// as a nested message under key 36. Setting _rwself first makes that re-entrant Write take
        /// the else branch instead of recursing without end.
        /// </summary>
        public override void Write(raksha.ProtoOutput _output) {
            if (!_rwself) {
                base.Write(_output);
                _rwself = true;
                _output.Write(36u, this);
                _rwself = false;
            } else {
                // Each inner field is written only when it differs from its default (null, empty
                // or false), so absent keys read back as those same defaults.
                if (quantityRequired != null) {
                    _output.Write(1u, quantityRequired);
                }
                if (!string.IsNullOrEmpty(troopIdentityRequired_id)) {
                    _output.Write(3u, troopIdentityRequired_id);
                }
                if (!string.IsNullOrEmpty(troopClassRequired_id)) {
                    _output.Write(4u, troopClassRequired_id);
                }
                if (levelRangeRequired != null) {
                    _output.Write(5u, levelRangeRequired);
                }
                if (rarityStarRequired != null) {
                    _output.Write(6u, rarityStarRequired);
                }
                if (!string.IsNullOrEmpty(specificTroopRequired_id)) {
                    _output.Write(7u, specificTroopRequired_id);
                }
                if (resolveFaction) {
                    _output.Write(8u, resolveFaction);
                }
            }
        }
    }

    /// <summary>
    /// Requires an alliance role named by role_id. The role is nested under outer key 7, with the
    /// id at inner key 1.
    /// </summary>
    public class AllianceRoleRequirement : RequirementTemplate {
        private AllianceRole _role;
        private bool _rwself;
        [System.ComponentModel.DefaultValueAttribute("")]
        public string role_id = string.Empty;

        public AllianceRoleRequirement() {
        }

        public AllianceRoleRequirement(raksha.RakshaRoot root) : base(root) {
        }

        /// <summary>
        /// Same lazy lookup pattern as the troop references, resolving role_id through
        /// GetAllianceRoleConfigById.
        /// </summary>
        [JsonFx.Json.JsonIgnoreAttribute]
        public AllianceRole role {
            get {
                if (_IsPropertyDirty(_role, role_id)) {
                    _role = GetDb<GameConfig>().GetAllianceRoleConfigById(role_id);
                }
                return _role;
            }
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input) {
            if (_rwself) {
                switch (_key) {
                    case 1:
                        role_id = _input.ReadString();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            } else if (_key == 7) {
                _rwself = true;
                _input.ReadObject(this);
                _rwself = false;
            } else {
                base.ReadKey(_key, _input);
            }
        }

        public override void Write(raksha.ProtoOutput _output) {
            if (!_rwself) {
                base.Write(_output);
                _rwself = true;
                _output.Write(7u, this);
                _rwself = false;
            } else if (!string.IsNullOrEmpty(role_id)) {
                _output.Write(1u, role_id);
            }
        }
    }

    /// <summary>
    /// Nested under outer key 22, with a single inner field.
    /// </summary>
    public class FreeBuilderRequirement : RequirementTemplate {
        private bool _rwself;
        /// <summary>
        /// Defaults to 1, not 0. Write omits the value only when it is 1, and an absent key leaves
        /// the initializer's 1. Example: 3 is written as inner key 1, while 1 is omitted and still
        /// reads back as 1.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(1)]
        public uint numberOfBuilders = 1u;

        public FreeBuilderRequirement() {
        }

        public FreeBuilderRequirement(raksha.RakshaRoot root) : base(root) {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input) {
            if (_rwself) {
                switch (_key) {
                    case 1:
                        numberOfBuilders = _input.ReadUint();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            } else if (_key == 22) {
                _rwself = true;
                _input.ReadObject(this);
                _rwself = false;
            } else {
                base.ReadKey(_key, _input);
            }
        }

        public override void Write(raksha.ProtoOutput _output) {
            if (!_rwself) {
                base.Write(_output);
                _rwself = true;
                _output.Write(22u, this);
                _rwself = false;
            } else if (numberOfBuilders != 1u) {
                _output.Write(1u, numberOfBuilders);
            }
        }
    }

    /// <summary>
    /// Compares a named global against requiredValue. The nested message sits under outer key 25,
    /// with inner keys 1 to 3.
    /// </summary>
    public class GlobalRequirement : RequirementTemplate {
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool containsAsTag;
        private bool _rwself;
        [System.ComponentModel.DefaultValueAttribute("")]
        public string globalName = string.Empty;
        [System.ComponentModel.DefaultValueAttribute("")]
        public string requiredValue = string.Empty;

        public GlobalRequirement() {
        }

        public GlobalRequirement(raksha.RakshaRoot root) : base(root) {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input) {
            if (_rwself) {
                switch (_key) {
                    case 1:
                        globalName = _input.ReadString();
                        break;
                    case 2:
                        requiredValue = _input.ReadString();
                        break;
                    case 3:
                        containsAsTag = _input.ReadBool();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            } else if (_key == 25) {
                _rwself = true;
                _input.ReadObject(this);
                _rwself = false;
            } else {
                base.ReadKey(_key, _input);
            }
        }

        public override void Write(raksha.ProtoOutput _output) {
            if (!_rwself) {
                base.Write(_output);
                _rwself = true;
                _output.Write(25u, this);
                _rwself = false;
            } else {
                if (!string.IsNullOrEmpty(globalName)) {
                    _output.Write(1u, globalName);
                }
                if (!string.IsNullOrEmpty(requiredValue)) {
                    _output.Write(2u, requiredValue);
                }
                // containsAsTag is written only when true, so a false value and a missing key read
                // back the same.
                if (containsAsTag) {
                    _output.Write(3u, containsAsTag);
                }
            }
        }
    }

    /// <summary>
    /// Stat requirement with min, max and days values, nested under outer key 37. The stat itself
    /// is resolved lazily from stat_id.
    /// </summary>
    public class StatByTimeRequirement : RequirementTemplate {
        private PlayerStat _stat;
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int min;
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int days;
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int max;
        private bool _rwself;
        [System.ComponentModel.DefaultValueAttribute("")]
        public string stat_id = string.Empty;

        public StatByTimeRequirement() {
        }

        public StatByTimeRequirement(raksha.RakshaRoot root) : base(root) {
        }

        /// <summary>
        /// Resolves stat_id through GetPlayerStatById when _IsPropertyDirty returns true; otherwise
        /// it returns the cached stat.
        /// </summary>
        [JsonFx.Json.JsonIgnoreAttribute]
        public PlayerStat stat {
            get {
                if (_IsPropertyDirty(_stat, stat_id)) {
                    _stat = GetDb<GameConfig>().GetPlayerStatById(stat_id);
                }
                return _stat;
            }
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input) {
            if (_rwself) {
                switch (_key) {
                    case 1:
                        stat_id = _input.ReadString();
                        break;
                    case 2:
                        // Inner keys 2 to 4 are written with WriteZ and read with ReadIntZ. A
                        // change to one side must be matched on the other.
                        min = _input.ReadIntZ();
                        break;
                    case 3:
                        days = _input.ReadIntZ();
                        break;
                    case 4:
                        max = _input.ReadIntZ();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            } else if (_key == 37) {
                _rwself = true;
                _input.ReadObject(this);
                _rwself = false;
            } else {
                base.ReadKey(_key, _input);
            }
        }

        public override void Write(raksha.ProtoOutput _output) {
            if (!_rwself) {
                base.Write(_output);
                _rwself = true;
                _output.Write(37u, this);
                _rwself = false;
            } else {
                if (!string.IsNullOrEmpty(stat_id)) {
                    _output.Write(1u, stat_id);
                }
                // Zero values are omitted, so a zero min, days or max and a missing key read back
                // the same.
                if (min != 0) {
                    _output.WriteZ(2u, min);
                }
                if (days != 0) {
                    _output.WriteZ(3u, days);
                }
                if (max != 0) {
                    _output.WriteZ(4u, max);
                }
            }
        }
    }

    /// <summary>
    /// Building-count requirement nested under outer key 12. selector and quantityRequired are
    /// nested objects of their own: they are read with ReadObject and written only when non-null.
    /// </summary>
    public class BuildingRequirement : RequirementTemplate {
        [System.ComponentModel.DefaultValueAttribute(null)]
        public BuildingSelector selector;
        [System.ComponentModel.DefaultValueAttribute(null)]
        public IntRange quantityRequired;
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool onCanvas;
        private bool _rwself;

        public BuildingRequirement() {
        }

        public BuildingRequirement(raksha.RakshaRoot root) : base(root) {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input) {
            if (_rwself) {
                switch (_key) {
                    case 1:
                        selector = (BuildingSelector)_input.ReadObject(typeof(BuildingSelector));
                        break;
                    case 2:
                        quantityRequired = (IntRange)_input.ReadObject(typeof(IntRange));
                        break;
                    case 3:
                        onCanvas = _input.ReadBool();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            } else if (_key == 12) {
                _rwself = true;
                _input.ReadObject(this);
                _rwself = false;
            } else {
                base.ReadKey(_key, _input);
            }
        }

        public override void Write(raksha.ProtoOutput _output) {
            if (!_rwself) {
                base.Write(_output);
                _rwself = true;
                _output.Write(12u, this);
                _rwself = false;
            } else {
                if (selector != null) {
                    _output.Write(1u, selector);
                }
                if (quantityRequired != null) {
                    _output.Write(2u, quantityRequired);
                }
                if (onCanvas) {
                    _output.Write(3u, onCanvas);
                }
            }
        }
    }

    /// <summary>
    /// Holds a single league level range nested under outer key 19. A null range leaves the nested
    /// message without fields.
    /// </summary>
    public class PlayerLeagueLevelRequirement : RequirementTemplate {
        [System.ComponentModel.DefaultValueAttribute(null)]
        public IntRange levelRange;
        private bool _rwself;

        public PlayerLeagueLevelRequirement() {
        }

        public PlayerLeagueLevelRequirement(raksha.RakshaRoot root) : base(root) {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input) {
            if (_rwself) {
                switch (_key) {
                    case 1:
                        levelRange = (IntRange)_input.ReadObject(typeof(IntRange));
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            } else if (_key == 19) {
                _rwself = true;
                _input.ReadObject(this);
                _rwself = false;
            } else {
                base.ReadKey(_key, _input);
            }
        }

        public override void Write(raksha.ProtoOutput _output) {
            if (!_rwself) {
                base.Write(_output);
                _rwself = true;
                _output.Write(19u, this);
                _rwself = false;
            } else if (levelRange != null) {
                _output.Write(1u, levelRange);
            }
        }
    }

    /// <summary>
    /// Alliance project reference nested under outer key 8, resolved lazily through
    /// GetAllianceProjectById.
    /// </summary>
    public class AllianceProjectRequirement : RequirementTemplate {
        private AllianceProjectTemplate _project;
        private bool _rwself;
        [System.ComponentModel.DefaultValueAttribute("")]
        public string project_id = string.Empty;

        public AllianceProjectRequirement() {
        }

        public AllianceProjectRequirement(raksha.RakshaRoot root) : base(root) {
        }

        [JsonFx.Json.JsonIgnoreAttribute]
        public AllianceProjectTemplate project {
            get {
                if (_IsPropertyDirty(_project, project_id)) {
                    _project = GetDb<GameConfig>().GetAllianceProjectById(project_id);
                }
                return _project;
            }
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input) {
            if (_rwself) {
                switch (_key) {
                    case 1:
                        project_id = _input.ReadString();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            } else if (_key == 8) {
                _rwself = true;
                _input.ReadObject(this);
                _rwself = false;
            } else {
                base.ReadKey(_key, _input);
            }
        }

        public override void Write(raksha.ProtoOutput _output) {
            if (!_rwself) {
                base.Write(_output);
                _rwself = true;
                _output.Write(8u, this);
                _rwself = false;
            } else if (!string.IsNullOrEmpty(project_id)) {
                _output.Write(1u, project_id);
            }
        }
    }

    /// <summary>
    /// Pairs a lazily resolved stat with an unsigned value, nested under outer key 21.
    /// </summary>
    public class StatRequirement : RequirementTemplate {
        private PlayerStat _stat;
        [System.ComponentModel.DefaultValueAttribute(0L)]
        public uint value;
        private bool _rwself;
        [System.ComponentModel.DefaultValueAttribute("")]
        public string stat_id = string.Empty;

        public StatRequirement() {
        }

        public StatRequirement(raksha.RakshaRoot root) : base(root) {
        }

        [JsonFx.Json.JsonIgnoreAttribute]
        public PlayerStat stat {
            get {
                if (_IsPropertyDirty(_stat, stat_id)) {
                    _stat = GetDb<GameConfig>().GetPlayerStatById(stat_id);
                }
                return _stat;
            }
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input) {
            if (_rwself) {
                switch (_key) {
                    case 1:
                        stat_id = _input.ReadString();
                        break;
                    case 2:
                        // value uses ReadUint and the unsigned Write, unlike the WriteZ fields of
                        // StatByTimeRequirement. A zero value is omitted on write.
                        value = _input.ReadUint();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            } else if (_key == 21) {
                _rwself = true;
                _input.ReadObject(this);
                _rwself = false;
            } else {
                base.ReadKey(_key, _input);
            }
        }

        public override void Write(raksha.ProtoOutput _output) {
            if (!_rwself) {
                base.Write(_output);
                _rwself = true;
                _output.Write(21u, this);
                _rwself = false;
            } else {
                if (!string.IsNullOrEmpty(stat_id)) {
                    _output.Write(1u, stat_id);
                }
                if (value != 0u) {
                    _output.Write(2u, value);
                }
            }
        }
    }

    /// <summary>
    /// Single signed tutorial group, nested under outer key 24. It is written with WriteZ only when
    /// non-zero.
    /// </summary>
    public class TutorialGroupRequirement : RequirementTemplate {
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int tutorialGroup;
        private bool _rwself;

        public TutorialGroupRequirement() {
        }

        public TutorialGroupRequirement(raksha.RakshaRoot root) : base(root) {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input) {
            if (_rwself) {
                switch (_key) {
                    case 1:
                        tutorialGroup = _input.ReadIntZ();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            } else if (_key == 24) {
                _rwself = true;
                _input.ReadObject(this);
                _rwself = false;
            } else {
                base.ReadKey(_key, _input);
            }
        }

        public override void Write(raksha.ProtoOutput _output) {
            if (!_rwself) {
                base.Write(_output);
                _rwself = true;
                _output.Write(24u, this);
                _rwself = false;
            } else if (tutorialGroup != 0) {
                _output.WriteZ(1u, tutorialGroup);
            }
        }
    }

    /// <summary>
    /// Same layout as PlayerLeagueLevelRequirement but under outer key 18. On read, the outer key
    /// alone tells the two apart.
    /// </summary>
    public class AllianceLeagueLevelRequirement : RequirementTemplate {
        [System.ComponentModel.DefaultValueAttribute(null)]
        public IntRange levelRange;
        private bool _rwself;

        public AllianceLeagueLevelRequirement() {
        }

        public AllianceLeagueLevelRequirement(raksha.RakshaRoot root) : base(root) {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input) {
            if (_rwself) {
                switch (_key) {
                    case 1:
                        levelRange = (IntRange)_input.ReadObject(typeof(IntRange));
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            } else if (_key == 18) {
                _rwself = true;
                _input.ReadObject(this);
                _rwself = false;
            } else {
                base.ReadKey(_key, _input);
            }
        }

        public override void Write(raksha.ProtoOutput _output) {
            if (!_rwself) {
                base.Write(_output);
                _rwself = true;
                _output.Write(18u, this);
                _rwself = false;
            } else if (levelRange != null) {
                _output.Write(1u, levelRange);
            }
        }
    }

    /// <summary>
    /// Contest requirement nested under outer key 16. Its enum fields are stored as unsigned
    /// integers.
    /// </summary>
    public class ContestRequirement : RequirementTemplate {
        [System.ComponentModel.DefaultValueAttribute(0L)]
        public uint maxTimesPlayed;
        [System.ComponentModel.DefaultValueAttribute(ContestType.ContestTypeUnknown)]
        public ContestType contestType;
        private bool _rwself;
        public ContestStageType[] requiredStages = new ContestStageType[0];

        public ContestRequirement() {
        }

        public ContestRequirement(raksha.RakshaRoot root) : base(root) {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input) {
            if (_rwself) {
                switch (_key) {
                    case 1:
                        maxTimesPlayed = _input.ReadUint();
                        break;
                    case 2:
                        // The raw number is cast straight to the enum, so a stored value with no
                        // matching ContestType member is kept as that number.
                        contestType = (ContestType)_input.ReadUint();
                        break;
                    case 3:
                        // The array from ReadUints replaces requiredStages. The copy loop runs
                        // backwards but keeps each stage at its own index, so the order is
                        // unchanged.
                        uint[] stages = _input.ReadUints();
                        requiredStages = new ContestStageType[stages.Length];
                        for (int i = requiredStages.Length - 1; i >= 0; i--) {
                            requiredStages[i] = (ContestStageType)stages[i];
                        }
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            } else if (_key == 16) {
                _rwself = true;
                _input.ReadObject(this);
                _rwself = false;
            } else {
                base.ReadKey(_key, _input);
            }
        }

        public override void Write(raksha.ProtoOutput _output) {
            if (!_rwself) {
                base.Write(_output);
                _rwself = true;
                _output.Write(16u, this);
                _rwself = false;
            } else {
                if (maxTimesPlayed != 0u) {
                    _output.Write(1u, maxTimesPlayed);
                }
                // Enum fields are omitted when they equal the enum's zero value. On read, a
                // missing key leaves the field at that zero value, since it has no initializer.
                if (contestType != default(ContestType)) {
                    _output.Write(2u, (uint)contestType);
                }
                // Each stage is written as its own key-3 entry. Example: two stages produce two
                // inner key-3 writes, and a null or empty array writes none.
                if (requiredStages != null && requiredStages.Length > 0) {
                    for (int i = 0; i < requiredStages.Length; i++) {
                        _output.Write(3u, (uint)requiredStages[i]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fixed boolean requirement nested under outer key 43. Its one field uses inner key 8 rather
    /// than 1.
    /// </summary>
    public class ConstantRequirement : RequirementTemplate {
        public bool value;
        private bool _rwself;

        public ConstantRequirement() {
        }

        public ConstantRequirement(raksha.RakshaRoot root) : base(root) {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input) {
            if (_rwself) {
                switch (_key) {
                    case 8:
                        value = _input.ReadBool();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            } else if (_key == 43) {
                _rwself = true;
                _input.ReadObject(this);
                _rwself = false;
            } else {
                base.ReadKey(_key, _input);
            }
        }

        public override void Write(raksha.ProtoOutput _output) {
            if (!_rwself) {
                base.Write(_output);
                _rwself = true;
                _output.Write(43u, this);
                _rwself = false;
            } else {
                // value is written even when false, unlike the other booleans here, so the nested
                // message always carries inner key 8.
                _output.Write(8u, value);
            }
        }
    }

    /// <summary>
    /// World troop count requirement nested under outer key 38.
    /// </summary>
    public class WorldTroopRequirement : RequirementTemplate {
        [System.ComponentModel.DefaultValueAttribute(null)]
        public IntRange quantityRequired;
        [System.ComponentModel.DefaultValueAttribute(BooleanOrDontCare.False)]
        public BooleanOrDontCare ownerIsAttacker;
        private bool _rwself;

        public WorldTroopRequirement() {
        }

        public WorldTroopRequirement(raksha.RakshaRoot root) : base(root) {
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input) {
            if (_rwself) {
                switch (_key) {
                    case 1:
                        quantityRequired = (IntRange)_input.ReadObject(typeof(IntRange));
                        break;
                    case 2:
                        ownerIsAttacker = (BooleanOrDontCare)_input.ReadUint();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            } else if (_key == 38) {
                _rwself = true;
                _input.ReadObject(this);
                _rwself = false;
            } else {
                base.ReadKey(_key, _input);
            }
        }

        public override void Write(raksha.ProtoOutput _output) {
            if (!_rwself) {
                base.Write(_output);
                _rwself = true;
                _output.Write(38u, this);
                _rwself = false;
            } else {
                if (quantityRequired != null) {
                    _output.Write(1u, quantityRequired);
                }
                // Omitted when equal to default(BooleanOrDontCare), the enum's zero value. That is
                // also the value the field keeps when the key is absent on read.
                if (ownerIsAttacker != default(BooleanOrDontCare)) {
                    _output.Write(2u, (uint)ownerIsAttacker);
                }
            }
        }
    }

    /// <summary>
    /// Client chest reference nested under outer key 39, resolved lazily through
    /// GetClientChestById.
    /// </summary>
    public class ChestRequirement : RequirementTemplate {
        private ClientChestTemplate _clientChest;
        private bool _rwself;
        [System.ComponentModel.DefaultValueAttribute("")]
        public string clientChest_id = string.Empty;

        public ChestRequirement() {
        }

        public ChestRequirement(raksha.RakshaRoot root) : base(root) {
        }

        [JsonFx.Json.JsonIgnoreAttribute]
        public ClientChestTemplate clientChest {
            get {
                if (_IsPropertyDirty(_clientChest, clientChest_id)) {
                    _clientChest = GetDb<GameConfig>().GetClientChestById(clientChest_id);
                }
                return _clientChest;
            }
        }

        protected override void ReadKey(int _key, raksha.ProtoInput _input) {
            if (_rwself) {
                switch (_key) {
                    case 1:
                        clientChest_id = _input.ReadString();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            } else if (_key == 39) {
                _rwself = true;
                _input.ReadObject(this);
                _rwself = false;
            } else {
                base.ReadKey(_key, _input);
            }
        }

        public override void Write(raksha.ProtoOutput _output) {
            if (!_rwself) {
                base.Write(_output);
                _rwself = true;
                _output.Write(39u, this);
                _rwself = false;
            } else if (!string.IsNullOrEmpty(clientChest_id)) {
                _output.Write(1u, clientChest_id);
            }
        }
    }
}
