/*
 * Maps a string key to a UnityAsset id, serializing key and id as keys 1 and 2 and resolving the
 * id to an asset on demand through the GameConfig database.
 */
using System;
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config {
	public class StringKeyUnityAssetValuePair : RakshaItem {
		
		public String key = string.Empty; // 1

		[DefaultValue("")]
		public String value_id = string.Empty; // 2

		public StringKeyUnityAssetValuePair() : base() {
		}

		public StringKeyUnityAssetValuePair( RakshaRoot root ): base(root) {
		}

		#region Non serialized properties

		UnityAsset _value;
		[JsonIgnore]
		public UnityAsset value { get {	
			// The asset is fetched by value_id again whenever _IsPropertyDirty returns true for
			// the cached asset and that id; otherwise the cached one is returned.
			if ( _IsPropertyDirty( _value, value_id ) ) { 
				_value = GetDb<GameConfig>().GetUnityAssetById(value_id);
			}
			return _value; 
		} }

		#endregion

		protected override void ReadKey( int _key, ProtoInput _input ) {
			switch( _key ) {
				case 1: // key
					key = _input.ReadString();
					break;
				case 2: // value_id
					value_id = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
		}
	
		public override void Write( ProtoOutput _output ) {
			_output.Write( 1, key );
			if ( !string.IsNullOrEmpty( value_id ) ) {
				_output.Write( 2, value_id );
			}
		}
	}
}
