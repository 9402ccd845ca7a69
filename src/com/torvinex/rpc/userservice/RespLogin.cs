/*
 * Login response with ticket, clide, expiryTime and cinta at tags 1 to 4. Write emits all four
 * even when they are empty or zero, and unknown tags are skipped on read.
 */
using raksha;

namespace com.torvinex.rpc.userservice {
	public class RespLogin : ProtoItem {
		public string authenticationTicket = string.Empty;
		public string clide = string.Empty;
		public long expiryTime = 0L;
		public string cinta = string.Empty;

		public RespLogin() {
		}

		/// <summary>
		/// Fields may arrive in any order, and each case stores one of them.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
	    	switch(_key) {
            	case 1:
					this.authenticationTicket = _input.ReadString();
					break;
            	case 2:
					this.clide = _input.ReadString();
					break;
            	case 3:
					this.expiryTime = _input.ReadLong();
					break;
            	case 4:
					this.cinta = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(ProtoOutput _output) {
			_output.Write(1U, authenticationTicket);
			_output.Write(2U, clide);
			_output.Write(3U, expiryTime);
			_output.Write(4U, cinta);
		}
	}
}
