/*
 * Response listing reward ids under key 1. ReadStrings fills the array, and Write always passes it
 * on, whether or not it is empty.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class RespBuyChest : raksha.ProtoItem {
		public string[] rewardIds = new string[0];

		public RespBuyChest() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 1:
					rewardIds = _input.ReadStrings();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			_output.Write(1, rewardIds);
		}
	}
}
#pragma warning restore 109
