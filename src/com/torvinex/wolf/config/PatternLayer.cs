/*
 * Config layer of a pattern that pairs an id with an image asset id, plus string pairs under key
 * 1000. The image property turns the asset id into a cached UnityAsset through GameConfig.
 */
using System;
using System.ComponentModel;

using raksha;

using JsonFx.Json;

namespace com.torvinex.wolf.config {
  public class PatternLayer : RakshaItem {
    public PatternLayer() {
    }
    public PatternLayer(RakshaRoot root) : base(root) {
    }
    
    public string id = string.Empty;
    
    [JsonIgnore]
    public UnityAsset image {
      get {
        // Looks the asset up again only when _IsPropertyDirty returns true for _image and
        // image_id.
        if (_IsPropertyDirty(_image, image_id)) {
          _image = GetDb<GameConfig>().GetUnityAssetById(image_id);
        }
        return _image;
      }
    }
    private UnityAsset _image;
    
    [DefaultValue("")]
    [JsonName("image")]
    public string image_id = string.Empty;
    
    public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
    
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
      case 1:
      id = (string)_input.ReadString();
      break;
      case 2:
      image_id = (string)_input.ReadString();
      break;
      case 1000:
      extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
      break;
      default:
      _input.Skip();
      break;
      }
    }

    public override void Write(ProtoOutput _output) {
      // The id is always written, even when empty; image_id is left out when null or empty, and
      // extensions only when null.
      _output.Write(1, (string)id);
      if (!String.IsNullOrEmpty(image_id)) {
      _output.Write(2, (string)image_id);
      }
      if (extensions != null) {
      _output.Write(1000, (ProtoItem[])extensions);
      }
    }
  }
}
