/*
 * A string key and a string value, read and written under keys 1 and 2.
 */
using System;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config
{
    public class KeyValuePair : RakshaItem
    {
        [DefaultValue("")]
        public String key = string.Empty;
        [DefaultValue("")]
        public String value = string.Empty;

        public KeyValuePair() : base() {
        }
        public KeyValuePair(RakshaRoot root) : base(root) {
        }

        protected override void ReadKey(int _key, ProtoInput _input )
        {
            switch (_key)
            {
            case 1:
                key = _input.ReadString();
                break;
            case 2:
                value = _input.ReadString();
                break;
            default:
                _input.Skip();
                break;
            }
        }

        /// <summary>
        /// Null or empty strings are left out, so a reader gets the empty-string initializers back;
        /// a null value therefore reads back as an empty string.
        /// </summary>
        public override void Write(ProtoOutput _output)
        {
            if (!String.IsNullOrEmpty(key)) {
                _output.Write(1, key);
            }
            if (!String.IsNullOrEmpty(value)) {
                _output.Write(2, value);
            }
        }
    }
}
