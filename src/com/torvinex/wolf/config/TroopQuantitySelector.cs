/*
 * Pairs a troop selector with a count, and reads or writes both through the keyed binary stream.
 */
using raksha;
using JsonFx.Json;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
	public class TroopQuantitySelector : RakshaItem
	{
		[DefaultValue(null)]
		public TroopSelector troopSelector = null;
		[DefaultValue(0L)]
		public uint amount = 0;
		public TroopQuantitySelector() : base()
		{
		}

		public TroopQuantitySelector( RakshaRoot root ) : base(root)
		{
		}

		protected override void ReadKey( int _key, ProtoInput _input )
		{
			switch ( _key )
			{
				case 1:
					// The selector is read as a nested object. It stays null when key 1 is absent,
					// and Write leaves it out when it is null.
					troopSelector = (TroopSelector)_input.ReadObject( typeof(TroopSelector) );
					break;
				case 2:
					amount = _input.ReadUint();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write( ProtoOutput _output )
		{
			if ( troopSelector != null )
			{
				_output.Write( 1, troopSelector );
			}
			if ( amount != 0 )
			{
				// An amount of 0 is left out and reads back as 0 from the initializer.
				_output.Write( 2, amount );
			}
		}
	}

}
