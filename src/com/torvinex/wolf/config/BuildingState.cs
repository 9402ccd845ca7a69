using System;
using System.ComponentModel;

using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
  public class BuildingState : RakshaItem
  {
      public BuildingState() : base() {}
      public BuildingState(RakshaRoot root) : base(root) {}
    [DefaultValue("")]
    public string upgradeTargetId = string.Empty;
    [DefaultValue(0L)]
    public long upgradeStartTime;
    [DefaultValue(0L)]
    public long lastHarvestTime;
    /** The time when the building's boost is set to expire */
    [DefaultValue(0L)]
    public long boostExpiry;
    /** Total charges assigned to building. With isAvailable, this determines if
    * we can charge the building on demand */
    [DefaultValue(0)]
    public int charges;
    /** The last time this building was charged. Useful for precise accounting of
    * the chance for "surprise" charges. */
    [DefaultValue(0L)]
    public long chargedTime;
    /** The id of a campaign assigned troop, stored with a campaign config template, it is the onus of
    * the campaign config template to make sure this id is valid */
    [DefaultValue("")]
    public string campaignAssignedTroopId = string.Empty;
    [DefaultValue("")]
    public string variant = string.Empty;
    
    /// <summary>
    /// Keys 3, 5, 6, 11 and 12 are not read and fall through to Skip, so those fields are dropped
    /// on load.
    /// </summary>
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
        case 1: upgradeTargetId = _input.ReadString(); break;
        // Time and count fields use the Z variants for reading and writing; the read method for a
        // key must match the write method or the value is decoded wrongly.
        case 2: upgradeStartTime = _input.ReadLongZ(); break;
        case 4: lastHarvestTime = _input.ReadLongZ(); break;
        case 7: boostExpiry = _input.ReadLongZ(); break;
        case 8: charges = _input.ReadIntZ(); break;
        case 9: chargedTime = _input.ReadLongZ(); break;
        case 10: campaignAssignedTroopId = _input.ReadString(); break;
        case 13: variant = _input.ReadString(); break;
        default: _input.Skip(); break;
      }
    }
    
    public override void Write(ProtoOutput _output) {
      if(!String.IsNullOrEmpty(upgradeTargetId)) _output.Write(1, upgradeTargetId);
      // A zero time counts as unset and is not written, so a start time of exactly 0 cannot be
      // told apart from no upgrade.
      if(upgradeStartTime != 0) _output.WriteZ(2u, upgradeStartTime);
      if(lastHarvestTime != 0) _output.WriteZ(4u, lastHarvestTime);
      if(boostExpiry != 0) _output.WriteZ(7u, boostExpiry);
      // charges is an int written with WriteZ, matching the ReadIntZ on key 8.
      if(charges != 0) _output.WriteZ(8, charges);
      if(chargedTime != 0) _output.WriteZ(9u, chargedTime);
      if(!String.IsNullOrEmpty(campaignAssignedTroopId)) _output.Write(10, campaignAssignedTroopId);
      if(!String.IsNullOrEmpty(variant)) _output.Write(13, variant);
    }
  }
}
