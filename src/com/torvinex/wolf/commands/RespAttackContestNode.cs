/*
 * Response to attacking a contest node. The player to attack goes under key 1 and is written only
 * when non-null. The status goes under key 2 and is always written, so OK, whose value is 0, is
 * still sent explicitly. The other eight statuses go out as their listed numbers.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class RespAttackContestNode : raksha.ProtoItem {
		[global::System.ComponentModel.DefaultValue(null)]
		public PlayerToAttackTO playerToAttack = null;

		public AttackContestNodeStatus status;

		public RespAttackContestNode() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 1:
					playerToAttack = (PlayerToAttackTO)_input.ReadObject(typeof(PlayerToAttackTO));
					break;
				case 2:
					status = (AttackContestNodeStatus)_input.ReadUint();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			if(playerToAttack != null) {
				_output.Write(1, playerToAttack);
			}
		
			_output.Write(2, (uint)status);
		}

		public enum AttackContestNodeStatus {
			OK = 0,
			WarIsFinished = 1,
			NotInAlliance = 2,
			AllianceNotInWar = 3,
			WarProgressNotFound = 4,
			NotEnoughMorale = 5,
			ContestNodeNotFound = 6,
			RivalNotFound = 7,
			TooManyStrikes = 8
		}
	}
}
#pragma warning restore 109
