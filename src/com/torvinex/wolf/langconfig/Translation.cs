/*
 * Pairs a key id with its text and reads or writes them under keys 1 and 2, which must stay
 * matched.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.langconfig {
	/// <summary>
	/// Translated text of one key.
	/// </summary>
	public class Translation : RakshaItem {
		public string id = string.Empty;
		[DefaultValue("")]
		public string text = string.Empty;

		public Translation() : base() {
		}

		public Translation(RakshaRoot root) : base(root) {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: id = _input.ReadString(); break;
				case 2: text = _input.ReadString(); break;
				// Unknown keys are skipped, so data carrying keys this class does not know still
				// reads.
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			_output.Write(1, id);
			if (!string.IsNullOrEmpty(text)) _output.Write(2, text);
		}
	}
}
