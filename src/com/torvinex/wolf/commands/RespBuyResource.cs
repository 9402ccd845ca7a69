/*
 * Fieldless response: each key on read goes to Skip, and Write produces no output.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class RespBuyResource : raksha.ProtoItem {
		public RespBuyResource() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			_input.Skip();
		}

		public override void Write(raksha.ProtoOutput _output) {
		}
	}
}
#pragma warning restore 109
