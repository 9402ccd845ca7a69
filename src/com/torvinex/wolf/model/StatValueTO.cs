/*
 * Pairs a long value with a long time under keys 1 and 2. Write leaves out either one when it is
 * zero, so a reader missing a key keeps that zero.
 */
namespace com.torvinex.wolf.model {
	public class StatValueTO : raksha.ProtoItem {
		
		[System.ComponentModel.DefaultValueAttribute(0L)]
		public long value;
		
		[System.ComponentModel.DefaultValueAttribute(0L)]
		public long time;
		
		public StatValueTO() {
		}
		
		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
			case 1:
				value = _input.ReadLong();
				return;
			case 2:
				time = _input.ReadLong();
				return;
			default:
				_input.Skip();
				return;
			}
		}
		
		public override void Write(raksha.ProtoOutput _output) {
			if ((value != 0L)) {
				_output.Write(1, value);
			}
			if ((time != 0L)) {
				_output.Write(2, time);
			}
		}
	}
}
