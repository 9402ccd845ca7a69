using JsonFx.Json;
using raksha;
using UnityEngine;

namespace com.torvinex.wolf.config
{

	// This is an auto generated file.


	// Define a basic data item with all attributes having sensible default values.
	
	public class TutorialGift : RakshaItem
	{
		public TutorialGift() {}
		public TutorialGift(RakshaRoot root) : base(root) {}

		public string id = string.Empty;

		public BaseReward[] rewards = new BaseReward[0];

		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
				case 1:
						this.id = _input.ReadString();
						break;
				case 2:
						// Each reward is built by BaseReward.ReadAndCreate, so every entry gets
						// its concrete reward type.
						this.rewards = _input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate) as BaseReward[];
						break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write(ProtoOutput _output)
		{
			// id is always written, even when empty; rewards are omitted only when null.
			_output.Write(1, this.id);
			if (this.rewards != null) 
				_output.Write(2, this.rewards);
		}
	

	}
}
