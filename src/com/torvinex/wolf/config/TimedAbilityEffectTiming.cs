/*
 * Describes one timing entry: a minimum time, the ability ids to use, and targeting limits given
 * as flags, a range and a count. It is read and written by keys 1 to 5. The abilities property
 * converts the ids into AbilityTemplate objects through GameConfig on first access and keeps them.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config
{
    public class TimedAbilityEffectTiming : RakshaItem
    {
        [DefaultValue(0F)]
        public float minTime;
        public string[] abilities_id = new string[0];
        private AbilityTemplate[] _abilities;
        public string[] targetableFlags = new string[0];
        [DefaultValue(0F)]
        public float targetableRange;
        /// <summary>
        /// An unsigned count. The default check in Write compares it with 0L, so only a positive
        /// count is written.
        /// </summary>
        [DefaultValue(0L)]
        public uint targetableCount;

        public TimedAbilityEffectTiming()
        {
        }

        public TimedAbilityEffectTiming(RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Resolves abilities_id once, when the cache is still null, and returns the cached array
        /// from then on.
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
                        this.minTime = _input.ReadFloat();
                        break;
                    }

                case 2:
                    {
                        this.abilities_id = _input.ReadStrings();
                        break;
                    }

                case 3:
                    {
                        this.targetableFlags = _input.ReadStrings();
                        break;
                    }

                case 4:
                    {
                        this.targetableRange = _input.ReadFloat();
                        break;
                    }

                case 5:
                    {
                        // Read with ReadUint to match the uint field. Write passes the same uint
                        // back.
                        this.targetableCount = _input.ReadUint();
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
            if (this.minTime != 0)
            {
                _output.Write(1U, this.minTime);
            }

            // Both string lists are written unconditionally, so empty lists still produce keys 2
            // and 3.
            _output.Write(2U, this.abilities_id);
            _output.Write(3U, this.targetableFlags);
            if (this.targetableRange != 0)
            {
                _output.Write(4U, this.targetableRange);
            }

            if (this.targetableCount != 0L)
            {
                _output.Write(5U, this.targetableCount);
            }
        }
    }
}
