/*
 * Config record for a player statistic: an id, a days-to-live count that defaults to 8, a flag for
 * whether the player sees it, and string pairs under key 10.
 */
using System;
using System.ComponentModel;

using raksha;

using JsonFx.Json;

namespace com.torvinex.wolf.config {
  public class PlayerStat : RakshaItem {
    public PlayerStat() {
      visibleToPlayer = false;
    }
    public PlayerStat(RakshaRoot root) : base(root) {
    }
    
    [DefaultValue(false)]
    public bool visibleToPlayer;
    
    [DefaultValue("")]
    public string id = string.Empty;
    
    [DefaultValue(8)]
    public uint daysToLive = (uint)8;
    
    public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
    
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
      case 1:
      id = (string)_input.ReadString();
      break;
      case 2:
      daysToLive = (uint)_input.ReadUint();
      break;
      case 3:
      visibleToPlayer = (bool)_input.ReadBool();
      break;
      case 10:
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
      // Only values other than 8 are written; 8 itself is left out and is restored by the
      // initializer on read.
      if (daysToLive != (uint)8) {
      _output.Write(2, (uint)daysToLive);
      }
      if (visibleToPlayer) {
      _output.Write(3, (bool)visibleToPlayer);
      }
      if (extensions != null) {
      _output.Write(10, (ProtoItem[])extensions);
      }
    }
  }
}
