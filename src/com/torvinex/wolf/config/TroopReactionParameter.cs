/*
 * Maps one attack type to the name of an animator parameter. Both fields are read and written
 * through the keyed binary stream.
 */
using raksha;
using JsonFx.Json;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
	public class TroopReactionParameter : RakshaItem
	{
		[DefaultValue(TroopOnTroopAttackType.AtkNone)]
		public TroopOnTroopAttackType attackType = TroopOnTroopAttackType.AtkNone;
		[DefaultValue("")]
		public string animatorParameter = string.Empty;
		public TroopReactionParameter() : base()
		{
		}

		public TroopReactionParameter( RakshaRoot root ) : base(root)
		{
		}

		protected override void ReadKey( int _key, ProtoInput _input )
		{
			switch ( _key )
			{
				case 1:
					attackType = (TroopOnTroopAttackType)_input.ReadUint();
					break;
				case 2:
					animatorParameter = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
		}

		public override void Write( ProtoOutput _output )
		{
			// Both fields are left out at their initial values, so an object with neither set
			// writes nothing and reads back unchanged.
			if ( attackType != TroopOnTroopAttackType.AtkNone )
			{
				_output.Write( 1, (uint)attackType );
			}
			if ( !string.IsNullOrEmpty( animatorParameter ) )
			{
				_output.Write( 2, animatorParameter );
			}
		}
	}
}
