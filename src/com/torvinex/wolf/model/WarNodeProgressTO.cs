/*
 * Records one player's state on a single war node: its id, a state enum, an attempt count and the
 * id of the last battle.
 */
using System.ComponentModel;
using raksha;
using com.torvinex.wolf.config;

namespace com.torvinex.wolf.model {
	public class WarNodeProgressTO : ProtoItem {

		public string nodeId = string.Empty;

		public WarNodeState state;

		[DefaultValue(0)]
		public int attempts;

		[DefaultValue("")]
		public string lastBattleId = string.Empty;

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
			case 1: nodeId = _input.ReadString(); break;
			// The state enum travels as an unsigned integer, and the cast accepts any number,
			// including values with no named member.
			case 2: state = (WarNodeState)_input.ReadUint(); break;
			case 3: attempts = _input.ReadInt(); break;
			case 4: lastBattleId = _input.ReadString(); break;
			default:_input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			// nodeId and state are always written, so state is sent even at its zero value.
			// attempts and lastBattleId are dropped at their defaults.
			_output.Write(1, this.nodeId);
			_output.Write(2, (uint)this.state);
			if(this.attempts != 0) { _output.Write(3, this.attempts); }
			if(!string.IsNullOrEmpty(this.lastBattleId)) { _output.Write(4, this.lastBattleId); }
		}
	}
}
