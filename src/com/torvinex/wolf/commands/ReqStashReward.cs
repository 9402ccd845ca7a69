/*
 * Request holding a single reward id under key 1. Write always emits it, even when empty, and
 * ReadKey skips any other key.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class ReqStashReward : raksha.ProtoItem {
		public string rewardId = string.Empty;

		public ReqStashReward() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 1:
					rewardId = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			_output.Write(1, rewardId);
		}
	}
}
#pragma warning restore 109
