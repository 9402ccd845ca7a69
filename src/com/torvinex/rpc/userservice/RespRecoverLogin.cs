/*
 * Recovery response carrying a cinta string at tag 1. It is written only when non-empty, and
 * reading leaves it empty if the field is absent.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.rpc.userservice {
	public class RespRecoverLogin : ProtoItem {
		[DefaultValue("")]
		public string cinta = string.Empty;

		public RespRecoverLogin() {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
	    	switch(_key) {
            	case 1:
					this.cinta = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(cinta)) {
				_output.Write(1U, cinta);
			}
		}
	}
}
