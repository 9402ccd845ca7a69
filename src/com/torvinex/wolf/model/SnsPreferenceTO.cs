/*
 * Keeps the disabled NotificationPref values, exchanged as unsigned numbers under key 2.
 */
namespace com.torvinex.wolf.model {
	public class SnsPreferenceTO : raksha.ProtoItem {
		
		public com.torvinex.wolf.config.NotificationPref[] disabledNotifications = new com.torvinex.wolf.config.NotificationPref[0];
		
		public SnsPreferenceTO() {
		}
		
		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
			case 2:
				// ReadUints returns the raw numbers, and each is cast through int into an enum
				// array of the same length; the reverse loop still puts entry i at index i.
				uint[] _disabledNotificationsWireReference = _input.ReadUints();
				disabledNotifications = new com.torvinex.wolf.config.NotificationPref[_disabledNotificationsWireReference.Length];
				for (int i = (disabledNotifications.Length - 1); (i >= 0); i--) {
					disabledNotifications[i] = ((com.torvinex.wolf.config.NotificationPref)(((int)(_disabledNotificationsWireReference[i]))));
				}
				return;
			default:
				_input.Skip();
				return;
			}
		}
		
		public override void Write(raksha.ProtoOutput _output) {
			if (((disabledNotifications != null) 
						&& (0 < disabledNotifications.Length))) {
				// Each entry is written as its own key 2 value, so two disabled prefs make two
				// Write calls, and a null or empty array writes nothing.
				for (int i = 0; (i < disabledNotifications.Length); i = (i + 1)) {
					_output.Write(2, ((uint)(disabledNotifications[i])));
				}
			}
		}
	}
}
