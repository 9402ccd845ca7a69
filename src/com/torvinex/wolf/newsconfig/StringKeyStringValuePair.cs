/*
 * One string key/value pair, used as a story extension. The key is always written at key 1, even
 * when empty. The value is written only when non-empty and otherwise reads back as the empty
 * initializer.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.newsconfig
{
	public class StringKeyStringValuePair : RakshaItem
	{
		public string key = string.Empty;
		[DefaultValue("")]
		public string value = string.Empty;

		public StringKeyStringValuePair() : base() {
		}

		public StringKeyStringValuePair(RakshaRoot root) : base(root) {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
			case 1: key = _input.ReadString(); break;
			case 2: value = _input.ReadString(); break;
			default:_input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			_output.Write(1, this.key);
			if(!string.IsNullOrEmpty(this.value)) { _output.Write(2, this.value); }
		}
	}
}
