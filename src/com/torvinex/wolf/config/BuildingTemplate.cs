/*
 * Describes one building kind for the game config: size, production, storage, builder counts,
 * effects, rewards and many ids that getters resolve lazily through the GameConfig database. The
 * fields inherited from EntityTemplate travel as a nested record under key 2. While that nested
 * record is handled, the private _wbase flag routes ReadKey and Write to the base class. Every
 * other field has its own key. Write leaves out most fields still at their defaults, and ReadKey
 * leaves such fields at their initializers, so the initializer values and the checks in Write must
 * be kept in step.
 */
using System;
using System.ComponentModel;

using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
  public class BuildingTemplate : EntityTemplate
  {
      public BuildingTemplate() : base() {}
      public BuildingTemplate(RakshaRoot root) : base(root) {}
    /// <summary>
    /// Unlike the other ids, this one has no DefaultValue attribute, and Write emits key 1 even
    /// when id is empty.
    /// </summary>
    public string id = string.Empty;
    [DefaultValue(0)]
    public int defensiveValue;
    [DefaultValue(0)]
    public int width;
    [DefaultValue(0)]
    public int height;
    [DefaultValue(0)]
    public int resourceStorageAmount;
    [DefaultValue(0)]
    public int mana;
    /** Reference to a series of shops */
    [JsonIgnore]
    public ShopCategory shopCategory {
      get {
        // Resolved again only when _IsPropertyDirty reports the cached category and
        // shopCategory_id out of step. The other id-backed getters below follow the same pattern,
        // each with its own cache field.
        if(_IsPropertyDirty(_shopCategory, shopCategory_id)) {
          _shopCategory = GetDb<GameConfig>().GetShopCategoryById(shopCategory_id);
        }
        return _shopCategory;
      }
    }
    [DefaultValue("")]
    public string shopCategory_id = string.Empty;
    private ShopCategory _shopCategory;
    [JsonIgnore]
    public ScalingSprite uiImage {
      get {
        if(_IsPropertyDirty(_uiImage, uiImage_id)) {
          _uiImage = GetDb<GameConfig>().GetScalingSpriteById(uiImage_id);
        }
        return _uiImage;
      }
    }
    [DefaultValue("")]
    public string uiImage_id = string.Empty;
    private ScalingSprite _uiImage;
    [DefaultValue(ResourceType.NA)]
    public ResourceType productionResource;
    [DefaultValue(0f)]
    public float productionResourcePerSec;
    /** Describes the Production cap needed to enable the Production Building */
    [DefaultValue(0)]
    public int productionResourceCap;
    [DefaultValue(0f)]
    public float turningSpeed;
    [DefaultValue(0f)]
    public float defensivePower;
    /// <summary>
    /// Defaults to 1, not 0. Write emits key 18 only when the value differs from 1u, so a template
    /// with requiresBuilder 1 carries no key 18 and reads back as 1 from this initializer. A value
    /// of 0 is written explicitly as key 18 = 0.
    /// </summary>
    [DefaultValue(1)]
    public uint requiresBuilder = 1u;
    [DefaultValue(0)]
    public uint providesBuilder;
    /** Reference to a set of instantiated prefabs for activation at spawn */
    [JsonIgnore]
    public BuildingFxGroup fxGroup {
      get {
        if(_IsPropertyDirty(_fxGroup, fxGroup_id)) {
          _fxGroup = GetDb<GameConfig>().GetBuildingFxById(fxGroup_id);
        }
        return _fxGroup;
      }
    }
    /// <summary>
    /// Starts as "default" rather than empty. Write checks only for null, so key 20 is emitted even
    /// when the id is still "default".
    /// </summary>
    [DefaultValue("default")]
    public string fxGroup_id = "default";
    private BuildingFxGroup _fxGroup;
    public BuildingCharge[] charges = new BuildingCharge[0];
    [DefaultValue(BuildingType.UndefinedBuildingType)]
    public BuildingType type;
    /** Reference to the common prefab for resource bundles */
    [JsonIgnore]
    public UnityAsset resourcePrefab {
      get {
        if(_IsPropertyDirty(_resourcePrefab, resourcePrefab_id)) {
          _resourcePrefab = GetDb<GameConfig>().GetUnityAssetById(resourcePrefab_id);
        }
        return _resourcePrefab;
      }
    }
    [DefaultValue("")]
    public string resourcePrefab_id = string.Empty;
    private UnityAsset _resourcePrefab;
    [DefaultValue(0)]
    public int xpReward;
    /** The rewards given when this building is upgraded to the next level */
    public BaseReward[] upgradeRewards = new BaseReward[0];
    /** How many seconds between each shake of the building. < 0 means disabled (patent) */
    [DefaultValue(1f)]
    public float shakeFactor = 1f;
    [JsonIgnore]
    public BuildingBaseplate baseplate {
      get {
        if(_IsPropertyDirty(_baseplate, baseplate_id)) {
          _baseplate = GetDb<GameConfig>().GetBuildingBaseplateById(baseplate_id);
        }
        return _baseplate;
      }
    }
    [DefaultValue("")]
    public string baseplate_id = string.Empty;
    private BuildingBaseplate _baseplate;
    [JsonIgnore]
    public ShuttleTemplate[] providesShuttles {
      get {
        // Unlike the other getters, this one checks only for a null cache: the list is fetched
        // once from providesShuttles_id and kept. Replacing providesShuttles_id afterwards does
        // not change what this getter returns while the cache is set.
        if(_providesShuttles == null) {
          _providesShuttles = GetDb<GameConfig>().GetShuttleTemplatesList(providesShuttles_id);
        }
        return _providesShuttles;
      }
    }
    public string[] providesShuttles_id = new string[0];
    private ShuttleTemplate[] _providesShuttles;
    [DefaultValue(0)]
    public int extraStoneCap;
    /** Describes the resource type this building holds*/
    [DefaultValue(ResourceType.NA)]
    public ResourceType resourceStorageType;
    /// <summary>
    /// Defaults to 1, and Write omits key 40 at exactly 1f, so a missing key reads back as 1.
    /// </summary>
    [DefaultValue(1f)]
    public float renderScale = 1f;
    /** Random rotation factor for CastleStaticTile*/
    [DefaultValue(0f)]
    public float randomRotationFactor;
    /** Number of mana units that will be start being produced as soon as the building is built for the first time
      This is used primarily for season 3 Mana Shrine where user should get 1 unit right away before reaching startTime */
    [DefaultValue(0)]
    public int bonusStartMana;
    [DefaultValue("")]
    public string buildingUpgradePath_id = string.Empty;
    [JsonIgnore]
    public BuildingUpgradePath buildingUpgradePath {
      get {
        if(_IsPropertyDirty(_buildingUpgradePath, buildingUpgradePath_id)) {
          _buildingUpgradePath = GetDb<GameConfig>().GetBuildingUpgradePathById(buildingUpgradePath_id);
        }
        return _buildingUpgradePath;
      }
    }
    private BuildingUpgradePath _buildingUpgradePath;
    [DefaultValue("")]
    public string combatAbilities_id = string.Empty;
    [JsonIgnore]
    public EntityCombatAbilitiesTemplate combatAbilities {
      get {
        if(_IsPropertyDirty(_combatAbilities, combatAbilities_id)) {
          _combatAbilities = GetDb<GameConfig>().GetEntityCombatAbilitiesTemplateById(combatAbilities_id);
        }
        return _combatAbilities;
      }
    }
    private EntityCombatAbilitiesTemplate _combatAbilities;
    [DefaultValue("")]
    public string requirement_id = string.Empty;
    [JsonIgnore]
    public RequirementTemplate requirement {
      get {
        if(_IsPropertyDirty(_requirement, requirement_id)) {
          _requirement = GetDb<GameConfig>().GetRequirementById(requirement_id);
        }
        return _requirement;
      }
    }
    private RequirementTemplate _requirement;
    /// <summary>
    /// Faction prefabs and variants are nested object arrays under keys 46 and 47, written whenever
    /// the array is not null.
    /// </summary>
    public FactionPrefab[] factionPrefab = new FactionPrefab[0];
    public EntityVariantTemplate[] variants = new EntityVariantTemplate[0];
    /** Is enemy building can be walked-on/hold the spartans*/
    [DefaultValue(false)]
    public bool walkableOnCanvas;
    public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
    
    /// <summary>
    /// True only while the nested base-class record under key 2 is being read or written. It makes
    /// ReadKey and Write forward to EntityTemplate instead of handling this class's keys, and it is
    /// set back to false right after.
    /// </summary>
    private bool _wbase;
    protected override void ReadKey(int _key, ProtoInput _input) {
      // While the nested key 2 record is read, every key belongs to the base class, even numbers
      // this class also uses, such as 1 or 3.
      if(_wbase) base.ReadKey(_key, _input);
      else {
        switch(_key) {
          case 1: id = _input.ReadString(); break;
          // Reads the nested record into this same object with _wbase raised, so its keys go to
          // base.ReadKey. The flag is cleared afterwards so that later outer keys are handled by
          // this switch.
          case 2: _wbase = true; _input.ReadObject(this); _wbase = false; break;
          case 3: defensiveValue = _input.ReadIntZ(); break;
          case 4: width = _input.ReadIntZ(); break;
          case 5: height = _input.ReadIntZ(); break;
          case 6: resourceStorageAmount = _input.ReadIntZ(); break;
          case 7: mana = _input.ReadIntZ(); break;
          case 8: shopCategory_id = _input.ReadString(); break;
          case 9: uiImage_id = _input.ReadString(); break;
          case 11: productionResource = (ResourceType) _input.ReadUint(); break;
          case 12: productionResourcePerSec = _input.ReadFloat(); break;
          case 13: productionResourceCap = _input.ReadIntZ(); break;
          case 16: turningSpeed = _input.ReadFloat(); break;
          case 17: defensivePower = _input.ReadFloat(); break;
          case 18: requiresBuilder = _input.ReadUint(); break;
          case 19: providesBuilder = _input.ReadUint(); break;
          case 20: fxGroup_id = _input.ReadString(); break;
          // Charges and upgrade rewards are built through each type's ReadAndCreate callback,
          // whereas the other object arrays here are read by type alone.
          case 21: charges = (BuildingCharge[]) _input.ReadObjects(typeof (BuildingCharge), BuildingCharge.ReadAndCreate); break;
          case 22: type = (BuildingType) _input.ReadUint(); break;
          case 23: resourcePrefab_id = _input.ReadString(); break;
          case 24: xpReward = _input.ReadIntZ(); break;
          case 25: upgradeRewards = (BaseReward[]) _input.ReadObjects(typeof (BaseReward), BaseReward.ReadAndCreate); break;
          case 26: shakeFactor = _input.ReadFloat(); break;
          case 27: baseplate_id = _input.ReadString(); break;
          // Replaces the whole id array; the providesShuttles cache is not cleared here.
          case 28: providesShuttles_id = _input.ReadStrings(); break;
          case 29: extraStoneCap = _input.ReadIntZ(); break;
          case 30: resourceStorageType = (ResourceType) _input.ReadUint(); break;
          case 40: renderScale = _input.ReadFloat(); break;
          case 41: randomRotationFactor = _input.ReadFloat(); break;
          case 42: bonusStartMana = _input.ReadIntZ(); break;
          case 43: buildingUpgradePath_id = _input.ReadString(); break;
          case 44: combatAbilities_id = _input.ReadString(); break;
          case 45: requirement_id = _input.ReadString(); break;
          case 46: factionPrefab = (FactionPrefab[]) _input.ReadObjects(typeof (FactionPrefab)); break;
          case 47: variants = (EntityVariantTemplate[]) _input.ReadObjects(typeof (EntityVariantTemplate)); break;
          case 49: walkableOnCanvas = _input.ReadBool(); break;
          case 100: extensions = (StringKeyStringValuePair[]) _input.ReadObjects(typeof (StringKeyStringValuePair)); break;
          default: _input.Skip(); break;
        }
      }
    }
    
    public override void Write(ProtoOutput _output) {
      // Taken during the nested write of key 2 below, while _wbase is true, and writes only the
      // EntityTemplate fields.
      if(_wbase) base.Write(_output);
      else {
        // Key 1 is written unconditionally, even for an empty id.
        _output.Write(1, id);
        _wbase = true;
        // Writes this object as the nested record under key 2. Any Write call on this object made
        // while the flag is raised forwards to base.Write, and the flag is lowered before the
        // remaining keys are written.
        _output.Write(2, this);
        _wbase = false;
        // Integer fields go through WriteZ and are read back with ReadIntZ, while floats and uints
        // use Write with ReadFloat or ReadUint. Each pair must stay matched for its key.
        if(defensiveValue != 0) _output.WriteZ(3, defensiveValue);
        if(width != 0) _output.WriteZ(4, width);
        if(height != 0) _output.WriteZ(5, height);
        if(resourceStorageAmount != 0) _output.WriteZ(6, resourceStorageAmount);
        if(mana != 0) _output.WriteZ(7, mana);
        if(!String.IsNullOrEmpty(shopCategory_id)) _output.Write(8, shopCategory_id);
        if(!String.IsNullOrEmpty(uiImage_id)) _output.Write(9, uiImage_id);
        if(productionResource != ResourceType.NA) _output.Write(11, (uint)productionResource);
        if(productionResourcePerSec != 0) _output.Write(12, productionResourcePerSec);
        if(productionResourceCap != 0) _output.WriteZ(13, productionResourceCap);
        if(turningSpeed != 0) _output.Write(16, turningSpeed);
        if(defensivePower != 0) _output.Write(17, defensivePower);
        if(requiresBuilder != 1u) _output.Write(18, requiresBuilder);
        if(providesBuilder != 0u) _output.Write(19, providesBuilder);
        if(fxGroup_id != null) _output.Write(20, fxGroup_id);
        if(charges != null) _output.Write(21, charges);
        if(type != BuildingType.UndefinedBuildingType) _output.Write(22, (uint)type);
        if(!String.IsNullOrEmpty(resourcePrefab_id)) _output.Write(23, resourcePrefab_id);
        if(xpReward != 0) _output.WriteZ(24, xpReward);
        if(upgradeRewards != null) _output.Write(25, upgradeRewards);
        // shakeFactor and renderScale default to 1f, so only values other than 1f are written, and
        // a missing key leaves the initializer's 1f.
        if(shakeFactor != 1f) _output.Write(26, shakeFactor);
        if(!String.IsNullOrEmpty(baseplate_id)) _output.Write(27, baseplate_id);      
        // The shuttle id array is written with no null or empty check, unlike the other arrays
        // here.
        _output.Write(28u, providesShuttles_id);
        if(extraStoneCap != 0) _output.WriteZ(29, extraStoneCap);
        if(resourceStorageType != ResourceType.NA) _output.Write(30, (uint)resourceStorageType);
        if(renderScale != 1f) _output.Write(40, renderScale);
        if(randomRotationFactor != 0) _output.Write(41, randomRotationFactor);
        if(bonusStartMana != 0) _output.WriteZ(42, bonusStartMana);
        if(!String.IsNullOrEmpty(buildingUpgradePath_id)) _output.Write(43, buildingUpgradePath_id);
        if(!String.IsNullOrEmpty(combatAbilities_id)) _output.Write(44, combatAbilities_id);
        if(!String.IsNullOrEmpty(requirement_id)) _output.Write(45, requirement_id);
        if(factionPrefab != null) _output.Write(46, factionPrefab);
        if(variants != null) _output.Write(47, variants);
        // Only true is written. False is the field default and comes back when key 49 is absent.
        if(walkableOnCanvas) _output.Write(49, walkableOnCanvas);
        // Key 100 holds the free key/value extensions, as in BuildingInfoTemplate and
        // BuildingUpgradePath, and is written whenever the array is not null.
        if(extensions != null) _output.Write(100, extensions);
      }
    }
  }
}
