/*
 * Groups shop entries with per-faction presentation: ReadKey reads two nested object arrays from
 * keys 1 and 2, and Write writes each back only when it is not null.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// Items shown together as one shop entry, with optional art and text per faction.
	/// </summary>
	public class ShopCategoryGroupItem : RakshaItem {
		/// <summary>
		/// Both arrays start empty, so a group read without key 1 or 2 still exposes zero-length
		/// arrays instead of null.
		/// </summary>
		public ShopCategoryItem[] items = new ShopCategoryItem[0];
		public ShopCategoryGroupFactionItem[] factionDetails = new ShopCategoryGroupFactionItem[0];

		public ShopCategoryGroupItem() : base() {
		}

		public ShopCategoryGroupItem(RakshaRoot root) : base(root) {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: items = (ShopCategoryItem[])_input.ReadObjects(typeof(ShopCategoryItem)); break;
				case 2: factionDetails = (ShopCategoryGroupFactionItem[])_input.ReadObjects(typeof(ShopCategoryGroupFactionItem)); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (items != null) _output.Write(1, items);
			if (factionDetails != null) _output.Write(2, factionDetails);
		}
	}
}
