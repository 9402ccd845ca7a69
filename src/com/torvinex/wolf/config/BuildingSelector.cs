using System;
using System.ComponentModel;

using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
  public class BuildingSelector : RakshaItem
  {
      public BuildingSelector() : base() {}
      public BuildingSelector(RakshaRoot root) : base(root) {}
    [DefaultValue("")]
    public string tag = string.Empty;
    [DefaultValue(null)]
    public IntRange levelRange;
    [DefaultValue(BooleanOrDontCare.False)]
    public BooleanOrDontCare underConstruction;
    /** If set to DontCare, then we match even with finishedConstruction. If True, then the building
    * must also be ReadyToFinish. If False then we match when the building is under construction but has
    * not waited out its upgrade time. You can use this to select when the user is allowed to speed up the timer. */
    [DefaultValue(BooleanOrDontCare.False)]
    public BooleanOrDontCare readyToFinish;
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
    
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        // levelRange stays null unless key 2 is present, and null is never written.
        case 2: levelRange = (IntRange) _input.ReadObject(typeof (IntRange)); break;
        // The default is False, not DontCare, so a selector read with no key 3 only matches
        // buildings that are not under construction.
        case 3: underConstruction = (BooleanOrDontCare) _input.ReadUint(); break;
        case 4: tag = _input.ReadString(); break;
        case 5: readyToFinish = (BooleanOrDontCare) _input.ReadUint(); break;
        case 6: upgradePath_id = _input.ReadString(); break;
        default: _input.Skip(); break;
      }
    }
    
    public override void Write(ProtoOutput _output) {
      if(levelRange != null) _output.Write(2, levelRange);
      // Only values other than False are written, matching the DefaultValue attribute so a round
      // trip keeps DontCare and True.
      if(underConstruction != BooleanOrDontCare.False) _output.Write(3, (uint)underConstruction);
      if(!String.IsNullOrEmpty(tag)) _output.Write(4, tag);
      if(readyToFinish != BooleanOrDontCare.False) _output.Write(5, (uint)readyToFinish);
      if(!String.IsNullOrEmpty(upgradePath_id)) _output.Write(6, upgradePath_id);
    }
  }
}
