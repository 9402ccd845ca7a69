/*
 * Pairs a stat name and an optional float range with display text, stored as keys 1 to 3 of a
 * binary stream.
 */
using System;
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config {
	public class StatRangeName : RakshaItem {
		
		[DefaultValue("")]
		public String statName = string.Empty; // 1

		[DefaultValue(null)]
		public FloatRange valueRange = null; // 2

		[DefaultValue("")]
		public String statValueText = string.Empty; // 3

		public StatRangeName() : base() {
		}

		public StatRangeName( RakshaRoot root ): base(root) {
		}

		#region Non serialized properties

		#endregion

		/// <summary>
		/// Any key other than 1, 2 or 3 is skipped.
		/// </summary>
		protected override void ReadKey( int _key, ProtoInput _input ) {
			switch( _key ) {
				case 1: // statName
					statName = _input.ReadString();
					break;
				case 2: // valueRange
					valueRange = (FloatRange) _input.ReadObject( typeof(FloatRange) );
					break;
				case 3: // statValueText
					statValueText = _input.ReadString();
					break;
				default:
					_input.Skip();
					break;
			}
		}
	
		/// <summary>
		/// Each field is written only when set: empty strings and a null valueRange are left out,
		/// and on reading they then keep their initial empty or null value.
		/// </summary>
		public override void Write( ProtoOutput _output ) {
			if ( statName != string.Empty ) {
				_output.Write( 1, statName );
			}
			if ( valueRange != null ) {
				_output.Write( 2, valueRange );
			}
			if ( statValueText != string.Empty ) {
				_output.Write( 3, statValueText );
			}
		}
	}
}
