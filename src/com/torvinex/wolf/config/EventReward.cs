/*
 * Pairs an id with one BaseReward. Each is read and written under its own key.
 */
namespace com.torvinex.wolf.config {
	using System.ComponentModel;
	using com.torvinex.wolf;
	using JsonFx.Json;
	using raksha;

	public class EventReward : raksha.RakshaItem {
		
		[DefaultValue("")]
		public string id = string.Empty;
		
		[DefaultValue(null)]
		public BaseReward reward = null;
		
		public EventReward() {}
		public EventReward(RakshaRoot root) : base(root) {}
		
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: id = _input.ReadString(); break;
				// The reward is built by BaseReward.ReadAndCreate, not by ReadObject with a fixed
				// type, so that call decides which object comes back.
				case 2: reward = BaseReward.ReadAndCreate(_input); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (!string.IsNullOrEmpty(id)) _output.Write(1, id);
			if (reward != null) _output.Write(2, reward);
		}
		
	}
	
}
