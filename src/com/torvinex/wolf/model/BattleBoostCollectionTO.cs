/*
 * Wraps an array of OwnedBoostTO objects as field 1 in raksha's field-numbered form. Write sends
 * the array whenever it is non-null, including the empty array it starts with.
 */
using raksha;

namespace com.torvinex.wolf.model
{
    public class BattleBoostCollectionTO : ProtoItem
    {
        public OwnedBoostTO[] boosts = new OwnedBoostTO[0];

        protected override void ReadKey (int _key, ProtoInput _input)
        {
            int key = _key;
            switch (key) {
                case 1:
                    boosts = (OwnedBoostTO[])_input.ReadObjects (typeof(OwnedBoostTO));
                    break;
                default:
                    _input.Skip ();
                    break;
            }
        }

        public override void Write (ProtoOutput _output)
        {
            if (boosts != null)
                _output.Write (1u, boosts);
        }


        public BattleBoostCollectionTO ()
        {
        }
    }
}
