/*
 * Describes one troop donation: the resources it costs, the rewards it grants, and the id of the
 * troop donated. It reads and writes these by key. The troop property resolves troop_id through
 * GameConfig.GetTroopById and refreshes its cache whenever _IsPropertyDirty reports it out of step
 * with the id.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config
{
    public class TroopDonationTemplate : RakshaItem
    {
        /// <summary>
        /// Cache behind the troop property. It is never serialised.
        /// </summary>
        private TroopTemplate _troop;
        public Resource[] costs = new Resource[0];
        public BaseReward[] donationRewards = new BaseReward[0];
        [DefaultValue("")]
        public string troop_id = string.Empty;

        public TroopDonationTemplate()
        {
        }

        public TroopDonationTemplate(RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Re-runs GetTroopById with the current troop_id only when _IsPropertyDirty reports a
        /// change, then returns the cached TroopTemplate.
        /// </summary>
        [JsonIgnore]
        public TroopTemplate troop
        {
            get
            {
                if (this._IsPropertyDirty(this._troop, this.troop_id))
                {
                    this._troop = this.GetDb<GameConfig>().GetTroopById(this.troop_id);
                }

                return this._troop;
            }
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            // Keys handled are 1, 4 and 5. Keys 2 and 3 have no case and are skipped like any
            // unknown key.
            switch (_key)
            {
                case 1:
                    {
                        this.costs = (Resource[])_input.ReadObjects(typeof(Resource));
                        break;
                    }

                case 4:
                    {
                        // Rewards are read with BaseReward.ReadAndCreate as the factory, so each
                        // element can be created as whatever BaseReward type the stream describes.
                        this.donationRewards = (BaseReward[])_input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate);
                        break;
                    }

                case 5:
                    {
                        this.troop_id = _input.ReadString();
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
            // Both arrays are guarded only against null, so empty arrays are still written.
            if (this.costs != null)
            {
                _output.Write(1U, this.costs);
            }

            if (this.donationRewards != null)
            {
                _output.Write(4U, this.donationRewards);
            }

            // An empty or null troop id is omitted, which leaves a reader with string.Empty.
            if (!string.IsNullOrEmpty(this.troop_id))
            {
                _output.Write(5U, this.troop_id);
            }
        }
    }
}
