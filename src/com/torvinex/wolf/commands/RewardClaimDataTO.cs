/*
 * Describes a reward claim tied to a building: its numeric id under key 1, its Position under key
 * 2 and a start time under key 3. ReadKey fills fields by key and skips the rest, and Write emits
 * only values that differ from their defaults.
 */
using raksha;
using System.ComponentModel;
using com.torvinex.wolf.config;
using com.torvinex.wolf.commands;

namespace com.torvinex.wolf.commands
{
    public class RewardClaimDataTO: ProtoItem
    {
        #region Properties

        [DefaultValue(0L)]
        public uint buildingId;

        [DefaultValue(null)]
        public Position buildingPosition;

        [DefaultValue(0L)]
        public long startTime;
        #endregion

        #region Constructors

        public RewardClaimDataTO()
        {
        }

        #endregion
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    buildingId = _input.ReadUint();
                    break;
                case 2:
                    buildingPosition = (Position) _input.ReadObject(typeof(Position));
                    break;
                case 3:
                    startTime = _input.ReadLong();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // buildingId is a uint compared with 0L. The uint widens to long, so only an id of
            // exactly 0 is left out.
            if (buildingId != 0L)
            {
                _output.Write(1, buildingId);
            }
            if (buildingPosition != null)
            {
                _output.Write(2, (ProtoItem) buildingPosition);
            }
            // A zero startTime is omitted like the id, so 0 cannot be told apart from an unset
            // time after a round trip.
            if (startTime != 0L)
            {
                _output.Write(3, startTime);
            }
        }
    }
}
