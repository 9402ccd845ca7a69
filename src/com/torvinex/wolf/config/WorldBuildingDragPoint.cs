/*
 * Drag point that holds a BuildingSelector inside a nested message under outer key 3, the key
 * DragPoint.ReadAndCreate maps to this type. _rwself selects the level: when false, ReadKey and
 * Write handle the outer wrapper; when true, they read and write the selector at inner key 1.
 */
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class WorldBuildingDragPoint : DragPoint
    {
        public WorldBuildingDragPoint()
        {
        }

        public WorldBuildingDragPoint(RakshaRoot root)
            : base(root)
        {
        }

        [DefaultValue(null)]
        public BuildingSelector selector = null;

        private bool _rwself;

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if (this._rwself)
            {
                switch (_key)
                {
                    case 1:
                        this.selector = (BuildingSelector) _input.ReadObject(typeof(BuildingSelector));
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            }
            else if (_key == 3)
            {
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
                // With the flag set, the nested write takes the else branch and emits only the
                // selector. The flag is then cleared for the next outer write.
                _output.Write(3, this);
                this._rwself = false;
            }
            else
            {
                // A null selector still produces key 3, but with an empty nested message.
                if (this.selector != null)
                {
                    _output.Write(1, this.selector);
                }
            }
        }
        #region orm

        #endregion
    }
}
