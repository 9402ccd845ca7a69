/*
 * Pairs a troop id with its last-use time. Unlike most records here, it writes both keys every
 * time, even when the id is empty or the time is zero.
 */
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
	public class TroopUseTimeTO : ProtoItem {

		public string troopId = string.Empty;

		public long lastUsedTime;

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
			case 1: troopId = _input.ReadString(); break;
			case 2: lastUsedTime = _input.ReadLong(); break;
			default:_input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			_output.Write(1, this.troopId);
			_output.Write(2, this.lastUsedTime);
		}
	}
}
