/*
 * Stores a building's x/y placement and the id of its upgrade path, and reads and writes them as
 * keyed fields. The upgradePath getter turns the id into a BuildingUpgradePath through the
 * GameConfig database.
 */
using System;
using System.ComponentModel;

using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
  public class BuildingPosition : RakshaItem
  {
      public BuildingPosition() : base() {}
      public BuildingPosition(RakshaRoot root) : base(root) {}
    [DefaultValue(0f)]
    public float x;
    [DefaultValue(0f)]
    public float y;
    /** Reference to a building upgrade path */
    [JsonIgnore]
    public BuildingUpgradePath upgradePath {
      get {
        if(_IsPropertyDirty(_upgradePath, upgradePath_id)) {
          _upgradePath = GetDb<GameConfig>().GetBuildingUpgradePathById(upgradePath_id);
        }
        return _upgradePath;
      }
    }
    [DefaultValue("")]
    public string upgradePath_id = string.Empty;
    private BuildingUpgradePath _upgradePath;
    
    /// <summary>
    /// Keys start at 2, so a key 1 in the stream falls to the default branch and is skipped.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 2: x = _input.ReadFloat(); break;
        case 3: y = _input.ReadFloat(); break;
        case 4: upgradePath_id = _input.ReadString(); break;
        default: _input.Skip(); break;
      }
    }
    
    public override void Write(ProtoOutput _output) {
      // A zero coordinate is not written, and the reader then leaves the field at 0, so the
      // position still round-trips.
      if(x != 0) _output.Write(2, x);
      if(y != 0) _output.Write(3, y);
      if(!String.IsNullOrEmpty(upgradePath_id)) _output.Write(4, upgradePath_id);
    }
  }
}
