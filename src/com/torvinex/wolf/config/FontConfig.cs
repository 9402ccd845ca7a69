/*
 * Carries one font entry (id, font name, character string, style names, sizes and key/value
 * extensions) through the keyed stream RakshaItem uses. ReadKey maps keys 1 to 5 and 200 onto
 * fields and skips the rest. Write emits the three strings only when non-empty, writes styles and
 * sizes with no check, and writes extensions only when it is not null.
 */
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.config
{
    public class FontConfig : RakshaItem
    {
        [System.ComponentModel.DefaultValue("")]
        public string id = string.Empty;
        [System.ComponentModel.DefaultValue("")]
        public string fontName = string.Empty;
        [System.ComponentModel.DefaultValue("")]
        public string characters = string.Empty;
        /// <summary>
        /// Array fields start empty rather than null, and a read replaces the whole array instead
        /// of adding to it.
        /// </summary>
        public string[] styles = new string[] { };
        public int[] sizes = new int[] { };
        public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[] { };

        public FontConfig() { }
        public FontConfig(RakshaRoot root) : base(root) { }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    id = _input.ReadString();
                    break;
                case 2:
                    fontName = _input.ReadString();
                    break;
                case 3:
                    characters = _input.ReadString();
                    break;
                case 4:
                    styles = _input.ReadStrings();
                    break;
                case 5:
                    // sizes pairs ReadIntsZ here with WriteZ in Write, so the two must be kept in
                    // step.
                    sizes = _input.ReadIntsZ();
                    break;
                case 200:
                    extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }
        public override void Write(ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(id))
            {
                _output.Write(1, id);
            }
            if (!string.IsNullOrEmpty(fontName))
            {
                _output.Write(2, fontName);
            }
            if (!string.IsNullOrEmpty(characters))
            {
                _output.Write(3, characters);
            }
            // styles and sizes are handed to the writer with no emptiness or null check.
            _output.Write(4, styles);
            _output.WriteZ(5, sizes);
            if (extensions != null)
            {
                _output.Write(200, extensions);
            }
        }
    }
}
