/*
 * Holds the fixture list for every round together with the current round number, serialized under
 * keys 1 and 2.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.model
{
	public class FixturesTO : ProtoItem
	{
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1:
				fixtureList = (FixtureListTO[])_input.ReadObjects(typeof(FixtureListTO));
				return;
			case 2:
				currentRound = _input.ReadInt();
				return;
			default:
				_input.Skip();
				return;
			}
		}

		public FixturesTO()
		{
		}

		public override void Write(ProtoOutput _output)
		{
			if (this.fixtureList != null)
			{
				_output.Write(1u, this.fixtureList);
			}
			// A current round of 0 is omitted and reads back as the initializer 0.
			if (this.currentRound != 0)
			{
				_output.Write(2u, this.currentRound);
			}
		}

		public FixtureListTO[] fixtureList = new FixtureListTO[0];

		[DefaultValue(0)]
		public int currentRound = 0;
	}
}
