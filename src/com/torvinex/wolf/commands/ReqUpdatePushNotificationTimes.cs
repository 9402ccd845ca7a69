/*
 * Request carrying two push notification timestamps: confirmed under key 1 and dismissed under key
 * 2. A zero time is treated as unset, so Write omits it and a reader keeps 0L. Sending only a
 * dismissal therefore writes just key 2.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class ReqUpdatePushNotificationTimes : raksha.ProtoItem {
		[global::System.ComponentModel.DefaultValue(0L)]
		public long pushNotificationConfirmedTime;

		[global::System.ComponentModel.DefaultValue(0L)]
		public long pushNotificationDismissedTime;

		public ReqUpdatePushNotificationTimes() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 1:
					pushNotificationConfirmedTime = _input.ReadLong();
					break;
				case 2:
					pushNotificationDismissedTime = _input.ReadLong();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			if(pushNotificationConfirmedTime != 0L) {
				_output.Write(1, pushNotificationConfirmedTime);
			}
			if(pushNotificationDismissedTime != 0L) {
				_output.Write(2, pushNotificationDismissedTime);
			}
		}
	}
}
#pragma warning restore 109
