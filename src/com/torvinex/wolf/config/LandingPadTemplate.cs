/*
 * Landing pad geometry: a bounds object and two timed paths, for holding-to-land and for launch,
 * each stored as a nested message.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config
{
    public class LandingPadTemplate : RakshaItem
    {
        [DefaultValue(null)]
        public Bounds bounds;
        [DefaultValue(null)]
        public TimedPath holdingToLand;
        [DefaultValue(null)]
        public TimedPath launch;

        public LandingPadTemplate() : base() {
        }
        public LandingPadTemplate(RakshaRoot root) : base(root) {
        }

        /// <summary>
        /// Only keys 4, 8 and 9 are read; any other key is skipped.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input )
        {
            switch (_key)
            {
            case 4:
                bounds = (Bounds)_input.ReadObject(typeof(Bounds));
                break;
            case 8:
                holdingToLand = (TimedPath)_input.ReadObject(typeof(TimedPath));
                break;
            case 9:
                launch = (TimedPath)_input.ReadObject(typeof(TimedPath));
                break;
            default:
                _input.Skip();
                break;
            }
        }

        /// <summary>
        /// Unset nested objects stay null on both sides: they are omitted on write and left at
        /// their null default on read.
        /// </summary>
        public override void Write(ProtoOutput _output)
        {
            if (bounds != null) {
                _output.Write(4, bounds);
            }
            if (holdingToLand != null) {
                _output.Write(8, holdingToLand);
            }
            if (launch != null) {
                _output.Write(9, launch);
            }
        }
    }
}
