using System;
using System.ComponentModel;
using System.Linq;
using JsonFx.Json;
using raksha;
using UnityEngine;
using Object = System.Object;

namespace com.torvinex.wolf.config
{
/**
based on com.torvinex.wolf.config::BattleDifficultyTemplate
*/
// DifficultyTemplateBase_fields
	public partial class BattleDifficultyTemplate : RakshaItem
	{

		/** Id */
		public String id = string.Empty;
		/** Human-readable name of this instance. Whenever possible, include the currency symbol "c" in the string so it localizes correctly by setting it to "{0:cv}"." */
		[DefaultValue("")]
		public String name = string.Empty;
		/** Hex colour code of the particle colouring required for BombRunners to participate in this difficulty */		
		[DefaultValue("")]
		public String colour = string.Empty;
		/** minimum zone power as fraction of user power for this difficulty to be available */
		[DefaultValue(0f)]
		public float minZoneRelativePower;
		/** maximum zone power as fraction of user power for this difficulty to be available */
		[DefaultValue(0f)]
		public float maxZoneRelativePower;
	// extension_fields
		/** PROTO directive extension 200: game_object="true". Please refer to Raksha documentation. */
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];		
		// constructor
		public BattleDifficultyTemplate() {}
		
		public BattleDifficultyTemplate(RakshaRoot root) : base(root) {}
		
		// reader
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
		// basic_cases_in
				case 1: id = _input.ReadString(); break;
				case 2: name = _input.ReadString(); break;
				case 3: colour = _input.ReadString(); break;
				case 4: minZoneRelativePower = _input.ReadFloat(); break;
				case 5: maxZoneRelativePower = _input.ReadFloat(); break;
		// extension_cases_in
				case 200: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			// Unknown tags are skipped rather than rejected, so data carrying fields this class
			// does not know still loads.
			default:
				    _input.Skip(); break;
			}
		}
			
		// writer
		/// <summary>
		/// Writes BattleDifficultyTemplate fields to the specified output stream.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			// id is written even when empty, unlike the optional fields below. BeamTemplate and
			// the building classes skip an empty id.
			_output.Write( 1, id );
			// In C#, != on strings compares by value, so an empty name is omitted just as the
			// IsNullOrEmpty check omits an empty colour.
			if(name != string.Empty) _output.Write( 2, name );
			if(!string.IsNullOrEmpty(colour)) _output.Write( 3, colour );
			// Fields equal to their default are omitted. On read an absent field keeps its
			// initializer, so a round trip gives back 0.
			if(minZoneRelativePower != default(float)) _output.Write( 4, minZoneRelativePower );
			if(maxZoneRelativePower != default(float)) _output.Write( 5, maxZoneRelativePower );
		// extensions_output
			if(extensions != null) _output.Write(200, extensions);
		}
	}

