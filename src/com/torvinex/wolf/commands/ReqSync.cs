/*
 * Sync request whose five fields are all optional. Write emits each one only when it is non-zero,
 * non-empty or non-null, and ReadKey fills fields by key. Keys run from 2 to 6, so a key 1 in the
 * input is skipped like any unknown key. Fields absent from the input keep their initializer
 * values, which match their DefaultValue attributes.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class ReqSync : raksha.ProtoItem {
		[global::System.ComponentModel.DefaultValue(0)]
		public int overrideTutorialGroup = 0;

		[global::System.ComponentModel.DefaultValue("")]
		public string overrideVariant = string.Empty;

		[global::System.ComponentModel.DefaultValue("")]
		public string countryCode = string.Empty;

		[global::System.ComponentModel.DefaultValue(null)]
		public com.torvinex.wolf.model.AdsTrackingId trackingId = null;
		
		[global::System.ComponentModel.DefaultValue("")]
		public string deviceVer = string.Empty;

		public ReqSync() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 2:
					overrideTutorialGroup = _input.ReadInt();
					break;
				case 3:
					overrideVariant = _input.ReadString();
					break;
				case 4:
					countryCode = _input.ReadString();
					break;
				case 5:
					// Key 5 holds a nested AdsTrackingId object; ReadObject decodes it from the
					// type and the result is cast back to that type.
					trackingId = (com.torvinex.wolf.model.AdsTrackingId)_input.ReadObject(typeof(com.torvinex.wolf.model.AdsTrackingId));
					break;
				case 6:
					deviceVer = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			if(overrideTutorialGroup != 0) {
				_output.Write(2, overrideTutorialGroup);
			}
			if(!string.IsNullOrEmpty(overrideVariant)) {
				_output.Write(3, overrideVariant);
			}
			if(!string.IsNullOrEmpty(countryCode)) {
				_output.Write(4, countryCode);
			}
			if(trackingId != null) {
				_output.Write(5, trackingId);
			}
			if(!string.IsNullOrEmpty(deviceVer)) {
				_output.Write(6, deviceVer);
			}
		}
	}
}
#pragma warning restore 109
