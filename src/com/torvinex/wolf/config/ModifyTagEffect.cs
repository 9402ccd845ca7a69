/*
 * Config effect holding a list of tags to add, read from and written to key 1 of the keyed
 * message; every other key is skipped on read.
 */
using raksha;

using JsonFx.Json;

namespace com.torvinex.wolf.config {
  public class ModifyTagEffect : RakshaItem {
    public ModifyTagEffect() {
    }
    public ModifyTagEffect(RakshaRoot root) : base(root) {
    }
    
    public string[] addTags = new string[0];
    
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
      case 1:
      addTags = (string[])_input.ReadStrings();
      break;
      default:
      _input.Skip();
      break;
      }
    }

    public override void Write(ProtoOutput _output) {
      // The tag list is written without a check, unlike the optional fields of the other items,
      // which are guarded.
      _output.Write(1, (string[])addTags);
    }
  }
}
