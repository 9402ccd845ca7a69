/*
 * Holds the TroopDonationTO list under key 1. ReadKey replaces the array wholesale and sends other
 * keys to Skip; Write emits the array whenever it is not null.
 */
namespace com.torvinex.wolf.model {
	public class TroopDonationCollectionTO : raksha.ProtoItem {
		
		public TroopDonationTO[] donations = new TroopDonationTO[0];
		
		public TroopDonationCollectionTO() {
		}
		
		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
			case 1:
				donations = ((TroopDonationTO[])(_input.ReadObjects(typeof(TroopDonationTO))));
				return;
			default:
				_input.Skip();
				return;
			}
		}
		
		public override void Write(raksha.ProtoOutput _output) {
			if ((donations != null)) {
				_output.Write(1, ((raksha.ProtoItem[])(donations)));
			}
		}
	}
}
