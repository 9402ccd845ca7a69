/*
 * Config switch with an id, a flag under key 2 and string pairs under key 1000, read by key and
 * written back with defaults left out.
 */
using System.ComponentModel;

using raksha;

using JsonFx.Json;

namespace com.torvinex.wolf.config {
  public class PlayerSwitch : RakshaItem {
    public PlayerSwitch() {
      serverAwarded = false;
    }
    public PlayerSwitch(RakshaRoot root) : base(root) {
    }
    
    public string id = string.Empty;
    
    [DefaultValue(false)]
    public bool serverAwarded;
    
    public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
    
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
      case 1:
      id = (string)_input.ReadString();
      break;
      case 2:
      serverAwarded = (bool)_input.ReadBool();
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
      // The id is always written; serverAwarded goes out only when true, so false is the value a
      // reader gets when key 2 is absent.
      _output.Write(1, (string)id);
      if (serverAwarded) {
      _output.Write(2, (bool)serverAwarded);
      }
      if (extensions != null) {
      _output.Write(1000, (ProtoItem[])extensions);
      }
    }
  }
}
