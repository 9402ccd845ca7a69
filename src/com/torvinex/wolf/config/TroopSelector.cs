/*
 * Selects troops by class id and an optional level range. The class is resolved from GameConfig on
 * demand, and both fields are read and written through the keyed binary stream.
 */
using raksha;
using JsonFx.Json;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
	public class TroopSelector : RakshaItem
	{
		private TroopClass _troopClass;
		[DefaultValue("")]
		public string troopClass_id = string.Empty;
		[DefaultValue(null)]
		public IntRange troopLevel = null;
		public TroopSelector() : base()
		{
		}

		public TroopSelector( RakshaRoot root ) : base(root)
		{
		}

		[JsonIgnore]
		public TroopClass troopClass
		{
			get
			{
				if ( _IsPropertyDirty( _troopClass, troopClass_id ) )
				{
					// Looked up again whenever the base's dirty check on the cache and
					// troopClass_id reports a change.
					_troopClass = GetDb<GameConfig>().GetTroopClasseById( troopClass_id );
				}
				return _troopClass;
			}
		}

		protected override void ReadKey( int _key, ProtoInput _input )
		{
			switch ( _key )
			{
				case 1:
					troopClass_id = _input.ReadString();
					break;
				case 2:
					// The level range is a nested object. It stays null when key 2 is absent, and
					// Write skips it when it is null.
					troopLevel = (IntRange)_input.ReadObject( typeof(IntRange) );
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write( ProtoOutput _output )
		{
			if ( !string.IsNullOrEmpty( troopClass_id ))
			{
				_output.Write( 1, troopClass_id );
			}
			if ( troopLevel != null )
			{
				_output.Write( 2, troopLevel );
			}
		}
	}

}
