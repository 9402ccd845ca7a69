/*
 * Holds a time in seconds, as a float, as a requirement. Base fields are written first, then
 * timeSeconds as key 1 inside a nested message under key 31, with _rwself marking which level
 * ReadKey and Write are on.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.config {
  public class BattleInactiveRequirement : RequirementTemplate
  {

    [DefaultValue(0f)]
    public float timeSeconds = 0f;

    public BattleInactiveRequirement() : base()
    {
    }

    public BattleInactiveRequirement(RakshaRoot root) : base(root)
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
            timeSeconds = _input.ReadFloat();
            break;
          default:
            _input.Skip();
            break;
        }
      }
      else if(_key == 31)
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
	_output.Write(31U, this);
	_rwself = false;
      }
      else
      {
        // Exactly 0f is the initial value and is left out; any other value, negative ones
        // included, is written as key 1.
        if(timeSeconds != 0f)
        {
          _output.Write(1U, timeSeconds);
        }
      }
    }
  }
}
