/*
 * Extends a technique with a cast limit and delays around spawning, stored in a nested record
 * under key 84 after the base technique's fields.
 */
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config {
	public class TechniqueHealer : TechniqueTemplate {
		
		
		[DefaultValue(0)]
		public int maxNumCasts; // 1

		[DefaultValue(0f)]
		public float delayBeforeSpawning; // 2

		[DefaultValue(0f)]
		public float delayAfterSpawning; // 3

		public TechniqueHealer() : base() {
		}

		public TechniqueHealer( RakshaRoot root ): base(root) {
		}

		#region Non serialized properties

		#endregion

		/// <summary>
		/// Marks that ReadKey and Write are working inside the key-84 record; it is set just around
		/// the nested ReadObject and Write calls and cleared right after, so keys outside the
		/// record go to TechniqueTemplate.
		/// </summary>
		bool _rwself;
		protected override void ReadKey( int _key, ProtoInput _input ) {
			if ( _rwself ) {
				switch( _key ) {
					case 1: // maxNumCasts
						// Signed value read with ReadIntZ, the counterpart of the WriteZ call for
						// key 1 in Write.
						maxNumCasts = _input.ReadIntZ();
						break;
					case 2: // delayBeforeSpawning
						delayBeforeSpawning = _input.ReadFloat();
						break;
					case 3: // delayAfterSpawning
						delayAfterSpawning = _input.ReadFloat();
						break;
					default:
						_input.Skip();
						break;
				}
			} else if ( _key == 84 ) {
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
				_output.Write( 84, this );
				_rwself = false;
			} else {
				if ( maxNumCasts != default(int) ) {
					_output.WriteZ( 1, maxNumCasts );
				}
				if ( delayBeforeSpawning != default(float) ) {
					_output.Write( 2, delayBeforeSpawning );
				}
				if ( delayAfterSpawning != default(float) ) {
					_output.Write( 3, delayAfterSpawning );
				}
			}
		}
	}
}
