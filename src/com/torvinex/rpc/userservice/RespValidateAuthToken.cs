/*
 * Token validation response with one enum result at tag 1, sent as an unsigned integer.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.rpc.userservice {
	public class RespValidateAuthToken : ProtoItem {
	
		public enum ValidationResult  {
			UNKNOWN = 1,
			OK = 2,
			INVALID = 3
		}

		[DefaultValue(ValidationResult.UNKNOWN)]
		public ValidationResult result = ValidationResult.UNKNOWN;

		public RespValidateAuthToken() {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
	    	switch(_key) {
            	case 1:
					this.result = (ValidationResult)_input.ReadUint();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(ProtoOutput _output) {
			// UNKNOWN is never written and is also the reader's default, so it survives the round
			// trip; OK goes out as 2.
			if (result != ValidationResult.UNKNOWN) {
				_output.Write(1U, (uint)result);
			}
		}
	}
}
