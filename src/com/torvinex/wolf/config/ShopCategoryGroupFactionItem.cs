/*
 * Holds one faction's text and image for a grouped shop entry: ReadKey fills the four strings from
 * keys 1 to 4, and Write emits only the non-empty ones, so an empty field round-trips as
 * string.Empty. The faction and uiImage properties resolve faction_id and uiImage_id through
 * GameConfig and keep the result until _IsPropertyDirty reports it stale.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// Faction-specific headline, body text and image for a shop group.
	/// </summary>
	public class ShopCategoryGroupFactionItem : RakshaItem {
		[DefaultValue("")]
		public string faction_id = string.Empty;
		[DefaultValue("")]
		public string headline = string.Empty;
		[DefaultValue("")]
		public string bodyText = string.Empty;
		[DefaultValue("")]
		public string uiImage_id = string.Empty;

		public ShopCategoryGroupFactionItem() : base() {
		}

		public ShopCategoryGroupFactionItem(RakshaRoot root) : base(root) {
		}

		[JsonIgnore]
		public FactionConfig faction {
			get {
				if (_IsPropertyDirty(_faction, faction_id)) {
					_faction = GetDb<GameConfig>().GetFactionConfigById(faction_id);
				}
				return _faction;
			}
		}
		private FactionConfig _faction;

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
				case 2: headline = _input.ReadString(); break;
				case 3: bodyText = _input.ReadString(); break;
				case 4: uiImage_id = _input.ReadString(); break;
				// Keys this class does not know are skipped, so data carrying extra keys still
				// loads.
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			// This type has no id field, so every key here, including key 1, is optional on write.
			if (!string.IsNullOrEmpty(faction_id)) _output.Write(1, faction_id);
			if (!string.IsNullOrEmpty(headline)) _output.Write(2, headline);
			if (!string.IsNullOrEmpty(bodyText)) _output.Write(3, bodyText);
			if (!string.IsNullOrEmpty(uiImage_id)) _output.Write(4, uiImage_id);
		}
	}
}
