/*
 * Holds one building template's ids, type and key/value extensions, reads them from and writes
 * them to a keyed stream, and turns its two prefab ids into asset objects when asked. ReadKey is
 * handed one key at a time and stores the matching field. Write emits only the fields that differ
 * from their defaults, so after a round trip each field comes either from the stream or from its
 * initializer.
 */
using System;
using System.ComponentModel;

using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
  /** Store a building's template */
  public class BuildingInfoTemplate : RakshaItem
  {
      public BuildingInfoTemplate() : base() {}
      public BuildingInfoTemplate(RakshaRoot root) : base(root) {}
    [DefaultValue("")]
    public string id = string.Empty;
    [DefaultValue(BuildingType.UndefinedBuildingType)]
    public BuildingType type;
    /** Reference to a template for the non-interactive version of this building */
    [JsonIgnore]
    public UnityAsset infoPrefab {
      // Looks the asset up in the GameConfig database only when _IsPropertyDirty reports the
      // cached value and infoPrefab_id out of step; otherwise the cached reference is returned.
      get {
        if(_IsPropertyDirty(_infoPrefab, infoPrefab_id)) {
          _infoPrefab = GetDb<GameConfig>().GetUnityAssetById(infoPrefab_id);
        }
        return _infoPrefab;
      }
    }
    [DefaultValue("")]
    public string infoPrefab_id = string.Empty;
    private UnityAsset _infoPrefab;
    /** The non-dynamic prefab used for upgraded info buildings */
    [JsonIgnore]
    public UnityAsset upgradedPrefab {
      get {
        // Same lazy lookup as infoPrefab, keyed by upgradedPrefab_id and cached separately in
        // _upgradedPrefab.
        if(_IsPropertyDirty(_upgradedPrefab, upgradedPrefab_id)) {
          _upgradedPrefab = GetDb<GameConfig>().GetUnityAssetById(upgradedPrefab_id);
        }
        return _upgradedPrefab;
      }
    }
    [DefaultValue("")]
    public string upgradedPrefab_id = string.Empty;
    private UnityAsset _upgradedPrefab;
    public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
    
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1: id = _input.ReadString(); break;
        case 2: type = (BuildingType) _input.ReadUint(); break;
        case 3: infoPrefab_id = _input.ReadString(); break;
        case 4: upgradedPrefab_id = _input.ReadString(); break;
        case 100: extensions = (StringKeyStringValuePair[]) _input.ReadObjects(typeof (StringKeyStringValuePair)); break;
        // Unknown keys are skipped, so a stream carrying keys this class does not read still
        // loads.
        default: _input.Skip(); break;
      }
    }
    
    public override void Write(ProtoOutput _output) {
      if(!String.IsNullOrEmpty(id)) _output.Write(1, id);
      // An undefined type is left out, and a stream without key 2 leaves type at its field
      // default.
      if(type != BuildingType.UndefinedBuildingType) _output.Write(2, (uint)type);
      if(!String.IsNullOrEmpty(infoPrefab_id)) _output.Write(3, infoPrefab_id);
      if(!String.IsNullOrEmpty(upgradedPrefab_id)) _output.Write(4, upgradedPrefab_id);
      // Extensions are written even when the array is empty; only a null array is left out.
      if(extensions != null) _output.Write(100, extensions);
    }
  }
}
