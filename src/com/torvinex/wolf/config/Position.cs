/*
 * Integer x and y coordinates stored under keys 1 and 2, using the Z read and write calls on both
 * sides.
 */
using System.ComponentModel;

using raksha;

using JsonFx.Json;

namespace com.torvinex.wolf.config {
  public class Position : RakshaItem {
    public Position() {
      x = 0;
      y = 0;
    }
    public Position(RakshaRoot root) : base(root) {
    }
    
    [DefaultValue(0)]
    public int x;
    
    [DefaultValue(0)]
    public int y;
    
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
      case 1:
      x = (int)_input.ReadIntZ();
      break;
      case 2:
      y = (int)_input.ReadIntZ();
      break;
      default:
      _input.Skip();
      break;
      }
    }

    public override void Write(ProtoOutput _output) {
      // A zero coordinate is not written, and a reader then keeps the 0 the constructor sets; x 0
      // and y 5 emit only key 2.
      if (x != 0) {
      _output.WriteZ(1, (int)x);
      }
      if (y != 0) {
      _output.WriteZ(2, (int)y);
      }
    }
  }
}
