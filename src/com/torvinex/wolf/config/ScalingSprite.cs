/*
 * Holds a sprite id and optional bounds, read key by key in ReadKey and written back by Write
 * under the same keys: 1 for id, 2 for sprite_id and 3 for bounds.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// Sprite asset (by id) with the bounds of its scalable centre.
	/// </summary>
	public class ScalingSprite : RakshaItem {
		public string id = string.Empty;
		[DefaultValue("")]
		public string sprite_id = string.Empty;
		[DefaultValue(null)]
		public Bounds bounds;

		public ScalingSprite() : base() {
		}

		public ScalingSprite(RakshaRoot root) : base(root) {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: id = _input.ReadString(); break;
				case 2: sprite_id = _input.ReadString(); break;
				case 3: bounds = (Bounds)_input.ReadObject(typeof(Bounds)); break;
				// Unknown keys are skipped, so data that carries extra keys still loads the three
				// known fields.
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			_output.Write(1, id);
			if (!string.IsNullOrEmpty(sprite_id)) _output.Write(2, sprite_id);
			// A null bounds writes nothing for key 3, so reading that data back leaves bounds at
			// its null default.
			if (bounds != null) _output.Write(3, bounds);
		}
	}
}
