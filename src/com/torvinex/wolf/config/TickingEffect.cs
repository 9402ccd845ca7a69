/*
 * Describes an effect that repeats every intervalSeconds, carrying optional damage and a list of
 * ability ids, and reads and writes these fields by key. The abilities property turns the ids into
 * AbilityTemplate objects through GameConfig the first time it is read and keeps that array
 * afterwards. useOriginalCaster defaults to true, which is the one field here whose default is not
 * zero, null or empty.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;
using UnityEngine;

namespace com.torvinex.wolf.config
{
    public class TickingEffect : RakshaItem
    {
        public string[] abilities_id = new string[0];
        /// <summary>
        /// Filled only once by the abilities getter. After that it is not refreshed if abilities_id
        /// is replaced.
        /// </summary>
        private AbilityTemplate[] _abilities;
        [DefaultValue(0F)]
        public float intervalSeconds;
        [DefaultValue(null)]
        public DamageInfo damage;
        [DefaultValue(true)]
        public bool useOriginalCaster = true;

        public TickingEffect()
        {
        }

        public TickingEffect(RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Looks up the whole id list in a single GetAbilitiesList call when the cache is null,
        /// then returns the same array on every later read.
        /// </summary>
        [JsonIgnore]
        public AbilityTemplate[] abilities
        {
            get
            {
                if (this._abilities == null)
                {
                    this._abilities = this.GetDb<GameConfig>().GetAbilitiesList(this.abilities_id);
                }

                return this._abilities;
            }
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    {
                        this.intervalSeconds = _input.ReadFloat();
                        break;
                    }

                case 2:
                    {
                        // A missing key 2 leaves damage null, which is also its DefaultValue.
                        this.damage = (DamageInfo)_input.ReadObject(typeof(DamageInfo));
                        break;
                    }

                case 3:
                    {
                        this.abilities_id = _input.ReadStrings();
                        break;
                    }

                case 4:
                    {
                        this.useOriginalCaster = _input.ReadBool();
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
            if (this.intervalSeconds != 0)
            {
                _output.Write(1U, this.intervalSeconds);
            }

            if (this.damage != null)
            {
                _output.Write(2U, this.damage);
            }

            // The id list is written unconditionally, even when it is empty.
            _output.Write(3U, this.abilities_id);
            // Written only when false, because a reader that sees no key 4 keeps the field's
            // initial true.
            if (this.useOriginalCaster != true)
            {
                _output.Write(4U, this.useOriginalCaster);
            }
        }
    }
}
