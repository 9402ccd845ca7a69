/*
 * Extends a technique with a mode duration and a wall-ignoring flag, kept in a nested record under
 * key 86.
 */
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config {
	public class TechniqueMode : TechniqueTemplate {
		
		
		[DefaultValue(0f)]
		public float modeTime; // 1

		[DefaultValue(false)]
		public bool ignoreWalls; // 2

		public TechniqueMode() : base() {
		}

		public TechniqueMode( RakshaRoot root ): base(root) {
		}

		#region Non serialized properties

		#endregion

		bool _rwself;
		protected override void ReadKey( int _key, ProtoInput _input ) {
			if ( _rwself ) {
				switch( _key ) {
					case 1: // modeTime
						modeTime = _input.ReadFloat();
						break;
					case 2: // ignoreWalls
						ignoreWalls = _input.ReadBool();
						break;
					default:
						_input.Skip();
						break;
				}
			} else if ( _key == 86 ) {
				_rwself = true;
				_input.ReadObject( this );
				_rwself = false;
			} else {
				base.ReadKey( _key, _input );
			}
		}
	
		/// <summary>
		/// Outside the nested record this writes the base fields, then writes itself under key 86
		/// with _rwself set; that inner call emits modeTime and ignoreWalls as keys 1 and 2, each
		/// only when non-default.
		/// </summary>
		public override void Write( ProtoOutput _output ) {
			if ( !_rwself ) {
				base.Write( _output );
				_rwself = true;
				_output.Write( 86, this );
				_rwself = false;
			} else {
				if ( modeTime != default(float) ) {
					_output.Write( 1, modeTime );
				}
				if ( ignoreWalls != default(bool) ) {
					_output.Write( 2, ignoreWalls );
				}
			}
		}
	}
}
