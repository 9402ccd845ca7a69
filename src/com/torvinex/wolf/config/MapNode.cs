/*
 * Config record that places a prefab at a 2D position, stored as a keyed message: ReadKey fills
 * fields by key number, Write emits only the ones that differ from their defaults, and the prefab
 * property turns the stored asset id into a UnityAsset through GameConfig.
 */
using System;
using System.ComponentModel;

using raksha;

using JsonFx.Json;

namespace com.torvinex.wolf.config {
  public class MapNode : RakshaItem {
    public MapNode() {
      position = null;
    }
    public MapNode(RakshaRoot root) : base(root) {
    }
    
    [JsonIgnore]
    public UnityAsset prefab {
      // Repeats the GameConfig lookup only when _IsPropertyDirty returns true for the cached
      // _prefab and prefab_id; otherwise the cached asset is returned.
      get {
        if (_IsPropertyDirty(_prefab, prefab_id)) {
          _prefab = GetDb<GameConfig>().GetUnityAssetById(prefab_id);
        }
        return _prefab;
      }
    }
    private UnityAsset _prefab;
    
    [DefaultValue("")]
    [JsonName("prefab")]
    public string prefab_id = string.Empty;
    
    [DefaultValue(null)]
    public Vector2f position;
    
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
      case 1:
      prefab_id = (string)_input.ReadString();
      break;
      case 2:
      position = (Vector2f)_input.ReadObject(typeof(Vector2f));
      break;
      default:
      _input.Skip();
      break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if (!String.IsNullOrEmpty(prefab_id)) {
      _output.Write(1, (string)prefab_id);
      }
      if (position != null) {
      _output.Write(2, (ProtoItem)position);
      }
    }
  }
}
