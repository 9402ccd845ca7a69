/*
 * Wraps an array of WorldTrigger objects in raksha's field-numbered form under field number 3.
 * Every other number is skipped on read.
 */
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model
{
    public class BattleExtraTO : ProtoItem
    {
        public WorldTrigger[] triggers = new WorldTrigger[0];

        protected override void ReadKey (int _key, ProtoInput _input)
        {
            int key = _key;
            switch (key) {
                case 3:
                    triggers = (WorldTrigger[])_input.ReadObjects (typeof(WorldTrigger));
                    break;
                default:
                    _input.Skip ();
                    break;
            }
        }

        public override void Write (ProtoOutput _output)
        {
            // The empty array set by the initializer is non-null, so it is still written as field
            // 3.
            if (triggers != null)
                _output.Write (3u, triggers);
        }


        public BattleExtraTO ()
        {
        }
    }
}
