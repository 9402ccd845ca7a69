/*
 * Links a highlight to a shop chest through chestId_id, with an interval in seconds and
 * per-faction details; ReadKey reads keys 1 to 4 and Write writes them back. The chestId property
 * returns the resolved ShopChestItem, not the id string, and fetches it from GameConfig when
 * _IsPropertyDirty reports the cache stale.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// Shop chest shown in the rotating highlight, with per-faction text and art.
	/// </summary>
	public class ShopHighlightedItem : RakshaItem {
		public string id = string.Empty;
		[DefaultValue("")]
		public string chestId_id = string.Empty;
		[DefaultValue(0)]
		public int secondsInterval;
		public ShopHighlightFactionItem[] factionDetails = new ShopHighlightFactionItem[0];

		public ShopHighlightedItem() : base() {
		}

		public ShopHighlightedItem(RakshaRoot root) : base(root) {
		}

		[JsonIgnore]
		public ShopChestItem chestId {
			get {
				if (_IsPropertyDirty(_chestId, chestId_id)) {
					_chestId = GetDb<GameConfig>().GetShopChestById(chestId_id);
				}
				return _chestId;
			}
		}
		private ShopChestItem _chestId;

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: id = _input.ReadString(); break;
				case 2: chestId_id = _input.ReadString(); break;
				// Read with ReadIntZ to pair with the WriteZ on key 3; a zero interval is not
				// written and stays 0 on read.
				case 3: secondsInterval = _input.ReadIntZ(); break;
				case 4: factionDetails = (ShopHighlightFactionItem[])_input.ReadObjects(typeof(ShopHighlightFactionItem)); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			_output.Write(1, id);
			if (!string.IsNullOrEmpty(chestId_id)) _output.Write(2, chestId_id);
			if (secondsInterval != 0) _output.WriteZ(3, secondsInterval);
			if (factionDetails != null) _output.Write(4, factionDetails);
		}
	}
}
