/*
 * Describes a shuttle by id, index, slot count, name and the id of a TroopTemplate, read from keys
 * 1 to 5 and written under the same keys. shuttleTemplate fetches that troop through GetTroopById
 * and caches it until _IsPropertyDirty reports it stale.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// Troop shuttle a building provides: its squad index, slot count and the troop template used as
	/// its model.
	/// </summary>
	public class ShuttleTemplate : RakshaItem {
		public string id = string.Empty;
		[DefaultValue(0)]
		public int index;
		[DefaultValue(0)]
		public int numSlots;
		[DefaultValue("")]
		public string shuttleTemplate_id = string.Empty;
		[DefaultValue("")]
		public string name = string.Empty;

		public ShuttleTemplate() : base() {
		}

		public ShuttleTemplate(RakshaRoot root) : base(root) {
		}

		[JsonIgnore]
		public TroopTemplate shuttleTemplate {
			get {
				if (_IsPropertyDirty(_shuttleTemplate, shuttleTemplate_id)) {
					_shuttleTemplate = GetDb<GameConfig>().GetTroopById(shuttleTemplate_id);
				}
				return _shuttleTemplate;
			}
		}
		private TroopTemplate _shuttleTemplate;

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: id = _input.ReadString(); break;
				// index and numSlots both use the Z integer form, and Write uses WriteZ for keys 2
				// and 3; the two sides must stay paired.
				case 2: index = _input.ReadIntZ(); break;
				case 3: numSlots = _input.ReadIntZ(); break;
				case 4: shuttleTemplate_id = _input.ReadString(); break;
				case 5: name = _input.ReadString(); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			_output.Write(1, id);
			// Zero is not written, so an index or slot count of 0 reads back as the default 0.
			if (index != 0) _output.WriteZ(2, index);
			if (numSlots != 0) _output.WriteZ(3, numSlots);
			if (!string.IsNullOrEmpty(shuttleTemplate_id)) _output.Write(4, shuttleTemplate_id);
			if (!string.IsNullOrEmpty(name)) _output.Write(5, name);
		}
	}
}
