/*
 * Describes a damage modifier for config data: the damage and target types it covers, a value, an
 * additive flag, a direction and a list of trigger ability ids. ReadKey and Write map these to
 * keys 1–5 and 10. The trigger ability ids become AbilityTemplate objects through the GameConfig
 * database only when triggerAbilities is read.
 */
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class DamageModifierEffect : RakshaItem
    {
        public DamageModifierEffect()
        {
        }

        public DamageModifierEffect(RakshaRoot root)
            : base(root)
        {
        }

        public string[] damageTypes = new string[]
        {
        };

        public string[] targetTypes = new string[]
        {
        };

        [DefaultValue(false)]
        public bool additive = false;

        [DefaultValue(0f)]
        public float value = 0f;

        [DefaultValue(DamageModifierDirection.DamageOnly)]
        public DamageModifierDirection direction = DamageModifierDirection.DamageOnly;

        public string[] triggerAbilities_id = new string[]
        {
        };

        /// <summary>
        /// Cache behind triggerAbilities; it is null until the property is first read.
        /// </summary>
        private AbilityTemplate[] _triggerAbilities;

        [JsonIgnore]
        public AbilityTemplate[] triggerAbilities
        {
            get
            {
                // The lookup runs only while the cache is null. After that the same array is
                // returned, even if triggerAbilities_id is later replaced.
                if (_triggerAbilities == null)
                {
                    _triggerAbilities = this.GetDb<GameConfig>().GetAbilitiesList(this.triggerAbilities_id);
                }

                return _triggerAbilities;
            }

        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.additive = _input.ReadBool();
                    break;
                case 2:
                    this.value = _input.ReadFloat();
                    break;
                case 3:
                    this.damageTypes = _input.ReadStrings();
                    break;
                case 4:
                    this.targetTypes = _input.ReadStrings();
                    break;
                case 5:
                    this.direction = (DamageModifierDirection) _input.ReadUint();
                    break;
                case 10:
                    this.triggerAbilities_id = _input.ReadStrings();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (this.additive )
            {
                _output.Write(1, this.additive );
            }

            if (this.value != 0f)
            {
                _output.Write(2, this.value);
            }

            // The string arrays are passed to Write unconditionally. The scalar fields, by
            // contrast, are left out when false, zero or numeric direction 0.
            _output.Write(3, this.damageTypes);
            _output.Write(4, this.targetTypes);
            // Direction is written as its uint value and read back by casting ReadUint to the
            // enum, so the enum members' numeric values are what travel on the wire.
            if ((int) this.direction != 0)
            {
                _output.Write(5, (uint) this.direction);
            }

            _output.Write(10, this.triggerAbilities_id);
        }
        #region orm

        #endregion
    }
}
