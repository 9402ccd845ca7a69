/*
 * Drag point that holds a highlight key and an overlay flag inside a nested message under outer
 * key 1, the key DragPoint.ReadAndCreate maps to this type. The private _rwself flag switches
 * ReadKey and Write between two levels. At the outer level, key 1 wraps this object; at the inner
 * level, keys 1 and 2 are its own fields.
 */
using System;
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class UIHighlightDragPoint : DragPoint
    {
        public UIHighlightDragPoint()
        {
        }

        public UIHighlightDragPoint(RakshaRoot root)
            : base(root)
        {
        }

        [DefaultValue("")]
        public string highlightKey = string.Empty;

        [DefaultValue(false)]
        public bool copyScalingSpriteToOverlay = false;

        private bool _rwself;

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            if (this._rwself)
            {
                switch (_key)
                {
                    case 1:
                        this.highlightKey = _input.ReadString();
                        break;
                    case 2:
                        this.copyScalingSpriteToOverlay = _input.ReadBool();
                        break;
                    default:
                        _input.Skip();
                        break;
                }
            }
            else if (_key == 1)
            {
                // The flag is set before the nested read so inner keys land in the field switch
                // above. It is cleared afterwards so later outer keys are handled at the outer
                // level again.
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
                // Outer write: base.Write adds nothing. This object is then written as a nested
                // value under key 1 with the flag set, so that pass emits only its own fields.
                base.Write(_output);
                this._rwself = true;
                _output.Write(1, this);
                this._rwself = false;
            }
            else
            {
                if (!String.IsNullOrEmpty(this.highlightKey))
                {
                    _output.Write(1, this.highlightKey);
                }

                if (this.copyScalingSpriteToOverlay )
                {
                    _output.Write(2, this.copyScalingSpriteToOverlay );
                }
            }
        }
        #region orm

        #endregion
    }
}
