/*
 * Holds a single round counter under key 1 and serves as the elite progress object in ContestTO.
 * Round 0 is never written, and it is what a reader keeps when the key is missing.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.model
{
	public class EliteProgressTO : ProtoItem
	{
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			if (_key != 1)
			{
				_input.Skip();
			}
			else
			{
				currentRound = _input.ReadInt();
			}
		}

		public EliteProgressTO()
		{
		}

		public override void Write(ProtoOutput _output)
		{
			if (this.currentRound != 0)
			{
				_output.Write(1u, this.currentRound);
			}
		}

		[DefaultValue(0)]
		public int currentRound = 0;
	}
}
