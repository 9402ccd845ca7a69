/*
 * Carries one language's id, native name and enabled flag, and maps them to keys 1 to 3 for
 * reading and writing.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.langconfig {
	/// <summary>
	/// Language the game can be played in, with its name in that language.
	/// </summary>
	public class LanguageConfig : RakshaItem {
		public string id = string.Empty;
		[DefaultValue("")]
		public string nativeName = string.Empty;
		[DefaultValue(false)]
		public bool enabled;

		public LanguageConfig() : base() {
		}

		public LanguageConfig(RakshaRoot root) : base(root) {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: id = _input.ReadString(); break;
				case 2: nativeName = _input.ReadString(); break;
				case 3: enabled = _input.ReadBool(); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			// The id is written even when empty, while an empty nativeName and a false enabled
			// flag are left out, so a reader sees their defaults.
			_output.Write(1, id);
			if (!string.IsNullOrEmpty(nativeName)) _output.Write(2, nativeName);
			if (enabled) _output.Write(3, enabled);
		}
	}
}