/**
based on com.torvinex.wolf.config::BattleZoneTemplate
*/
// ZoneTemplateBase_fields
	public partial class BattleZoneTemplate : RakshaItem
	{
		/** Order of item in lists where applicable */
		[DefaultValue(0)]
		public int sortOrder;
		/** Maximum honor this battle zone can award */		
		[DefaultValue(0)]
		public int honorCap;
		/** Min to max power of this zone */
		[DefaultValue(null)]
		public IntRange powerRange;
		public ResourceRange[] resourceCaps = new ResourceRange[0];
/* <summary>
		based on com.torvinex.wolf.config::BattleZoneTemplate
	</summary>
 */
		[JsonIgnore]
		public RequirementTemplate requirements {
			get {
				// The lookup runs only when _IsPropertyDirty reports that the cached value and
				// requirements_id are out of step. Otherwise the cached object is returned without
				// touching GameConfig. The other single-id getters follow the same pattern.
				if (_IsPropertyDirty(_requirements, requirements_id)) {
					_requirements = GetDb<GameConfig>().GetRequirementById(requirements_id);
				}
				return _requirements;
			}
		}
		/** Foreign key to com.torvinex.wolf.config::battle_zone_requirements */
		[DefaultValue("")]
		public String requirements_id = string.Empty;
		private RequirementTemplate _requirements;
		public BaseReward[] rewards = new BaseReward[0];
		/** Multiplies the scale of each possible experience award. */
		[DefaultValue(0f)]
		public float xpMultiplier;
		/** Human-readable name of this instance. Whenever possible, include the currency symbol "c" in the string so it localizes correctly by setting it to "{0:cv}"." */
		[DefaultValue("")]
		public String name = string.Empty;
		/** Relative map position of this battle zone button. */
		[DefaultValue(null)]
		public Vector2f mapPosition;
		/** Id */
		public string id = string.Empty;		
		// base_fields
// UiTemplateBase_fields
// ButtonMappingTemplateBase_fields
		[JsonIgnore]
		public UnityAsset buttonPrefab {
			get {
				if (_IsPropertyDirty(_buttonPrefab, buttonPrefab_id)) {
					_buttonPrefab = GetDb<GameConfig>().GetUnityAssetById(buttonPrefab_id);
				}
				return _buttonPrefab;
			}
		}
		/** Foreign key to com.torvinex.wolf.config::unity_asset */
		[DefaultValue("")]
		public String buttonPrefab_id = string.Empty;
		private UnityAsset _buttonPrefab;
		[JsonIgnore]
		public RequirementTemplate showRequirements {
			get {
				if (_IsPropertyDirty(_showRequirements, showRequirements_id)) {
					_showRequirements = GetDb<GameConfig>().GetRequirementById(showRequirements_id);
				}
				return _showRequirements;
			}
		}
		/** Foreign key to com.torvinex.wolf.config::battle_zone_requirements */
		[DefaultValue("")]
		public String showRequirements_id = string.Empty;
		private RequirementTemplate _showRequirements;
		/** Minimum user level required to play this battle zone */		
		[DefaultValue(0)]
		public int level;
		/** amount of war material and coins required to start this battle in the battle mode screen */
		[DefaultValue(null)]
		public Resource battleCost;
		public FactionScalingSprite[] uiImageByFaction = new FactionScalingSprite[0];			
		[JsonIgnore]
		public TroopUpgradePath[] sparkAvailable {
			get {
				// The result is cached after the first non-null lookup. A later change to
				// sparkAvailable_id, including one made by ReadKey after an early access, is not
				// seen by this getter. A null lookup result is retried on the next access.
				if (_sparkAvailable == null) {
					_sparkAvailable = GetDb<GameConfig>().GetTroopUpgradePathsList(sparkAvailable_id);
				}
				return _sparkAvailable;
			}
		}
		/** Foreign keys list to com.torvinex.wolf.config::troop_upgrades */
		public string[] sparkAvailable_id = new string[0];
		private TroopUpgradePath[] _sparkAvailable;
	// badge_fields
		/** Desired win percentage we expect for this battle. */
		[DefaultValue(null)]
		public FloatRange desiredWinPercentageRange;
		/** Probability of winning checker should be less that this. That is 1-2x sigma. */
		[DefaultValue(0f)]
		public float winPercentageDeviation;
		/** Desired win percentage we expect for this battle. */
		[DefaultValue(0f)]
		public float desiredWinPercentage;
		/** Score ranges by different factions */
		[DefaultValue(null)]
		public IntRange scoreRange;
	// extension_fields
		/** PROTO directive extension 200: game_object="true". Please refer to Raksha documentation. */
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];		
		// constructor
		public BattleZoneTemplate() {}
		
		public BattleZoneTemplate(RakshaRoot root) : base(root) {}
		
		// reader
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
		// basic_cases_in
				case 1: id = _input.ReadString(); break;
				case 2: sortOrder = _input.ReadIntZ(); break;
				case 3: honorCap = _input.ReadIntZ(); break;
				case 4: powerRange = (IntRange)_input.ReadObject(typeof(IntRange)); break;
				// Tag numbers, not declaration order, define the wire layout. desiredWinPercentage
				// is tag 5 even though it is declared among the badge fields. Tags 12 and 17 are
				// unused and go to Skip.
				case 5: desiredWinPercentage = _input.ReadFloat(); break;
				case 6: resourceCaps = (ResourceRange[])_input.ReadObjects(typeof(ResourceRange)); break;
				case 7: requirements_id = _input.ReadString(); break;
				// Each reward element is created through BaseReward.ReadAndCreate instead of by
				// constructing the declared type directly.
				case 8: rewards = (BaseReward[])_input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate); break;
				case 9: xpMultiplier = _input.ReadFloat(); break;
				case 10: name = _input.ReadString(); break;
				case 11: mapPosition = (Vector2f)_input.ReadObject(typeof(Vector2f)); break;
			// ui_template_mapings_in
				case 13: buttonPrefab_id = _input.ReadString(); break;
			// ui_templates_required_in
				case 14: showRequirements_id = _input.ReadString(); break;
			// accept_multipliers_in
		// extended_in
				case 15: level = _input.ReadIntZ(); break;
				case 16: battleCost = (Resource)_input.ReadObject(typeof(Resource)); break;
				case 18: uiImageByFaction = (FactionScalingSprite[])_input.ReadObjects(typeof(FactionScalingSprite)); break;
				case 19: sparkAvailable_id = _input.ReadStrings(); break;
	// badge_cases_in
				case 20: desiredWinPercentageRange = (FloatRange)_input.ReadObject(typeof(FloatRange)); break;
				case 21: winPercentageDeviation = _input.ReadFloat(); break;
				case 22: scoreRange = (IntRange)_input.ReadObject(typeof(IntRange)); break;
		// extension_cases_in
				case 200: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default:
				    _input.Skip(); break;
			}
		}
			
		// writer
		/// <summary>
		/// Writes BattleZoneTemplate fields to the specified output stream.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			_output.Write( 1, id );
			// This field is written with WriteZ and read with ReadIntZ. The writer and reader for
			// each int field must use the matching Z variant.
			if(sortOrder != default(int)) _output.WriteZ( 2, sortOrder );
			if(honorCap != default(int)) _output.WriteZ( 3, honorCap );
			// A null nested object is omitted and reads back as null, which is also its
			// initializer.
			if(powerRange != null) _output.Write( 4, powerRange );
			if(desiredWinPercentage != default(float)) _output.Write( 5, desiredWinPercentage );
			if(resourceCaps != null) _output.Write( 6, resourceCaps );
			if(!string.IsNullOrEmpty(requirements_id)) _output.Write( 7, requirements_id );
			if(rewards != null) _output.Write( 8, rewards );
			if(xpMultiplier != default(float)) _output.Write( 9, xpMultiplier );
			if(name != string.Empty) _output.Write( 10, name );
			if(mapPosition != null) _output.Write( 11, mapPosition );
		// ui_template_mapings_out
			if(!string.IsNullOrEmpty(buttonPrefab_id)) _output.Write( 13, buttonPrefab_id );
		// ui_templates_required_out
			if(!string.IsNullOrEmpty(showRequirements_id)) _output.Write( 14, showRequirements_id );
		// accept_multipliers_out
		// extended_out
			if(level != default(int)) _output.WriteZ( 15, level );
			if(battleCost != null) _output.Write( 16, battleCost );
			if(uiImageByFaction != null) _output.Write( 18, uiImageByFaction );
			// sparkAvailable_id is written even when it is empty.
			_output.Write( 19, sparkAvailable_id );
		// badge_out
			if(desiredWinPercentageRange != null) _output.Write( 20, desiredWinPercentageRange );
			if(winPercentageDeviation != default(float)) _output.Write( 21, winPercentageDeviation );
			if(scoreRange != null) _output.Write( 22, scoreRange );
		// extensions_output
			if(extensions != null) _output.Write(200, extensions);
		}
	}

