/*
 * Holds a start time and an end time as unsigned 64-bit values for a requirement. Both travel as
 * keys 1 and 2 inside a nested message under key 32, after the base fields.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.config {
  public class DateTimeRequirement : RequirementTemplate
  {

    [DefaultValue(0f)]
    public ulong startTime = 0u;
    [DefaultValue(0f)]
    public ulong endTime = 0u;

    public DateTimeRequirement() : base()
    {
    }

    public DateTimeRequirement(RakshaRoot root) : base(root)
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
            startTime = _input.ReadUlong();
            break;
          case 2:
            endTime = _input.ReadUlong();
            break;
          default:
            _input.Skip();
            break;
        }
      }
      else if(_key == 32)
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
	_output.Write(32U, this);
	_rwself = false;
      }
      else
      {
        // Each bound is written only when it is non-zero, so a zero start or end reads back as 0,
        // and either bound can be absent without the other.
        if(startTime != 0u)
        {
          _output.Write(1U, startTime);
        }
        if(endTime != 0u)
        {
          _output.Write(2U, endTime);
        }
      }
    }
  }
}
