/*
 * Sends one player's updated war progress together with a running points total, a participant id
 * and a faction. Key 2 is not read and falls to Skip.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
	public class WarPlayerProgressUpdateTO : ProtoItem {

		[DefaultValue(null)]
		public WarPlayerProgressTO playerProgress;

		[DefaultValue(0)]
		public int pointsTotal;

		[DefaultValue("")]
		public string participantId = string.Empty;

		[DefaultValue("")]
		public string faction = string.Empty;

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
			// The nested progress record is read as a whole object under key 1. It stays null when
			// absent, which Write checks before emitting it.
			case 1: playerProgress = (WarPlayerProgressTO)_input.ReadObject(typeof(WarPlayerProgressTO)); break;
			case 3: pointsTotal = _input.ReadInt(); break;
			case 4: participantId = _input.ReadString(); break;
			case 5: faction = _input.ReadString(); break;
			default:_input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (this.playerProgress != null) { _output.Write(1, this.playerProgress); }
			// A points total of zero is omitted, so a reader cannot tell zero from a missing
			// total; both leave the field at 0.
			if(this.pointsTotal != 0) { _output.Write(3, this.pointsTotal); }
			if(!string.IsNullOrEmpty(this.participantId)) { _output.Write(4, this.participantId); }
			if(!string.IsNullOrEmpty(this.faction)) { _output.Write(5, this.faction); }
		}
	}
}
