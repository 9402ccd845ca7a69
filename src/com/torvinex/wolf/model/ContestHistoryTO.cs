/*
 * Keeps one participant's record for a contest template: how often they played and their best and
 * last scores, serialized under keys 1 to 5.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.model
{
	public class ContestHistoryTO : ProtoItem
	{
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1:
				contestTemplateId = _input.ReadString();
				return;
			case 2:
				participantId = _input.ReadString();
				return;
			case 3:
				timesPlayed = _input.ReadInt();
				return;
			case 4:
				bestScore = _input.ReadInt();
				return;
			case 5:
				lastScore = _input.ReadInt();
				return;
			default:
				_input.Skip();
				return;
			}
		}

		public ContestHistoryTO()
		{
		}

		public override void Write(ProtoOutput _output)
		{
			_output.Write(1u, this.contestTemplateId);
			_output.Write(2u, this.participantId);
			// timesPlayed is written even when it is 0, while the two scores below are dropped at
			// 0. Either way, a fresh reader ends up with 0, because an int field with no
			// initializer also starts at 0.
			_output.Write(3u, this.timesPlayed);
			if (this.bestScore != 0)
			{
				_output.Write(4u, this.bestScore);
			}
			if (this.lastScore != 0)
			{
				_output.Write(5u, this.lastScore);
			}
		}

		public string contestTemplateId = string.Empty;

		public string participantId = string.Empty;

		public int timesPlayed;

		[DefaultValue(0)]
		public int bestScore = 0;

		[DefaultValue(0)]
		public int lastScore = 0;
	}
}