/**
based on com.torvinex.wolf.config::BeamTemplate
*/
// ConfigBase_fields
// TemplateBase_fields
	public partial class BeamTemplate : RakshaItem
	{
		/** Id */
		[DefaultValue("")]
		public String id = string.Empty;
		[JsonIgnore]
		public UnityAsset beamAsset {
			get {
				if (_IsPropertyDirty(_beamAsset, beamAsset_id)) {
					_beamAsset = GetDb<GameConfig>().GetUnityAssetById(beamAsset_id);
				}
				return _beamAsset;
			}
		}
		/** Foreign key to com.torvinex.wolf.config::game_asset */
		[DefaultValue("")]
		public String beamAsset_id = string.Empty;
		private UnityAsset _beamAsset;
		[DefaultValue(0f)]
		public float persistTime;
		[JsonIgnore]
		public AssetPoolConfig pool {
			get {
				if (_IsPropertyDirty(_pool, pool_id)) {
					_pool = GetDb<GameConfig>().GetPoolById(pool_id);
				}
				return _pool;
			}
		}
		[DefaultValue("")]
		public String pool_id = string.Empty;
		private AssetPoolConfig _pool;
	// extension_fields
		/** PROTO directive extension 100: game_object="true". Please refer to Raksha documentation. */
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];		
		// constructor
		public BeamTemplate() {}
		
		public BeamTemplate(RakshaRoot root) : base(root) {}
		
		// reader
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
		// basic_cases_in
				case 1: id = _input.ReadString(); break;
				case 2: beamAsset_id = _input.ReadString(); break;
				case 5: persistTime = _input.ReadFloat(); break;
				case 6: pool_id = _input.ReadString(); break;
		// extension_cases_in
				case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default:
				    _input.Skip(); break;
			}
		}
			
		// writer
		/// <summary>
		/// Writes BeamTemplate fields to the specified output stream.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if(!string.IsNullOrEmpty(id)) _output.Write( 1, id );
			if(!string.IsNullOrEmpty(beamAsset_id)) _output.Write( 2, beamAsset_id );
			if(persistTime != default(float)) _output.Write( 5, persistTime );
			if(!string.IsNullOrEmpty(pool_id)) _output.Write( 6, pool_id );
		// extensions_output
			if(extensions != null) _output.Write(100, extensions);
		}
	}

