/*
 * Request sending an array of RoosterDataTO records under key 1. Write skips a null array, and a
 * reader that gets no key 1 keeps the empty array from the initializer.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class ReqUpdateRoosters : raksha.ProtoItem {
		public com.torvinex.wolf.model.RoosterDataTO[] roosters = new com.torvinex.wolf.model.RoosterDataTO[0];

		public ReqUpdateRoosters() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 1:
					roosters = (com.torvinex.wolf.model.RoosterDataTO[])_input.ReadObjects(typeof(com.torvinex.wolf.model.RoosterDataTO));
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			if(roosters != null) {
				_output.Write(1, roosters);
			}
		}
	}
}
#pragma warning restore 109
