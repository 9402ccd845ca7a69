/*
 * Three boolean switches stored as fields 1 to 3, each written only when it differs from its
 * initial value. battleStones starts true and the other two start false, so the initializers
 * decide what an absent field means.
 */
using raksha;
using System.ComponentModel;
using System.CodeDom;


namespace com.torvinex.wolf.config {

  public class FeatureFlags : RakshaItem {


    [DefaultValue(true)]
    public bool battleStones = true;


    [DefaultValue(false)]
    public bool troopReturnTimes = false;

    [DefaultValue(false)]
    public bool useQualitySettingLevels = false;


    //
    // Constructors
    //
    public FeatureFlags()
    {
    }


    public FeatureFlags(RakshaRoot root)
      : base(root)
    {
    }


    protected override void ReadKey(int _key, ProtoInput _input)
    {
      switch (_key) {
        case 1: {
          this.battleStones = _input.ReadBool();
          break;
        }
        case 2: {
          this.troopReturnTimes = _input.ReadBool();
          break;
        }
        case 3: {
          this.useQualitySettingLevels = _input.ReadBool();
          break;
        }
        default: {
          _input.Skip();
          break;
        }
      }
    } // end ReadKey()


    public override void Write(ProtoOutput _output)
    {
      // Example: if battleStones is false, field 1 = false is written. If it is true, nothing is
      // written, and a reader keeps the initializer's true.
      if (this.battleStones != true)
        _output.Write(1, this.battleStones);
      // These two are written only when true, so an absent field 2 or 3 reads as false.
      if (this.troopReturnTimes)
        _output.Write(2, this.troopReturnTimes);
      if (this.useQualitySettingLevels)
        _output.Write(3, this.useQualitySettingLevels);
    }


  } // end class FeatureFlags : RakshaItem


} // end package com.torvinex.wolf.config
