/*
 * Holds a minimum castle level as a requirement. Base fields are written first, and minCastleLevel
 * follows as key 1 in a nested message under key 4, with _rwself telling ReadKey and Write which
 * level they are handling.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.config {
  public class CastleLevelRequirement : RequirementTemplate
  {

    [DefaultValue(0)]
    public int minCastleLevel = 0;

    public CastleLevelRequirement() : base()
    {
    }

    public CastleLevelRequirement(RakshaRoot root) : base(root)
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
            // ReadIntZ pairs with the WriteZ call in Write, so both sides agree on how this signed
            // value is encoded.
            minCastleLevel = _input.ReadIntZ();
            break;
          default:
            _input.Skip();
            break;
        }
      }
      else if(_key == 4)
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
	_output.Write(4U, this);
	_rwself = false;
      }
      else
      {
        if(minCastleLevel != 0)
        {
          _output.WriteZ(1U, minCastleLevel);
        }
      }
    }
  }
}
