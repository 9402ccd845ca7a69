/*
 * Config record pairing an id with a dialogue string, read and written under keys 1 and 2. Other
 * keys are skipped on read, and empty strings are left out on write.
 */
using System;
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config
{
    public class DialogScript : RakshaItem
    {
        public DialogScript()
        {
        }

        public DialogScript(RakshaRoot root)
            : base(root)
        {
        }

        [DefaultValue("")]
        public string id = string.Empty;

        [DefaultValue("")]
        public string dialogue = string.Empty;

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.id = _input.ReadString();
                    break;
                case 2:
                    this.dialogue = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (!String.IsNullOrEmpty(this.id))
            {
                _output.Write(1, this.id);
            }

            // dialogue is checked against string.Empty only, while id uses String.IsNullOrEmpty.
            // An empty value reads back as the string.Empty initializer.
            if (this.dialogue != string.Empty)
            {
                _output.Write(2, this.dialogue);
            }
        }
        #region orm

        #endregion
    }
}
