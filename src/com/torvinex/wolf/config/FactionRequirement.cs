/*
 * Holds a faction id as a requirement and looks it up in GameConfig to get a FactionConfig when
 * the faction property is read. Only faction_id is serialized, as key 1 inside a nested message
 * under key 33 after the base fields.
 */
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config {
  public class FactionRequirement : RequirementTemplate
  {

    [DefaultValue("")]
    public string faction_id = string.Empty;
    FactionConfig _faction;
    [JsonIgnore]
    public FactionConfig faction {
      get {
        // The lookup runs again whenever _IsPropertyDirty reports the cached config out of step
        // with faction_id.
        if(_IsPropertyDirty(_faction, faction_id))
        {
          _faction = GetDb<GameConfig>().GetFactionConfigById(faction_id);
        }
        return _faction;
      }
    }

    public FactionRequirement() : base()
    {
    }

    public FactionRequirement(RakshaRoot root) : base(root)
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
            faction_id = _input.ReadString();
            break;
          default:
            _input.Skip();
            break;
        }
      }
      else if(_key == 33)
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
	_output.Write(33U, this);
	_rwself = false;
      }
      else
      {
        // Null and empty ids are both omitted.
        if(!string.IsNullOrEmpty(faction_id))
        {
          _output.Write(1U, faction_id);
        }
      }
    }
  }
}
