/*
 * Response wrapping one nested identity message at tag 1. It is written only when set, so a reader
 * sees null when none was sent.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.rpc.userservice {
	public class RespGetIdentity : ProtoItem {
		[DefaultValue(null)]
		public IdentityTO uid = null;

		public RespGetIdentity() {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
	    	switch(_key) {
				case 1:
					this.uid = (IdentityTO)_input.ReadObject(typeof(IdentityTO));
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (uid != null) {
				_output.Write(1U, uid);
			}
		}
	}
}
