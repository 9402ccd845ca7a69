/*
 * Describes one troop entry as a config id, a shuttle id and a technique level, read and written
 * under keys 1 to 3, with unknown keys skipped.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.model
{
	public class BattleTroopTO : ProtoItem
	{
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1:
				troopConfigId = _input.ReadString();
				return;
			case 2:
				shuttleId = _input.ReadString();
				return;
			case 3:
				techniqueLevel = _input.ReadInt();
				return;
			default:
				_input.Skip();
				return;
			}
		}

		public BattleTroopTO()
		{
		}

		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty(this.troopConfigId))
			{
				_output.Write(1u, this.troopConfigId);
			}
			if (!string.IsNullOrEmpty(this.shuttleId))
			{
				_output.Write(2u, this.shuttleId);
			}
			// A level of 0 is omitted and is read back as the initializer value 0.
			if (this.techniqueLevel != 0)
			{
				_output.Write(3u, this.techniqueLevel);
			}
		}

		[DefaultValue(0)]
		public int techniqueLevel = 0;

		[DefaultValue("")]
		public string troopConfigId = string.Empty;

		[DefaultValue("")]
		public string shuttleId = string.Empty;
	}
}
