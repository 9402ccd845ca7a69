/*
 * Carries no fields: ReadKey skips every key it is given and Write emits nothing, so the object
 * serializes as an empty record.
 */
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config {
	public class SwitchOwnerEffect : RakshaItem {
		
		public SwitchOwnerEffect() : base() {
		}

		public SwitchOwnerEffect( RakshaRoot root ): base(root) {
		}

		#region Non serialized properties

		#endregion

		protected override void ReadKey( int _key, ProtoInput _input ) {
			switch( _key ) {
				default:
					_input.Skip();
					break;
			}
		}
	
		public override void Write( ProtoOutput _output ) {
		}
	}
}
