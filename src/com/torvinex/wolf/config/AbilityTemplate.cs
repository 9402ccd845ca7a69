/*
 * Describes one ability as a flat record of numbered fields. ReadKey assigns a field from each
 * key, and Write emits the fields in ascending key order, leaving out most that equal their
 * initializer. Each JsonIgnore property turns an *_id field or id array into a GameConfig object
 * on demand. Single references are refetched when _IsPropertyDirty reports a change, while arrays
 * are fetched once while their cache is null. Enum lists and enum fields travel as uints, and
 * nested values such as ranges, damage and stats go through ReadObject/ReadObjects and the
 * matching Write overloads.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	public class AbilityTemplate : RakshaItem {
		/// <summary>
		/// Caches behind the lazily resolved properties below; each stays null until its getter
		/// first runs, and none of them is serialized.
		/// </summary>
		private TroopAnimationTemplate _abilityAnimation;
    private UnityAsset _castOverlay;
    private EffectTemplate[] _effects;
    private ProjectileTemplate[] _spawnProjectiles;
    private AbilityTemplate[] _childAbilities;
    private FeedbackGroup _feedbackGroup;
    private AssetPoolConfig _castOverlayPool;
    private UnityAsset _deployTechniqueVFX;
    private UnityAsset _deployArrowVFX;
    private UnityAsset _spawnTechniqueVFX;
    private EffectTemplate[] _spawnedTroopEffects;
    private TroopAnimationTemplate _deathAnimation;
    private BeamTemplate _beamTemplate;
    private TroopTemplate[] _spawnTroops;
    private BuildingTemplate _spawnBuilding;

		/// <summary>
		/// Key 1; Write emits it unconditionally, even when empty.
		/// </summary>
		public string id = string.Empty;
    [DefaultValue(1f)]
    public float chance = 1;
    /// <summary>
    /// Stored as enums but written as one uint per element under key 3; tags at key 10 follows the
    /// same scheme.
    /// </summary>
    public AbilityTargets[] targets = new AbilityTargets[0];
    [DefaultValue(0f)]
    public float castTime;
    [DefaultValue(0f)]
    public float postCastTime;
    [DefaultValue(0f)]
    public float cooldown;
    [DefaultValue(null)]
    public FloatRange range;
    [DefaultValue(null)]
    public FloatRange areaRange;
    public string[] preferences = new string[0];
    public AbilityTag[] tags = new AbilityTag[0];
    public EntityStat[] stats = new EntityStat[0];
    public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
    [DefaultValue("")]
    public string resistibleType = string.Empty;
    [DefaultValue(0L)]
    public uint maxTargets;
    [DefaultValue("")]
    public string abilityAnimation_id = string.Empty;
    [DefaultValue("")]
    public string soundKey = string.Empty;
    [DefaultValue("")]
    public string castOverlay_id = string.Empty;
    public string[] targetableFlags = new string[0];
    [DefaultValue(false)]
    public bool requiresLineOfSight;
    public string[] nonTargetableFlags = new string[0];
    /// <summary>
    /// castTimes and postCastTimes, like the string arrays at keys 9, 21 and 23, are written every
    /// time, even when empty.
    /// </summary>
    public float[] castTimes = new float[0];
    public float[] postCastTimes = new float[0];
    [DefaultValue(0f)]
    public float damagedTargetBias;
    [DefaultValue(false)]
    public bool reevaluateTarget;
    [DefaultValue(1f)]
    public float chanceToChoose = 1;
    [DefaultValue(1f)]
    public float shakeMultiplier = 1;
    [DefaultValue(PostCastRetargetStrategy.NoRetarget)]
    public PostCastRetargetStrategy postCastRetarget;
    [DefaultValue(null)]
    public DamageInfo damage;
    public string[] effects_id = new string[0];
    public string[] spawnProjectiles_id = new string[0];
    [DefaultValue(0f)]
    public float spawnDistance;
    public string[] childAbilities_id = new string[0];
    [DefaultValue(0f)]
    public float projectileHeight;
    [DefaultValue("default")]
    public string feedbackGroup_id = "default";
    [DefaultValue("")]
    public string castOverlayPool_id = string.Empty;
    [DefaultValue(0f)]
    public float spawnLateralDistance;
    [DefaultValue(0f)]
    public float animationSpeed;
    [DefaultValue("")]
    public string deployTechniqueVFX_id = string.Empty;
    [DefaultValue("")]
    public string deployVFXColor = string.Empty;
    [DefaultValue("")]
    public string deployArrowVFX_id = string.Empty;
    [DefaultValue("")]
    public string spawnTechniqueVFX_id = string.Empty;
    [DefaultValue(false)]
    public bool spawnVFXTracksDeployDir;
    public string[] spawnedTroopEffects_id = new string[0];
    [DefaultValue(TroopOnTroopAttackType.AtkNone)]
    public TroopOnTroopAttackType troopAttackType;
    [DefaultValue(false)]
    public bool spawnSpecial;
    [DefaultValue(0f)]
    public float takeTurnsTimer;
    [DefaultValue(false)]
    public bool castOverlayAtCaster;
    [DefaultValue("")]
    public string deathAnimation_id = string.Empty;
    [DefaultValue("")]
    public string beamTemplate_id = string.Empty;
    [DefaultValue("")]
    public string animatorParameterPrefix = string.Empty;
    [DefaultValue(0f)]
    public float outerMaxRange;
    public string[] spawnTroops_id = new string[0];
    [DefaultValue(false)]
    public bool animatesOncePerSequence;
    [DefaultValue(ScreenShakeScale.NoScreenShake)]
    public ScreenShakeScale screenShake;
    [DefaultValue("")]
    public string targetDeathAnimationParameter = string.Empty;
    [DefaultValue(VFXNodeType.NoType)]
    public VFXNodeType vfxNode;
    [DefaultValue("")]
    public string spawnBuilding_id = string.Empty;

    public AbilityTemplate() {
    }

    public AbilityTemplate(RakshaRoot root) : base(root) {
    }

    [JsonIgnore]
    public TroopAnimationTemplate abilityAnimation {
      get {
        // Refetched from GameConfig by abilityAnimation_id whenever _IsPropertyDirty returns true
        // for the cached object and the id; the other single-object getters below follow the same
        // pattern with their own lookup method.
        if (_IsPropertyDirty(_abilityAnimation, abilityAnimation_id)) {
					_abilityAnimation = GetDb<GameConfig>().GetTroopAnimationById(abilityAnimation_id);
        }
        return _abilityAnimation;
      }
    }

    [JsonIgnore]
    public UnityAsset castOverlay {
      get {
        if (_IsPropertyDirty(_castOverlay, castOverlay_id)) {
					_castOverlay = GetDb<GameConfig>().GetUnityAssetById(castOverlay_id);
        }
        return _castOverlay;
      }
    }

    [JsonIgnore]
    public EffectTemplate[] effects {
      get {
        // Array getters differ: the cache is filled only while null, so reassigning effects_id
        // later leaves effects unchanged; spawnProjectiles, childAbilities, spawnedTroopEffects
        // and spawnTroops behave the same way.
        if (_effects == null) {
					_effects = GetDb<GameConfig>().GetEffectsList(effects_id);
        }
        return _effects;
      }
    }

    [JsonIgnore]
    public ProjectileTemplate[] spawnProjectiles {
      get {
        if (_spawnProjectiles == null) {
					_spawnProjectiles = GetDb<GameConfig>().GetProjectilesList(spawnProjectiles_id);
        }
        return _spawnProjectiles;
      }
    }

    [JsonIgnore]
    public AbilityTemplate[] childAbilities {
      get {
        if (_childAbilities == null) {
					// Resolves to AbilityTemplate again, so one template can point at others
					// through GameConfig; the lookup happens only when this getter runs, never
					// during ReadKey.
					_childAbilities = GetDb<GameConfig>().GetAbilitiesList(childAbilities_id);
        }
        return _childAbilities;
      }
    }

    [JsonIgnore]
    public FeedbackGroup feedbackGroup {
      get {
        if (_IsPropertyDirty(_feedbackGroup, feedbackGroup_id)) {
					_feedbackGroup = GetDb<GameConfig>().GetFeedbackGroupById(feedbackGroup_id);
        }
        return _feedbackGroup;
      }
    }

    [JsonIgnore]
    public AssetPoolConfig castOverlayPool {
      get {
        if (_IsPropertyDirty(_castOverlayPool, castOverlayPool_id)) {
					// Uses GetPoolById, so the result is an AssetPoolConfig rather than the
					// UnityAsset that castOverlay resolves to.
					_castOverlayPool = GetDb<GameConfig>().GetPoolById(castOverlayPool_id);
        }
        return _castOverlayPool;
      }
    }

    [JsonIgnore]
    public UnityAsset deployTechniqueVFX {
      get {
        if (_IsPropertyDirty(_deployTechniqueVFX, deployTechniqueVFX_id)) {
					_deployTechniqueVFX = GetDb<GameConfig>().GetUnityAssetById(deployTechniqueVFX_id);
        }
        return _deployTechniqueVFX;
      }
    }

    [JsonIgnore]
    public UnityAsset deployArrowVFX {
      get {
        if (_IsPropertyDirty(_deployArrowVFX, deployArrowVFX_id)) {
					_deployArrowVFX = GetDb<GameConfig>().GetUnityAssetById(deployArrowVFX_id);
        }
        return _deployArrowVFX;
      }
    }

    [JsonIgnore]
    public UnityAsset spawnTechniqueVFX {
      get {
        if (_IsPropertyDirty(_spawnTechniqueVFX, spawnTechniqueVFX_id)) {
					_spawnTechniqueVFX = GetDb<GameConfig>().GetUnityAssetById(spawnTechniqueVFX_id);
        }
        return _spawnTechniqueVFX;
      }
    }

    [JsonIgnore]
    public EffectTemplate[] spawnedTroopEffects {
      get {
        if (_spawnedTroopEffects == null) {
					_spawnedTroopEffects = GetDb<GameConfig>().GetEffectsList(spawnedTroopEffects_id);
        }
        return _spawnedTroopEffects;
      }
    }

    [JsonIgnore]
    public TroopAnimationTemplate deathAnimation {
      get {
        if (_IsPropertyDirty(_deathAnimation, deathAnimation_id)) {
					_deathAnimation = GetDb<GameConfig>().GetTroopAnimationById(deathAnimation_id);
        }
        return _deathAnimation;
      }
    }

    [JsonIgnore]
    public BeamTemplate beamTemplate {
      get {
        if (_IsPropertyDirty(_beamTemplate, beamTemplate_id)) {
					_beamTemplate = GetDb<GameConfig>().GetBeamTemplateById(beamTemplate_id);
        }
        return _beamTemplate;
      }
    }

    [JsonIgnore]
    public TroopTemplate[] spawnTroops {
      get {
        if (_spawnTroops == null) {
					// Each id in spawnTroops_id goes through GetTroopsList in one call; with an
					// empty id array the lookup still runs once and its result is cached.
					_spawnTroops = GetDb<GameConfig>().GetTroopsList(spawnTroops_id);
        }
        return _spawnTroops;
      }
    }

    [JsonIgnore]
    public BuildingTemplate spawnBuilding {
      get {
        if (_IsPropertyDirty(_spawnBuilding, spawnBuilding_id)) {
					_spawnBuilding = GetDb<GameConfig>().GetBuildingById(spawnBuilding_id);
        }
        return _spawnBuilding;
      }
    }

    /// <summary>
    /// Handles one key per call. The switch covers keys 1 to 15, 19 to 30, 100, 101 and 103 to 130;
    /// every other key, such as 16 or 102, goes to Skip so that unrecognised data does not stop the
    /// read.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch (_key) {
      case 1: id = _input.ReadString(); break;
      case 2: chance = _input.ReadFloat(); break;
      case 3: {
        // Key 3 arrives as uints and each is cast to AbilityTargets into a fresh array, replacing
        // whatever targets held; for values {2, 0} targets becomes {(AbilityTargets)2,
        // (AbilityTargets)0}. The loop runs from the end but writes the same index it reads, so
        // order is preserved.
        var values = _input.ReadUints();
        targets = new AbilityTargets[values.Length];
        for (var i = targets.Length - 1; i >= 0; --i) {
          targets[i] = (AbilityTargets)values[i];
        }
        break;
      }
      case 4: castTime = _input.ReadFloat(); break;
      case 5: postCastTime = _input.ReadFloat(); break;
      case 6: cooldown = _input.ReadFloat(); break;
      case 7: range = (FloatRange)_input.ReadObject(typeof(FloatRange)); break;
      case 8: areaRange = (FloatRange)_input.ReadObject(typeof(FloatRange)); break;
      case 9: preferences = _input.ReadStrings(); break;
      case 10: {
        // Same uint-to-enum conversion as key 3, here for tags.
        var values = _input.ReadUints();
        tags = new AbilityTag[values.Length];
        for (var i = tags.Length - 1; i >= 0; --i) {
          tags[i] = (AbilityTag)values[i];
        }
        break;
      }
      // ReadObjects yields the nested records, cast to the typed array; extensions at key 12 is
      // read the same way.
      case 11: stats = (EntityStat[])_input.ReadObjects(typeof(EntityStat)); break;
      case 12: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
      case 13: resistibleType = _input.ReadString(); break;
      case 14: maxTargets = _input.ReadUint(); break;
      case 15: abilityAnimation_id = _input.ReadString(); break;
      case 19: soundKey = _input.ReadString(); break;
      case 20: castOverlay_id = _input.ReadString(); break;
      case 21: targetableFlags = _input.ReadStrings(); break;
      case 22: requiresLineOfSight = _input.ReadBool(); break;
      case 23: nonTargetableFlags = _input.ReadStrings(); break;
      case 24: castTimes = _input.ReadFloats(); break;
      case 25: postCastTimes = _input.ReadFloats(); break;
      case 26: damagedTargetBias = _input.ReadFloat(); break;
      case 27: reevaluateTarget = _input.ReadBool(); break;
      case 28: chanceToChoose = _input.ReadFloat(); break;
      case 29: shakeMultiplier = _input.ReadFloat(); break;
      // Enum fields are read as raw uints and cast directly, so a number with no named member
      // still becomes a value of the enum type.
      case 30: postCastRetarget = (PostCastRetargetStrategy)_input.ReadUint(); break;
      // damage is a nested object at key 100; Write emits it only when non-null, so an absent key
      // leaves it null.
      case 100: damage = (DamageInfo)_input.ReadObject(typeof(DamageInfo)); break;
      case 101: effects_id = _input.ReadStrings(); break;
      case 103: spawnProjectiles_id = _input.ReadStrings(); break;
      case 104: spawnDistance = _input.ReadFloat(); break;
      case 105: childAbilities_id = _input.ReadStrings(); break;
      case 106: projectileHeight = _input.ReadFloat(); break;
      case 107: feedbackGroup_id = _input.ReadString(); break;
      case 108: castOverlayPool_id = _input.ReadString(); break;
      case 109: spawnLateralDistance = _input.ReadFloat(); break;
      case 110: animationSpeed = _input.ReadFloat(); break;
      case 111: deployTechniqueVFX_id = _input.ReadString(); break;
      case 112: deployVFXColor = _input.ReadString(); break;
			case 113: deployArrowVFX_id = _input.ReadString(); break;
      case 114: spawnTechniqueVFX_id = _input.ReadString(); break;
      case 115: spawnVFXTracksDeployDir = _input.ReadBool(); break;
      case 116: spawnedTroopEffects_id = _input.ReadStrings(); break;
      case 117: troopAttackType = (TroopOnTroopAttackType)_input.ReadUint(); break;
      case 118: spawnSpecial = _input.ReadBool(); break;
      case 119: takeTurnsTimer = _input.ReadFloat(); break;
      case 120: castOverlayAtCaster = _input.ReadBool(); break;
			case 121: deathAnimation_id = _input.ReadString(); break;
			case 122: beamTemplate_id = _input.ReadString(); break;
			case 123: animatorParameterPrefix = _input.ReadString(); break;
			case 124: outerMaxRange = _input.ReadFloat(); break;
			case 125: spawnTroops_id = _input.ReadStrings(); break;
			case 126: animatesOncePerSequence = _input.ReadBool(); break;
			case 127: screenShake = (ScreenShakeScale)_input.ReadUint(); break;
			case 128: targetDeathAnimationParameter = _input.ReadString(); break;
			case 129: vfxNode = (VFXNodeType)_input.ReadUint(); break;
			case 130: spawnBuilding_id = _input.ReadString(); break;
      default: _input.Skip(); break;
      } 
    }

    /// <summary>
    /// Emits keys in ascending order. Scalars equal to their initializer (0, false, 1f, empty
    /// string, null) are left out, so the reader's field initializers restore them. The id arrays
    /// and string arrays are written every time.
    /// </summary>
    public override void Write(ProtoOutput _output) {
      _output.Write(1, id);
      // Exact float comparison: chance 1f is skipped, 0.75f is written as key 2, and a missing key
      // 2 reads back as 1.
      if (chance != 1f) {
        _output.Write(2, chance);
      }
      if (targets != null && targets.Length > 0) {
        // One key-3 entry per target, each enum cast to uint; a null or empty targets array writes
        // nothing.
        for (int i = 0, ni = targets.Length; i < ni; ++i) {
          _output.Write(3, (uint)targets[i]);
        }
      }
      if (castTime != 0) {
        _output.Write(4, castTime);
      }
      if (postCastTime != 0) {
        _output.Write(5, postCastTime);
      }
      if (cooldown != 0) {
        _output.Write(6, cooldown);
      }
      if (range != null) {
        _output.Write(7, range);
      }
      if (areaRange != null) {
        _output.Write(8, areaRange);
      }
      _output.Write(9, preferences);
      if (tags != null && tags.Length > 0) {
        for (int i = 0, ni = tags.Length; i < ni; ++i) {
          _output.Write(10, (uint)tags[i]);
        }
      }
      // stats and extensions are written whenever non-null, even when empty.
      if (stats != null) {
        _output.Write(11, stats);
      }
      if (extensions != null) {
        _output.Write(12, extensions);
      }
      if (!string.IsNullOrEmpty(resistibleType)) {
        _output.Write(13, resistibleType);
      }
      if (maxTargets != 0) {
        _output.Write(14, maxTargets);
      }
      if (!string.IsNullOrEmpty(abilityAnimation_id)) {
        _output.Write(15, abilityAnimation_id);
      }
      if (!string.IsNullOrEmpty(soundKey)) {
        _output.Write(19, soundKey);
      }
      if (!string.IsNullOrEmpty(castOverlay_id)) {
        _output.Write(20, castOverlay_id);
      }
      _output.Write(21, targetableFlags);
      if (requiresLineOfSight) {
        _output.Write(22, requiresLineOfSight);
      }
      _output.Write(23, nonTargetableFlags);
      _output.Write(24, castTimes);
      _output.Write(25, postCastTimes);
      if (damagedTargetBias != 0f) {
        _output.Write(26, damagedTargetBias);
      }
      if (reevaluateTarget) {
        _output.Write(27, reevaluateTarget);
      }
      if (chanceToChoose != 1f) {
        _output.Write(28, chanceToChoose);
      }
      if (shakeMultiplier != 1f) {
        _output.Write(29, shakeMultiplier);
      }
      // The enum is skipped when its underlying value is 0 and otherwise written as a uint; keys
      // 117, 127 and 129 follow the same rule.
      if (postCastRetarget != 0) {
        _output.Write(30, (uint)postCastRetarget);
      }
      if (damage != null) {
        _output.Write(100, damage);
      }
      // Only the *_id fields are written; the resolved objects behind the JsonIgnore properties
      // are rebuilt from these ids on demand after a read.
      _output.Write(101, effects_id);
      _output.Write(103, spawnProjectiles_id);
      if (spawnDistance != 0) {
        _output.Write(104, spawnDistance);
      }
      _output.Write(105, childAbilities_id);
      if (projectileHeight != 0) {
        _output.Write(106, projectileHeight);
      }
      // Compare with the "default" initialiser: an empty id is written too, so it does not come
      // back as "default" on read.
      if (feedbackGroup_id != null) {
        _output.Write(107, feedbackGroup_id);
      }
      if (!string.IsNullOrEmpty(castOverlayPool_id)) {
        _output.Write(108, castOverlayPool_id);
      }
      if (spawnLateralDistance != 0) {
        _output.Write(109, spawnLateralDistance);
      }
      if (animationSpeed != 0) {
        _output.Write(110, animationSpeed);
      }
      if (!string.IsNullOrEmpty(deployTechniqueVFX_id)) {
        _output.Write(111, deployTechniqueVFX_id);
      }
      if (!string.IsNullOrEmpty(deployVFXColor)) {
        _output.Write(112, deployVFXColor);
      }
			if (!string.IsNullOrEmpty(deployArrowVFX_id)) {
				_output.Write(113, deployArrowVFX_id);
			}
      if (!string.IsNullOrEmpty(spawnTechniqueVFX_id)) {
        _output.Write(114, spawnTechniqueVFX_id);
      }
      if (spawnVFXTracksDeployDir) {
        _output.Write(115, spawnVFXTracksDeployDir);
      }
      _output.Write(116, spawnedTroopEffects_id);
      if (troopAttackType != 0) {
        _output.Write(117, (uint)troopAttackType);
      }
      if (spawnSpecial) {
        _output.Write(118, spawnSpecial);
      }
      if (takeTurnsTimer != 0) {
        _output.Write(119, takeTurnsTimer);
      }
      if (castOverlayAtCaster) {
        _output.Write(120, castOverlayAtCaster);
      }
			if (!string.IsNullOrEmpty(deathAnimation_id)) {
				_output.Write(121, deathAnimation_id);
			}
			if (!string.IsNullOrEmpty(beamTemplate_id)) {
				_output.Write(122, beamTemplate_id);
			}
			if (!string.IsNullOrEmpty(animatorParameterPrefix)) {
				_output.Write(123, animatorParameterPrefix);
			}
			if (outerMaxRange != 0) {
				_output.Write(124, outerMaxRange);
			}
			// spawnTroops_id at key 125 is written even when empty, like the other id arrays.
			_output.Write(125, spawnTroops_id);
			if (animatesOncePerSequence) {
				_output.Write(126, animatesOncePerSequence);
			}
			if (screenShake != 0) {
				_output.Write(127, (uint)screenShake);
			}
			if (!string.IsNullOrEmpty(targetDeathAnimationParameter)) {
				_output.Write(128, targetDeathAnimationParameter);
			}
			if (vfxNode != 0) {
				_output.Write(129, (uint)vfxNode);
			}
			// Highest key written; a new field needs both a Write call and a matching case in
			// ReadKey, or the reader drops it through Skip.
			if (!string.IsNullOrEmpty(spawnBuilding_id)) {
				_output.Write(130, spawnBuilding_id);
			}
    }
  }
}
