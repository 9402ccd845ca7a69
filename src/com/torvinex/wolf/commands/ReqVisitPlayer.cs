/*
 * Request naming the player to visit by the clide string under key 1. It is written only when
 * non-empty; without it, a reader keeps an empty string.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class ReqVisitPlayer : raksha.ProtoItem {
		[global::System.ComponentModel.DefaultValue("")]
		public string clide = string.Empty;

		public ReqVisitPlayer() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 1:
					clide = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			if(!string.IsNullOrEmpty(clide)) {
				_output.Write(1, clide);
			}
		}
	}
}
#pragma warning restore 109
