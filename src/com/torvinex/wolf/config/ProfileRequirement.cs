/*
 * Holds profile conditions as a requirement: three BooleanOrDontCare values for name, flag and
 * alliance, and a TimeAgoRange for registration. After the base fields they travel in a nested
 * message under key 14. The enums go as unsigned numbers under keys 1 to 3, and the range goes
 * under key 4.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.config {
  public class ProfileRequirement : RequirementTemplate
  {

    [DefaultValue(BooleanOrDontCare.False)]
    public BooleanOrDontCare hasName = BooleanOrDontCare.False;
    [DefaultValue(BooleanOrDontCare.False)]
    public BooleanOrDontCare hasFlag = BooleanOrDontCare.False;
    [DefaultValue(BooleanOrDontCare.False)]
    public BooleanOrDontCare hasAlliance = BooleanOrDontCare.False;
    [DefaultValue(null)]
    public TimeAgoRange registered = null;

    public ProfileRequirement() : base()
    {
    }

    public ProfileRequirement(RakshaRoot root) : base(root)
    {
    }

    bool _rwself = false;
    protected override void ReadKey(int _key, ProtoInput _input)
    {
      if(_rwself)
      {
        switch(_key)
        {
          case 1:
            // Each enum is cast straight from the stored number, with no check that the number
            // names a member.
            hasName = (BooleanOrDontCare) _input.ReadUint();
            break;
          case 2:
            hasFlag = (BooleanOrDontCare) _input.ReadUint();
            break;
          case 3:
            hasAlliance = (BooleanOrDontCare) _input.ReadUint();
            break;
          case 4:
            registered = (TimeAgoRange) _input.ReadObject(typeof(TimeAgoRange));
            break;
          default:
            _input.Skip();
            break;
        }
      }
      else if(_key == 14)
      {
	_rwself = true;
	_input.ReadObject(this);
	_rwself = false;
      }
      else
      {
        base.ReadKey(_key, _input);
      }
    }

    public override void Write(ProtoOutput _output)
    {
      if(!_rwself)
      {
        base.Write(_output);
	_rwself = true;
	_output.Write(14U, this);
	_rwself = false;
      }
      else
      {
        // BooleanOrDontCare.False is the initial value here, so only other values are written. A
        // key that is absent reads back as False because the field starts at False.
        if(hasName != BooleanOrDontCare.False)
        {
          _output.Write(1U, (uint) hasName);
        }
        if(hasFlag != BooleanOrDontCare.False)
        {
          _output.Write(2U, (uint) hasFlag);
        }
        if(hasAlliance != BooleanOrDontCare.False)
        {
          _output.Write(3U, (uint) hasAlliance);
        }
        // A null registered range is left out and stays null when read.
        if(this.registered != null)
        {
          _output.Write(4U, registered);
        }
      }
    }
  }
}
