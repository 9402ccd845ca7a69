/*
 * Carries the outcome of starting a purchase as a single enum under key 1, which is read and
 * written as a uint.
 */
using raksha;
using System.ComponentModel;
using com.torvinex.wolf.commands;

namespace com.torvinex.wolf.commands
{
    public class RespStartPurchase: ProtoItem
    {
        #region Properties

        /// <summary>
        /// Unknown is 0, the value a new instance starts with, so it also serves as the unset
        /// state.
        /// </summary>
        public enum StartPurchaseStatus
        {
            Unknown = 0,

            Ok = 1,

            BundleNotAvailable = 2
        }

        [DefaultValue(StartPurchaseStatus.Unknown)]
        public StartPurchaseStatus status;
        #endregion

        #region Constructors

        public RespStartPurchase()
        {
        }

        #endregion
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    status = (StartPurchaseStatus) _input.ReadUint();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // Unknown is not written, and a reader of the output gets Unknown back by default, so
            // the round trip still holds.
            if (status != StartPurchaseStatus.Unknown)
            {
                _output.Write(1, (uint) status);
            }
        }
    }
}
