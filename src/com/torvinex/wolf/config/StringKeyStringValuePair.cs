/*
 * Holds one string key with a string value, serialized as keys 1 and 2.
 */
using System;
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config {
	public class StringKeyStringValuePair : RakshaItem {
		
		public String key = string.Empty; // 1

		[DefaultValue("")]
		public String value = string.Empty; // 2

		public StringKeyStringValuePair() : base() {
		}

		public StringKeyStringValuePair( RakshaRoot root ): base(root) {
		}

		#region Non serialized properties

		#endregion

		protected override void ReadKey( int _key, ProtoInput _input ) {
			switch( _key ) {
				case 1: // key
					key = _input.ReadString();
					break;
				case 2: // value
					value = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
		}
	
		/// <summary>
		/// The key is written every time, even when empty; the value is left out when null or empty
		/// and then reads back as the empty initial string.
		/// </summary>
		public override void Write( ProtoOutput _output ) {
			_output.Write( 1, key );
			if ( !string.IsNullOrEmpty( value ) ) {
				_output.Write( 2, value );
			}
		}
	}
}
