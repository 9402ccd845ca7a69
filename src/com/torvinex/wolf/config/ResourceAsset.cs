/*
 * Links a ResourceType to a UI sprite id, and looks up the id in GameConfig to get a UnityAsset
 * when uiSprite is read. Only type and uiSprite_id are serialized, as flat keys 1 and 2.
 */
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config {
  public class ResourceAsset : RakshaItem
  {

    [DefaultValue(ResourceType.NA)]
    public ResourceType type = ResourceType.NA;
    [DefaultValue("")]
    public string uiSprite_id = string.Empty;
    UnityAsset _uiSprite;
    [JsonIgnore]
    public UnityAsset uiSprite {
      get {
        // The lookup runs again whenever _IsPropertyDirty reports the cached asset out of step
        // with uiSprite_id.
        if(_IsPropertyDirty(_uiSprite, uiSprite_id))
        {
          _uiSprite = GetDb<GameConfig>().GetUnityAssetById(uiSprite_id);
        }
        return _uiSprite;
      }
    }

    public ResourceAsset() : base()
    {
    }

    public ResourceAsset(RakshaRoot root) : base(root)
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
          uiSprite_id = _input.ReadString();
          break;
        default:
          _input.Skip();
          break;
      }
    }

    public override void Write(ProtoOutput _output)
    {
        // NA is not written, and neither is a null or empty id.
        if(type != ResourceType.NA)
        {
          _output.Write(1U, (uint) type);
        }
        if(!string.IsNullOrEmpty(uiSprite_id))
        {
          _output.Write(2U, uiSprite_id);
        }
    }
  }
}
