/*
 * Envelope response whose only field, a RespValidateBattle at tag 100, is written when non-null.
 * Every other tag is skipped on read, and no type code is carried.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.validator {
	public class ValidatorResponse : ProtoItem {
		[DefaultValue(null)]
		public RespValidateBattle validateBattle = null;

		public ValidatorResponse() {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
	    	switch(_key) {
				case 100:
					this.validateBattle = (RespValidateBattle)_input.ReadObject(typeof(RespValidateBattle));
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (validateBattle != null) {
				_output.Write(100U, validateBattle);
			}
		}
	}
}
