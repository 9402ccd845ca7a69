/*
 * Request to upgrade a troop stage, naming the slot index, troop id and start time under keys 1 to
 * 3. Write always emits all three, and unknown keys are skipped on read.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class ReqUpgradeTroopStage : raksha.ProtoItem {
		public int slotIndex;

		public string troopId = string.Empty;

		public long startTime;

		public ReqUpgradeTroopStage() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 1:
					slotIndex = _input.ReadInt();
					break;
				case 2:
					troopId = _input.ReadString();
					break;
				case 3:
					startTime = _input.ReadLong();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			_output.Write(1, slotIndex);
			_output.Write(2, troopId);
			_output.Write(3, startTime);
		}
	}
}
#pragma warning restore 109
