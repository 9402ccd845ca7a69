/*
 * Holds a list of timing entries plus fallback ability ids, and reads or writes them by key. The
 * fallbackAbility property resolves the ids into AbilityTemplate objects through GameConfig on
 * first read and caches the result.
 */
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config
{
    public class TimedAbilityEffect : RakshaItem
    {
        public TimedAbilityEffectTiming[] timings = new TimedAbilityEffectTiming[0];
        public string[] fallbackAbility_id = new string[0];
        private AbilityTemplate[] _fallbackAbility;

        public TimedAbilityEffect()
        {
        }

        public TimedAbilityEffect(RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// When the cache is null, the whole fallbackAbility_id list is resolved in one
        /// GetAbilitiesList call. Later changes to the ids do not refresh it.
        /// </summary>
        [JsonIgnore]
        public AbilityTemplate[] fallbackAbility
        {
            get
            {
                if (this._fallbackAbility == null)
                {
                    this._fallbackAbility = this.GetDb<GameConfig>().GetAbilitiesList(this.fallbackAbility_id);
                }

                return _fallbackAbility;
            }
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    {
                        // Each entry is read as a TimedAbilityEffectTiming object, and the array
                        // replaces the previous one outright.
                        this.timings = (TimedAbilityEffectTiming[])_input.ReadObjects(typeof(TimedAbilityEffectTiming));
                        break;
                    }

                case 2:
                    {
                        this.fallbackAbility_id = _input.ReadStrings();
                        break;
                    }
                default:
                    {
                        _input.Skip();
                        break;
                    }
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (this.timings != null)
            {
                _output.Write(1U, this.timings);
            }

            // The fallback id list is always written, even when empty, while timings is guarded
            // only against null.
            _output.Write(2U, this.fallbackAbility_id);
        }
    }
}
