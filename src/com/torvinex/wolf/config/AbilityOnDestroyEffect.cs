/*
 * Config record holding ability ids and two flags: ReadKey fills fields from numbered keys, Write
 * emits them back while leaving each flag out at its initial value, and the abilities property
 * turns the ids into AbilityTemplate objects through GameConfig when first read.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	public class AbilityOnDestroyEffect : RakshaItem {
		private AbilityTemplate[] _abilities;

		[DefaultValue(false)]
    public bool giveExtraMana;
    public string[] abilities_id = new string[0];

    [DefaultValue(true)]
    public bool useOriginalCaster = true;

    public AbilityOnDestroyEffect() {
    }

    public AbilityOnDestroyEffect(RakshaRoot root) : base(root) {
    }

    [JsonIgnore]
    public AbilityTemplate[] abilities {
      get {
        // Checked only for null, so the list is fetched once and kept; reassigning abilities_id
        // afterwards leaves the cached array unchanged.
        if (_abilities == null) {
					_abilities = GetDb<GameConfig>().GetAbilitiesList(abilities_id);
        }
        return _abilities;
      }
    }

    protected override void ReadKey(int _key, ProtoInput _input) {
      switch (_key) {
      case 1: abilities_id = _input.ReadStrings(); break;
      case 2: giveExtraMana = _input.ReadBool(); break;
      case 4: useOriginalCaster = _input.ReadBool(); break;
      // Any key not listed, including 3, is skipped so the remaining fields still load.
      default: _input.Skip(); break;
      } 
    }

    public override void Write(ProtoOutput _output) {
      _output.Write(1, abilities_id);
      if (giveExtraMana) {
        _output.Write(2, giveExtraMana);
      }
      // Written only when false: a missing key 4 reads back as the initializer's true.
      if (!useOriginalCaster) {
        _output.Write(4, useOriginalCaster);
      }
    }
  }
}
