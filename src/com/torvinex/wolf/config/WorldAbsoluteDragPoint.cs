/*
 * Drag point that holds a Position inside a nested message under outer key 2, the key
 * DragPoint.ReadAndCreate maps to this type. _rwself selects the level: when false, ReadKey and
 * Write handle the outer key 2 wrapper; when true, they handle the inner key 1 position.
 */
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class WorldAbsoluteDragPoint : DragPoint
    {
        public WorldAbsoluteDragPoint()
        {
        }

        public WorldAbsoluteDragPoint(RakshaRoot root)
            : base(root)
        {
        }

        [DefaultValue(null)]
        public Position position = null;

        private bool _rwself;

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if (this._rwself)
            {
                switch (_key)
                {
                    case 1:
                        this.position = (Position) _input.ReadObject(typeof(Position));
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            }
            else if (_key == 2)
            {
                // Inside the nested message, key 1 means position. The flag is what keeps it apart
                // from the outer keys, and it is cleared once the nested read returns.
                this._rwself = true;
                _input.ReadObject(this);
                this._rwself = false;
            }
            else
            {
                base.ReadKey(_key, _input);
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (!this._rwself)
            {
                base.Write(_output);
                this._rwself = true;
                _output.Write(2, this);
                this._rwself = false;
            }
            else
            {
                // A null position leaves the nested message under key 2 empty.
                if (this.position != null)
                {
                    _output.Write(1, this.position);
                }
            }
        }
        #region orm

        #endregion
    }
}
