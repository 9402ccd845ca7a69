/*
 * Pairs a battle result with a village layout under keys 1 and 2, so both nested objects travel in
 * one stream.
 */
using System.ComponentModel;
using com.torvinex.wolf.config;
using raksha;

namespace com.torvinex.wolf.model
{
	public class FullReplayTO : ProtoItem
	{
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			// The nested ifs act as a two-case switch: key 1 reads the battle result, key 2 reads
			// the layout, and anything else is skipped.
			int key = _key;
			if (key != 1)
			{
				if (key != 2)
				{
					_input.Skip();
				}
				else
				{
					villageLayout = (VillageLayout)_input.ReadObject(typeof(VillageLayout));
				}
			}
			else
			{
				battleResult = (BattleResultTO)_input.ReadObject(typeof(BattleResultTO));
			}
		}

		public FullReplayTO()
		{
		}

		public override void Write(ProtoOutput _output)
		{
			if (this.battleResult != null)
			{
				_output.Write(1u, this.battleResult);
			}
			if (this.villageLayout != null)
			{
				_output.Write(2u, this.villageLayout);
			}
		}

		[DefaultValue(null)]
		public BattleResultTO battleResult = null;

		[DefaultValue(null)]
		public VillageLayout villageLayout = null;
	}
}
