/*
 * Holds a TimelineStatusTO array under key 1. ReadKey replaces it with the array ReadObjects
 * returns and passes other keys to Skip; Write sends it unless it is null.
 */
namespace com.torvinex.wolf.model {
	public class TimelineStatusesTO : raksha.ProtoItem {
		
		public TimelineStatusTO[] statuses = new TimelineStatusTO[0];
		
		public TimelineStatusesTO() {
		}
		
		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
			case 1:
				statuses = ((TimelineStatusTO[])(_input.ReadObjects(typeof(TimelineStatusTO))));
				return;
			default:
				_input.Skip();
				return;
			}
		}
		
		public override void Write(raksha.ProtoOutput _output) {
			if ((statuses != null)) {
				_output.Write(1, ((raksha.ProtoItem[])(statuses)));
			}
		}
	}
}
