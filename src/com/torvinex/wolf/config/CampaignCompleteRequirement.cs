/*
 * Holds a campaign id and a count of completed nodes as a requirement, and looks up the id in
 * GameConfig to get a CampaignGroup on demand. Only campaign_id and numNodesComplete are
 * serialized, inside a nested message under key 35 after the base fields. The resolved group is
 * kept out of JSON.
 */
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config {
  public class CampaignCompleteRequirement : RequirementTemplate
  {

    [DefaultValue("")]
    public string campaign_id = string.Empty;
    CampaignGroup _campaign;
    [JsonIgnore]
    public CampaignGroup campaign {
      get {
        // The lookup runs again whenever _IsPropertyDirty reports the cached group out of step
        // with campaign_id, so a changed id is picked up on the next read of campaign.
        if(_IsPropertyDirty(_campaign, campaign_id))
        {
          _campaign = GetDb<GameConfig>().GetCampaignGroupById(campaign_id);
        }
        return _campaign;
      }
    }
    [DefaultValue(0u)]
    public uint numNodesComplete = 0u;

    public CampaignCompleteRequirement() : base()
    {
    }

    public CampaignCompleteRequirement(RakshaRoot root) : base(root)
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
            campaign_id = _input.ReadString();
            break;
          case 2:
            numNodesComplete = _input.ReadUint();
            break;
          default:
            _input.Skip();
            break;
        }
      }
      else if(_key == 35)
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
	_output.Write(35U, this);
	_rwself = false;
      }
      else
      {
        // Null and empty ids are both omitted, so either one reads back as the initial empty
        // string.
        if(!string.IsNullOrEmpty(campaign_id))
        {
          _output.Write(1U, campaign_id);
        }
        if(numNodesComplete != 0u)
        {
          _output.Write(2U, numNodesComplete);
        }
      }
    }
  }
}
