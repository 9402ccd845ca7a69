/*
 * Describes an area effect: effects referenced by id, a range, a list of target kinds and a list
 * of flag strings. The effect array is resolved from effect_id through GameConfig and cached once
 * non-null. Targets travel through the stream as uint values that are cast to and from
 * AbilityTargets.
 */
namespace com.torvinex.wolf.config {
    using raksha;
    using System.ComponentModel;
    using JsonFx.Json;

    public class AreaEffect : RakshaItem {
        
        #pragma warning disable 414, 3021

        private EffectTemplate[] _effect;

        #pragma warning restore 414, 3021
        
        public string[] effect_id = new string[]{};
        [DefaultValue(0f)]
        public float range = 0f;
        public AbilityTargets[] targets = new AbilityTargets[]{};
        public string[] targetableFlags = new string[]{};
        
        public AreaEffect() {}
        
        public AreaEffect(RakshaRoot root) : base(root) {}

        [JsonIgnore]
        public EffectTemplate[] effect {
            get {
                // Looked up only while _effect is null, so later edits to effect_id are not
                // reflected once an array is stored.
                if (_effect == null) {
                    _effect = GetDb<GameConfig>().GetEffectsList(effect_id);
                }
                return _effect;
            }
        }

        protected override void ReadKey(int _key, ProtoInput _input) {
            switch (_key) {
                case 1:
                    effect_id = _input.ReadStrings();
                    break;
                
                case 2:
                    range = _input.ReadFloat();
                    break;
                
                case 3: {
                    // Key 3 arrives as a uint array. Each value is cast into AbilityTargets at the
                    // same index, so _x[0] becomes targets[0].
                    uint[] _x = _input.ReadUints();
                    targets = new AbilityTargets[_x.Length];
                    for (int i=targets.Length-1; i>=0; i--) {
                        targets[i] = (AbilityTargets)_x[i];
                    }
                } break;
                
                case 4:
                    targetableFlags = _input.ReadStrings();
                    break;
                
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output) {
            _output.Write(1, effect_id);
            // A range of exactly 0 is not written, and reading then keeps 0f.
            if ((range != 0f)) { _output.Write(2, range); }
            // Each target is written as its own key-3 entry, so a two-element array produces two
            // writes. A null or empty array writes nothing.
            if ((targets != null && targets.Length > 0)) {
                for (int i=0, l=targets.Length; i<l; i++) {
                    _output.Write(3, (uint)targets[i]);
                }
            }
            _output.Write(4, targetableFlags);
        }
    }
}
