/*
 * Config record holding the ability id list abilitiesOnFinish_id, serialized as a string array
 * under key 1. The abilitiesOnFinish property resolves the ids into AbilityTemplate objects
 * through the GameConfig database on first access.
 */
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class DisruptEffect : RakshaItem
    {
        public DisruptEffect()
        {
        }

        public DisruptEffect(RakshaRoot root)
            : base(root)
        {
        }

        public string[] abilitiesOnFinish_id = new string[]
        {
        };

        private AbilityTemplate[] _abilitiesOnFinish;

        [JsonIgnore]
        public AbilityTemplate[] abilitiesOnFinish
        {
            get
            {
                // The lookup runs only while the cache is null. The array built on the first read
                // is returned afterwards, even if abilitiesOnFinish_id is replaced.
                if (_abilitiesOnFinish == null)
                {
                    _abilitiesOnFinish = this.GetDb<GameConfig>().GetAbilitiesList(this.abilitiesOnFinish_id);
                }

                return _abilitiesOnFinish;
            }

        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.abilitiesOnFinish_id = _input.ReadStrings();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // The id array is written without a null or empty check.
            _output.Write(1, this.abilitiesOnFinish_id);
        }
        #region orm

        #endregion
    }
}
