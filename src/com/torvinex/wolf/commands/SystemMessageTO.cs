/*
 * Describes a system message as a language key, a fallback text, an expiry and a display scope.
 * The keys do not follow declaration order: langKey is 1, fallbackText 2, expiry 3 and scope 4,
 * and ReadKey and Write agree on that numbering.
 */
using raksha;
using System.ComponentModel;
using com.torvinex.wolf.commands;

namespace com.torvinex.wolf.commands
{
    public class SystemMessageTO: ProtoItem
    {
        #region Properties

        [DefaultValue(Scope.Prompt)]
        public Scope scope;

        [DefaultValue("")]
        public string langKey = string.Empty;

        [DefaultValue("")]
        public string fallbackText = string.Empty;

        [DefaultValue(0L)]
        public long expiry;

        #region Nested Classes

        /// <summary>
        /// Values are read and written as uints. Prompt is 0, the field's starting value, which is
        /// why Write treats it as unset.
        /// </summary>
        public enum Scope
        {
            Prompt = 0,

            Toast = 1,

            Unused2 = 2,

            Unused3 = 3,

            Unused4 = 4
        }

        #endregion
        #endregion

        #region Constructors

        public SystemMessageTO()
        {
        }

        #endregion
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    langKey = _input.ReadString();
                    break;
                case 2:
                    fallbackText = _input.ReadString();
                    break;
                case 3:
                    expiry = _input.ReadLong();
                    break;
                case 4:
                    // The cast accepts any uint, so a number outside 0 to 4 is kept as an unnamed
                    // Scope value and written back unchanged.
                    scope = (Scope) _input.ReadUint();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(langKey))
            {
                _output.Write(1, langKey);
            }
            if (!string.IsNullOrEmpty(fallbackText))
            {
                _output.Write(2, fallbackText);
            }
            if (expiry != 0L)
            {
                _output.Write(3, expiry);
            }
            if (scope != Scope.Prompt)
            {
                _output.Write(4, (uint) scope);
            }
        }
    }
}
