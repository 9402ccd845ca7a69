using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// One level of a spell.
	/// </summary>
	public class SpellLevel : RakshaItem {
		[DefaultValue(0)]
		public int level;

		public SpellLevel() : base() {
		}

		public SpellLevel(RakshaRoot root) : base(root) {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: level = _input.ReadIntZ(); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (level != 0) _output.WriteZ(1, level);
		}
	}
}
