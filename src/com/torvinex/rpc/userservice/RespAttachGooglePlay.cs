/*
 * Response carrying attachedName at tag 1. An empty name is not written, and a reader then keeps
 * its empty default, so both cases look the same.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.rpc.userservice {
	public class RespAttachGooglePlay : ProtoItem {
		[DefaultValue("")]
		public string attachedName = string.Empty;

		public RespAttachGooglePlay() {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
	    	switch(_key) {
            	case 1:
					this.attachedName = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(attachedName)) {
				_output.Write(1U, attachedName);
			}
		}
	}
}
