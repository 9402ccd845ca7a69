/*
 * Config record with chain and stack counts, a prefab id, a list of ability ids and two flags.
 * ReadKey assigns fields for keys 1 to 7 and skips any other key. Write emits each scalar only
 * when it is non-zero, true or non-empty, and always writes the id array. The JsonIgnore
 * properties resolve the prefab and the abilities through GameConfig when read.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	public class AbsorbSpellCastEffect : RakshaItem {
		private UnityAsset _absorbEffectPrefab;
    private AbilityTemplate[] _newAbilities;

		[DefaultValue(0L)]
    public uint chains;
    [DefaultValue(false)]
    public bool addChains;
    [DefaultValue("")]
    public string absorbEffectPrefab_id = string.Empty;
    /// <summary>
    /// startingStacks and maximumStacks are separate uints; nothing here keeps the starting count
    /// at or below the maximum.
    /// </summary>
    [DefaultValue(0L)]
    public uint startingStacks;
    [DefaultValue(0L)]
    public uint maximumStacks;
    public string[] newAbilities_id = new string[0];
    [DefaultValue(false)]
    public bool showStacksInMana;

    public AbsorbSpellCastEffect() {
    }

    public AbsorbSpellCastEffect(RakshaRoot root) : base(root) {
    }

    [JsonIgnore]
    public UnityAsset absorbEffectPrefab {
      get {
        // Refetched by id whenever _IsPropertyDirty returns true for the cached prefab and
        // absorbEffectPrefab_id.
        if (_IsPropertyDirty(_absorbEffectPrefab, absorbEffectPrefab_id)) {
					_absorbEffectPrefab = GetDb<GameConfig>().GetUnityAssetById(absorbEffectPrefab_id);
        }
        return _absorbEffectPrefab;
      }
    }

    [JsonIgnore]
    public AbilityTemplate[] newAbilities {
      get {
        // Filled once while null; later changes to newAbilities_id do not refresh it.
        if (_newAbilities == null) {
          _newAbilities = GetDb<GameConfig>().GetAbilitiesList(newAbilities_id);
        }
        return _newAbilities;
      }
    }

    protected override void ReadKey(int _key, ProtoInput _input) {
      switch (_key) {
      case 1: chains = _input.ReadUint(); break;
      case 2: addChains = _input.ReadBool(); break;
      case 3: absorbEffectPrefab_id = _input.ReadString(); break;
      case 4: startingStacks = _input.ReadUint(); break;
      case 5: maximumStacks = _input.ReadUint(); break;
      case 6: newAbilities_id = _input.ReadStrings(); break;
      case 7: showStacksInMana = _input.ReadBool(); break;
      default: _input.Skip(); break;
      } 
    }

    public override void Write(ProtoOutput _output) {
      // Counts of 0 are left out and read back as 0: chains=3 writes key 1, while chains=0 writes
      // nothing.
      if (chains != 0) {
        _output.Write(1, chains);
      }
      if (addChains) {
        _output.Write(2, addChains);
      }
      if (!string.IsNullOrEmpty(absorbEffectPrefab_id)) {
        _output.Write(3, absorbEffectPrefab_id);
      }
      if (startingStacks != 0) {
        _output.Write(4, startingStacks);
      }
      if (maximumStacks != 0) {
        _output.Write(5, maximumStacks);
      }
      // The id array goes out every time, even when empty.
      _output.Write(6, newAbilities_id);
      if (showStacksInMana) {
        _output.Write(7, showStacksInMana);
      }
    }
  }
}
