/*
 * Config for projectile chaining: a chain count under key 1 and an optional IntRange for branching
 * under key 2.
 */
using System.ComponentModel;

using raksha;

using JsonFx.Json;

namespace com.torvinex.wolf.config {
  public class ProjectileChaining : RakshaItem {
    public ProjectileChaining() {
      chainCount = (uint)0;
    }
    public ProjectileChaining(RakshaRoot root) : base(root) {
    }
    
    [DefaultValue(0L)]
    public uint chainCount;
    
    [DefaultValue(null)]
    public IntRange branching;
    
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
      case 1:
      chainCount = (uint)_input.ReadUint();
      break;
      case 2:
      branching = (IntRange)_input.ReadObject(typeof(IntRange));
      break;
      default:
      _input.Skip();
      break;
      }
    }

    public override void Write(ProtoOutput _output) {
      // A count of 0 and a null branching range are left out, and a reader then keeps the 0 from
      // the constructor and the null field default.
      if (chainCount != (uint)0) {
      _output.Write(1, (uint)chainCount);
      }
      if (branching != null) {
      _output.Write(2, (ProtoItem)branching);
      }
    }
  }
}
