/*
 * Holds one troop's identity data from game configuration: display text, sort order, scale and
 * timing values, model types, effect arrays, and string ids that point at other config records.
 * ReadKey fills the public fields from a keyed binary stream one key at a time. Write emits them
 * back under the same keys and leaves out values equal to their field initializers. The public
 * properties turn each stored id into the referenced object by looking it up in the GameConfig
 * database returned by GetDb, and keep the result in a private cache field. Only the ids are
 * stored and serialized; the resolved objects are derived on demand.
 */
using raksha;
using JsonFx.Json;
using System.ComponentModel;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// Each reference is a private cache field paired with a public *_id string. Only the string is
	/// read and written, so changing a reference means changing its id.
	/// </summary>
	public class TroopIdentityTemplate : RakshaItem
	{
		[DefaultValue("")]
		public string id = string.Empty;
		/// <summary>
		/// Cache for the defensiveRangedAbility property. ReadKey and Write never touch it, so it
		/// starts null and is filled when the property is first read.
		/// </summary>
		private AbilityTemplate _defensiveRangedAbility;
		[DefaultValue("")]
		public string defensiveRangedAbility_id = string.Empty;
		private CanvasVehicleFormTemplate _canvasVehicleBehaviour;
		[DefaultValue("")]
		public string canvasVehicleBehaviour_id = string.Empty;
		private TroopPersonalityTemplate _personality;
		[DefaultValue("")]
		public string personality_id = string.Empty;
		private UnityAsset _portraitSprite;
		[DefaultValue("")]
		public string portraitSprite_id = string.Empty;
		private EntityCommonTemplate _entityCommon;
		[DefaultValue("")]
		public string entityCommon_id = string.Empty;
		/// <summary>
		/// Written only when it is not exactly 0f. When the key is left out, a read keeps this
		/// initializer, so the initializer and the value Write skips must match.
		/// </summary>
		[DefaultValue(0f)]
		public float flightHeight = 0f;
		private UnityAsset _deployFx;
		[DefaultValue("")]
		public string deployFx_id = string.Empty;
		private UnityAsset _spawnFx;
		[DefaultValue("")]
		public string spawnFx_id = string.Empty;
		/// <summary>
		/// Starts as an empty array rather than null, so Write emits key 10 even when no
		/// transitions are set. Only a null array leaves the key out.
		/// </summary>
		public AnimationTransition[] uiDetailAnimations = new AnimationTransition[]{};
		private TroopView _view;
		[DefaultValue("")]
		public string view_id = string.Empty;
		private EntranceTemplate _entrance;
		[DefaultValue("")]
		public string entrance_id = string.Empty;
		[DefaultValue("")]
		public string backstoryParagraph = string.Empty;
		private VFXSetTemplate _mainVFXSet;
		[DefaultValue("")]
		public string mainVFXSet_id = string.Empty;
		private VFXSetTemplate _altVFXSet;
		[DefaultValue("")]
		public string altVFXSet_id = string.Empty;
		[DefaultValue("")]
		public string name = string.Empty;
		[DefaultValue("")]
		public string description = string.Empty;
		[DefaultValue(0)]
		public int sortOrder = 0;
		private TroopAnimationGroup _commonAnimationGroup;
		[DefaultValue("")]
		public string commonAnimationGroup_id = string.Empty;
		private SpaceshipRoom _troopSpaceshipRoom;
		[DefaultValue("")]
		public string troopSpaceshipRoom_id = string.Empty;
		private TroopClass _troopClass;
		[DefaultValue("")]
		public string troopClass_id = string.Empty;
		private FactionConfig _faction;
		[DefaultValue("")]
		public string faction_id = string.Empty;
		private TroopReactionAnimationGroup _troopOnTroopReactionAnimationGroup;
		[DefaultValue("")]
		public string troopOnTroopReactionAnimationGroup_id = string.Empty;
		/// <summary>
		/// This scale and the four transform lengths below default to 1f, and Write skips them only
		/// at exactly 1f. For example, a scale of 1.0 is not written and reads back as 1f from this
		/// initializer.
		/// </summary>
		[DefaultValue(1f)]
		public float ui3DPortraitScale = 1f;
		[DefaultValue(1f)]
		public float transformToMainAnimationLength = 1f;
		[DefaultValue(1f)]
		public float transformToAltAnimationLength = 1f;
		[DefaultValue(1f)]
		public float transformToMainHeroAnimationLength = 1;
		[DefaultValue(1f)]
		public float transformToAltHeroAnimationLength = 1f;
		public StringKeyUnityAssetValuePair[] deploySFX = new StringKeyUnityAssetValuePair[]{};
		[DefaultValue("")]
		public string descriptionLong = string.Empty;
		/// <summary>
		/// Stored as an enum but serialized as its unsigned numeric value. Write leaves it out when
		/// that value is 0, which matches the initializer.
		/// </summary>
		[DefaultValue(TroopModelType.Unknown)]
		public TroopModelType mainModelType = 0;
		[DefaultValue(TroopModelType.Unknown)]
		public TroopModelType altModelType = 0;
		[DefaultValue(false)]
		public bool noBanking = false;
		/// <summary>
		/// Free-form string pairs, read and written under key 100 on both sides.
		/// </summary>
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[]{};
		public TroopIdentityTemplate() : base()
		{
		}

		public TroopIdentityTemplate( RakshaRoot root ) : base(root)
		{
		}

		/// <summary>
		/// JsonIgnore keeps the resolved object out of JSON, so only defensiveRangedAbility_id is
		/// serialized. The getter passes the cached object and the current id to the base's
		/// _IsPropertyDirty. When that reports dirty, the ability is fetched from GameConfig by id
		/// and cached; otherwise the cached value is returned. Every reference property below
		/// follows this pattern with its own lookup method.
		/// </summary>
		[JsonIgnore]
		public AbilityTemplate defensiveRangedAbility
		{
			get
			{
				if ( _IsPropertyDirty( _defensiveRangedAbility, defensiveRangedAbility_id ) )
				{
					_defensiveRangedAbility = GetDb<GameConfig>().GetAbilityById( defensiveRangedAbility_id );
				}
				return _defensiveRangedAbility;
			}
		}

		[JsonIgnore]
		public CanvasVehicleFormTemplate canvasVehicleBehaviour
		{
			get
			{
				if ( _IsPropertyDirty( _canvasVehicleBehaviour, canvasVehicleBehaviour_id ) )
				{
					_canvasVehicleBehaviour = GetDb<GameConfig>().GetCanvasVehicleTemplateById( canvasVehicleBehaviour_id );
				}
				return _canvasVehicleBehaviour;
			}
		}

		[JsonIgnore]
		public TroopPersonalityTemplate personality
		{
			get
			{
				if ( _IsPropertyDirty( _personality, personality_id ) )
				{
					_personality = GetDb<GameConfig>().GetTroopPersonalityById( personality_id );
				}
				return _personality;
			}
		}

		/// <summary>
		/// portraitSprite, deployFx and spawnFx all resolve through GetUnityAssetById and differ
		/// only in the id they pass.
		/// </summary>
		[JsonIgnore]
		public UnityAsset portraitSprite
		{
			get
			{
				if ( _IsPropertyDirty( _portraitSprite, portraitSprite_id ) )
				{
					_portraitSprite = GetDb<GameConfig>().GetUnityAssetById( portraitSprite_id );
				}
				return _portraitSprite;
			}
		}

		[JsonIgnore]
		public EntityCommonTemplate entityCommon
		{
			get
			{
				if ( _IsPropertyDirty( _entityCommon, entityCommon_id ) )
				{
					_entityCommon = GetDb<GameConfig>().GetEntityCommonTemplateById( entityCommon_id );
				}
				return _entityCommon;
			}
		}

		[JsonIgnore]
		public UnityAsset deployFx
		{
			get
			{
				if ( _IsPropertyDirty( _deployFx, deployFx_id ) )
				{
					_deployFx = GetDb<GameConfig>().GetUnityAssetById( deployFx_id );
				}
				return _deployFx;
			}
		}

		[JsonIgnore]
		public UnityAsset spawnFx
		{
			get
			{
				if ( _IsPropertyDirty( _spawnFx, spawnFx_id ) )
				{
					_spawnFx = GetDb<GameConfig>().GetUnityAssetById( spawnFx_id );
				}
				return _spawnFx;
			}
		}

		[JsonIgnore]
		public TroopView view
		{
			get
			{
				if ( _IsPropertyDirty( _view, view_id ) )
				{
					_view = GetDb<GameConfig>().GetTroopViewById( view_id );
				}
				return _view;
			}
		}

		[JsonIgnore]
		public EntranceTemplate entrance
		{
			get
			{
				if ( _IsPropertyDirty( _entrance, entrance_id ) )
				{
					_entrance = GetDb<GameConfig>().GetEntranceTemplateById( entrance_id );
				}
				return _entrance;
			}
		}

		/// <summary>
		/// mainVFXSet and altVFXSet share the same type and lookup. Each keeps its own cache, so
		/// the two ids resolve independently.
		/// </summary>
		[JsonIgnore]
		public VFXSetTemplate mainVFXSet
		{
			get
			{
				if ( _IsPropertyDirty( _mainVFXSet, mainVFXSet_id ) )
				{
					_mainVFXSet = GetDb<GameConfig>().GetVfxSetTemplateById( mainVFXSet_id );
				}
				return _mainVFXSet;
			}
		}

		[JsonIgnore]
		public VFXSetTemplate altVFXSet
		{
			get
			{
				if ( _IsPropertyDirty( _altVFXSet, altVFXSet_id ) )
				{
					_altVFXSet = GetDb<GameConfig>().GetVfxSetTemplateById( altVFXSet_id );
				}
				return _altVFXSet;
			}
		}

		[JsonIgnore]
		public TroopAnimationGroup commonAnimationGroup
		{
			get
			{
				if ( _IsPropertyDirty( _commonAnimationGroup, commonAnimationGroup_id ) )
				{
					_commonAnimationGroup = GetDb<GameConfig>().GetTroopAnimationGroupById( commonAnimationGroup_id );
				}
				return _commonAnimationGroup;
			}
		}

		[JsonIgnore]
		public SpaceshipRoom troopSpaceshipRoom
		{
			get
			{
				if ( _IsPropertyDirty( _troopSpaceshipRoom, troopSpaceshipRoom_id ) )
				{
					_troopSpaceshipRoom = GetDb<GameConfig>().GetSpaceshipRoomById( troopSpaceshipRoom_id );
				}
				return _troopSpaceshipRoom;
			}
		}

		[JsonIgnore]
		public TroopClass troopClass
		{
			get
			{
				if ( _IsPropertyDirty( _troopClass, troopClass_id ) )
				{
					_troopClass = GetDb<GameConfig>().GetTroopClasseById( troopClass_id );
				}
				return _troopClass;
			}
		}
		[JsonIgnore]
		public FactionConfig faction
		{
			get
			{
				if ( _IsPropertyDirty( _faction, faction_id ) )
				{
					_faction = GetDb<GameConfig>().GetFactionConfigById( faction_id );
				}
				return _faction;
			}
		}
		[JsonIgnore]
		public TroopReactionAnimationGroup troopOnTroopReactionAnimationGroup
		{
			get
			{
				if ( _IsPropertyDirty( _troopOnTroopReactionAnimationGroup, troopOnTroopReactionAnimationGroup_id ) )
				{
					_troopOnTroopReactionAnimationGroup = GetDb<GameConfig>().GetTroopReactionAnimationGroupById( troopOnTroopReactionAnimationGroup_id );
				}
				return _troopOnTroopReactionAnimationGroup;
			}
		}

		/// <summary>
		/// Called with one field key at a time, and each case overwrites only its own field. Keys
		/// absent from the stream leave their initializer values in place, and a repeated key keeps
		/// the last value read.
		/// </summary>
		protected override void ReadKey( int _key, ProtoInput _input )
		{
			// There is no case for key 23, so a key 23 field falls through to the default branch
			// like any unknown key.
			switch ( _key )
			{
				case 1:
					id = _input.ReadString();
					break;
				case 2:
					defensiveRangedAbility_id = _input.ReadString();
					break;
				case 3:
					canvasVehicleBehaviour_id = _input.ReadString();
					break;
				case 4:
					personality_id = _input.ReadString();
					break;
				case 5:
					portraitSprite_id = _input.ReadString();
					break;
				case 6:
					entityCommon_id = _input.ReadString();
					break;
				case 7:
					flightHeight = _input.ReadFloat();
					break;
				case 8:
					deployFx_id = _input.ReadString();
					break;
				case 9:
					spawnFx_id = _input.ReadString();
					break;
				case 10:
					// Array fields are replaced wholesale by ReadObjects for the given element
					// type. The cast matches the declared field type.
					uiDetailAnimations = (AnimationTransition[])_input.ReadObjects( typeof(AnimationTransition) );
					break;
				case 11:
					view_id = _input.ReadString();
					break;
				case 12:
					entrance_id = _input.ReadString();
					break;
				case 13:
					backstoryParagraph = _input.ReadString();
					break;
				case 14:
					mainVFXSet_id = _input.ReadString();
					break;
				case 15:
					altVFXSet_id = _input.ReadString();
					break;
				case 16:
					name = _input.ReadString();
					break;
				case 17:
					description = _input.ReadString();
					break;
				case 18:
					// ReadIntZ pairs with WriteZ in Write. Both sides must change together, or the
					// stored integer is decoded differently.
					sortOrder = _input.ReadIntZ();
					break;
				case 19:
					commonAnimationGroup_id = _input.ReadString();
					break;
				case 20:
					troopSpaceshipRoom_id = _input.ReadString();
					break;
				case 21:
					troopClass_id = _input.ReadString();
					break;
				case 22:
					faction_id = _input.ReadString();
					break;
				case 24:
					troopOnTroopReactionAnimationGroup_id = _input.ReadString();
					break;
				case 25:
					ui3DPortraitScale = _input.ReadFloat();
					break;
				case 26:
					transformToMainAnimationLength = _input.ReadFloat();
					break;
				case 27:
					transformToAltAnimationLength = _input.ReadFloat();
					break;
				case 28:
					transformToMainHeroAnimationLength = _input.ReadFloat();
					break;
				case 29:
					transformToAltHeroAnimationLength = _input.ReadFloat();
					break;
				case 30:
					deploySFX = (StringKeyUnityAssetValuePair[])_input.ReadObjects( typeof(StringKeyUnityAssetValuePair) );
					break;
				case 31:
					descriptionLong = _input.ReadString();
					break;
				case 32:
					// The unsigned value is cast straight to the enum with no range check, so a
					// number with no named member is kept as it is.
					mainModelType = (TroopModelType)_input.ReadUint();
					break;
				case 33:
					altModelType = (TroopModelType)_input.ReadUint();
					break;
				case 34:
					noBanking = _input.ReadBool();
					break;
				case 100:
					extensions = (StringKeyStringValuePair[])_input.ReadObjects( typeof(StringKeyStringValuePair) );
					break;
				// Unknown keys are skipped rather than rejected, so data carrying extra keys still
				// loads.
				default:
					_input.Skip();
					break;
			}
		}

		/// <summary>
		/// Writes each field under the key ReadKey expects, in ascending key order. Values equal to
		/// their initializers are left out, so reading the output restores them.
		/// </summary>
		public override void Write( ProtoOutput _output )
		{
			// Id strings are tested with IsNullOrEmpty, so both null and empty ids are left out.
			if ( !string.IsNullOrEmpty( id ) )
			{
				_output.Write( 1, id );
			}
			if ( !string.IsNullOrEmpty( defensiveRangedAbility_id ))
			{
				_output.Write( 2, defensiveRangedAbility_id );
			}
			if ( !string.IsNullOrEmpty( canvasVehicleBehaviour_id ))
			{
				_output.Write( 3, canvasVehicleBehaviour_id );
			}
			if ( !string.IsNullOrEmpty( personality_id ))
			{
				_output.Write( 4, personality_id );
			}
			if ( !string.IsNullOrEmpty( portraitSprite_id ))
			{
				_output.Write( 5, portraitSprite_id );
			}
			if ( !string.IsNullOrEmpty( entityCommon_id ))
			{
				_output.Write( 6, entityCommon_id );
			}
			if ( flightHeight != 0f )
			{
				_output.Write( 7, flightHeight );
			}
			if ( !string.IsNullOrEmpty( deployFx_id ))
			{
				_output.Write( 8, deployFx_id );
			}
			if ( !string.IsNullOrEmpty( spawnFx_id ))
			{
				_output.Write( 9, spawnFx_id );
			}
			if ( uiDetailAnimations != null )
			{
				_output.Write( 10, uiDetailAnimations );
			}
			if ( !string.IsNullOrEmpty( view_id ))
			{
				_output.Write( 11, view_id );
			}
			if ( !string.IsNullOrEmpty( entrance_id ))
			{
				_output.Write( 12, entrance_id );
			}
			// This field, name, description and descriptionLong are compared against string.Empty.
			// Only the empty string is skipped, and a null value is passed on to Write.
			if ( backstoryParagraph != string.Empty )
			{
				_output.Write( 13, backstoryParagraph );
			}
			if ( !string.IsNullOrEmpty( mainVFXSet_id ))
			{
				_output.Write( 14, mainVFXSet_id );
			}
			if ( !string.IsNullOrEmpty( altVFXSet_id ))
			{
				_output.Write( 15, altVFXSet_id );
			}
			if ( name != string.Empty )
			{
				_output.Write( 16, name );
			}
			if ( description != string.Empty )
			{
				_output.Write( 17, description );
			}
			if ( sortOrder != 0 )
			{
				_output.WriteZ( 18, sortOrder );
			}
			if ( !string.IsNullOrEmpty( commonAnimationGroup_id ))
			{
				_output.Write( 19, commonAnimationGroup_id );
			}
			if ( !string.IsNullOrEmpty( troopSpaceshipRoom_id ))
			{
				_output.Write( 20, troopSpaceshipRoom_id );
			}
			if ( !string.IsNullOrEmpty( troopClass_id ))
			{
				_output.Write( 21, troopClass_id );
			}
			if ( !string.IsNullOrEmpty( faction_id ))
			{
				_output.Write( 22, faction_id );
			}
			if ( !string.IsNullOrEmpty( troopOnTroopReactionAnimationGroup_id ))
			{
				_output.Write( 24, troopOnTroopReactionAnimationGroup_id );
			}
			if ( ui3DPortraitScale != 1f )
			{
				_output.Write( 25, ui3DPortraitScale );
			}
			if ( transformToMainAnimationLength != 1f )
			{
				_output.Write( 26, transformToMainAnimationLength );
			}
			if ( transformToAltAnimationLength != 1f )
			{
				_output.Write( 27, transformToAltAnimationLength );
			}
			if ( transformToMainHeroAnimationLength != 1f )
			{
				_output.Write( 28, transformToMainHeroAnimationLength );
			}
			if ( transformToAltHeroAnimationLength != 1f )
			{
				_output.Write( 29, transformToAltHeroAnimationLength );
			}
			if ( deploySFX != null )
			{
				_output.Write( 30, deploySFX );
			}
			if ( descriptionLong != string.Empty )
			{
				_output.Write( 31, descriptionLong );
			}
			// Casts to uint to match the ReadUint used for key 32 in ReadKey.
			if ( mainModelType != 0 )
			{
				_output.Write( 32, (uint)mainModelType );
			}
			if ( altModelType != 0 )
			{
				_output.Write( 33, (uint)altModelType );
			}
			// Only true is written. False is the initializer and is restored when the key is
			// absent.
			if ( noBanking != false )
			{
				_output.Write( 34, noBanking );
			}
			// Written whenever the array is non-null, including the empty-array initializer.
			if ( extensions != null )
			{
				_output.Write( 100, extensions );
			}
		}
	}
}
