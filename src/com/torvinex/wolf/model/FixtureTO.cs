/*
 * Describes one pairing between two participants with its finished flag and both scores, plus an
 * optional contest id.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.model
{
	public class FixtureTO : ProtoItem
	{
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1:
				participantId1 = _input.ReadString();
				return;
			case 2:
				participantId2 = _input.ReadString();
				return;
			case 3:
				finished = _input.ReadBool();
				return;
			case 4:
				score1 = _input.ReadInt();
				return;
			case 5:
				score2 = _input.ReadInt();
				return;
			case 6:
				contestId = _input.ReadString();
				return;
			default:
				_input.Skip();
				return;
			}
		}

		public FixtureTO()
		{
		}

		public override void Write(ProtoOutput _output)
		{
			// Keys 1 to 5 are written unconditionally, so an unfinished fixture at 0 to 0 still
			// passes every one of those fields to Write; only an empty contestId is left out.
			_output.Write(1u, this.participantId1);
			_output.Write(2u, this.participantId2);
			_output.Write(3u, this.finished);
			_output.Write(4u, this.score1);
			_output.Write(5u, this.score2);
			if (!string.IsNullOrEmpty(this.contestId))
			{
				_output.Write(6u, this.contestId);
			}
		}

		public bool finished;

		public int score1;

		public int score2;

		public string participantId1 = string.Empty;

		public string participantId2 = string.Empty;

		[DefaultValue("")]
		public string contestId = string.Empty;
	}
}
