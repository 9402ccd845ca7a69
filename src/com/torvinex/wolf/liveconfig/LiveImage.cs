using System.ComponentModel;
using JsonFx.Json;
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.liveconfig {
	/// <summary>
	/// Image given by url, falling back to a sprite asset id, with the bounds of its scalable centre.
	/// </summary>
	public class LiveImage : RakshaItem {
		[DefaultValue("")]
		public string url = string.Empty;
		[DefaultValue("")]
		public string sprite = string.Empty;
		[DefaultValue(null)]
		public Bounds bounds;

		public LiveImage() : base() {
		}

		public LiveImage(RakshaRoot root) : base(root) {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: url = _input.ReadString(); break;
				case 2: sprite = _input.ReadString(); break;
				case 3: bounds = (Bounds)_input.ReadObject(typeof(Bounds)); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(url)) _output.Write(1, url);
			if (!string.IsNullOrEmpty(sprite)) _output.Write(2, sprite);
			if (bounds != null) _output.Write(3, bounds);
		}
	}
}
