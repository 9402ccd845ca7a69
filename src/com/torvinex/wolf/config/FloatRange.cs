/*
 * Holds a min and max float and moves them through the keyed stream RakshaItem uses: ReadKey puts
 * key 1 in min and key 2 in max and skips other keys, and Write emits only nonzero values, which
 * read back as the initial 0.
 */
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.config
{
    public class FloatRange : RakshaItem
    {
        [System.ComponentModel.DefaultValue(0f)]
        public float min = 0;
        [System.ComponentModel.DefaultValue(0f)]
        public float max = 0;

        public FloatRange() { }
        public FloatRange(RakshaRoot root) : base(root) { }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    min = _input.ReadFloat();
                    break;
                case 2:
                    max = _input.ReadFloat();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }
        public override void Write(ProtoOutput _output)
        {
            // -0f compares equal to 0 here, so it is dropped and reads back as +0.
            if (min != 0)
            {
                _output.Write(1, min);
            }
            if (max != 0)
            {
                _output.Write(2, max);
            }
        }
    }
}
