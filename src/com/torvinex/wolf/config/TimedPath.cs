/*
 * Holds a series of Vector3f positions and a duration for travelling them, and reads or writes
 * both by key. The duration defaults to 2.5, so the serialised form omits it only when it equals
 * exactly that value.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config
{
    public class TimedPath : RakshaItem
    {
        public Vector3f[] positions = new Vector3f[0];
        /// <summary>
        /// The initial 2.5 is what a reader keeps when key 2 is absent.
        /// </summary>
        [DefaultValue(2.5F)]
        public float duration = 2.5F;

        public TimedPath()
        {
        }

        public TimedPath(RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    {
                        // The positions array is replaced as a whole by the objects read.
                        this.positions = (Vector3f[])_input.ReadObjects(typeof(Vector3f));
                        break;
                    }

                case 2:
                    {
                        this.duration = _input.ReadFloat();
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
            if (this.positions != null)
            {
                _output.Write(1U, this.positions);
            }

            // This is an exact float comparison. For example, 2.5 is left out, while 2.4999 or 3.0
            // is written as key 2.
            if (this.duration != 2.5f)
            {
                _output.Write(2U, this.duration);
            }
        }
    }
}
