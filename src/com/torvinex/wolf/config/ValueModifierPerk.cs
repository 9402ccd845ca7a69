/*
 * Perk subclass that stores its own fields in a nested message under key 3. The _rwself flag tells
 * ReadKey and Write whether they are handling the outer message, which goes to the base class, or
 * the inner one. Inside, keys 1 and 2 mean perkType and value, not id and requirement_id.
 */
using System.ComponentModel;

using raksha;

using JsonFx.Json;

namespace com.torvinex.wolf.config {
  public class ValueModifierPerk : PerkTemplate {
    public ValueModifierPerk() {
      perkType = PerkModifierType.Unassigned;
      value = 0F;
    }
    public ValueModifierPerk(RakshaRoot root) : base(root) {
    }
    
    [DefaultValue(PerkModifierType.Unassigned)]
    public PerkModifierType perkType;
    
    [DefaultValue(0F)]
    public float value;
    
    private bool _rwself;
    
    protected override void ReadKey(int _key, ProtoInput _input) {
      if (_rwself) {
      switch(_key) {
      case 1:
      perkType = (PerkModifierType)_input.ReadUint();
      break;
      case 2:
      value = (float)_input.ReadFloat();
      break;
      default:
      _input.Skip();
      break;
      }
      } else if (_key==3) {
      // The flag is set only for the nested read and cleared afterwards, so later outer keys go to
      // the base class again.
      _rwself=true;
      _input.ReadObject(this);
      _rwself=false;
      } else {
      base.ReadKey(_key, _input);
      }
    }

    public override void Write(ProtoOutput _output) {
      if (!_rwself) {
      // Base fields go out first, then key 3 wraps this object; the nested Write call sees _rwself
      // set to true and writes perkType and value.
      base.Write(_output);
      _rwself=true;
      _output.Write(3, (ProtoItem)this);
      _rwself=false;
      } else {
      if (perkType != PerkModifierType.Unassigned) {
      _output.Write(1, (uint)perkType);
      }
      if (value != 0F) {
      _output.Write(2, (float)value);
      }
      }
    }
  }
}
