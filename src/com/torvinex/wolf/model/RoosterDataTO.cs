/*
 * Pairs a string id with an int value, read and written under keys 1 and 2 through the raksha
 * ProtoItem base.
 */
namespace com.torvinex.wolf.model {
	public class RoosterDataTO : raksha.ProtoItem {
		
		public string roosterId = string.Empty;
		
		[System.ComponentModel.DefaultValueAttribute(0)]
		public int roosterValue;
		
		public RoosterDataTO() {
		}
		
		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
			case 1:
				roosterId = _input.ReadString();
				return;
			case 2:
				roosterValue = _input.ReadInt();
				return;
			default:
				_input.Skip();
				return;
			}
		}
		
		public override void Write(raksha.ProtoOutput _output) {
			// The id goes out even when empty, while the value is omitted at zero.
			_output.Write(1, roosterId);
			if ((roosterValue != 0)) {
				_output.Write(2, roosterValue);
			}
		}
	}
}
