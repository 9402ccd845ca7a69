/*
 * Config record for a duration: a DurationType and a long amount under keys 1 and 2. Write emits
 * both fields every time, with no default check. The amount uses the Z variants, ReadLongZ and
 * WriteZ, on both sides.
 */
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class Duration : RakshaItem
    {
        public Duration()
        {
        }

        public Duration(RakshaRoot root)
            : base(root)
        {
        }

        public DurationType type;
        public long amount;

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.type = (DurationType) _input.ReadUint();
                    break;
                case 2:
                    this.amount = _input.ReadLongZ();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            _output.Write(1, (uint) this.type);
            _output.WriteZ(2, this.amount);
        }
        #region orm

        #endregion
    }
}
