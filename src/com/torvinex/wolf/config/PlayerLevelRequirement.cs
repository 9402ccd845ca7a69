/*
 * Holds a minimum player level as a requirement. Base fields are written first, and minPlayerLevel
 * follows as key 1 in a nested message under key 34.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.config {
  public class PlayerLevelRequirement : RequirementTemplate
  {

    [DefaultValue(0)]
    public int minPlayerLevel = 0;

    public PlayerLevelRequirement() : base()
    {
    }

    public PlayerLevelRequirement(RakshaRoot root) : base(root)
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
            minPlayerLevel = _input.ReadIntZ();
            break;
          default:
            _input.Skip();
            break;
        }
      }
      else if(_key == 34)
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
	_output.Write(34U, this);
	_rwself = false;
      }
      else
      {
        // Zero is left out. WriteZ pairs with ReadIntZ in ReadKey, so both sides agree on the
        // encoding of this signed value.
        if(minPlayerLevel != 0)
        {
          _output.WriteZ(1U, minPlayerLevel);
        }
      }
    }
  }
}
