/*
 * A pair of floats, key and value, stored as fields 1 and 2 and omitted when zero.
 */
using raksha;
using System.ComponentModel;


namespace com.torvinex.wolf.config {


  public class FloatPair : RakshaItem {


    public FloatPair()
    {
    }


    public FloatPair(RakshaRoot root)
      : base(root)
    {
    }


    //
    // Public properties
    //
    [DefaultValue(0f)]
    public float key = 0f;


    [DefaultValue(0f)]
    public float value = 0f;


    //
    // Methods
    //
    protected override void ReadKey(int _key, ProtoInput _input)
    {
      switch (_key) {
        case 1: {
          this.key = _input.ReadFloat();
          break;
        }
        case 2: {
          this.value = _input.ReadFloat();
          break;
        }
        default: {
          _input.Skip();
          break;
        }
      } // end switch
    } // end ReadKey()


    public override void Write(ProtoOutput _output)
    {
      // Because -0f == 0f, a negative zero is omitted too and reads back as +0. Example: key 0 and
      // value 2.5 write only field 2.
      if (this.key != 0f)
        _output.Write(1, this.key);
      if (this.value != 0f)
        _output.Write(2, this.value);
    }


  } // end class FloatPair : RakshaItem


} // end namespace com.torvinex.wolf.config
