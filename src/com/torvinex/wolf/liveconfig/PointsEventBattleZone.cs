/*
 * Wraps one battle zone id that is read from and written to key 1.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.liveconfig {
	/// <summary>
	/// Event battle zone offered during a points event, by id.
	/// </summary>
	public class PointsEventBattleZone : RakshaItem {
		[DefaultValue("")]
		public string battleZone = string.Empty;

		public PointsEventBattleZone() : base() {
		}

		public PointsEventBattleZone(RakshaRoot root) : base(root) {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: battleZone = _input.ReadString(); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			// An empty id is not written, so the item then serializes with no fields and reads
			// back with battleZone still empty.
			if (!string.IsNullOrEmpty(battleZone)) _output.Write(1, battleZone);
		}
	}
}
