/*
 * Holds two optional strings, cinta and a username, converted to and from raksha's field-numbered
 * form. Each string is sent only when it is non-empty.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model
{
    public class AuthenticationSettingsTO : ProtoItem
    {
        [DefaultValue("")]
        public string cinta = string.Empty;

        [DefaultValue("")]
        public string username = string.Empty;

        protected override void ReadKey (int _key, ProtoInput _input)
        {
            int key = _key;
            switch (key) {
                case 1:
                    cinta = _input.ReadString ();
                    break;
                case 2:
                    username = _input.ReadString ();
                    break;
                default:
                    _input.Skip ();
                    break;
            }
        }

        public override void Write (ProtoOutput _output)
        {
            // Because both strings are checked, an instance with both left empty writes no fields
            // at all.
            if (!string.IsNullOrEmpty (cinta))
                _output.Write (1u, cinta);
            if (!string.IsNullOrEmpty (username))
                _output.Write (2u, username);
        }


        public AuthenticationSettingsTO ()
        {
        }
    }
}
