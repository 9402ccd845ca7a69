/*
 * Ties a faction name to two optional LiveImage values and reads or writes them under keys 1 to 3,
 * with each image nested as an object.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.liveconfig {
	/// <summary>
	/// Foreground and background images of an event for one faction.
	/// </summary>
	public class FactionVisual : RakshaItem {
		[DefaultValue("")]
		public string faction = string.Empty;
		[DefaultValue(null)]
		public LiveImage foreground;
		[DefaultValue(null)]
		public LiveImage background;

		public FactionVisual() : base() {
		}

		public FactionVisual(RakshaRoot root) : base(root) {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: faction = _input.ReadString(); break;
				// Each image is read as a nested LiveImage, and when key 2 or 3 is absent the
				// field stays null.
				case 2: foreground = (LiveImage)_input.ReadObject(typeof(LiveImage)); break;
				case 3: background = (LiveImage)_input.ReadObject(typeof(LiveImage)); break;
				default: _input.Skip(); break;
			}
		}

		/// <summary>
		/// An empty faction and null images are left out instead of being written as empty values.
		/// </summary>
		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(faction)) _output.Write(1, faction);
			if (foreground != null) _output.Write(2, foreground);
			if (background != null) _output.Write(3, background);
		}
	}
}
