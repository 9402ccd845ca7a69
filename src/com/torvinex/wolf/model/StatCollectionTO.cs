/*
 * Holds a StatTO array under key 1. ReadKey replaces it with the array ReadObjects builds, and
 * Write sends it whenever it is not null.
 */
namespace com.torvinex.wolf.model {
	public class StatCollectionTO : raksha.ProtoItem {
		
		public StatTO[] stats = new StatTO[0];
		
		public StatCollectionTO() {
		}
		
		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
			case 1:
				stats = ((StatTO[])(_input.ReadObjects(typeof(StatTO))));
				return;
			default:
				_input.Skip();
				return;
			}
		}
		
		public override void Write(raksha.ProtoOutput _output) {
			if ((stats != null)) {
				_output.Write(1, ((raksha.ProtoItem[])(stats)));
			}
		}
	}
}
