using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// Rewards granted for donating one resource.
	/// </summary>
	public class RewardsPerResource : RakshaItem {
		[DefaultValue(ResourceType.NA)]
		public ResourceType type;
		public BaseReward[] rewards = new BaseReward[0];

		public RewardsPerResource() : base() {
		}

		public RewardsPerResource(RakshaRoot root) : base(root) {
		}

		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				case 1: type = (ResourceType)_input.ReadUint(); break;
				case 2: rewards = (BaseReward[])_input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate); break;
				default: _input.Skip(); break;
			}
		}

		public override void Write(ProtoOutput _output) {
			if (type != 0) _output.Write(1, (uint)type);
			if (rewards != null) _output.Write(2, rewards);
		}
	}
}
