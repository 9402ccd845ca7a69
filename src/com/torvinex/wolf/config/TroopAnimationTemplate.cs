/*
 * Describes one troop animation by its id, a list of animation name prefixes, a wrap flag and
 * key/value extensions, and reads or writes these by key. It is the type that TroopAnimationGroup
 * looks up by id.
 */
using System.ComponentModel;
using raksha;
using UnityEngine;

namespace com.torvinex.wolf.config
{
    public class TroopAnimationTemplate : RakshaItem
    {
        public string id = string.Empty;
        /// <summary>
        /// Starts empty and is replaced as a whole by ReadStrings when key 2 is present.
        /// </summary>
        public string[] animationPrefixes = new string[0];
        [DefaultValue(false)]
        public bool wraps;
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

        public TroopAnimationTemplate()
        {
        }

        public TroopAnimationTemplate(RakshaRoot root)
            : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    {
                        this.id = _input.ReadString();
                        break;
                    }

                case 2:
                    {
                        this.animationPrefixes = _input.ReadStrings();
                        break;
                    }

                case 3:
                    {
                        this.wraps = _input.ReadBool();
                        break;
                    }

                case 100:
                    {
                        // Extensions use key 100 and replace the current array outright.
                        this.extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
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
            // id and animationPrefixes are written unconditionally, so even an empty id or an
            // empty prefix list appears in the output.
            _output.Write(1U, this.id);
            _output.Write(2U, this.animationPrefixes);
            if (this.wraps != false)
            {
                _output.Write(3U, this.wraps);
            }

            if (this.extensions != null)
            {
                _output.Write(100U, this.extensions);
            }
        }
    }
}
