/*
 * Reply to starting a kingdom league, laid out like the other start replies: key 1 holds the
 * StartStatus and key 2 an optional ContestTO. Unrecognised keys are passed to _input.Skip()
 * instead of being stored.
 */
using raksha;
using System.ComponentModel;
using com.torvinex.wolf.model;
using com.torvinex.wolf.commands;

namespace com.torvinex.wolf.commands
{
    public class RespStartKingdomLeague : ProtoItem
    {
        #region Properties

        public StartStatus status;

        [DefaultValue(null)]
        public ContestTO contest;
        #endregion

        #region Constructors

        public RespStartKingdomLeague()
        {
        }

        #endregion
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    // Casting the raw uint gives a StartStatus even for numbers that have no named
                    // member.
                    status = (StartStatus) _input.ReadUint();
                    break;
                case 2:
                    contest = (ContestTO) _input.ReadObject(typeof(ContestTO));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // There is no check here, so status always reaches the output.
            _output.Write(1, (uint) status);
            if (contest != null)
            {
                _output.Write(2, (ProtoItem) contest);
            }
        }
    }
}
