/*
 * Config action holding a camera position and speed as floats under keys 1 and 2; ReadKey skips
 * any key it does not recognise.
 */
using System.ComponentModel;

using raksha;

using JsonFx.Json;

namespace com.torvinex.wolf.config {
  public class MoveCameraSpaceBridgeAction : RakshaItem {
    public MoveCameraSpaceBridgeAction() {
      position = 0F;
      speed = 0F;
    }
    public MoveCameraSpaceBridgeAction(RakshaRoot root) : base(root) {
    }
    
    [DefaultValue(0F)]
    public float position;
    
    [DefaultValue(0F)]
    public float speed;
    
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
      case 1:
      position = (float)_input.ReadFloat();
      break;
      case 2:
      speed = (float)_input.ReadFloat();
      break;
      default:
      _input.Skip();
      break;
      }
    }

    public override void Write(ProtoOutput _output) {
      // Zero values are left out, so a reader that finds no key keeps the 0F the constructor sets;
      // a position of 0 and a speed of 2.5 emit only key 2.
      if (position != 0F) {
      _output.Write(1, (float)position);
      }
      if (speed != 0F) {
      _output.Write(2, (float)speed);
      }
    }
  }
}
