/*
 * Empty response message; any field it receives is skipped, and nothing is written.
 */
using raksha;

namespace com.torvinex.rpc.userservice {
	public class RespAttachFacebook : ProtoItem {

		public RespAttachFacebook() {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
	    	switch(_key) {
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(ProtoOutput _output) {
		}
	}
}
