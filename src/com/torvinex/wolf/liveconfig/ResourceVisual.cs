/*
 * Serializes a resource's display name and its icon and portrait images as a keyed message:
 * ReadKey fills one field per key, and Write emits only the fields that are set, under the same
 * keys 1 to 3.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.liveconfig {
	/// <summary>
	/// Name and images that present an event's points as a resource.
	/// </summary>
	public class ResourceVisual : RakshaItem {
		[DefaultValue("")]
		public string name = string.Empty;
		[DefaultValue(null)]
		public LiveImage iconImage;
		[DefaultValue(null)]
		public LiveImage portraitImage;

		public ResourceVisual() : base() {
		}

		public ResourceVisual(RakshaRoot root) : base(root) {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: name = _input.ReadString(); break;
				case 2: iconImage = (LiveImage)_input.ReadObject(typeof(LiveImage)); break;
				case 3: portraitImage = (LiveImage)_input.ReadObject(typeof(LiveImage)); break;
				// Keys other than 1 to 3 are skipped, so extra fields in the data are passed over
				// without failing.
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(name)) _output.Write(1, name);
			if (iconImage != null) _output.Write(2, iconImage);
			if (portraitImage != null) _output.Write(3, portraitImage);
		}
	}
}
