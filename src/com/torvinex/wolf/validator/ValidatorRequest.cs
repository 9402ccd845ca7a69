/*
 * Envelope request with a type code at tag 1 and, at tag 100, a nested ReqValidateBattle.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.validator {
	public class ValidatorRequest : ProtoItem {
		public ValidatorReqRepType type = 0;
		[DefaultValue(null)]
		public ReqValidateBattle validateBattle = null;

		public ValidatorRequest() {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
	    	switch(_key) {
            	case 1:
					this.type = (ValidatorReqRepType)_input.ReadUint();
					break;
				case 100:
					// The payload is read as a full ReqValidateBattle message through ReadObject.
					this.validateBattle = (ReqValidateBattle)_input.ReadObject(typeof(ReqValidateBattle));
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(ProtoOutput _output) {
			// The type is written unconditionally, even when it is 0, unlike the optional payload.
			_output.Write(1U, (uint)type);
			if (validateBattle != null) {
				_output.Write(100U, validateBattle);
			}
		}
	}
}
