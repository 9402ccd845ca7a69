/*
 * Holds a perk modifier type and a FloatRange as a requirement. After the base fields, both go
 * into a nested message under key 28: the enum as an unsigned number under key 1, and the range
 * under key 2.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.config {
  public class PerkModifierRequirement : RequirementTemplate
  {

    [DefaultValue(PerkModifierType.Unassigned)]
    public PerkModifierType perkModifier = PerkModifierType.Unassigned;
    [DefaultValue(null)]
    public FloatRange valueRange = null;

    public PerkModifierRequirement() : base()
    {
    }

    public PerkModifierRequirement(RakshaRoot root) : base(root)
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
            // The number is cast straight to PerkModifierType, so an unknown value is kept without
            // any check.
            perkModifier = (PerkModifierType) _input.ReadUint();
            break;
          case 2:
            valueRange = (FloatRange) _input.ReadObject(typeof(FloatRange));
            break;
          default:
            _input.Skip();
            break;
        }
      }
      else if(_key == 28)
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
	_output.Write(28U, this);
	_rwself = false;
      }
      else
      {
        // Unassigned and a null range are the initial values, and each one is left out on its own.
        if(perkModifier != PerkModifierType.Unassigned)
        {
          _output.Write(1U, (uint) perkModifier);
        }
        if(this.valueRange != null)
        {
          _output.Write(2U, valueRange);
        }
      }
    }
  }
}
