/*
 * Config record with a health range, an ammo count, a list of ability ids and two single ability
 * ids. ReadKey assigns fields by numbered key and skips unknown ones. Write emits each scalar only
 * when it differs from its declared default. The JsonIgnore properties look the ids up in
 * GameConfig on demand, so JSON carries only the ids and not the resolved templates.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	public class AbilityOnHealthEffect : RakshaItem {
		private AbilityTemplate[] _abilities;
    private AbilityTemplate _abilityFromParent;
    private AbilityTemplate _abilityToParent;

		[DefaultValue(null)]
    public FloatRange healthRange;
    [DefaultValue(true)]
    public bool percentage = true;
    public string[] abilities_id = new string[0];
    [DefaultValue(0L)]
    public uint ammo;
    [DefaultValue("")]
    public string abilityFromParent_id = string.Empty;
    [DefaultValue("")]
    public string abilityToParent_id = string.Empty;

    public AbilityOnHealthEffect() {
    }

    public AbilityOnHealthEffect(RakshaRoot root) : base(root) {
    }

    [JsonIgnore]
    public AbilityTemplate[] abilities {
      get {
        if (_abilities == null) {
					// Checked only for null: the array is fetched once and kept even if
					// abilities_id is reassigned later.
					_abilities = GetDb<GameConfig>().GetAbilitiesList(abilities_id);
        }
        return _abilities;
      }
    }

    [JsonIgnore]
    public AbilityTemplate abilityFromParent {
      get {
        // Unlike the array getter, the single ability is refetched by id whenever _IsPropertyDirty
        // returns true for the cached object and its id, not only while it is null.
        if (_IsPropertyDirty(_abilityFromParent, abilityFromParent_id)) {
					_abilityFromParent = GetDb<GameConfig>().GetAbilityById(abilityFromParent_id);
        }
        return _abilityFromParent;
      }
    }

    [JsonIgnore]
    public AbilityTemplate abilityToParent {
      get {
        if (_IsPropertyDirty(_abilityToParent, abilityToParent_id)) {
          _abilityToParent = GetDb<GameConfig>().GetAbilityById(abilityToParent_id);
        }
        return _abilityToParent;
      }
    }

    protected override void ReadKey(int _key, ProtoInput _input) {
      switch (_key) {
      // A null healthRange is never written, so an absent key 1 leaves the field null on read.
      case 1: healthRange = (FloatRange)_input.ReadObject(typeof(FloatRange)); break;
      case 2: percentage = _input.ReadBool(); break;
      case 3: ammo = _input.ReadUint(); break;
      case 4: abilities_id = _input.ReadStrings(); break;
      case 5: abilityFromParent_id = _input.ReadString(); break;
      case 6: abilityToParent_id = _input.ReadString(); break;
      default: _input.Skip(); break;
      } 
    }

    public override void Write(ProtoOutput _output) {
      if (healthRange != null) {
        _output.Write(1, healthRange);
      }
      // percentage starts as true, so only false is written; percentage=false emits key 2, while
      // true emits nothing and reads back as true.
      if (!percentage) {
        _output.Write(2, percentage);
      }
      // An ammo of 0 is left out and restored as 0 by the field default.
      if (ammo != 0) {
        _output.Write(3, ammo);
      }
      // The id array is written every time, even when empty.
      _output.Write(4, abilities_id);
      // Null and empty ids are both skipped and come back as string.Empty from the initializer.
      if (!string.IsNullOrEmpty(abilityFromParent_id)) {
        _output.Write(5, abilityFromParent_id);
      }
      if (!string.IsNullOrEmpty(abilityToParent_id)) {
        _output.Write(6, abilityToParent_id);
      }
    }
  }
}
