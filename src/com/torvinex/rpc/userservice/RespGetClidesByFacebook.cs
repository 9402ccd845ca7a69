/*
 * Response with a list of Facebook clide records at tag 1, decoded by ReadObjects. The array
 * starts empty by default and is written unless it is null.
 */
using raksha;

namespace com.torvinex.rpc.userservice {
	public class RespGetClidesByFacebook : ProtoItem {
		public FacebookClideTO[] clides = new FacebookClideTO[0];

		public RespGetClidesByFacebook() {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
	    	switch(_key) {
				case 1:
					this.clides = (FacebookClideTO[])_input.ReadObjects(typeof(FacebookClideTO));
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (clides != null) {
				_output.Write(1U, (ProtoItem[])clides);
			}
		}
	}
}
