using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.langconfig
{
    /// <summary>
    /// One entry of the language config: the text shown for a translation key.
    /// </summary>
    public class Translation : RakshaItem
    {
        [DefaultValue("")]
        public string id = string.Empty;

        [DefaultValue("")]
        public string text = string.Empty;

        public Translation()
        {
        }

        public Translation(RakshaRoot root) : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key) {
                case 1: id = _input.ReadString(); break;
                case 2: text = _input.ReadString(); break;
                default: _input.Skip(); break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (!string.IsNullOrEmpty(id)) _output.Write(1, id);
            if (!string.IsNullOrEmpty(text)) _output.Write(2, text);
        }
    }
}