/**
Effects and targeting information for adjacency units in the ability area during activation.
based on com.torvinex.wolf.config::BombRunnerEffect
*/
// ConfigBase_fields
// TemplateBase_fields
	public partial class BombRunnerEffect : RakshaItem
	{
		/** Units per second. Because of desired play speed, max range is cut to ensure maximum bombRunner flight-time
can equal or below the target maximum (approx 2.6 seconds).
BombRunner flight capped at 4 second duration, reached around 700+ units by max speed 
This is a unit/sec calculation to preserve the original intent without manual calcs. */
		[DefaultValue(0f)]
		public float flightSpeed;
		/** The minimum distance from target the BombRunner will stop. */
		[DefaultValue(0f)]
		public float minRange;
		/** Number of Bombs a titan starts the level with. */
		[DefaultValue(0)]
		public int startingAmmo;
		/** Maximum amount of BombRunners that can be stored */
		[DefaultValue(0)]
		public int maxAmmo;
		/** 
The number of seconds it takes a BombRunner to refill if it is not being used.
			*/
		[DefaultValue(0f)]
		public float refillSeconds;
		/** titan that has titanroost upgrades will use the special refill duration */
		[DefaultValue(false)]
		public bool useTitanRoostRefill;
		/** Intro Seconds shows how long it takes for the titan transform animation to complete.
reloading the titan also uses this value to trigger BombRunner refilling */
		[DefaultValue(1.75f)]
		public float introSeconds = 1.75f;
		/** Outro Seconds shows how long it takes for the titan to transform back from the bombrunner state */
		[DefaultValue(0.5f)]
		public float outroSeconds = 0.5f;
		[JsonIgnore]
		public EffectTemplate[] activeEffects {
			get {
				// As with the other list getters, the first non-null lookup is kept even if
				// activeEffects_id changes afterwards.
				if (_activeEffects == null) {
					_activeEffects = GetDb<GameConfig>().GetEffectsList(activeEffects_id);
				}
				return _activeEffects;
			}
		}
		/** Foreign keys list to com.torvinex.wolf.config::game_templates_effect */
		public string[] activeEffects_id = new string[0];
		private EffectTemplate[] _activeEffects;		
		// base_fields
// EffectDataBase_fields
		// constructor
		public BombRunnerEffect() {}
		
		public BombRunnerEffect(RakshaRoot root) : base(root) {}
		
		// reader
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
		// basic_cases_in
				case 1: flightSpeed = _input.ReadFloat(); break;
				case 2: minRange = _input.ReadFloat(); break;
				case 4: startingAmmo = _input.ReadIntZ(); break;
				case 5: maxAmmo = _input.ReadIntZ(); break;
				case 6: refillSeconds = _input.ReadFloat(); break;
				case 7: useTitanRoostRefill = _input.ReadBool(); break;
				case 8: introSeconds = _input.ReadFloat(); break;
				case 9: outroSeconds = _input.ReadFloat(); break;
				case 10: activeEffects_id = _input.ReadStrings(); break;
			default:
				    _input.Skip(); break;
			}
		}
			
		// writer
		/// <summary>
		/// Writes BombRunnerEffect fields to the specified output stream.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if(flightSpeed != default(float)) _output.Write( 1, flightSpeed );
			if(minRange != default(float)) _output.Write( 2, minRange );
			if(startingAmmo != default(int)) _output.WriteZ( 4, startingAmmo );
			if(maxAmmo != default(int)) _output.WriteZ( 5, maxAmmo );
			if(refillSeconds != default(float)) _output.Write( 6, refillSeconds );
			if(useTitanRoostRefill != default(bool)) _output.Write( 7, useTitanRoostRefill );
			// For defaults other than zero, the writer omits the field only when it equals the
			// initializer, and the reader leaves the initializer in place when the field is
			// absent. The initializer, this check and DefaultValue must therefore stay 1.75
			// together. An explicit 0 is written, since it differs from 1.75.
			if(introSeconds != 1.75f) _output.Write( 8, introSeconds );
			// The same rule applies with 0.5: the initializer, this check and DefaultValue must
			// agree.
			if(outroSeconds != 0.5f) _output.Write( 9, outroSeconds );
			_output.Write( 10, activeEffects_id );
		}
	}

