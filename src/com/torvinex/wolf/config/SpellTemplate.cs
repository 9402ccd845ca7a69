/*
 * Stores one spell's configuration and converts it to and from a keyed binary stream, each field
 * tagged by the number in its trailing comment. The base class hands ReadKey one key at a time
 * with the reader on that field's value, and Write emits the fields in key order. Three
 * properties, kept out of JSON, turn stored ids into objects fetched from the GameConfig database
 * returned by GetDb, caching each result in a private field.
 */
using System;
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config {
	public class SpellTemplate : RakshaItem {
		
		public String id = string.Empty; // 1

		public String[] abilities_id = new String[0]; // 3

		[DefaultValue(0)]
		public int mana; // 2

		[DefaultValue("")]
		public String name = string.Empty; // 4

		[DefaultValue("")]
		public String uiImage_id = string.Empty; // 5

		public SpellLevel[] levels = new SpellLevel[0]; // 6

		public String[] tags = new String[0]; // 7

		[DefaultValue("")]
		public String flavourText = string.Empty; // 8

		[DefaultValue("")]
		public String detailText = string.Empty; // 9

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0]; // 10

		public DamageInfo[] displayDamages = new DamageInfo[0]; // 11

		public float[] displayDurations = new float[0]; // 12

		[DefaultValue("")]
		public String precastEffect_id = string.Empty; // 15

		[DefaultValue(false)]
		public bool pickOneRandomAbility; // 16

		public SpellTemplate() : base() {
		}

		public SpellTemplate( RakshaRoot root ): base(root) {
		}

		#region Non serialized properties

		AbilityTemplate[] _abilities;
		[JsonIgnore]
		public AbilityTemplate[] abilities { get {	
			// Filled on the first read only; once non-null the cached array is returned as is, so
			// a later change to abilities_id is not reflected, unlike the two asset properties
			// that check their id.
			if ( _abilities == null ) {
				_abilities = GetDb<GameConfig>().GetAbilitiesList(abilities_id);
			}
			return _abilities; 
		} }

		UnityAsset _uiImage;
		[JsonIgnore]
		public UnityAsset uiImage { get {	
			// The asset is looked up again whenever _IsPropertyDirty returns true for the cached
			// value and uiImage_id; otherwise the cached one is returned.
			if ( _IsPropertyDirty( _uiImage, uiImage_id ) ) { 
				_uiImage = GetDb<GameConfig>().GetUnityAssetById(uiImage_id);
			}
			return _uiImage; 
		} }

		UnityAsset _precastEffect;
		[JsonIgnore]
		public UnityAsset precastEffect { get {	
			if ( _IsPropertyDirty( _precastEffect, precastEffect_id ) ) { 
				_precastEffect = GetDb<GameConfig>().GetUnityAssetById(precastEffect_id);
			}
			return _precastEffect; 
		} }

		#endregion

		/// <summary>
		/// Keys 13 and 14 have no case and, like any unknown key, go to Skip so the reader moves
		/// past that value to the next field.
		/// </summary>
		protected override void ReadKey( int _key, ProtoInput _input ) {
			switch( _key ) {
				case 1: // id
					id = _input.ReadString();
					break;
				case 2: // mana
					// Read with ReadIntZ, the counterpart of the WriteZ call Write uses for key 2.
					mana = _input.ReadIntZ();
					break;
				case 3: // abilities_id
					abilities_id = _input.ReadStrings();
					break;
				case 4: // name
					name = _input.ReadString();
					break;
				case 5: // uiImage_id
					uiImage_id = _input.ReadString();
					break;
				case 6: // levels
					levels = (SpellLevel[]) _input.ReadObjects( typeof(SpellLevel) );
					break;
				case 7: // tags
					tags = _input.ReadStrings();
					break;
				case 8: // flavourText
					flavourText = _input.ReadString();
					break;
				case 9: // detailText
					detailText = _input.ReadString();
					break;
				case 10: // extensions
					extensions = (StringKeyStringValuePair[]) _input.ReadObjects( typeof(StringKeyStringValuePair) );
					break;
				case 11: // displayDamages
					displayDamages = (DamageInfo[]) _input.ReadObjects( typeof(DamageInfo) );
					break;
				case 12: // displayDurations
					displayDurations = _input.ReadFloats();
					break;
				case 15: // precastEffect_id
					precastEffect_id = _input.ReadString();
					break;
				case 16: // pickOneRandomAbility
					pickOneRandomAbility = _input.ReadBool();
					break;
				default:
					_input.Skip();
					break;
			}
		}
	
		/// <summary>
		/// id, abilities_id, tags and displayDurations are passed to the writer every time; the
		/// rest are left out when they equal zero, false, an empty string or null. A field left out
		/// is never read back, so it keeps its initializer, which equals the value that was
		/// skipped.
		/// </summary>
		public override void Write( ProtoOutput _output ) {
			_output.Write( 1, id );
			if ( mana != default(int) ) {
				_output.WriteZ( 2, mana );
			}
			_output.Write( 3, abilities_id );
			if ( name != string.Empty ) {
				_output.Write( 4, name );
			}
			if ( !string.IsNullOrEmpty( uiImage_id ) ) {
				_output.Write( 5, uiImage_id );
			}
			if ( levels != null ) {
				_output.Write( 6, levels );
			}
			_output.Write( 7, tags );
			if ( flavourText != string.Empty ) {
				_output.Write( 8, flavourText );
			}
			if ( detailText != string.Empty ) {
				_output.Write( 9, detailText );
			}
			if ( extensions != null ) {
				_output.Write( 10, extensions );
			}
			if ( displayDamages != null ) {
				_output.Write( 11, displayDamages );
			}
			_output.Write( 12, displayDurations );
			if ( !string.IsNullOrEmpty( precastEffect_id ) ) {
				_output.Write( 15, precastEffect_id );
			}
			if ( pickOneRandomAbility != default(bool) ) {
				_output.Write( 16, pickOneRandomAbility );
			}
		}
	}
}
