/*
 * Pairs a ResourceType with a requirement id, and looks up the id in GameConfig to get a
 * RequirementTemplate when requirement is read. It derives directly from RakshaItem, so its two
 * fields are flat keys 1 and 2 with no nested message.
 */
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config {
  public class ResBarVisibility : RakshaItem
  {

    [DefaultValue(ResourceType.NA)]
    public ResourceType type = ResourceType.NA;
    [DefaultValue("")]
    public string requirement_id = string.Empty;
    RequirementTemplate _requirement;
    [JsonIgnore]
    public RequirementTemplate requirement {
      get {
        // The lookup runs again whenever _IsPropertyDirty reports the cached requirement out of
        // step with requirement_id.
        if(_IsPropertyDirty(_requirement, requirement_id))
        {
          _requirement = GetDb<GameConfig>().GetRequirementById(requirement_id);
        }
        return _requirement;
      }
    }

    public ResBarVisibility() : base()
    {
    }

    public ResBarVisibility(RakshaRoot root) : base(root)
    {
    }

    protected override void ReadKey(int _key, ProtoInput _input)
    {
      switch(_key)
      {
        case 1:
          type = (ResourceType) _input.ReadUint();
          break;
        case 2:
          requirement_id = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output)
    {
        // NA is left out, and so is a null or empty id.
        if(type != ResourceType.NA)
        {
          _output.Write(1U, (uint) type);
        }
        if(!string.IsNullOrEmpty(requirement_id))
        {
          _output.Write(2U, requirement_id);
        }
    }
  }
}
