/*
 * Records one completed quest as an id and a completion time. The id is always written, while a
 * completion time of 0 is omitted and reads back as 0.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.model
{
	public class CompletedQuestTO : ProtoItem
	{
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1:
				id = _input.ReadString();
				return;
			case 2:
				completedTime = _input.ReadLong();
				return;
			default:
				_input.Skip();
				return;
			}
		}

		public CompletedQuestTO()
		{
		}

		public override void Write(ProtoOutput _output)
		{
			_output.Write(1u, this.id);
			if (this.completedTime != 0L)
			{
				_output.Write(2u, this.completedTime);
			}
		}

		public string id = string.Empty;

		[DefaultValue(0L)]
		public long completedTime = 0L;
	}
}
