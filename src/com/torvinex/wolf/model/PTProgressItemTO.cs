/*
 * Holds one progress entry, a player plus three ints, moved through the raksha ProtoItem keyed
 * read and write pair. ReadKey sets the field for keys 1 to 4 and passes any other key to Skip.
 */
namespace com.torvinex.wolf.model {
	public class PTProgressItemTO : raksha.ProtoItem {
		
		[System.ComponentModel.DefaultValueAttribute(((string)(null)))]
		public PlayerTO player;
		
		public int fightsRemaining;
		
		public int points;
		
		public int secondsToAchieveScore;
		
		public PTProgressItemTO() {
		}
		
		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
			case 1:
				player = ((PlayerTO)(_input.ReadObject(typeof(PlayerTO))));
				return;
			case 2:
				fightsRemaining = _input.ReadInt();
				return;
			case 3:
				points = _input.ReadInt();
				return;
			case 4:
				secondsToAchieveScore = _input.ReadInt();
				return;
			default:
				_input.Skip();
				return;
			}
		}
		
		public override void Write(raksha.ProtoOutput _output) {
			// Only player is guarded here; the three ints below are emitted on every call, zero
			// included.
			if ((player != null)) {
				_output.Write(1, ((raksha.ProtoItem)(player)));
			}
			_output.Write(2, fightsRemaining);
			_output.Write(3, points);
			_output.Write(4, secondsToAchieveScore);
		}
	}
}
