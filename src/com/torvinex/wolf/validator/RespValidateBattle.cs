using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.validator {
	/// <summary>
	/// Both fields are optional and omitted when null or empty.
	/// </summary>
	public class RespValidateBattle : ProtoItem {
		[DefaultValue(null)]
		public com.torvinex.wolf.model.BattleResultTO battleResult = null;
		[DefaultValue("")]
		public string hostname = string.Empty;

		public RespValidateBattle() {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
	    	switch(_key) {
				case 1:
					this.battleResult = (com.torvinex.wolf.model.BattleResultTO)_input.ReadObject(typeof(com.torvinex.wolf.model.BattleResultTO));
					break;
				case 2:
					this.hostname = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (battleResult != null) {
				_output.Write(1U, battleResult);
			}
			if (!string.IsNullOrEmpty(hostname)) {
				_output.Write(2U, hostname);
			}
		}
	}
}
