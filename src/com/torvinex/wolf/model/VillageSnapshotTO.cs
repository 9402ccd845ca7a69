/*
 * Stores a village layout together with a timestamp. The timestamp is always written. The layout
 * is nested under key 2 only when present, and it stays null after reading if the stream lacks it.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
	public class VillageSnapshotTO : ProtoItem {

		public long timestamp;

		[DefaultValue(null)]
		public VillageLayout layout;

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
			case 1: timestamp = _input.ReadLong(); break;
			case 2: layout = (VillageLayout)_input.ReadObject(typeof(VillageLayout)); break;
			default:_input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			_output.Write(1, this.timestamp);
			if (this.layout != null) { _output.Write(2, this.layout); }
		}
	}
}
