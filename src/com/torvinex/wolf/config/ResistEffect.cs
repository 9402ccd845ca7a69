/*
 * Describes a resist effect: resist type names, a float modifier, a multiplicative flag and effect
 * stack keys, stored as flat keys 1 to 4 of a RakshaItem.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.config {
  public class ResistEffect : RakshaItem
  {

    public string[] resistTypes = new string[0];
    [DefaultValue(0f)]
    public float modifier = 0f;
    [DefaultValue(false)]
    public bool multiplicative = false;
    public string[] effectStackKeys = new string[0];

    public ResistEffect() : base()
    {
    }

    public ResistEffect(RakshaRoot root) : base(root)
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
      switch(_key)
      {
        case 1:
          resistTypes = _input.ReadStrings();
          break;
        case 2:
          modifier = _input.ReadFloat();
          break;
        case 3:
          multiplicative = _input.ReadBool();
          break;
        case 4:
          // Each read replaces the array that was held before.
          effectStackKeys = _input.ReadStrings();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output)
    {
        // Both string arrays are written with no check, while modifier and multiplicative are left
        // out when they are 0f and false.
        _output.Write(1U, resistTypes);
        if(modifier != 0f)
        {
          _output.Write(2U, modifier);
        }
        if(multiplicative != false)
        {
          _output.Write(3U, multiplicative);
        }
        _output.Write(4U, effectStackKeys);
    }
  }
}
