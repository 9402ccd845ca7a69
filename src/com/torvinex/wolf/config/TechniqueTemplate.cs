/*
 * Defines a combat technique's settings and its polymorphic binary encoding. Base fields use keys
 * 1 to 24 and 100, and each subclass adds one nested record under its own key from 80 to 86.
 * ReadAndCreate scans a record for that key to choose which class to build, then rewinds and reads
 * the whole record into it. Id fields are turned into config objects on demand through the
 * GameConfig database returned by GetDb.
 */
using System;
using System.ComponentModel;
using raksha;
using JsonFx.Json;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// Base class whose subclasses each claim one key from 80 to 86 for their nested record.
	/// </summary>
	public class TechniqueTemplate : RakshaItem, DerivedRakshaItem {
		
		/// <summary>
		/// Builds the right technique class for the record at the reader's position. Example: with
		/// keys 1, 4 and 83 in the record, keys 1 and 4 are skipped, 83 creates a TechniqueGunner,
		/// the reader is rewound, and ReadObject then fills both the base fields and the key-83
		/// record.
		/// </summary>
		public static TechniqueTemplate ReadAndCreate( ProtoInput _input ) {
			var _cp = _input.StartCheckPoint();
			TechniqueTemplate _value = null;
			// Stops as soon as a subclass key has been seen, without consuming its value, or when
			// ReadFieldHeader returns 0; other keys have their values skipped.
			while (_value == null) {
				var _key = _input.ReadFieldHeader();
				if (_key == 0) { break; }
				switch( _key ) {
					case 80:
						_value = new TechniqueAir();
						break;
					case 81:
						_value = new TechniqueScout();
						break;
					case 82:
						_value = new TechniqueWarrior();
						break;
					case 83:
						_value = new TechniqueGunner();
						break;
					case 84:
						_value = new TechniqueHealer();
						break;
					case 85:
						_value = new TechniqueSpawner();
						break;
					case 86:
						_value = new TechniqueMode();
						break;
					default:
						_input.Skip();
						break;
				}
			}
			// A record with no key from 80 to 86 becomes a plain TechniqueTemplate.
			if ( _value == null ) {
				_value = new TechniqueTemplate();
			}
			// Rewinding to the checkpoint is needed because the scan consumed the fields before
			// the subclass key; without it those base fields would be lost.
			_input.RestoreCheckpoint(_cp);
			_input.ReadObject( _value );
			return _value;
		}
		
		[DefaultValue("")]
		public String id = string.Empty; // 1

		[DefaultValue("")]
		public String changeForm_id = string.Empty; // 2

		[DefaultValue("")]
		public String abilityToCast_id = string.Empty; // 3

		[DefaultValue(0f)]
		public float techniqueRange; // 4

		[DefaultValue(0f)]
		public float moveSpeed; // 5

		[DefaultValue("")]
		public String name = string.Empty; // 6

		[DefaultValue("")]
		public String description = string.Empty; // 7

		[DefaultValue("")]
		public String icon_id = string.Empty; // 8

		[DefaultValue(0)]
		public int maxNumUses; // 9

		[DefaultValue(false)]
		public bool keepTargetAfterTechnique; // 10

		[DefaultValue(false)]
		public bool targetsLocation; // 11

		[DefaultValue(0)]
		public int techniqueCost; // 13

		public TechniqueLevelTemplate[] techniqueLevels = new TechniqueLevelTemplate[0]; // 14

		[DefaultValue("")]
		public String statName = string.Empty; // 15

		[DefaultValue(false)]
		public bool canTargetAllies; // 16

		[DefaultValue("")]
		public String dummyTarget_id = string.Empty; // 18

		[DefaultValue("")]
		public String abilityToPreCast_id = string.Empty; // 19

		[DefaultValue(0)]
		public int addedCost; // 20

		[DefaultValue(false)]
		public bool statIsDamagePercentage; // 21

		[DefaultValue(StatUnit.None)]
		public StatUnit statUnit; // 22

		[DefaultValue(false)]
		public bool disableAutoCastOnDefenceOutpost; // 23

		[DefaultValue(false)]
		public bool turnToFaceTarget; // 24

		/// <summary>
		/// Uses key 100, outside the 80 to 86 range held for subclass records.
		/// </summary>
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0]; // 100

		public TechniqueTemplate() : base() {
		}

		public TechniqueTemplate( RakshaRoot root ): base(root) {
		}

		#region Non serialized properties

		/// <summary>
		/// Like the other id-backed properties below, this fetches from GameConfig again whenever
		/// _IsPropertyDirty returns true for the cached object and its id, and otherwise returns
		/// the cache.
		/// </summary>
		FormChangeTemplate _changeForm;
		[JsonIgnore]
		public FormChangeTemplate changeForm { get {	
			if ( _IsPropertyDirty( _changeForm, changeForm_id ) ) { 
				_changeForm = GetDb<GameConfig>().GetFormChangeById(changeForm_id);
			}
			return _changeForm; 
		} }

		AbilityTemplate _abilityToCast;
		[JsonIgnore]
		public AbilityTemplate abilityToCast { get {	
			if ( _IsPropertyDirty( _abilityToCast, abilityToCast_id ) ) { 
				_abilityToCast = GetDb<GameConfig>().GetAbilityById(abilityToCast_id);
			}
			return _abilityToCast; 
		} }

		ScalingSprite _icon;
		[JsonIgnore]
		public ScalingSprite icon { get {	
			if ( _IsPropertyDirty( _icon, icon_id ) ) { 
				_icon = GetDb<GameConfig>().GetScalingSpriteById(icon_id);
			}
			return _icon; 
		} }

		TroopTemplate _dummyTarget;
		[JsonIgnore]
		public TroopTemplate dummyTarget { get {	
			if ( _IsPropertyDirty( _dummyTarget, dummyTarget_id ) ) { 
				_dummyTarget = GetDb<GameConfig>().GetTroopById(dummyTarget_id);
			}
			return _dummyTarget; 
		} }

		AbilityTemplate _abilityToPreCast;
		[JsonIgnore]
		public AbilityTemplate abilityToPreCast { get {	
			if ( _IsPropertyDirty( _abilityToPreCast, abilityToPreCast_id ) ) { 
				_abilityToPreCast = GetDb<GameConfig>().GetAbilityById(abilityToPreCast_id);
			}
			return _abilityToPreCast; 
		} }

		#endregion

		/// <summary>
		/// Keys 12 and 17 have no case and are skipped along with any unknown key.
		/// </summary>
		protected override void ReadKey( int _key, ProtoInput _input ) {
			switch( _key ) {
				case 1: // id
					id = _input.ReadString();
					break;
				case 2: // changeForm_id
					changeForm_id = _input.ReadString();
					break;
				case 3: // abilityToCast_id
					abilityToCast_id = _input.ReadString();
					break;
				case 4: // techniqueRange
					techniqueRange = _input.ReadFloat();
					break;
				case 5: // moveSpeed
					moveSpeed = _input.ReadFloat();
					break;
				case 6: // name
					name = _input.ReadString();
					break;
				case 7: // description
					description = _input.ReadString();
					break;
				case 8: // icon_id
					icon_id = _input.ReadString();
					break;
				case 9: // maxNumUses
					// The signed counts maxNumUses, techniqueCost and addedCost are read with
					// ReadIntZ and written with WriteZ.
					maxNumUses = _input.ReadIntZ();
					break;
				case 10: // keepTargetAfterTechnique
					keepTargetAfterTechnique = _input.ReadBool();
					break;
				case 11: // targetsLocation
					targetsLocation = _input.ReadBool();
					break;
				case 13: // techniqueCost
					techniqueCost = _input.ReadIntZ();
					break;
				case 14: // techniqueLevels
					techniqueLevels = (TechniqueLevelTemplate[]) _input.ReadObjects( typeof(TechniqueLevelTemplate) );
					break;
				case 15: // statName
					statName = _input.ReadString();
					break;
				case 16: // canTargetAllies
					canTargetAllies = _input.ReadBool();
					break;
				case 18: // dummyTarget_id
					dummyTarget_id = _input.ReadString();
					break;
				case 19: // abilityToPreCast_id
					abilityToPreCast_id = _input.ReadString();
					break;
				case 20: // addedCost
					addedCost = _input.ReadIntZ();
					break;
				case 21: // statIsDamagePercentage
					statIsDamagePercentage = _input.ReadBool();
					break;
				case 22: // statUnit
					// The enum is stored as its unsigned integer value, matching the uint cast in
					// Write.
					statUnit = (StatUnit)_input.ReadUint();
					break;
				case 23: // disableAutoCastOnDefenceOutpost
					disableAutoCastOnDefenceOutpost = _input.ReadBool();
					break;
				case 24: // turnToFaceTarget
					turnToFaceTarget = _input.ReadBool();
					break;
				// A subclass that handles its own record key intercepts it before calling here; in
				// any other case the nested record is read back into this object through this same
				// ReadKey.
				case 80:
					_input.ReadObject(this);
					break;
				case 81:
					_input.ReadObject(this);
					break;
				case 82:
					_input.ReadObject(this);
					break;
				case 83:
					_input.ReadObject(this);
					break;
				case 84:
					_input.ReadObject(this);
					break;
				case 85:
					_input.ReadObject(this);
					break;
				case 86:
					_input.ReadObject(this);
					break;
				case 100:
					extensions = (StringKeyStringValuePair[]) _input.ReadObjects( typeof(StringKeyStringValuePair) );
					break;
				default:
					_input.Skip();
					break;
			}
		}
	
		/// <summary>
		/// Subclasses call this first and then append their nested record, so base fields come
		/// before the subclass key. Every field is omitted when it holds its default: zero, false,
		/// an empty string, or a null array; an omitted field reads back as its initializer.
		/// </summary>
		public override void Write( ProtoOutput _output ) {
			if ( !string.IsNullOrEmpty( id ) ) {
				_output.Write( 1, id );
			}
			if ( !string.IsNullOrEmpty( changeForm_id ) ) {
				_output.Write( 2, changeForm_id );
			}
			if ( !string.IsNullOrEmpty( abilityToCast_id ) ) {
				_output.Write( 3, abilityToCast_id );
			}
			if ( techniqueRange != default(float) ) {
				_output.Write( 4, techniqueRange );
			}
			if ( moveSpeed != default(float) ) {
				_output.Write( 5, moveSpeed );
			}
			// name, description and statName are compared with string.Empty while the ids use
			// IsNullOrEmpty; either way an empty string is left out.
			if ( name != string.Empty ) {
				_output.Write( 6, name );
			}
			if ( description != string.Empty ) {
				_output.Write( 7, description );
			}
			if ( !string.IsNullOrEmpty( icon_id ) ) {
				_output.Write( 8, icon_id );
			}
			if ( maxNumUses != default(int) ) {
				_output.WriteZ( 9, maxNumUses );
			}
			if ( keepTargetAfterTechnique != default(bool) ) {
				_output.Write( 10, keepTargetAfterTechnique );
			}
			if ( targetsLocation != default(bool) ) {
				_output.Write( 11, targetsLocation );
			}
			if ( techniqueCost != default(int) ) {
				_output.WriteZ( 13, techniqueCost );
			}
			if ( techniqueLevels != null ) {
				_output.Write( 14, techniqueLevels );
			}
			if ( statName != string.Empty ) {
				_output.Write( 15, statName );
			}
			if ( canTargetAllies != default(bool) ) {
				_output.Write( 16, canTargetAllies );
			}
			if ( !string.IsNullOrEmpty( dummyTarget_id ) ) {
				_output.Write( 18, dummyTarget_id );
			}
			if ( !string.IsNullOrEmpty( abilityToPreCast_id ) ) {
				_output.Write( 19, abilityToPreCast_id );
			}
			if ( addedCost != default(int) ) {
				_output.WriteZ( 20, addedCost );
			}
			if ( statIsDamagePercentage != default(bool) ) {
				_output.Write( 21, statIsDamagePercentage );
			}
			// Compared as int so a zero enum value, the value an unset enum field holds, is
			// omitted.
			if ( (int)statUnit != default(int) ) {
				_output.Write( 22, (uint)statUnit );
			}
			if ( disableAutoCastOnDefenceOutpost != default(bool) ) {
				_output.Write( 23, disableAutoCastOnDefenceOutpost );
			}
			if ( turnToFaceTarget != default(bool) ) {
				_output.Write( 24, turnToFaceTarget );
			}
			if ( extensions != null ) {
				_output.Write( 100, extensions );
			}
		}
	}
}
