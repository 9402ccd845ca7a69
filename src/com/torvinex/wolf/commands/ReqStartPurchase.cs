/*
 * Carries a purchase-start request. The bundle id (key 1) and store type (key 2, sent as a uint)
 * are always written. The purchase time and time-limited bundle id are written only when they
 * differ from 0 and empty. ReadKey fills one field per key and leaves the initializer defaults for
 * keys that never arrive.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class ReqStartPurchase : raksha.ProtoItem {
		public StoreType storeType;

		[global::System.ComponentModel.DefaultValue(0L)]
		public long purchaseTime;

		public string bundleId = string.Empty;

		[global::System.ComponentModel.DefaultValue("")]
		public string timeLimitedBundleId = string.Empty;

		public ReqStartPurchase() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 1:
					bundleId = _input.ReadString();
					break;
				case 2:
					storeType = (StoreType)_input.ReadUint();
					break;
				case 3:
					purchaseTime = _input.ReadLong();
					break;
				case 4:
					timeLimitedBundleId = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			_output.Write(1, bundleId);
			_output.Write(2, (uint)storeType);
		
			// A zero time is left off the wire, and a reader then keeps the field's initial 0L, so
			// the round trip still gives 0.
			if(purchaseTime != 0L) {
				_output.Write(3, purchaseTime);
			}
			if(!string.IsNullOrEmpty(timeLimitedBundleId)) {
				_output.Write(4, timeLimitedBundleId);
			}
		}
	}
}
#pragma warning restore 109
