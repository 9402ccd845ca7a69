/*
 * Field-less reply for switching a building variant. Each key that is read is passed to
 * _input.Skip(), and Write leaves the output untouched, producing an empty message.
 */
using raksha;
using com.torvinex.wolf.commands;

namespace com.torvinex.wolf.commands
{
    public class RespSwitchBuildingVariant: ProtoItem
    {
        #region Constructors

        public RespSwitchBuildingVariant()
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
