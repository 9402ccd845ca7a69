/*
 * Holds a world variable key and a FloatRange as a requirement. After the base fields, the key
 * (key 1) and the range (key 2) go into a nested message under key 13.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.config {
  public class WorldVariableRequirement : RequirementTemplate
  {

    [DefaultValue("")]
    public string key = string.Empty;
    [DefaultValue(null)]
    public FloatRange range = null;

    public WorldVariableRequirement() : base()
    {
    }

    public WorldVariableRequirement(RakshaRoot root) : base(root)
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
            key = _input.ReadString();
            break;
          case 2:
            range = (FloatRange) _input.ReadObject(typeof(FloatRange));
            break;
          default:
            _input.Skip();
            break;
        }
      }
      else if(_key == 13)
      {
	// Setting the flag before ReadObject(this) makes keys met inside the nested message land in
	// the switch above. Clearing it afterwards lets the next outer key reach the base class again.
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
	_output.Write(13U, this);
	_rwself = false;
      }
      else
      {
        // Null and empty keys are both left out, and so is a null range.
        if(!string.IsNullOrEmpty(key))
        {
          _output.Write(1U, key);
        }
        if(this.range != null)
        {
          _output.Write(2U, range);
        }
      }
    }
  }
}
