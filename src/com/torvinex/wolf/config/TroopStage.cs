/*
 * Holds a troop stage's upgrade time in seconds, read and written through the keyed binary stream
 * under key 2; every other key is skipped.
 */
using raksha;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
	public class TroopStage : RakshaItem
	{
		[DefaultValue(0L)]
		public long upgradeTimeSeconds = 0;
		public TroopStage() : base()
		{
		}

		public TroopStage( RakshaRoot root ) : base(root)
		{
		}

		protected override void ReadKey( int _key, ProtoInput _input )
		{
			switch ( _key )
			{
				case 2:
					// Read with ReadLongZ to match the WriteZ used in Write.
					upgradeTimeSeconds = _input.ReadLongZ();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write( ProtoOutput _output )
		{
			if ( upgradeTimeSeconds != 0L )
			{
				_output.WriteZ( 2, upgradeTimeSeconds );
			}
		}
	}
}
