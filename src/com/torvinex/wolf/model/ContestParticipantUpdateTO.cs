/*
 * Carries a progress update for one participant in one contest, identified by template, contest
 * and participant ids, with optional progress objects under keys 8 and 9. Keys 4 to 7 have no
 * field and are skipped.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.model
{
	public class ContestParticipantUpdateTO : ProtoItem
	{
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1:
				contestTemplateId = _input.ReadString();
				return;
			case 2:
				contestId = _input.ReadString();
				return;
			case 3:
				participantId = _input.ReadString();
				return;
			case 8:
				ptProgress = (PTProgressItemTO)_input.ReadObject(typeof(PTProgressItemTO));
				return;
			case 9:
				klProgress = (KLProgressItemTO)_input.ReadObject(typeof(KLProgressItemTO));
				return;
			default:
				_input.Skip();
				return;
			}
		}

		public ContestParticipantUpdateTO()
		{
		}

		public override void Write(ProtoOutput _output)
		{
			// The three ids are written on every call, and the progress objects only when set, so
			// an update can carry one of them, both or neither.
			_output.Write(1u, this.contestTemplateId);
			_output.Write(2u, this.contestId);
			_output.Write(3u, this.participantId);
			if (this.ptProgress != null)
			{
				_output.Write(8u, this.ptProgress);
			}
			if (this.klProgress != null)
			{
				_output.Write(9u, this.klProgress);
			}
		}

		public string contestTemplateId = string.Empty;

		public string contestId = string.Empty;

		public string participantId = string.Empty;

		[DefaultValue(null)]
		public PTProgressItemTO ptProgress = null;

		[DefaultValue(null)]
		public KLProgressItemTO klProgress = null;
	}
}
