/*
 * Request with the rate-game confirmed and dismissed times and the client version, under keys 1 to
 * 3. Every field is optional: zero times and empty versions are left out. A reader keeps the
 * initializer values, 0L and an empty string, for anything absent.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class ReqUpdateRateGame : raksha.ProtoItem {
		[global::System.ComponentModel.DefaultValue(0L)]
		public long rateGameConfirmedTime = 0L;

		[global::System.ComponentModel.DefaultValue(0L)]
		public long rateGameDismissedTime = 0L;

		[global::System.ComponentModel.DefaultValue("")]
		public string rateGameClientVersion = string.Empty;

		public ReqUpdateRateGame() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 1:
					rateGameConfirmedTime = _input.ReadLong();
					break;
				case 2:
					rateGameDismissedTime = _input.ReadLong();
					break;
				case 3:
					rateGameClientVersion = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			if(rateGameConfirmedTime != 0L) {
				_output.Write(1, rateGameConfirmedTime);
			}
			if(rateGameDismissedTime != 0L) {
				_output.Write(2, rateGameDismissedTime);
			}
			// IsNullOrEmpty also catches a null version, so a null string is treated the same as
			// an empty one and nothing is written.
			if(!string.IsNullOrEmpty(rateGameClientVersion)) {
				_output.Write(3, rateGameClientVersion);
			}
		}
	}
}
#pragma warning restore 109
