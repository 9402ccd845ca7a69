/*
 * Holds one stat as a string id, a long sum and a list of StatValueTO entries, exchanged by key
 * through the raksha ProtoItem base.
 */
namespace com.torvinex.wolf.model {
	public class StatTO : raksha.ProtoItem {
		
		public string id = string.Empty;
		
		[System.ComponentModel.DefaultValueAttribute(0L)]
		public long sum;
		
		public StatValueTO[] values = new StatValueTO[0];
		
		public StatTO() {
		}
		
		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
			case 1:
				id = _input.ReadString();
				return;
			case 2:
				sum = _input.ReadLong();
				return;
			case 3:
				values = ((StatValueTO[])(_input.ReadObjects(typeof(StatValueTO))));
				return;
			default:
				_input.Skip();
				return;
			}
		}
		
		public override void Write(raksha.ProtoOutput _output) {
			// id is written unconditionally, sum is dropped at zero, and values is dropped only
			// when null, so an empty list is still sent.
			_output.Write(1, id);
			if ((sum != 0L)) {
				_output.Write(2, sum);
			}
			if ((values != null)) {
				_output.Write(3, ((raksha.ProtoItem[])(values)));
			}
		}
	}
}
