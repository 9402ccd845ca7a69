/*
 * Extends a technique with travel speed, activation time and distance from the spawner, kept in a
 * nested record under key 85.
 */
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config {
	public class TechniqueSpawner : TechniqueTemplate {
		
		
		[DefaultValue(0f)]
		public float travelSpeed; // 4

		[DefaultValue(0f)]
		public float activationTime; // 5

		[DefaultValue(0f)]
		public float distanceFromSpawner; // 6

		public TechniqueSpawner() : base() {
		}

		public TechniqueSpawner( RakshaRoot root ): base(root) {
		}

		#region Non serialized properties

		#endregion

		bool _rwself;
		/// <summary>
		/// Inside the key-85 record the fields use keys 4 to 6, and any other key there is skipped.
		/// Keys outside the record, including the base's own 4 to 6, go to TechniqueTemplate
		/// because _rwself is false then.
		/// </summary>
		protected override void ReadKey( int _key, ProtoInput _input ) {
			if ( _rwself ) {
				switch( _key ) {
					case 4: // travelSpeed
						travelSpeed = _input.ReadFloat();
						break;
					case 5: // activationTime
						activationTime = _input.ReadFloat();
						break;
					case 6: // distanceFromSpawner
						distanceFromSpawner = _input.ReadFloat();
						break;
					default:
						_input.Skip();
						break;
				}
			} else if ( _key == 85 ) {
				_rwself = true;
				_input.ReadObject( this );
				_rwself = false;
			} else {
				base.ReadKey( _key, _input );
			}
		}
	
		/// <summary>
		/// Base fields are written before the nested record, and _rwself is cleared again once that
		/// record is done.
		/// </summary>
		public override void Write( ProtoOutput _output ) {
			if ( !_rwself ) {
				base.Write( _output );
				_rwself = true;
				_output.Write( 85, this );
				_rwself = false;
			} else {
				if ( travelSpeed != default(float) ) {
					_output.Write( 4, travelSpeed );
				}
				if ( activationTime != default(float) ) {
					_output.Write( 5, activationTime );
				}
				if ( distanceFromSpawner != default(float) ) {
					_output.Write( 6, distanceFromSpawner );
				}
			}
		}
	}
}
