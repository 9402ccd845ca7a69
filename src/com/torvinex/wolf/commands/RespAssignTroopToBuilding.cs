/*
 * Fieldless response: ReadKey skips every key it is given and Write emits nothing, so the message
 * carries no data.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class RespAssignTroopToBuilding : raksha.ProtoItem {
		public RespAssignTroopToBuilding() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			_input.Skip();
		}

		public override void Write(raksha.ProtoOutput _output) {
		}
	}
}
#pragma warning restore 109
