/*
 * Config template for a news feed entry: an id, two prefab asset ids and string pairs under key
 * 1000, with ReadKey and Write using the same key numbers. The feedPrefab and alertPrefab
 * properties turn their ids into UnityAsset objects through GameConfig. Each property keeps its
 * own cache, tied to its own id field.
 */
using System;
using System.ComponentModel;

using raksha;

using JsonFx.Json;

namespace com.torvinex.wolf.config {
  public class NewsFeedTemplate : RakshaItem {
    public NewsFeedTemplate() {
    }
    public NewsFeedTemplate(RakshaRoot root) : base(root) {
    }
    
    public string id = string.Empty;
    
    [JsonIgnore]
    public UnityAsset feedPrefab {
      get {
        // Repeats the GameConfig lookup only when _IsPropertyDirty returns true for _feedPrefab
        // and feedPrefab_id; alertPrefab below follows the same rule with its own cache and id.
        if (_IsPropertyDirty(_feedPrefab, feedPrefab_id)) {
          _feedPrefab = GetDb<GameConfig>().GetUnityAssetById(feedPrefab_id);
        }
        return _feedPrefab;
      }
    }
    private UnityAsset _feedPrefab;
    
    [DefaultValue("")]
    [JsonName("feedPrefab")]
    public string feedPrefab_id = string.Empty;
    
    [JsonIgnore]
    public UnityAsset alertPrefab {
      get {
        if (_IsPropertyDirty(_alertPrefab, alertPrefab_id)) {
          _alertPrefab = GetDb<GameConfig>().GetUnityAssetById(alertPrefab_id);
        }
        return _alertPrefab;
      }
    }
    private UnityAsset _alertPrefab;
    
    [DefaultValue("")]
    [JsonName("alertPrefab")]
    public string alertPrefab_id = string.Empty;
    
    public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
    
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
      case 1:
      id = (string)_input.ReadString();
      break;
      case 2:
      feedPrefab_id = (string)_input.ReadString();
      break;
      case 3:
      alertPrefab_id = (string)_input.ReadString();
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
      // The id is written even when empty, while each prefab id is left out when null or empty and
      // extensions only when null.
      _output.Write(1, (string)id);
      if (!String.IsNullOrEmpty(feedPrefab_id)) {
      _output.Write(2, (string)feedPrefab_id);
      }
      if (!String.IsNullOrEmpty(alertPrefab_id)) {
      _output.Write(3, (string)alertPrefab_id);
      }
      if (extensions != null) {
      _output.Write(1000, (ProtoItem[])extensions);
      }
    }
  }
}
