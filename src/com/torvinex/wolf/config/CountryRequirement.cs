/*
 * Holds a list of CountryState entries as a requirement, written as key 1 inside a nested message
 * under key 41 after the base fields.
 */
using raksha;

namespace com.torvinex.wolf.config {
  public class CountryRequirement : RequirementTemplate
  {

    public CountryState[] countryStates = new CountryState[0];

    public CountryRequirement() : base()
    {
    }

    public CountryRequirement(RakshaRoot root) : base(root)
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
            // A read replaces the whole array rather than adding to it.
            countryStates = (CountryState[]) _input.ReadObjects(typeof(CountryState));
            break;
          default:
            _input.Skip();
            break;
        }
      }
      else if(_key == 41)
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
	_output.Write(41U, this);
	_rwself = false;
      }
      else
      {
        // Only a null array is skipped; an empty array still goes through the Write call.
        if(countryStates != null)
        {
          _output.Write(1U, countryStates);
        }
      }
    }
  }
}
