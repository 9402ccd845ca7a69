/*
 * Holds a player switch id and an expected bool as a requirement, and looks up the id in
 * GameConfig to get a PlayerSwitch when switchId is read. After the base fields, the id (key 1)
 * and the value (key 2) go into a nested message under key 10.
 */
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config {
  public class SwitchRequirement : RequirementTemplate
  {

    [DefaultValue(true)]
    public bool value = true;
    [DefaultValue("")]
    public string switchId_id = string.Empty;
    PlayerSwitch _switchId;
    [JsonIgnore]
    public PlayerSwitch switchId {
      get {
        // The lookup runs again whenever _IsPropertyDirty reports the cached switch out of step
        // with switchId_id.
        if(_IsPropertyDirty(_switchId, switchId_id))
        {
          _switchId = GetDb<GameConfig>().GetPlayerSwitcheById(switchId_id);
        }
        return _switchId;
      }
    }

    public SwitchRequirement() : base()
    {
    }

    public SwitchRequirement(RakshaRoot root) : base(root)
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
            switchId_id = _input.ReadString();
            break;
          case 2:
            value = _input.ReadBool();
            break;
          default:
            _input.Skip();
            break;
        }
      }
      else if(_key == 10)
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
	_output.Write(10U, this);
	_rwself = false;
      }
      else
      {
        if(!string.IsNullOrEmpty(switchId_id))
        {
          _output.Write(1U, switchId_id);
        }
        // True is the initial value here, so only false is written. A message without key 2 leaves
        // value at true.
        if(value != true)
        {
          _output.Write(2U, value);
        }
      }
    }
  }
}
