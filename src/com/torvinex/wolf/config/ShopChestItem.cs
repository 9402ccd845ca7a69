/*
 * Configures a purchasable chest: ReadKey fills its fields from keys 1 to 8, and Write saves them
 * under the same keys. clientChest resolves clientChest_id through GameConfig and fetches again
 * when _IsPropertyDirty reports it stale. showRequirements turns the whole showRequirements_id
 * array into templates in one GetRequirementsList call and then keeps that array.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// Chest sold in the shop: its cost, the client chests it grants and optional per-faction name and
	/// image.
	/// </summary>
	public class ShopChestItem : RakshaItem {
		public string id = string.Empty;
		[DefaultValue("")]
		public string name = string.Empty;
		[DefaultValue("")]
		public string uiImage_id = string.Empty;
		[DefaultValue(null)]
		public Resource cost;
		/// <summary>
		/// Raw chest ids with no resolving property; the array starts empty and ReadStrings
		/// replaces it whole when key 5 is present.
		/// </summary>
		public string[] chestIds = new string[0];
		[DefaultValue("")]
		public string clientChest_id = string.Empty;
		public string[] showRequirements_id = new string[0];
		public ShopChestItemFactionOverrides[] factionOverrides = new ShopChestItemFactionOverrides[0];

		public ShopChestItem() : base() {
		}

		public ShopChestItem(RakshaRoot root) : base(root) {
		}

		[JsonIgnore]
		public ClientChestTemplate clientChest {
			get {
				if (_IsPropertyDirty(_clientChest, clientChest_id)) {
					_clientChest = GetDb<GameConfig>().GetClientChestById(clientChest_id);
				}
				return _clientChest;
			}
		}
		private ClientChestTemplate _clientChest;

		[JsonIgnore]
		public RequirementTemplate[] showRequirements {
			get {
				// The cache is only rebuilt while it is null, so replacing showRequirements_id
				// after the first read does not change the array returned here.
				if (_showRequirements == null) {
					_showRequirements = GetDb<GameConfig>().GetRequirementsList(showRequirements_id);
				}
				return _showRequirements;
			}
		}
		private RequirementTemplate[] _showRequirements;

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: id = _input.ReadString(); break;
				case 2: name = _input.ReadString(); break;
				case 3: uiImage_id = _input.ReadString(); break;
				case 4: cost = (Resource)_input.ReadObject(typeof(Resource)); break;
				case 5: chestIds = _input.ReadStrings(); break;
				case 6: clientChest_id = _input.ReadString(); break;
				case 7: showRequirements_id = _input.ReadStrings(); break;
				case 8: factionOverrides = (ShopChestItemFactionOverrides[])_input.ReadObjects(typeof(ShopChestItemFactionOverrides)); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			_output.Write(1, id);
			if (!string.IsNullOrEmpty(name)) _output.Write(2, name);
			if (!string.IsNullOrEmpty(uiImage_id)) _output.Write(3, uiImage_id);
			// cost is a nested object; a null cost writes no key 4 and reads back as null.
			if (cost != null) _output.Write(4, cost);
			// Written with no guard, so key 5 is emitted even when chestIds has no entries.
			_output.Write(5, chestIds);
			if (!string.IsNullOrEmpty(clientChest_id)) _output.Write(6, clientChest_id);
			// Key 7 is likewise always written, even when showRequirements_id is empty.
			_output.Write(7, showRequirements_id);
			if (factionOverrides != null) _output.Write(8, factionOverrides);
		}
	}
}
