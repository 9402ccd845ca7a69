/*
 * Request recording a troop upgrade as troop ids and XP values before and after, plus any rewards.
 * Keys 3 to 6 are always written, and key 9 only for a non-null rewards array. Keys 1, 2, 7 and 8
 * are not read and are skipped.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class ReqUpgradeTroop : raksha.ProtoItem {
		public int xpBefore;

		public int xpAfter;

		public string troopIdBefore = string.Empty;

		public string troopIdAfter = string.Empty;

		public com.torvinex.wolf.config.BaseReward[] rewards = new com.torvinex.wolf.config.BaseReward[0];

		public ReqUpgradeTroop() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 3:
					troopIdBefore = _input.ReadString();
					break;
				case 4:
					troopIdAfter = _input.ReadString();
					break;
				case 5:
					xpBefore = _input.ReadInt();
					break;
				case 6:
					xpAfter = _input.ReadInt();
					break;
				case 9:
					// As in the troop unlock request, rewards are built through the
					// BaseReward.ReadAndCreate callback rather than from the type alone.
					rewards = (com.torvinex.wolf.config.BaseReward[])_input.ReadObjects(typeof(com.torvinex.wolf.config.BaseReward), com.torvinex.wolf.config.BaseReward.ReadAndCreate);
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			_output.Write(3, troopIdBefore);
			_output.Write(4, troopIdAfter);
			_output.Write(5, xpBefore);
			_output.Write(6, xpAfter);
		
			if(rewards != null) {
				_output.Write(9, rewards);
			}
		}
	}
}
#pragma warning restore 109
