/*
 * Login response holding the ticket, clide, expiry time and cinta at tags 1 to 4, plus a list of
 * login conflicts at tag 10.
 */
using raksha;

namespace com.torvinex.rpc.userservice {
	public class RespAllInOneLogin : ProtoItem {
		public string authenticationTicket = string.Empty;
		public string clide = string.Empty;
		public long expiryTime = 0L;
		public string cinta = string.Empty;
		public LoginConflict[] conflicts = new LoginConflict[0];

		public RespAllInOneLogin() {
		}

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
				case 10:
					// ReadObjects decodes the repeated entries into an array that replaces the
					// empty default.
					this.conflicts = (LoginConflict[])_input.ReadObjects(typeof(LoginConflict));
					break;
				default:
					_input.Skip();
					break;
			}
		}

		/// <summary>
		/// The first four fields are written even when empty or zero; only a null conflicts array
		/// is left out.
		/// </summary>
		public override void Write(ProtoOutput _output) {
			_output.Write(1U, authenticationTicket);
			_output.Write(2U, clide);
			_output.Write(3U, expiryTime);
			_output.Write(4U, cinta);
			if (conflicts != null) {
				_output.Write(10U, (ProtoItem[])conflicts);
			}
		}
	}
}
