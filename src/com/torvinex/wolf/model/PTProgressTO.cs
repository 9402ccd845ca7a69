/*
 * Holds a list of PTProgressItemTO entries under key 1. ReadKey swaps in the array that
 * ReadObjects returns, and Write emits it whenever the field is not null.
 */
namespace com.torvinex.wolf.model {
	public class PTProgressTO : raksha.ProtoItem {
		
		public PTProgressItemTO[] ptProgressItems = new PTProgressItemTO[0];
		
		public PTProgressTO() {
		}
		
		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
			case 1:
				ptProgressItems = ((PTProgressItemTO[])(_input.ReadObjects(typeof(PTProgressItemTO))));
				return;
			default:
				_input.Skip();
				return;
			}
		}
		
		public override void Write(raksha.ProtoOutput _output) {
			if ((ptProgressItems != null)) {
				_output.Write(1, ((raksha.ProtoItem[])(ptProgressItems)));
			}
		}
	}
}
