namespace com.torvinex.wolf.config {
	using System.ComponentModel;
	using raksha;

	/// <summary>
	/// A sprite asset with the part of it that a UIScalingSprite keeps in view (bounds, in the
	/// sprite's own units); both given by the config.
	/// </summary>
	public class ScalingSprite : raksha.RakshaItem {

		[DefaultValue("")]
		public string id = string.Empty;

		[DefaultValue("")]
		public string sprite_id = string.Empty;

		[DefaultValue(null)]
		public Bounds bounds;

		public ScalingSprite() {}
		public ScalingSprite(RakshaRoot root) : base(root) {}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: id = _input.ReadString(); break;
				case 2: sprite_id = _input.ReadString(); break;
				case 3: bounds = (Bounds)_input.ReadObject(typeof(Bounds)); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(id)) _output.Write(1, id);
			if (!string.IsNullOrEmpty(sprite_id)) _output.Write(2, sprite_id);
			if (bounds != null) _output.Write(3, bounds);
		}
	}
}
