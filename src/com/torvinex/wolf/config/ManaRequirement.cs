/*
 * Holds a mana IntRange as a requirement. The range goes as key 1 in a nested message under key 17
 * after the base fields, and _rwself marks which level ReadKey and Write are on.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.config {
  public class ManaRequirement : RequirementTemplate
  {

    [DefaultValue(null)]
    public IntRange manaRange = null;

    public ManaRequirement() : base()
    {
    }

    public ManaRequirement(RakshaRoot root) : base(root)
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
            manaRange = (IntRange) _input.ReadObject(typeof(IntRange));
            break;
          default:
            _input.Skip();
            break;
        }
      }
      else if(_key == 17)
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
	_output.Write(17U, this);
	_rwself = false;
      }
      else
      {
        // A null range writes nothing, and a message without key 1 leaves manaRange at its initial
        // null.
        if(this.manaRange != null)
        {
          _output.Write(1U, manaRange);
        }
      }
    }
  }
}
