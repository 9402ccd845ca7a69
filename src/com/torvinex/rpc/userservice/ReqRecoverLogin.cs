/*
 * Request carrying one recovery code at tag 1. The code is always written, even when empty, and
 * other tags are skipped on read.
 */
using raksha;

namespace com.torvinex.rpc.userservice {
	public class ReqRecoverLogin : ProtoItem {
		public string recoveryCode = string.Empty;

		public ReqRecoverLogin() {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
	    	switch(_key) {
            	case 1:
					this.recoveryCode = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(ProtoOutput _output) {
			_output.Write(1U, recoveryCode);
		}
	}
}
