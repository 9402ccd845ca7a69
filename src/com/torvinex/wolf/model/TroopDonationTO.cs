/*
 * Describes one troop donation under keys 1 to 5 through the raksha ProtoItem base: the sender's
 * id and name, the troop id, a spent flag and an optional sender flag.
 */
namespace com.torvinex.wolf.model {
	public class TroopDonationTO : raksha.ProtoItem {
		
		public string senderClide = string.Empty;
		
		public string senderName = string.Empty;
		
		public string troopId = string.Empty;
		
		[System.ComponentModel.DefaultValueAttribute(false)]
		public bool spent;

		/// <summary>
		/// senderFlag starts null and is filled only when key 5 arrives, as a nested PersonalFlag
		/// item.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute(null)]
		public com.torvinex.wolf.config.PersonalFlag senderFlag;
		
		public TroopDonationTO() {
		}
		
		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
			case 1:
				senderClide = _input.ReadString();
				return;
			case 2:
				senderName = _input.ReadString();
				return;
			case 3:
				troopId = _input.ReadString();
				return;
			case 4:
				spent = _input.ReadBool();
				return;
			case 5:
				senderFlag = ((com.torvinex.wolf.config.PersonalFlag)(_input.ReadObject(typeof(com.torvinex.wolf.config.PersonalFlag))));
				return;
			default:
				_input.Skip();
				return;
			}
		}
		
		public override void Write(raksha.ProtoOutput _output) {
			// The three strings are sent on every call, even when empty; spent is sent only when
			// true, and senderFlag only once assigned.
			_output.Write(1, senderClide);
			_output.Write(2, senderName);
			_output.Write(3, troopId);
			if ((spent != false)) {
				_output.Write(4, spent);
			}
			if ((senderFlag != null)) {
				_output.Write(5, ((raksha.ProtoItem)(senderFlag)));
			}
		}
	}
}
