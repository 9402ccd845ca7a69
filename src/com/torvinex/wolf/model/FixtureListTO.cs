/*
 * Groups the fixtures of one round: the round number is always written under key 1, and the
 * fixture array under key 2 unless it is null.
 */
using raksha;

namespace com.torvinex.wolf.model
{
	public class FixtureListTO : ProtoItem
	{
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
			case 1:
				round = _input.ReadInt();
				return;
			case 2:
				fixtures = (FixtureTO[])_input.ReadObjects(typeof(FixtureTO));
				return;
			default:
				_input.Skip();
				return;
			}
		}

		public FixtureListTO()
		{
		}

		public override void Write(ProtoOutput _output)
		{
			_output.Write(1u, this.round);
			if (this.fixtures != null)
			{
				_output.Write(2u, this.fixtures);
			}
		}

		public int round;

		public FixtureTO[] fixtures = new FixtureTO[0];
	}
}
