/*
 * Holds an optional knockback float range under key 1; it is written only when non-null, and stays
 * null after reading when key 1 is absent.
 */
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config {
	public class StunEffect : RakshaItem {
		
		[DefaultValue(null)]
		public FloatRange knockback = null; // 1

		public StunEffect() : base() {
		}

		public StunEffect( RakshaRoot root ): base(root) {
		}

		#region Non serialized properties

		#endregion

		protected override void ReadKey( int _key, ProtoInput _input ) {
			switch( _key ) {
				case 1: // knockback
					knockback = (FloatRange) _input.ReadObject( typeof(FloatRange) );
					break;
				default:
					_input.Skip();
					break;
			}
		}
	
		public override void Write( ProtoOutput _output ) {
			if ( knockback != null ) {
				_output.Write( 1, knockback );
			}
		}
	}
}
