/*
 * Response returning the notifications generated for rewards, as NotificationTO records under key
 * 1. A null array is not written, and a missing key leaves the empty array created by the
 * initializer.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class RespConsumeInventoryChest : raksha.ProtoItem {
		public NotificationTO[] generatedRewardNotifications = new NotificationTO[0];

		public RespConsumeInventoryChest() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 1:
					generatedRewardNotifications = (NotificationTO[])_input.ReadObjects(typeof(NotificationTO));
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			if(generatedRewardNotifications != null) {
				_output.Write(1, generatedRewardNotifications);
			}
		}
	}
}
#pragma warning restore 109