/**
Configuration settings for <link>Edit Menu : The Modify Health Component</link>
based on com.torvinex.wolf.config::BonusHealthEffect
*/
// ConfigBase_fields
// TemplateBase_fields
// EffectDataBase_fields
	public partial class BonusHealthEffect : RakshaItem
	{
		/** Health bonus. */
		[DefaultValue(0f)]
		public float value;
		/** If true, the health max bonus is additive. Otherwise is multiplicative. */
		[DefaultValue(false)]
		public bool additive;
		// constructor
		public BonusHealthEffect() {}
		
		public BonusHealthEffect(RakshaRoot root) : base(root) {}
		
		// reader
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
		// basic_cases_in
				case 1: value = _input.ReadFloat(); break;
				case 2: additive = _input.ReadBool(); break;
			default:
				    _input.Skip(); break;
			}
		}
			
		// writer
		/// <summary>
		/// Writes BonusHealthEffect fields to the specified output stream.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if(value != default(float)) _output.Write( 1, value );
			if(additive != default(bool)) _output.Write( 2, additive );
		}
	}

/**
XY Bounds container, supporting use in many differing ways.
based on com.torvinex.wolf.config::Bounds
*/
	public partial class Bounds : RakshaItem
	{
		/** Bounds */
		[DefaultValue(null)]
		public Vector2f min;
		[DefaultValue(null)]
		public Vector2f size;
	// extension_fields
		// constructor
		public Bounds() {}
		
		public Bounds(RakshaRoot root) : base(root) {}
		
		// reader
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
	// basic_cases_in
				case 1: min = (Vector2f)_input.ReadObject(typeof(Vector2f)); break;
				case 2: size = (Vector2f)_input.ReadObject(typeof(Vector2f)); break;
	// extension_cases_in
			default:
				    _input.Skip(); break;
			}
		}
			
		// writer
		/// <summary>
		/// Writes Bounds fields to the specified output stream.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			// Both vectors are optional. A null min or size is omitted and reads back as null.
			if(min != null) _output.Write( 1, min );
			if(size != null) _output.Write( 2, size );
	// extensions_output
		}
	}

/**
based on com.torvinex.wolf.config::BuildingBaseplate
*/
// GameAssetBase_fields
// ConfigBase_fields
	public partial class BuildingBaseplate : RakshaItem
	{
		/** Id */
		[DefaultValue("")]
		public String id = string.Empty;
		[JsonIgnore]
		public UnityAsset destroyedPrefab {
			get {
				if (_IsPropertyDirty(_destroyedPrefab, destroyedPrefab_id)) {
					_destroyedPrefab = GetDb<GameConfig>().GetUnityAssetById(destroyedPrefab_id);
				}
				return _destroyedPrefab;
			}
		}
		/** Prefab for the object when destroyed.  If the building never has a destroyed state, this should be NULL. */
		[DefaultValue("")]
		public String destroyedPrefab_id = string.Empty;
		private UnityAsset _destroyedPrefab;
		public FactionPrefab[] baseplateFactionPrefab = new FactionPrefab[0];
		/** PROTO directive extension 1000: max="1000", game_mod_type="include". Please refer to Raksha documentation. */
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];		
		// constructor
		public BuildingBaseplate() {}
		
		public BuildingBaseplate(RakshaRoot root) : base(root) {}
		
		// reader
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
		// basic_cases_in
				case 1: id = _input.ReadString(); break;
				case 2: destroyedPrefab_id = _input.ReadString(); break;
				case 3: baseplateFactionPrefab = (FactionPrefab[])_input.ReadObjects(typeof(FactionPrefab)); break;
		// extension_cases_in
				case 1000: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
			default:
				    _input.Skip(); break;
			}
		}
			
		// writer
		/// <summary>
		/// Writes BuildingBaseplate fields to the specified output stream.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if(!string.IsNullOrEmpty(id)) _output.Write( 1, id );
			if(!string.IsNullOrEmpty(destroyedPrefab_id)) _output.Write( 2, destroyedPrefab_id );
			if(baseplateFactionPrefab != null) _output.Write( 3, baseplateFactionPrefab );
		// extensions_output
			if(extensions != null) _output.Write(1000, extensions);
		}
	}

