/*
 * Reply to stashing a reward that carries no fields: ReadKey skips every key it is given and Write
 * emits nothing, so the message it produces is empty.
 */
using raksha;
using com.torvinex.wolf.commands;

namespace com.torvinex.wolf.commands
{
    public class RespStashReward: ProtoItem
    {
        #region Constructors

        public RespStashReward()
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
