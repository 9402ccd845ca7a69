/*
 * Request listing the notification preferences to disable. Write emits key 1 once per entry as a
 * uint, and ReadKey rebuilds the array from one ReadUints call.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class ReqUpdateDisabledNotifications : raksha.ProtoItem {
		public com.torvinex.wolf.config.NotificationPref[] disabledNotifications = new com.torvinex.wolf.config.NotificationPref[0];

		public ReqUpdateDisabledNotifications() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 1:
					{
						uint[] uints = _input.ReadUints();
						// Each key-1 read replaces the whole array. For example, uints {3, 5}
						// become a two-element array holding NotificationPref 3 and 5; the reverse
						// loop still fills each index from the same index.
						disabledNotifications = new com.torvinex.wolf.config.NotificationPref[uints.Length];
						for (int i = disabledNotifications.Length - 1; i >= 0; --i) {
							disabledNotifications[i] = (com.torvinex.wolf.config.NotificationPref)uints[i];
						}
					}
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			if(disabledNotifications != null && disabledNotifications.Length > 0) {
				for(int i = 0, cnt = disabledNotifications.Length; i < cnt; ++i) {
					_output.Write(1, (uint)disabledNotifications[i]);
				}
			}
		}
	}
}
#pragma warning restore 109
