/*
 * Pairs a ResourceType with a signed amount, stored as flat keys 1 and 2. NA and 0 are the initial
 * values and are left out on write.
 */
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config {
  public class Resource : RakshaItem
  {

    [DefaultValue(ResourceType.NA)]
    public ResourceType type = ResourceType.NA;
    [DefaultValue(0)]
    public int amount = 0;

    public Resource() : base()
    {
    }

    public Resource(RakshaRoot root) : base(root)
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
      switch(_key)
      {
        case 1:
          type = (ResourceType) _input.ReadUint();
          break;
        case 2:
          // ReadIntZ matches the WriteZ call used for amount in Write.
          amount = _input.ReadIntZ();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output)
    {
        if(type != ResourceType.NA)
        {
          _output.Write(1U, (uint) type);
        }
        if(amount != 0)
        {
          _output.WriteZ(2U, amount);
        }
    }
  }
}
