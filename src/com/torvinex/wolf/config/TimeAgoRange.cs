/*
 * Holds an optional pair of Duration bounds and reads or writes each one under its own key. Either
 * bound may be absent. An absent bound stays null after reading and is not written.
 */
using System.ComponentModel;
using raksha;
using UnityEngine;

namespace com.torvinex.wolf.config
{
    public class TimeAgoRange : RakshaItem
    {
        [DefaultValue(null)]
        public Duration newerThan;
        [DefaultValue(null)]
        public Duration olderThan;

        public TimeAgoRange()
        {
        }

        public TimeAgoRange(RakshaRoot root)
            : base(root)
        {
        }

        /// <summary>
        /// Key 1 fills newerThan and key 2 fills olderThan; any other key is skipped, so extra keys
        /// in the stream do not fail the read.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    {
                        this.newerThan = (Duration)_input.ReadObject(typeof(Duration));
                        break;
                    }

                case 2:
                    {
                        this.olderThan = (Duration)_input.ReadObject(typeof(Duration));
                        break;
                    }
                default:
                    {
                        _input.Skip();
                        break;
                    }
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // A null bound is simply left out, so a range with neither bound set serialises to
            // nothing.
            if (this.newerThan != null)
            {
                _output.Write(1U, this.newerThan);
            }

            if (this.olderThan != null)
            {
                _output.Write(2U, this.olderThan);
            }
        }
    }
}
