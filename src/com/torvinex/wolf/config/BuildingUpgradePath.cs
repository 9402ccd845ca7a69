/*
 * Describes an upgrade path shared by buildings: its id, display name and description, sort
 * priority, per-castle-level caps, portrait placement, upgrade sound, a damage range, and an
 * EntityCommonTemplate resolved from entityCommon_id on demand. ReadKey stores one keyed field at
 * a time, and Write emits the fields in key order. Most fields still at their defaults are left
 * out, so a missing key leaves the field at its initializer.
 */
using System;
using System.ComponentModel;

using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
  public class BuildingUpgradePath : RakshaItem
  {
      public BuildingUpgradePath() : base() {}
      public BuildingUpgradePath(RakshaRoot root) : base(root) {}
    /** A unique identifier for this building upgrade path */
    [DefaultValue("")]
    public string id = string.Empty;
    /** Defines the maximum allowed building of this type for each castle level */
    public int[] maximumPerCastleLevel = new int[0];
    /** Name of the building */
    [DefaultValue("")]
    public string name = string.Empty;
    /** Short description of the building */
    [DefaultValue("")]
    public string description = string.Empty;
    /** Priority for this building for display sort order */
    [DefaultValue(0)]
    public int sortOrder;
    /// <summary>
    /// Null by default; Write emits key 6 only when a range is set.
    /// </summary>
    [DefaultValue(null)]
    public FloatRange baseDamageStat;
    /// <summary>
    /// Defaults to 1f, and Write omits key 7 at exactly 1f, so a missing key reads back as a scale
    /// of 1.
    /// </summary>
    [DefaultValue(1f)]
    public float ui3DPortraitScale = 1f;
    [DefaultValue(0f)]
    public float ui3DPortraitRotation;
    [DefaultValue(0f)]
    public float ui3DPortraitVerticalOffset;
    [DefaultValue("")]
    public string onUpgradeSound = string.Empty;
    [JsonIgnore]
    public EntityCommonTemplate entityCommon {
      get {
        // Looked up again only when _IsPropertyDirty reports the cached template and
        // entityCommon_id out of step.
        if(_IsPropertyDirty(_entityCommon, entityCommon_id)) {
          _entityCommon = GetDb<GameConfig>().GetEntityCommonTemplateById(entityCommon_id);
        }
        return _entityCommon;
      }
    }
    [DefaultValue("")]
    public string entityCommon_id = string.Empty;
    private EntityCommonTemplate _entityCommon;
    public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
    
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1: id = _input.ReadString(); break;
        // Replaces the whole array with the integers from key 2, read with the Z variant to match
        // WriteZ in Write.
        case 2: maximumPerCastleLevel = _input.ReadIntsZ(); break;
        case 3: name = _input.ReadString(); break;
        case 4: description = _input.ReadString(); break;
        case 5: sortOrder = _input.ReadIntZ(); break;
        case 6: baseDamageStat = (FloatRange) _input.ReadObject(typeof (FloatRange)); break;
        case 7: ui3DPortraitScale = _input.ReadFloat(); break;
        case 8: onUpgradeSound = _input.ReadString(); break;
        case 9: entityCommon_id = _input.ReadString(); break;
        // Keys 10 and 11 follow key 9 even though the portrait fields are declared before
        // onUpgradeSound. Key numbers, not declaration order, tie the stream to the fields.
        case 10: ui3DPortraitRotation = _input.ReadFloat(); break;
        case 11: ui3DPortraitVerticalOffset = _input.ReadFloat(); break;
        case 100: extensions = (StringKeyStringValuePair[]) _input.ReadObjects(typeof (StringKeyStringValuePair)); break;
        default: _input.Skip(); break;
      }
    }
    
    public override void Write(ProtoOutput _output) {
      if(!String.IsNullOrEmpty(id)) _output.Write(1, id);
      // The level caps are written with no null or empty check, unlike the other fields.
      _output.WriteZ(2u, maximumPerCastleLevel);
      // Name and description are compared with string.Empty rather than checked with
      // IsNullOrEmpty.
      if(name != string.Empty) _output.Write(3, name);
      if(description != string.Empty) _output.Write(4, description);
      if(sortOrder != 0) _output.WriteZ(5, sortOrder);
      if(baseDamageStat != null) _output.Write(6, baseDamageStat);
      if(ui3DPortraitScale != 1f) _output.Write(7, ui3DPortraitScale);
      if(!String.IsNullOrEmpty(onUpgradeSound)) _output.Write(8, onUpgradeSound);
      if(!String.IsNullOrEmpty(entityCommon_id)) _output.Write(9, entityCommon_id);
      if(ui3DPortraitRotation != 0f) _output.Write(10, ui3DPortraitRotation);
      if(ui3DPortraitVerticalOffset != 0) _output.Write(11, ui3DPortraitVerticalOffset);
      // Extensions are written whenever the array is not null, even if it is empty.
      if(extensions != null) _output.Write(100, extensions);
    }
  }
}
