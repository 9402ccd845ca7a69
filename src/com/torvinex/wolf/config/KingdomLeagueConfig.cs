/*
 * Holds the kingdom-league contest config, whose single setting is the id of a contest template,
 * stored as a nested message under key 6. The _rwself flag separates the outer level from the
 * inner level. At the outer level, key 6 re-enters this object and other keys go to
 * ContestConfigTemplate; at the inner level, key 1 is the id. The allianceWarConfig property
 * resolves the id through GetContestById to a ContestTemplate, not to an AllianceWarConfig.
 */
using JsonFx.Json;
using raksha;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
  // Class KingdomLeagueConfig
  public class KingdomLeagueConfig : ContestConfigTemplate
  {
    public KingdomLeagueConfig()
    {
    }

    public KingdomLeagueConfig(RakshaRoot root)
      : base(root)
    {
    }

    // Property allianceWarConfig
    [JsonIgnore]
    public ContestTemplate allianceWarConfig
    {
      get
      {
        if (_IsPropertyDirty(_allianceWarConfig, this.allianceWarConfig_id))
        {
          this._allianceWarConfig = this.GetDb<GameConfig>().GetContestById(this.allianceWarConfig_id);
        }
        return _allianceWarConfig;
      }
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
      if (this._rwself)
      {
        if (_key == 1)
        {
          this.allianceWarConfig_id = _input.ReadString();
        }
        else
        {
          _input.Skip();
        }
      }
      else if (_key == 6)
      {
        // With the flag set, the nested keys dispatch to the inner branch; clearing it restores
        // the outer meanings.
        this._rwself = true;
        _input.ReadObject(this);
        this._rwself = false;
      }
      else
      {
        base.ReadKey(_key, _input);
      }
    }

    public override void Write(ProtoOutput _output)
    {
      if (!this._rwself)
      {
        base.Write(_output);
        this._rwself = true;
        _output.Write(6u, this);
        this._rwself = false;
      }
      else if (!string.IsNullOrEmpty(this.allianceWarConfig_id))
      {
        _output.Write(1u, this.allianceWarConfig_id);
      }
    }

    [DefaultValue("")]
    public string allianceWarConfig_id = string.Empty;

    private ContestTemplate _allianceWarConfig;

    private bool _rwself;
  }
}
