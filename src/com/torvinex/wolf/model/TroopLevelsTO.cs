/*
 * Bundles the troop level records with the workshop slot list. Each array is read as a repeated
 * object list and written whenever it is non-null, so an empty array is still handed to the
 * writer.
 */
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
	public class TroopLevelsTO : ProtoItem {

		public TroopLevelTO[] levels = new TroopLevelTO[0];

		public WorkshopSlotTO[] slots = new WorkshopSlotTO[0];

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
			case 1: levels = (TroopLevelTO[])_input.ReadObjects(typeof(TroopLevelTO)); break;
			case 2: slots = (WorkshopSlotTO[])_input.ReadObjects(typeof(WorkshopSlotTO)); break;
			default:_input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if(this.levels != null) { _output.Write(1, this.levels); }
			if(this.slots != null) { _output.Write(2, this.slots); }
		}
	}
}
