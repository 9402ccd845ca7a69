/*
 * Request carrying the workshop slot counts before and after an unlock, under keys 2 and 3. Write
 * always emits both, and key 1 or any other key is skipped on read.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class ReqUnlockWorkshopSlot : raksha.ProtoItem {
		public int slotsBefore;

		public int slotsAfter;

		public ReqUnlockWorkshopSlot() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 2:
					slotsBefore = _input.ReadInt();
					break;
				case 3:
					slotsAfter = _input.ReadInt();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			_output.Write(2, slotsBefore);
			_output.Write(3, slotsAfter);
		}
	}
}
#pragma warning restore 109
