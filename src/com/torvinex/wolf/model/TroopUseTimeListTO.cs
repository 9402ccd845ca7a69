/*
 * Wraps a list of per-troop last-use times under key 1. Reading replaces the whole array, and
 * writing skips it only when the array is null.
 */
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
	public class TroopUseTimeListTO : ProtoItem {

		public TroopUseTimeTO[] troopsUseTimeTO = new TroopUseTimeTO[0];

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
			case 1: troopsUseTimeTO = (TroopUseTimeTO[])_input.ReadObjects(typeof(TroopUseTimeTO)); break;
			default:_input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if(this.troopsUseTimeTO != null) { _output.Write(1, this.troopsUseTimeTO); }
		}
	}
}
