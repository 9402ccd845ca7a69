/*
 * Records an item id and its last claim time under keys 1 and 2. Write sends both on every call,
 * so an empty id or a zero time is still emitted.
 */
namespace com.torvinex.wolf.model {
	public class ScheduledChestRewardClaimTO : raksha.ProtoItem {
		
		public string itemId = string.Empty;
		
		public long lastClaimTime;
		
		public ScheduledChestRewardClaimTO() {
		}
		
		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
			case 1:
				itemId = _input.ReadString();
				return;
			case 2:
				lastClaimTime = _input.ReadLong();
				return;
			default:
				_input.Skip();
				return;
			}
		}
		
		public override void Write(raksha.ProtoOutput _output) {
			_output.Write(1, itemId);
			_output.Write(2, lastClaimTime);
		}
	}
}
