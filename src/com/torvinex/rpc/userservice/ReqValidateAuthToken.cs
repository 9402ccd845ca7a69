/*
 * Token validation request with three optional nested verification messages, one per provider, at
 * tags 1, 2 and 3. Each is decoded with ReadObject into its own type and written only when
 * non-null, so any mix of them may be present, including none.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.rpc.userservice {
	public class ReqValidateAuthToken : ProtoItem {
		[DefaultValue(null)]
		public GameCenterVerification gcVerification = null;
		[DefaultValue(null)]
		public GooglePlayVerification googleVerification = null;
		[DefaultValue(null)]
		public FacebookVerification fbVerification = null;

		public ReqValidateAuthToken() {
		}

		/// <summary>
		/// A repeated tag replaces the earlier value rather than merging with it.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
	    	switch(_key) {
            	case 1:
					this.gcVerification = (GameCenterVerification)_input.ReadObject(typeof(GameCenterVerification));
					break;
            	case 2:
					this.googleVerification = (GooglePlayVerification)_input.ReadObject(typeof(GooglePlayVerification));
					break;
            	case 3:
					this.fbVerification = (FacebookVerification)_input.ReadObject(typeof(FacebookVerification));
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (gcVerification != null) {
				_output.Write(1U, gcVerification);
			}
			if (googleVerification != null) {
				_output.Write(2U, googleVerification);
			}
			if (fbVerification != null) {
				_output.Write(3U, fbVerification);
			}
		}
	}
}
