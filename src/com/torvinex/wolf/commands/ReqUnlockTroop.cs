/*
 * Request recording a troop unlock as troop ids and spark chunk counts before and after, plus any
 * rewards. The four scalar fields are always written. Rewards go under key 9 only when the array
 * is non-null. Keys 1 and 4 to 6 are not read and fall to Skip.
 */
#pragma warning disable 109
namespace com.torvinex.wolf.commands {
	public class ReqUnlockTroop : raksha.ProtoItem {
		public int sparkChunkCountBefore;

		public int sparkChunkCountAfter;

		public string troopIdBefore = string.Empty;

		public string troopIdAfter = string.Empty;

		public com.torvinex.wolf.config.BaseReward[] rewards = new com.torvinex.wolf.config.BaseReward[0];

		public ReqUnlockTroop() { }

		protected override void ReadKey(int _key, raksha.ProtoInput _input) {
			switch (_key) {
				case 2:
					troopIdBefore = _input.ReadString();
					break;
				case 3:
					troopIdAfter = _input.ReadString();
					break;
				case 7:
					sparkChunkCountBefore = _input.ReadInt();
					break;
				case 8:
					sparkChunkCountAfter = _input.ReadInt();
					break;
				case 9:
					// Rewards are decoded with BaseReward.ReadAndCreate passed as a callback,
					// unlike the type-only ReadObjects calls elsewhere, so building each element
					// is handed to that method.
					rewards = (com.torvinex.wolf.config.BaseReward[])_input.ReadObjects(typeof(com.torvinex.wolf.config.BaseReward), com.torvinex.wolf.config.BaseReward.ReadAndCreate);
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(raksha.ProtoOutput _output) {
			_output.Write(2, troopIdBefore);
			_output.Write(3, troopIdAfter);
			_output.Write(7, sparkChunkCountBefore);
			_output.Write(8, sparkChunkCountAfter);
		
			if(rewards != null) {
				_output.Write(9, rewards);
			}
		}
	}
}
#pragma warning restore 109
