/*
 * Holds the troops chosen for a battle plus an optional boost id, and round-trips them through the
 * raksha keyed stream. Key 1 has no field here, so only keys 2 and 3 are read or written, and any
 * other key is skipped.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.model
{
	public class BattleSetupTO : ProtoItem
	{
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 2:
				troops = (BattleTroopTO[])_input.ReadObjects(typeof(BattleTroopTO));
				return;
			case 3:
				selectedBattleBoostId = _input.ReadString();
				return;
			default:
				_input.Skip();
				return;
			}
		}

		public BattleSetupTO()
		{
		}

		public override void Write(ProtoOutput _output)
		{
			if (this.troops != null)
			{
				_output.Write(2u, this.troops);
			}
			if (!string.IsNullOrEmpty(this.selectedBattleBoostId))
			{
				_output.Write(3u, this.selectedBattleBoostId);
			}
		}

		public BattleTroopTO[] troops = new BattleTroopTO[0];

		[DefaultValue("")]
		public string selectedBattleBoostId = string.Empty;
	}
}
