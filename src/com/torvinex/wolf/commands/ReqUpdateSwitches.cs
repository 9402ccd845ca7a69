/*
 * Request carrying a list of switch strings under key 1. They are read with ReadStrings and always
 * passed to Write, even when the list is empty.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class ReqUpdateSwitches : raksha.ProtoItem {
		public string[] switches = new string[0];

		public ReqUpdateSwitches() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 1:
					switches = _input.ReadStrings();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			_output.Write(1, switches);
		}
	}
}
#pragma warning restore 109
