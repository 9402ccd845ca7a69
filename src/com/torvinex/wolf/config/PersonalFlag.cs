/*
 * Config flag tied to an avatar, holding only the avatar id under key 4, with every other key
 * skipped on read. The avatar property turns the id into an AvatarTemplate through GameConfig.
 */
using System;
using System.ComponentModel;

using raksha;

using JsonFx.Json;

namespace com.torvinex.wolf.config {
  public class PersonalFlag : RakshaItem {
    public PersonalFlag() {
    }
    public PersonalFlag(RakshaRoot root) : base(root) {
    }
    
    [JsonIgnore]
    public AvatarTemplate avatar {
      get {
        // The AvatarTemplate is looked up again only when _IsPropertyDirty returns true for
        // _avatar and avatar_id; otherwise the cached one is returned.
        if (_IsPropertyDirty(_avatar, avatar_id)) {
          _avatar = GetDb<GameConfig>().GetAvatarById(avatar_id);
        }
        return _avatar;
      }
    }
    private AvatarTemplate _avatar;
    
    [DefaultValue("")]
    [JsonName("avatar")]
    public string avatar_id = string.Empty;
    
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
      case 4:
      avatar_id = (string)_input.ReadString();
      break;
      default:
      _input.Skip();
      break;
      }
    }

    public override void Write(ProtoOutput _output) {
      if (!String.IsNullOrEmpty(avatar_id)) {
      _output.Write(4, (string)avatar_id);
      }
    }
  }
}
