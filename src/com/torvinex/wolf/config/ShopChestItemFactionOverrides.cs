/*
 * Holds one faction's replacement name and image for a shop chest: ReadKey fills three strings
 * from keys 1 to 3, and Write emits only the non-empty ones. uiImage turns uiImage_id into a
 * ScalingSprite through GameConfig and caches it until _IsPropertyDirty reports it stale.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// Name and image that replace a shop chest's own for one faction; empty values keep the chest's.
	/// </summary>
	public class ShopChestItemFactionOverrides : RakshaItem {
		[DefaultValue("")]
		public string faction_id = string.Empty;
		[DefaultValue("")]
		public string name = string.Empty;
		[DefaultValue("")]
		public string uiImage_id = string.Empty;

		public ShopChestItemFactionOverrides() : base() {
		}

		public ShopChestItemFactionOverrides(RakshaRoot root) : base(root) {
		}

		[JsonIgnore]
		public ScalingSprite uiImage {
			get {
				if (_IsPropertyDirty(_uiImage, uiImage_id)) {
					_uiImage = GetDb<GameConfig>().GetScalingSpriteById(uiImage_id);
				}
				return _uiImage;
			}
		}
		private ScalingSprite _uiImage;

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: faction_id = _input.ReadString(); break;
				case 2: name = _input.ReadString(); break;
				case 3: uiImage_id = _input.ReadString(); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			// Empty strings are skipped here and come back as string.Empty on read, so a blank
			// override stays blank after a round trip.
			if (!string.IsNullOrEmpty(faction_id)) _output.Write(1, faction_id);
			if (!string.IsNullOrEmpty(name)) _output.Write(2, name);
			if (!string.IsNullOrEmpty(uiImage_id)) _output.Write(3, uiImage_id);
		}
	}
}
