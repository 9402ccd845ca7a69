/*
 * Extends a technique with a hit count and the delays before and after firing, stored in a nested
 * record under key 83 that follows the base technique's fields.
 */
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config {
	public class TechniqueGunner : TechniqueTemplate {
		
		
		[DefaultValue(0f)]
		public float numHits; // 1

		[DefaultValue(0f)]
		public float delayBeforeFiring; // 2

		[DefaultValue(0f)]
		public float delayAfterFiring; // 3

		public TechniqueGunner() : base() {
		}

		public TechniqueGunner( RakshaRoot root ): base(root) {
		}

		#region Non serialized properties

		#endregion

		/// <summary>
		/// True only while the nested record is being read or written. Write sends the base fields,
		/// sets this flag and writes itself under key 83; the nested Write call then takes the else
		/// branch and emits keys 1 to 3, which sit inside that record and so do not clash with the
		/// base's own keys 1 to 3.
		/// </summary>
		bool _rwself;
		protected override void ReadKey( int _key, ProtoInput _input ) {
			if ( _rwself ) {
				switch( _key ) {
					case 1: // numHits
						numHits = _input.ReadFloat();
						break;
					case 2: // delayBeforeFiring
						delayBeforeFiring = _input.ReadFloat();
						break;
					case 3: // delayAfterFiring
						delayAfterFiring = _input.ReadFloat();
						break;
					default:
						_input.Skip();
						break;
				}
			} else if ( _key == 83 ) {
				_rwself = true;
				_input.ReadObject( this );
				_rwself = false;
			} else {
				base.ReadKey( _key, _input );
			}
		}
	
		public override void Write( ProtoOutput _output ) {
			if ( !_rwself ) {
				base.Write( _output );
				_rwself = true;
				_output.Write( 83, this );
				_rwself = false;
			} else {
				if ( numHits != default(float) ) {
					_output.Write( 1, numHits );
				}
				if ( delayBeforeFiring != default(float) ) {
					_output.Write( 2, delayBeforeFiring );
				}
				if ( delayAfterFiring != default(float) ) {
					_output.Write( 3, delayAfterFiring );
				}
			}
		}
	}
}
