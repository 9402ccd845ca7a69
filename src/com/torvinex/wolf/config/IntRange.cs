/*
 * An integer pair, min and max, both defaulting to 0 and written with WriteZ under keys 1 and 2
 * only when non-zero.
 */
using System;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config
{
    public class IntRange : RakshaItem
    {
        /// <summary>
        /// No check ties min to max: a range of min 5 and max 0 writes only key 1 and reads back
        /// exactly as written.
        /// </summary>
        [DefaultValue(0)]
        public Int32 min;
        [DefaultValue(0)]
        public Int32 max;

        public IntRange() : base() {
        }
        public IntRange(RakshaRoot root) : base(root) {
        }

        protected override void ReadKey(int _key, ProtoInput _input )
        {
            switch (_key)
            {
            case 1:
                min = _input.ReadIntZ();
                break;
            case 2:
                max = _input.ReadIntZ();
                break;
            default:
                _input.Skip();
                break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (min != 0) {
                _output.WriteZ(1, min);
            }
            if (max != 0) {
                _output.WriteZ(2, max);
            }
        }
    }
}
