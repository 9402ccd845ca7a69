/*
 * Base config template for perks, which can also build the right subclass from a keyed message.
 * ReadAndCreate looks ahead for key 3, which marks a ValueModifierPerk, picks the type, rewinds
 * and reads the whole message into the chosen object. ReadKey fills id, requirement_id and
 * extensions, and passes key 3 back into the object itself.
 */
using System;
using System.ComponentModel;

using raksha;

using JsonFx.Json;

namespace com.torvinex.wolf.config {
  public class PerkTemplate : RakshaItem, DerivedRakshaItem {
    public PerkTemplate() {
    }
    public PerkTemplate(RakshaRoot root) : base(root) {
    }
    [JsonIgnore]
    public RequirementTemplate requirement {
      get {
        if (_IsPropertyDirty(_requirement, requirement_id)) {
          _requirement = GetDb<GameConfig>().GetRequirementById(requirement_id);
        }
        return _requirement;
      }
    }
    private RequirementTemplate _requirement;
    
    [DefaultValue("")]
    public string id = string.Empty;
    
    [DefaultValue("")]
    [JsonName("requirement")]
    public string requirement_id = string.Empty;
    
    public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
    
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch(_key) {
      case 1:
      id = (string)_input.ReadString();
      break;
      case 2:
      requirement_id = (string)_input.ReadString();
      break;
      case 3:
      // Key 3 holds a nested message that is read into this same object; ValueModifierPerk
      // overrides ReadKey to take its own fields from it.
      _input.ReadObject(this);
      break;
      case 100:
      extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
      break;
      default:
      _input.Skip();
      break;
      }
    }
    public static PerkTemplate ReadAndCreate(ProtoInput _input) {
      var chk = _input.StartCheckPoint();
      PerkTemplate obj=null;
      // The loop stops at the first key 3, because obj is then set, or when ReadFieldHeader
      // returns 0.
      while(obj==null) {
      int fld=_input.ReadFieldHeader();
      if (fld==0) break;
      switch(fld) {
      case 3:
      obj = new ValueModifierPerk();
      continue;
      default:
      _input.Skip();
      break;
      }
      }
      if (obj == null) {
        obj = new PerkTemplate();
      }
      // Rewinding to the checkpoint lets ReadObject see every field from the start, including the
      // ones skipped during the look-ahead.
      _input.RestoreCheckpoint(chk);
      _input.ReadObject(obj);
      return obj;
    }

    public override void Write(ProtoOutput _output) {
      if (!String.IsNullOrEmpty(id)) {
      _output.Write(1, (string)id);
      }
      if (!String.IsNullOrEmpty(requirement_id)) {
      _output.Write(2, (string)requirement_id);
      }
      if (extensions != null) {
      _output.Write(100, (ProtoItem[])extensions);
      }
    }
  }
}
