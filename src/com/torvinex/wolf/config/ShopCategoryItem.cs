/*
 * Stores one shop entry as a set of string ids plus a cooldown and a display flag, read from keys
 * 1 to 9 and written back under the same keys. Five of the ids have matching properties that fetch
 * the referenced building, resource bundle, chest, purchase bundle or purchase timeline from
 * GameConfig. Each caches its result until _IsPropertyDirty reports it stale. timeLimitedBundleId
 * and itemId have no such property and are kept as raw strings. Every field is optional on write,
 * so an entry left at its defaults writes no keys at all.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// One entry of a shop page. Exactly one of the building, resource bundle, chest, purchase bundle,
	/// timeline or time-limited bundle is normally set. debug marks entries made on the client and is
	/// never written.
	/// </summary>
	public class ShopCategoryItem : RakshaItem {
		[DefaultValue("")]
		public string building_id = string.Empty;
		[DefaultValue("")]
		public string resourceBundle_id = string.Empty;
		[DefaultValue("")]
		public string chest_id = string.Empty;
		[DefaultValue("")]
		public string inAppPurchaseBundle_id = string.Empty;
		[DefaultValue("")]
		public string inAppPurchaseTimeline_id = string.Empty;
		[DefaultValue("")]
		public string timeLimitedBundleId = string.Empty;
		[DefaultValue("")]
		public string itemId = string.Empty;
		[DefaultValue(0u)]
		public uint scheduledCoolDownInHours;
		[DefaultValue(false)]
		public bool scaleToFit;
		/// <summary>
		/// ReadKey and Write never touch this flag, and JsonFx skips it, so it is false on every
		/// object loaded from data.
		/// </summary>
		[JsonIgnore]
		public bool debug;

		public ShopCategoryItem() : base() {
		}

		public ShopCategoryItem(RakshaRoot root) : base(root) {
		}

		[JsonIgnore]
		public BuildingTemplate building {
			get {
				if (_IsPropertyDirty(_building, building_id)) {
					_building = GetDb<GameConfig>().GetBuildingById(building_id);
				}
				return _building;
			}
		}
		private BuildingTemplate _building;

		[JsonIgnore]
		public ResourceBundle resourceBundle {
			get {
				if (_IsPropertyDirty(_resourceBundle, resourceBundle_id)) {
					_resourceBundle = GetDb<GameConfig>().GetResourceBundleById(resourceBundle_id);
				}
				return _resourceBundle;
			}
		}
		private ResourceBundle _resourceBundle;

		[JsonIgnore]
		public ShopChestItem chest {
			get {
				if (_IsPropertyDirty(_chest, chest_id)) {
					_chest = GetDb<GameConfig>().GetShopChestById(chest_id);
				}
				return _chest;
			}
		}
		private ShopChestItem _chest;

		[JsonIgnore]
		public InAppPurchaseBundle inAppPurchaseBundle {
			get {
				if (_IsPropertyDirty(_inAppPurchaseBundle, inAppPurchaseBundle_id)) {
					_inAppPurchaseBundle = GetDb<GameConfig>().GetInAppPurchaseBundleById(inAppPurchaseBundle_id);
				}
				return _inAppPurchaseBundle;
			}
		}
		private InAppPurchaseBundle _inAppPurchaseBundle;

		/// <summary>
		/// The lookup here is GetInAppPurchaseBundleTimelineById, whose name differs from the
		/// property name; search for that method when tracing timeline lookups.
		/// </summary>
		[JsonIgnore]
		public InAppPurchaseTimeline inAppPurchaseTimeline {
			get {
				if (_IsPropertyDirty(_inAppPurchaseTimeline, inAppPurchaseTimeline_id)) {
					_inAppPurchaseTimeline = GetDb<GameConfig>().GetInAppPurchaseBundleTimelineById(inAppPurchaseTimeline_id);
				}
				return _inAppPurchaseTimeline;
			}
		}
		private InAppPurchaseTimeline _inAppPurchaseTimeline;

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: building_id = _input.ReadString(); break;
				case 2: resourceBundle_id = _input.ReadString(); break;
				case 3: chest_id = _input.ReadString(); break;
				case 4: inAppPurchaseBundle_id = _input.ReadString(); break;
				case 5: inAppPurchaseTimeline_id = _input.ReadString(); break;
				case 6: timeLimitedBundleId = _input.ReadString(); break;
				case 7: itemId = _input.ReadString(); break;
				// Read as an unsigned integer to match the uint written on key 8; changing either
				// side alone would misread the value.
				case 8: scheduledCoolDownInHours = _input.ReadUint(); break;
				case 9: scaleToFit = _input.ReadBool(); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(building_id)) _output.Write(1, building_id);
			if (!string.IsNullOrEmpty(resourceBundle_id)) _output.Write(2, resourceBundle_id);
			if (!string.IsNullOrEmpty(chest_id)) _output.Write(3, chest_id);
			if (!string.IsNullOrEmpty(inAppPurchaseBundle_id)) _output.Write(4, inAppPurchaseBundle_id);
			if (!string.IsNullOrEmpty(inAppPurchaseTimeline_id)) _output.Write(5, inAppPurchaseTimeline_id);
			if (!string.IsNullOrEmpty(timeLimitedBundleId)) _output.Write(6, timeLimitedBundleId);
			if (!string.IsNullOrEmpty(itemId)) _output.Write(7, itemId);
			if (scheduledCoolDownInHours != 0) _output.Write(8, scheduledCoolDownInHours);
			// A false flag is not written, so only true values reach the data and false is what a
			// read gives when key 9 is absent.
			if (scaleToFit) _output.Write(9, scaleToFit);
		}
	}
}
