/*
 * Config entry for one player level: its number, the experience it needs, the rewards granted on
 * reaching it and string pairs under key 1000, each read from and written to a fixed key.
 */
using System;
using System.ComponentModel;

using raksha;

using JsonFx.Json;

namespace com.torvinex.wolf.config {
  public class PlayerLevel : RakshaItem {
    public PlayerLevel() {
      level = 0;
      xpRequired = 0;
    }
    public PlayerLevel(RakshaRoot root) : base(root) {
    }
    
    [DefaultValue(0)]
    public int level;
    
    [DefaultValue(0)]
    public int xpRequired;
    
    [DefaultValue("")]
    public string id = string.Empty;
    
    public BaseReward[] levelupRewards = new BaseReward[0];
    
    public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
    
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
      case 1:
      id = (string)_input.ReadString();
      break;
      case 2:
      // level and xpRequired use the Z read and write calls, and the read side and write side must
      // stay matched.
      level = (int)_input.ReadIntZ();
      break;
      case 3:
      xpRequired = (int)_input.ReadIntZ();
      break;
      case 4:
      // Each element is created through the BaseReward.ReadAndCreate factory passed here, not from
      // the array's element type alone.
      levelupRewards = (BaseReward[])_input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate);
      break;
      case 1000:
      extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
      break;
      default:
      _input.Skip();
      break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if (!String.IsNullOrEmpty(id)) {
      _output.Write(1, (string)id);
      }
      // A level or xpRequired of zero is left out, so it reads back as the 0 the constructor sets.
      if (level != 0) {
      _output.WriteZ(2, (int)level);
      }
      if (xpRequired != 0) {
      _output.WriteZ(3, (int)xpRequired);
      }
      if (levelupRewards != null) {
      _output.Write(4, (ProtoItem[])levelupRewards);
      }
      if (extensions != null) {
      _output.Write(1000, (ProtoItem[])extensions);
      }
    }
  }
}
