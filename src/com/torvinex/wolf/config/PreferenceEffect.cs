/*
 * Config effect holding a list of preference strings under key 1; any other key is skipped on
 * read.
 */
using raksha;

using JsonFx.Json;

namespace com.torvinex.wolf.config {
  public class PreferenceEffect : RakshaItem {
    public PreferenceEffect() {
    }
    public PreferenceEffect(RakshaRoot root) : base(root) {
    }
    
    public string[] preferences = new string[0];
    
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
      case 1:
      preferences = (string[])_input.ReadStrings();
      break;
      default:
      _input.Skip();
      break;
      }
    }

    public override void Write(ProtoOutput _output) {
      // The list is written with no null or empty check.
      _output.Write(1, (string[])preferences);
    }
  }
}
