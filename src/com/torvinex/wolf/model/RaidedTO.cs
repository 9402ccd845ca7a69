/*
 * Holds the RaidedResourceTO list under key 1. ReadKey replaces the array with the one ReadObjects
 * returns, and Write sends it unless it is null, so an empty array still goes out.
 */
namespace com.torvinex.wolf.model {
	public class RaidedTO : raksha.ProtoItem {
		
		public RaidedResourceTO[] resources = new RaidedResourceTO[0];
		
		public RaidedTO() {
		}
		
		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
			case 1:
				resources = ((RaidedResourceTO[])(_input.ReadObjects(typeof(RaidedResourceTO))));
				return;
			default:
				_input.Skip();
				return;
			}
		}
		
		public override void Write(raksha.ProtoOutput _output) {
			if ((resources != null)) {
				_output.Write(1, ((raksha.ProtoItem[])(resources)));
			}
		}
	}
}
