/*
 * Describes one reward: an id, a timestamp, a claimed flag, a template reward, a map location
 * string and a list of possible rewards, under keys 1 to 6. The two BaseReward fields are decoded
 * through BaseReward.ReadAndCreate instead of ReadObject with a fixed type, while Write sends them
 * back as plain ProtoItems.
 */
using System;
using raksha;
using System.ComponentModel;
using com.torvinex.wolf.config;
using com.torvinex.wolf.commands;

namespace com.torvinex.wolf.commands
{
    public class RewardTO: ProtoItem
    {
        #region Properties

        [DefaultValue("")]
        public string id = string.Empty;

        [DefaultValue(0L)]
        public long timestamp;

        [DefaultValue(false)]
        public bool claimed;

        [DefaultValue(null)]
        public BaseReward rewardTemplate;

        [DefaultValue("")]
        public string pvpMapLocation = string.Empty;

        public BaseReward[] possibleRewards = new BaseReward[0];
        #endregion

        #region Constructors

        public RewardTO()
        {
        }

        #endregion
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    id = _input.ReadString();
                    break;
                case 2:
                    timestamp = _input.ReadLong();
                    break;
                case 3:
                    claimed = _input.ReadBool();
                    break;
                case 4:
                    rewardTemplate = BaseReward.ReadAndCreate(_input);
                    break;
                case 5:
                    pvpMapLocation = _input.ReadString();
                    break;
                case 6:
                    // ReadObjects is given the same factory as a delegate, so each list element is
                    // created by BaseReward.ReadAndCreate, and typeof(BaseReward) matches the
                    // BaseReward[] cast.
                    possibleRewards = (BaseReward[]) _input.ReadObjects(typeof(BaseReward), new Func<ProtoInput, object>(BaseReward.ReadAndCreate));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // Null and empty strings are both left out. After a round trip, an id that was null
            // reads back as the string.Empty it starts with.
            if (!string.IsNullOrEmpty(id))
            {
                _output.Write(1, id);
            }
            if (timestamp != 0L)
            {
                _output.Write(2, timestamp);
            }
            // Only true is written, because false is the default and is omitted.
            if (claimed)
            {
                _output.Write(3, claimed);
            }
            if (rewardTemplate != null)
            {
                _output.Write(4, (ProtoItem) rewardTemplate);
            }
            if (!string.IsNullOrEmpty(pvpMapLocation))
            {
                _output.Write(5, pvpMapLocation);
            }
            if (possibleRewards != null)
            {
                _output.Write(6, (ProtoItem[]) possibleRewards);
            }
        }
    }
}
