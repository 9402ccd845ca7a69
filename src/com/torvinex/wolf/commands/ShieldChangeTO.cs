/*
 * Carries a new shield expiry as a single long under key 1, read by ReadKey and written by Write.
 * Unknown keys are skipped.
 */
using raksha;
using System.ComponentModel;
using com.torvinex.wolf.commands;

namespace com.torvinex.wolf.commands
{
    public class ShieldChangeTO: ProtoItem
    {
        #region Properties

        [DefaultValue(0L)]
        public long shieldExpiry;
        #endregion

        #region Constructors

        public ShieldChangeTO()
        {
        }

        #endregion
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    shieldExpiry = _input.ReadLong();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // An expiry of 0 is left out, and a reader of that output keeps 0 as its default, so 0
            // still survives the round trip.
            if (shieldExpiry != 0L)
            {
                _output.Write(1, shieldExpiry);
            }
        }
    }
}
