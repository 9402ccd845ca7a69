/*
 * Holds a RoosterDataTO array under key 1. ReadKey swaps in the array that ReadObjects returns and
 * passes other keys to Skip; Write sends the array whenever the field is not null.
 */
namespace com.torvinex.wolf.model {
	public class RoosterCollectionTO : raksha.ProtoItem {
		
		public RoosterDataTO[] roosters = new RoosterDataTO[0];
		
		public RoosterCollectionTO() {
		}
		
		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
			case 1:
				roosters = ((RoosterDataTO[])(_input.ReadObjects(typeof(RoosterDataTO))));
				return;
			default:
				_input.Skip();
				return;
			}
		}
		
		public override void Write(raksha.ProtoOutput _output) {
			if ((roosters != null)) {
				_output.Write(1, ((raksha.ProtoItem[])(roosters)));
			}
		}
	}
}