/**
based on com.torvinex.wolf.config::BuildingCharge
*/
// ConfigBase_fields
// TemplateBase_fields
	public partial class BuildingCharge : RakshaItem, DerivedRakshaItem
	{
		/** Duration (in seconds) of charging effect. */
		[DefaultValue(0)]
		public int durationSeconds;
		public Resource[] costs = new Resource[0];		
		// constructor
		public BuildingCharge() {}
		
		public BuildingCharge(RakshaRoot root) : base(root) {}
		
		// reader
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
		// basic_cases_in
				case 1: durationSeconds = _input.ReadIntZ(); break;
				case 2: costs = (Resource[])_input.ReadObjects(typeof(Resource)); break;
			// derived_top_case_in
				case 5: _input.ReadObject(this); break;
			default:
				    _input.Skip(); break;
			}
		}
		/// <summary>
		/// reads class-specific version of BuildingCharge, using given input stream and checkpoint strategy.
		/// </summary>
		public static new BuildingCharge ReadAndCreate(ProtoInput _input)
		{
			// Chooses the concrete type before reading any values. Only
			// BuildingChargeAdjacentEffect writes field 5, so this first pass walks the field
			// headers and skips each value until it sees 5 or the end marker (key 0). Nothing is
			// stored during this pass.
			ProtoInput.CheckpointItem ckpt = _input.StartCheckPoint();
			BuildingCharge r = null;
			
			// The loop stops once a type is chosen, and the second pass reads the rest. Example:
			// for a message holding fields 1, 2 and 5, the pass skips 1 and 2, selects the derived
			// class at 5, and stops.
			while (r == null) {
				int key = _input.ReadFieldHeader ();
				if (key == 0)
			    break;
				switch (key) {
			// derived_class_target_in
					case 5 : r = new BuildingChargeAdjacentEffect(); break;
					default : _input.Skip (); break;
				}
			}
			
			// No field 5, including an empty message, means a plain BuildingCharge.
			if(r == null) r = new BuildingCharge();
			// The rewind is needed because the scan has already consumed headers and values.
			// Without it the new object would lose fields 1 and 2, which the writer puts before
			// field 5.
			_input.RestoreCheckpoint( ckpt );
			_input.ReadObject(r); // start over, with a new object
			return r;
		}
			
		// writer
		/// <summary>
		/// Writes BuildingCharge fields to the specified output stream.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if(durationSeconds != default(int)) _output.WriteZ( 1, durationSeconds );
			if(costs != null) _output.Write( 2, costs );
		}
	}

/**
based on com.torvinex.wolf.config::BuildingChargeAdjacentEffect
*/
// BuildingCharge_fields
	public partial class BuildingChargeAdjacentEffect : BuildingCharge
	{
		[JsonIgnore]
		public EffectTemplate[] effects {
			get {
				// The first non-null lookup is kept even if effects_id changes afterwards.
				if (_effects == null) {
					_effects = GetDb<GameConfig>().GetEffectsList(effects_id);
				}
				return _effects;
			}
		}
		private EffectTemplate[] _effects;
		/** Current targeting mechanism for the effect filtering. */
		public string[] effects_id = new string[0];
		public string[] targetableFlags = new string[0];		
		// constructor
		public BuildingChargeAdjacentEffect() {}
		
		public BuildingChargeAdjacentEffect(RakshaRoot root) : base(root) {}
		
		// reader
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			// _rwself shows which layer is being read. While it is false, keys belong to the outer
			// message: 5 opens the nested block and every other key goes to BuildingCharge. While
			// it is true, keys 1 and 2 are the nested effects_id and targetableFlags, which would
			// otherwise collide with durationSeconds and costs.
			if(_rwself) {
				switch(_key)
				{
						case 1: effects_id = _input.ReadStrings(); break;
						case 2: targetableFlags = _input.ReadStrings(); break;
					// Inside the nested block, unknown keys are skipped, and so is a further key
					// 5.
					default:
							_input.Skip (); break;
				}
			}
			else {
			// derived_self_case_in
			if(_key == 5) {
				// The flag must be set before the nested read and cleared after it, so that later
				// outer keys go to the base class again.
				_rwself = true;
				_input.ReadObject(this);
				_rwself = false;
			} else
			// base basis
				base.ReadKey(_key, _input);
			}
		}

		/// <summary>
		/// This is true only during one nested read or write of this object. It is never
		/// serialized.
		/// </summary>
		private bool _rwself;
		// writer
		/// <summary>
		/// Writes BuildingChargeAdjacentEffect fields to the specified output stream.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			// derived_self_check_in
			if(!_rwself) {
			// base_call
				base.Write(_output);
				// Base fields are written first, then this object is written again as field 5.
				// With the flag set, that inner call takes the else branch and writes only the
				// derived fields, so the recursion ends after one level. Field 5 must stay
				// distinct from the base tags, because BuildingCharge.ReadAndCreate relies on it
				// to choose this class.
				_rwself = true;
				_output.Write(5, this);
				_rwself = false;
			} else {
			// Both arrays are written even when empty.
			_output.Write( 1, effects_id );
			_output.Write( 2, targetableFlags );
			}
		}
	}

