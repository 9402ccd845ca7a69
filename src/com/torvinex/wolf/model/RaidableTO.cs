/*
 * Holds the RaidableBuildingTO list under key 1. ReadKey replaces the array wholesale, and Write
 * emits it whenever it is not null, an empty array included.
 */
namespace com.torvinex.wolf.model {
	public class RaidableTO : raksha.ProtoItem {
		
		public RaidableBuildingTO[] buildings = new RaidableBuildingTO[0];
		
		public RaidableTO() {
		}
		
		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
			case 1:
				buildings = ((RaidableBuildingTO[])(_input.ReadObjects(typeof(RaidableBuildingTO))));
				return;
			default:
				_input.Skip();
				return;
			}
		}
		
		public override void Write(raksha.ProtoOutput _output) {
			if ((buildings != null)) {
				_output.Write(1, ((raksha.ProtoItem[])(buildings)));
			}
		}
	}
}
