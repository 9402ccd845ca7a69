/*
 * Holds a member-count IntRange as a requirement. After the base fields, the range is written as
 * key 2 inside a nested message under key 15, and _rwself switches ReadKey and Write between the
 * outer and nested levels.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.config {
  public class AllianceMembersRequirement : RequirementTemplate
  {

    [DefaultValue(null)]
    public IntRange membersRange = null;

    public AllianceMembersRequirement() : base()
    {
    }

    public AllianceMembersRequirement(RakshaRoot root) : base(root)
    {
    }

    bool _rwself = false;
    protected override void ReadKey(int _key, ProtoInput _input)
    {
      if(_rwself)
      {
        switch(_key)
        {
          case 2:
            membersRange = (IntRange) _input.ReadObject(typeof(IntRange));
            break;
          default:
            _input.Skip();
            break;
        }
      }
      else if(_key == 15)
      {
	_rwself = true;
	_input.ReadObject(this);
	_rwself = false;
      }
      else
      {
        // Reached for every outer key other than 15, so 15 must not be one of the keys the base
        // class reads.
        base.ReadKey(_key, _input);
      }
    }

    public override void Write(ProtoOutput _output)
    {
      if(!_rwself)
      {
        base.Write(_output);
	_rwself = true;
	_output.Write(15U, this);
	_rwself = false;
      }
      else
      {
        // A null range writes nothing, and reading such a message leaves membersRange at its
        // initial null.
        if(this.membersRange != null)
        {
          _output.Write(2U, membersRange);
        }
      }
    }
  }
}
