/*
 * Holds a minimum alliance level as a requirement for the raksha proto reader and writer.
 * Base-class fields sit at the outer level, and the class's own field travels in a nested message
 * under key 9.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.config {
  public class AllianceLevelRequirement : RequirementTemplate
  {

    [DefaultValue(0)]
    public int minAllianceLevel = 0;

    public AllianceLevelRequirement() : base()
    {
    }

    public AllianceLevelRequirement(RakshaRoot root) : base(root)
    {
    }

    /// <summary>
    /// Set only while the nested message is being read or written, so keys that arrive then belong
    /// to this class. It is cleared afterwards so the next outer call is handled as base-level
    /// again.
    /// </summary>
    bool _rwself = false;
    protected override void ReadKey(int _key, ProtoInput _input)
    {
      if(_rwself)
      {
        switch(_key)
        {
          case 1:
            minAllianceLevel = _input.ReadIntZ();
            break;
          default:
            _input.Skip();
            break;
        }
      }
      else if(_key == 9)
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
	_output.Write(9U, this);
	_rwself = false;
      }
      else
      {
        // Zero is the initial value and is left out, so a message without key 1 leaves
        // minAllianceLevel at 0.
        if(minAllianceLevel != 0)
        {
          _output.WriteZ(1U, minAllianceLevel);
        }
      }
    }
  }
}
