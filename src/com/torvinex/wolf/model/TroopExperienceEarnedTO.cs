/*
 * Records experience earned by one troop id under keys 1 and 2. Write sends both every time, so a
 * zero xpEarned is still emitted, and ReadKey passes other keys to Skip.
 */
namespace com.torvinex.wolf.model {
	public class TroopExperienceEarnedTO : raksha.ProtoItem {
		
		public string troopId = string.Empty;
		
		public int xpEarned;
		
		public TroopExperienceEarnedTO() {
		}
		
		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
			case 1:
				troopId = _input.ReadString();
				return;
			case 2:
				xpEarned = _input.ReadInt();
				return;
			default:
				_input.Skip();
				return;
			}
		}
		
		public override void Write(raksha.ProtoOutput _output) {
			_output.Write(1, troopId);
			_output.Write(2, xpEarned);
		}
	}
}
