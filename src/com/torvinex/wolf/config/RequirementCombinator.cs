/*
 * Combines other requirements under a RequirementOperator. It names them by id and looks up the
 * ids in GameConfig to get RequirementTemplate objects the first time they are needed. After the
 * base fields, it writes the operator, the id list and an optional failure text in a nested
 * message under key 6.
 */
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config {
  public class RequirementCombinator : RequirementTemplate
  {

    public RequirementOperator Operator;
    public string[] requirements_id = new string[0];
    RequirementTemplate[] _requirements;
    [JsonIgnore]
    public RequirementTemplate[] requirements {
      get {
        // The list is looked up only while _requirements is null. Once it is loaded, it stays
        // cached even if requirements_id is replaced later.
        if(_requirements == null)
        {
          _requirements = GetDb<GameConfig>().GetRequirementsList(requirements_id);
        }
        return _requirements;
      }
    }
    [DefaultValue("")]
    public string failText = string.Empty;

    public RequirementCombinator() : base()
    {
    }

    public RequirementCombinator(RakshaRoot root) : base(root)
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
            Operator = (RequirementOperator) _input.ReadUint();
            break;
          case 2:
            requirements_id = _input.ReadStrings();
            break;
          case 3:
            failText = _input.ReadString();
            break;
          default:
            _input.Skip();
            break;
        }
      }
      else if(_key == 6)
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
	_output.Write(6U, this);
	_rwself = false;
      }
      else
      {
          // Operator and the id array are written without any check against a default, so both are
          // always present. failText is left out only when it equals the empty string.
          _output.Write(1U, (uint) Operator);
          _output.Write(2U, requirements_id);
        if(failText != string.Empty)
        {
          _output.Write(3U, failText);
        }
      }
    }
  }
}