/**
Group of UI files applied to a building prefab
based on com.torvinex.wolf.config::BuildingFxGroup
*/
// ConfigBase_fields
// TemplateBase_fields
	public partial class BuildingFxGroup : RakshaItem
	{
		/** Id */
		[DefaultValue("")]
		public String id = string.Empty;
		/** The image to make up the building baseplate
If the building doesn't have a baseplate, this field should be NULL. */
		[DefaultValue("")]
		public String baseplateSprite_id = string.Empty;
		private UnityAsset _baseplateSprite;
		[JsonIgnore]
		public UnityAsset baseplateSprite {
			get {
				if (_IsPropertyDirty(_baseplateSprite, baseplateSprite_id)) {
					_baseplateSprite = GetDb<GameConfig>().GetUnityAssetById(baseplateSprite_id);
				}
				return _baseplateSprite;
			}
		}
		[JsonIgnore]
		public UnityAsset onDamage {
			get {
				if (_IsPropertyDirty(_onDamage, onDamage_id)) {
					_onDamage = GetDb<GameConfig>().GetUnityAssetById(onDamage_id);
				}
				return _onDamage;
			}
		}
		/** Asset to activate when a building is hit with damage. */
		[DefaultValue("")]
		public String onDamage_id = string.Empty;
		private UnityAsset _onDamage;
		[JsonIgnore]
		public UnityAsset damagedLow {
			get {
				if (_IsPropertyDirty(_damagedLow, damagedLow_id)) {
					_damagedLow = GetDb<GameConfig>().GetUnityAssetById(damagedLow_id);
				}
				return _damagedLow;
			}
		}
		[DefaultValue("")]
		public String damagedLow_id = string.Empty;
		private UnityAsset _damagedLow;
		[JsonIgnore]
		public UnityAsset damagedHigh {
			get {
				if (_IsPropertyDirty(_damagedHigh, damagedHigh_id)) {
					_damagedHigh = GetDb<GameConfig>().GetUnityAssetById(damagedHigh_id);
				}
				return _damagedHigh;
			}
		}
		[DefaultValue("")]
		public String damagedHigh_id = string.Empty;
		private UnityAsset _damagedHigh;
		[JsonIgnore]
		public UnityAsset onDeath {
			get {
				if (_IsPropertyDirty(_onDeath, onDeath_id)) {
					_onDeath = GetDb<GameConfig>().GetUnityAssetById(onDeath_id);
				}
				return _onDeath;
			}
		}
		/** Asset to activate when a building dies */
		[DefaultValue("")]
		public String onDeath_id = string.Empty;
		private UnityAsset _onDeath;
		[JsonIgnore]
		public UnityAsset destroyed {
			get {
				if (_IsPropertyDirty(_destroyed, destroyed_id)) {
					_destroyed = GetDb<GameConfig>().GetUnityAssetById(destroyed_id);
				}
				return _destroyed;
			}
		}
		/** Asset to activate when replacing a non-functional building with an intact one */
		[DefaultValue("")]
		public String destroyed_id = string.Empty;
		private UnityAsset _destroyed;
		/** screen shake level to use when this building is destroyed */
		[DefaultValue(ScreenShakeScale.AutoShake)]
		public ScreenShakeScale destroyedShake = ScreenShakeScale.AutoShake;
		[JsonIgnore]
		public UnityAsset onConstructed {
			get {
				if (_IsPropertyDirty(_onConstructed, onConstructed_id)) {
					_onConstructed = GetDb<GameConfig>().GetUnityAssetById(onConstructed_id);
				}
				return _onConstructed;
			}
		}
		/** Asset to activate when transitioning from construction to active */
		[DefaultValue("")]
		public String onConstructed_id = string.Empty;
		private UnityAsset _onConstructed;
		[JsonIgnore]
		public UnityAsset repairing {
			get {
				if (_IsPropertyDirty(_repairing, repairing_id)) {
					_repairing = GetDb<GameConfig>().GetUnityAssetById(repairing_id);
				}
				return _repairing;
			}
		}
		/** Asset to activate when transitioning from non-operational to active */
		[DefaultValue("")]
		public String repairing_id = string.Empty;
		private UnityAsset _repairing;
		[JsonIgnore]
		public AssetPoolConfig onDamagePool {
			get {
				if (_IsPropertyDirty(_onDamagePool, onDamagePool_id)) {
					_onDamagePool = GetDb<GameConfig>().GetPoolById(onDamagePool_id);
				}
				return _onDamagePool;
			}
		}
		[DefaultValue("")]
		public String onDamagePool_id = string.Empty;
		private AssetPoolConfig _onDamagePool;
	// extension_fields
		/** PROTO directive extension 15: game_object="true". Please refer to Raksha documentation. */
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
		public FactionPrefab[] construction = new FactionPrefab[0];		
		// constructor
		public BuildingFxGroup() {}
		
		public BuildingFxGroup(RakshaRoot root) : base(root) {}
		
		// reader
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
		// basic_cases_in
				case 1: id = _input.ReadString(); break;
				case 2: baseplateSprite_id = _input.ReadString(); break;
				case 4: onDamage_id = _input.ReadString(); break;
				case 5: damagedLow_id = _input.ReadString(); break;
				case 6: damagedHigh_id = _input.ReadString(); break;
				case 7: onDeath_id = _input.ReadString(); break;
				case 8: destroyed_id = _input.ReadString(); break;
				// The value is stored as an unsigned integer and cast through int to the enum. The
				// writer casts it back to uint.
				case 9: destroyedShake = (ScreenShakeScale)(int)_input.ReadUint(); break;
				case 10: onConstructed_id = _input.ReadString(); break;
				case 11: repairing_id = _input.ReadString(); break;
				case 12: onDamagePool_id = _input.ReadString(); break;
				// Extensions use tag 15 here, among the ordinary fields, while the other classes
				// use 100, 200 or 1000. The reader and writer of each class must agree on its tag.
				case 15: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
				case 16: construction = (FactionPrefab[])_input.ReadObjects(typeof(FactionPrefab)); break;
			// Tags 3, 13 and 14 are not read by this class and are skipped.
			default:
				    _input.Skip(); break;
			}
		}
			
		// writer
		/// <summary>
		/// Writes BuildingFxGroup fields to the specified output stream.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if(!string.IsNullOrEmpty(id)) _output.Write( 1, id );
			if(!string.IsNullOrEmpty(baseplateSprite_id)) _output.Write( 2, baseplateSprite_id );
			if(!string.IsNullOrEmpty(onDamage_id)) _output.Write( 4, onDamage_id );
			if(!string.IsNullOrEmpty(damagedLow_id)) _output.Write( 5, damagedLow_id );
			if(!string.IsNullOrEmpty(damagedHigh_id)) _output.Write( 6, damagedHigh_id );
			if(!string.IsNullOrEmpty(onDeath_id)) _output.Write( 7, onDeath_id );
			if(!string.IsNullOrEmpty(destroyed_id)) _output.Write( 8, destroyed_id );
			// AutoShake is the default and is not written. An absent field leaves destroyedShake
			// at AutoShake from its initializer.
			if(destroyedShake != ScreenShakeScale.AutoShake) _output.Write( 9, (uint)destroyedShake );
			if(!string.IsNullOrEmpty(onConstructed_id)) _output.Write( 10, onConstructed_id );
			if(!string.IsNullOrEmpty(repairing_id)) _output.Write( 11, repairing_id );
			if(!string.IsNullOrEmpty(onDamagePool_id)) _output.Write( 12, onDamagePool_id );
		// extensions_output
			if(extensions != null) _output.Write(15, extensions);
			if(construction != null) _output.Write( 16, construction );
		}
	}
}
