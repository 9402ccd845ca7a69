/*
 * Empty reply to unlocking a troop: no fields are kept, every incoming key is skipped, and Write
 * adds nothing to the output.
 */
using raksha;
using com.torvinex.wolf.commands;

namespace com.torvinex.wolf.commands
{
    public class RespUnlockTroop: ProtoItem
    {
        #region Constructors

        public RespUnlockTroop()
        {
        }

        #endregion
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
        }
    }
}
