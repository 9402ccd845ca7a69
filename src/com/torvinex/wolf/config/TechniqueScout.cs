/*
 * Extends a technique with a return distance and drift factor, kept in a nested record under key
 * 81.
 */
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config {
	public class TechniqueScout : TechniqueTemplate {
		
		
		[DefaultValue(0f)]
		public float returnDistance; // 1

		[DefaultValue(0f)]
		public float driftFactor; // 2

		public TechniqueScout() : base() {
		}

		public TechniqueScout( RakshaRoot root ): base(root) {
		}

		#region Non serialized properties

		#endregion

		bool _rwself;
		/// <summary>
		/// With _rwself false, key 81 opens the nested record, which is read back into this same
		/// object with the flag set so its keys 1 and 2 land on returnDistance and driftFactor;
		/// every other key goes to TechniqueTemplate.
		/// </summary>
		protected override void ReadKey( int _key, ProtoInput _input ) {
			if ( _rwself ) {
				switch( _key ) {
					case 1: // returnDistance
						returnDistance = _input.ReadFloat();
						break;
					case 2: // driftFactor
						driftFactor = _input.ReadFloat();
						break;
					default:
						_input.Skip();
						break;
				}
			} else if ( _key == 81 ) {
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
				_output.Write( 81, this );
				_rwself = false;
			} else {
				if ( returnDistance != default(float) ) {
					_output.Write( 1, returnDistance );
				}
				if ( driftFactor != default(float) ) {
					_output.Write( 2, driftFactor );
				}
			}
		}
	}
}
