/*
 * Has no fields: ReadKey skips every key it meets and Write writes nothing, so any stored data for
 * a level is dropped on a round trip.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// One level of a spell.
	/// </summary>
	public class SpellLevel : RakshaItem {

		public SpellLevel() : base() {
		}

		public SpellLevel(RakshaRoot root) : base(root) {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
		}
	}
}
