/*
 * Holds one faction's text, image and troop upgrade path for a shop highlight, read from keys 1 to
 * 5 and written back only where non-empty. Three properties map faction_id, uiImage_id and
 * upgradePath_id to a FactionConfig, a ScalingSprite and a TroopUpgradePath from GameConfig. Each
 * reuses its cached object until _IsPropertyDirty reports it stale.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// Faction-specific headline, body text, image and featured troop path of a shop highlight.
	/// </summary>
	public class ShopHighlightFactionItem : RakshaItem {
		[DefaultValue("")]
		public string faction_id = string.Empty;
		[DefaultValue("")]
		public string headline = string.Empty;
		[DefaultValue("")]
		public string bodyText = string.Empty;
		[DefaultValue("")]
		public string uiImage_id = string.Empty;
		[DefaultValue("")]
		public string upgradePath_id = string.Empty;

		public ShopHighlightFactionItem() : base() {
		}

		public ShopHighlightFactionItem(RakshaRoot root) : base(root) {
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

		[JsonIgnore]
		public TroopUpgradePath upgradePath {
			get {
				if (_IsPropertyDirty(_upgradePath, upgradePath_id)) {
					_upgradePath = GetDb<GameConfig>().GetTroopUpgradePathById(upgradePath_id);
				}
				return _upgradePath;
			}
		}
		private TroopUpgradePath _upgradePath;

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: faction_id = _input.ReadString(); break;
				case 2: headline = _input.ReadString(); break;
				case 3: bodyText = _input.ReadString(); break;
				case 4: uiImage_id = _input.ReadString(); break;
				case 5: upgradePath_id = _input.ReadString(); break;
				// Unknown keys are skipped, so only keys 1 to 5 change this object.
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			// Each key is written only for a non-empty string, in the same order as the cases in
			// ReadKey.
			if (!string.IsNullOrEmpty(faction_id)) _output.Write(1, faction_id);
			if (!string.IsNullOrEmpty(headline)) _output.Write(2, headline);
			if (!string.IsNullOrEmpty(bodyText)) _output.Write(3, bodyText);
			if (!string.IsNullOrEmpty(uiImage_id)) _output.Write(4, uiImage_id);
			if (!string.IsNullOrEmpty(upgradePath_id)) _output.Write(5, upgradePath_id);
		}
	}
}
