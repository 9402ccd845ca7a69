/*
 * Wraps a list of completed quests under key 1, skipping other keys on read and leaving the list
 * out when it is null.
 */
using raksha;

namespace com.torvinex.wolf.model
{
	public class CompletedQuestCollectionTO : ProtoItem
	{
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_key != 1)
			{
				_input.Skip();
			}
			else
			{
				quests = (CompletedQuestTO[])_input.ReadObjects(typeof(CompletedQuestTO));
			}
		}

		public CompletedQuestCollectionTO()
		{
		}

		public override void Write(ProtoOutput _output)
		{
			if (this.quests != null)
			{
				_output.Write(1u, this.quests);
			}
		}

		public CompletedQuestTO[] quests = new CompletedQuestTO[0];
	}
}
