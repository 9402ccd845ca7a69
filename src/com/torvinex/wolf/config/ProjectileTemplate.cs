using System;
using System.Linq;
using System.Security.Cryptography;
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config
{
	/**
	 * Source parts/types/projectile
	 * 
	 * A Projectile Template description.
	 *
	 * Projectile Templates that use assets for visual representation must have unity_asset entries
	 * setup for their assets before hand.
	 * 
	 * @locale  en_US 
	 * Projectile
	 * @locale_end
	 * 
	 * @prog_uc_ut_tabs CLIENT SERVER TOOLS EDITOR
	 */
	public class ProjectileTemplate : EntityTemplate
	{
		public ProjectileTemplate()
		{
		}
		
		public ProjectileTemplate(RakshaRoot root) : base(root)
		{}
		
		/**
		 *  Projectile ID
		 * 
		 *  The unique model name.
		 *  @example
		 *  spear
		 */
		public string id = String.Empty;
		
		/**
		 *  Projectile type
		 * 
		 *  @default Tracking
		 */
		[DefaultValue(ProjectileType.Tracking)]
		public ProjectileType projectileType = ProjectileType.Tracking;

		/**
		 *  Data
		 *  
		 *  Any data that you might need for this projectile
		 *  @example
		 *  Upgrade = Minor
		 */
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];
		
		/**
		 * Source parts/types/projectile/targetOffset
		 * 
		 * The parabola projectile shoots to the air. The target offset describes how the random element of the shoot.
		 * 
		 * @locale  en_US 
		 * Target offset magnitude
		 * @locale_end
		 * 
		 * @default 0
		 */
		[DefaultValue(0f)]
		public float targetOffset;
		
		/**
		 * Source parts/types/projectile/targetOffsetDegrees
		 * 
		 * The parabola projectile shoots to the air. The target offset describes how the random element of the shoot.
		 * 
		 * @locale  en_US 
		 * The maximum angle of deviation of random shoot.
		 * @locale_end
		 * 
		 * @uc_ut_tabs CLIENT SERVER TOOLS EDITOR
		 * 
		 * @default 0
		 */
		[DefaultValue(0f)]
		public float targetOffsetDegrees;
		
		/**
		 * Source parts/types/projectile/spawnVfx
		 * 
		 * A unity asset to use as the spawn will spawn at the entities' position.
		 * 
		 * @locale  en_US 
		 * Projectile spawn VFX
		 * @locale_end
		 * 
		 * @prog_uc_ut_tabs CLIENT EDITOR
		 */
		[DefaultValue("")]
		public string spawnVfx_id = String.Empty;
		[JsonIgnore]
		public UnityAsset spawnVfx {
			get {
				// The asset is fetched from the database only when the cached reference no longer
				// matches the id, so changing spawnVfx_id causes a fresh lookup on the next read.
				if (_IsPropertyDirty(_spawnVfx, spawnVfx_id)) {
					_spawnVfx = GetDb<GameConfig>().GetUnityAssetById(spawnVfx_id);
				}
				return _spawnVfx;
			}
		}
		private UnityAsset _spawnVfx;

		/**
		 * Source parts/types/projectile/missVfx
		 * 
		 * A unity asset to use as the vfx when an entity misses.
		 * 
		 * @locale  en_US 
		 * Projectile miss VFX
		 * @locale_end
		 * 
		 * @prog_uc_ut_tabs CLIENT EDITOR
		 */
		[DefaultValue("")]
		public string missVfx_id = String.Empty;
		[JsonIgnore]
		public UnityAsset missVfx {
			get {
				if (_IsPropertyDirty(_missVfx, missVfx_id)) {
					_missVfx = GetDb<GameConfig>().GetUnityAssetById(missVfx_id);
				}
				return _missVfx;
			}
		}
		private UnityAsset _missVfx;

		/**
		 * Source parts/types/projectile/hitVfx
		 * 
		 * A unity asset to use as the vfx when an entity hits.
		 * 
		 * @locale  en_US 
		 * Projectile hit VFX
		 * @locale_end
		 * 
		 * @prog_uc_ut_tabs CLIENT EDITOR
		 */
		[DefaultValue("")]
		public string hitVfx_id = String.Empty;
		[JsonIgnore]
		public UnityAsset hitVfx {
			get {
				if (_IsPropertyDirty(_hitVfx, hitVfx_id)) {
					_hitVfx = GetDb<GameConfig>().GetUnityAssetById(hitVfx_id);
				}
				return _hitVfx;
			}
		}
		private UnityAsset _hitVfx;

		/**
		 * Source parts/types/projectile/isLandmine
		 * 
		 * @locale  en_US 
		 * Is landmine
		 * @locale_end
		 * 
		 * @default false
		 */
		[DefaultValue(false)]
		public bool isLandmine;
		
		/**
		 * Source parts/types/projectile/landmineExplodeTime
		 * 
		 * @locale  en_US 
		 * Explode time
		 * @locale_end
		 * 
		 * @default 0
		 */
		[DefaultValue(0f)]
		public float landmineExplodeTime;
		
		/**
		 * Source parts/types/projectile/missChance
		 * 
		 * This field can be used to allow the projectile to miss targets even if it has Tracking
		 * properties. This is achieved by randomizing the miss position. A miss can explode in a
		 * configurable radius to mimic a hit.
		 *  
		 * @locale  en_US 
		 * Miss chance
		 * @locale_end
		 * 
		 * @default 0
		 * @min_max 0 1
         * @filter id ProjectileType ProjectileType.Tracking
		 */
		[DefaultValue(0f)]
		public float missChance;
		
		/**
		 * Source parts/types/projectile/missRadius
		 * 
		 * This is the area in which a missed projectile can explode - the explode effects toggle is
		 * still determined by the payloadDamage setting filter.
		 * 
		 * @locale  en_US 
		 * Miss Explode Radius
		 * @locale_end
		 * 
		 * @default null
         * @filter id ProjectileType ProjectileType.Tracking
		 */
		[DefaultValue(null)]
		public FloatRange missRadius;
		
		/**
		 * Source parts/types/projectile/targetOffsetLinear
		 * 
		 * The parabola projectile shoots to the air. The target offset describes how the random element of the shoot.
		 * 
		 * @locale  en_US 
		 * Target offset magnitude
		 * @locale_end
		 * 
		 * @uc_ut_tabs CLIENT SERVER TOOLS EDITOR
		 * 
		 * @default 0
		 */
		[DefaultValue(0f)]
		public float targetOffsetLinear;
		
		/**
		 * Source parts/types/projectile/flightPath
		 * 
		 * A flight path to use for this projectile
		 * 
		 * @locale  en_US 
		 * Flight path
		 * @locale_end
		 * 
		 * @prog_uc_ut_tabs CLIENT SERVER TOOLS EDITOR
		 */
		[DefaultValue("")]
		public string flightPath_id = String.Empty;
		[JsonIgnore]
		public FlightPathTemplate flightPath {
			get {
				// The flight path is resolved the same lazy way; an id with no match leaves
				// whatever GetFlightPathById returns for it.
				if (_IsPropertyDirty(_flightPath, flightPath_id)) {
					_flightPath = GetDb<GameConfig>().GetFlightPathById(flightPath_id);
				}
				return _flightPath;
			}
		}
		private FlightPathTemplate _flightPath;
		
		/**
		 * Source parts/types/projectile/spawnVFXFactionPrefab
		 * If assigned a visual asset will be loaded from the pool of the entity template.
		 * @locale  en_US 
		 * Spawn VFX Faction prefab
		 * @locale_end 
		 * @uc_ut_tabs CLIENT TOOLS EDITOR 
		 */
		public FactionPrefab[] spawnVFXFactionPrefab = new FactionPrefab[0];
		
		/**
		 * Source parts/types/projectile/hitVFXFactionPrefab
		 * If assigned a visual asset will be loaded from the pool of the entity template.
		 * @locale  en_US 
		 * Hit VFX Faction prefab
		 * @locale_end 
		 * @uc_ut_tabs CLIENT TOOLS EDITOR 
		 */
		public FactionPrefab[] hitVFXFactionPrefab = new FactionPrefab[0];
		
		/**
		 * Source parts/types/projectile/payloadDamage
		 * 
		 * This field can be used to apply a payload of damage caused by the projectile.
		 * 
		 * @locale  en_US 
		 * Damage payload
		 * @locale_end
		 * 
		 * @uc_ut_tabs CLIENT TOOLS EDITOR
		 * 
		 * @default null
		 */
		[DefaultValue(null)]
		public DamageInfo payloadDamage;
		
		/**
		 * Source parts/types/projectile/vfxPool
		 * 
		 * A resource pool that is used to hold unity assets used as projectiles. Everything else is spawned without a pool.
		 * 
		 * @locale  en_US 
		 * VFX pool
		 * @locale_end
		 * 
		 * @prog_uc_ut_tabs CLIENT EDITOR
		 */
		[DefaultValue("")]
		public string vfxPool_id = String.Empty;
		[JsonIgnore]
		public AssetPoolConfig vfxPool {
			get {
				if (_IsPropertyDirty(_vfxPool, vfxPool_id)) {
					_vfxPool = GetDb<GameConfig>().GetPoolById(vfxPool_id);
				}
				return _vfxPool;
			}
		}
		private AssetPoolConfig _vfxPool;
		
		/**
		 * Source parts/types/projectile/factionPrefab
		 * If assigned a visual asset will be loaded from the pool of the entity template.
		 * @locale  en_US 
		 * Faction prefabs
		 * @locale_end 
		 * @uc_ut_tabs CLIENT TOOLS EDITOR 
		 */
		public FactionPrefab[] factionPrefab = new FactionPrefab[0];
		
		/**
		 * Source parts/types/projectile/speed
		 * 
		 * @locale  en_US 
		 * Flight speed
		 * @locale_end
		 * 
		 * @default 0
		 */
		[DefaultValue(0f)]
		public float speed;
		
		/**
		 * Source parts/types/projectile/focusHeight
		 * 
		 * The focus height is used to adjust the height of the target and it's origin as to
		 * not always point at the center of the entity but instead on a more desirable focus point,
		 * for instance at the 'chest' of a creature.
		 * Set this to 0 in order to use the focus height defined in the target entity settings (see
		 * entity template faction settings for an example)
		 * This should be used for flying projectiles only since ground projectiles will be launched on the floor
		 * 
		 * @locale  en_US 
		 * Target position (from bottom)
		 * @locale_end
		 * 
		 * @default 0
		 */
		[DefaultValue(0f)]
		public float focusHeight;
		
		/**
		 * Source parts/types/projectile/focusHeightDistance
		 * 
		 * For flying projectiles only distance relative from _owner of the entity is also counted for calculating the target's position.
		 *
		 * @locale  en_US 
		 * Target position (distance from owner)
		 * @locale_end
		 * 
		 * @default 0
		 */
		[DefaultValue(0f)]
		public float focusHeightDistance;
		
		/**
		 * Source parts/types/projectile/chaining
		 * 
		 * The chaining property makes the projectile bounce from target to target. This is achieved
		 * by spawning the same projectile from the location where the parent projectile's hit.
		 * 
		 * @locale  en_US 
		 * Chaining
		 * @locale_end
		 * 
		 * @uc_ut_tabs CLIENT TOOLS EDITOR
		 * 
		 * @default null
		 */
		[DefaultValue(null)]
		public ProjectileChaining chaining;
		
		/**
		 *  Combat abilities of this projectile
		 */
		[DefaultValue("")]
		public string combatAbilities_id = "";
		[JsonIgnore]
		public EntityCombatAbilitiesTemplate combatAbilities {
			get {
				if (_IsPropertyDirty(_combatAbilities, combatAbilities_id)) {
					_combatAbilities = GetDb<GameConfig>().GetEntityCombatAbilitiesTemplateById(combatAbilities_id);
				}
				return _combatAbilities;
			}
		}
		private EntityCombatAbilitiesTemplate _combatAbilities;
		
		/**
		 * Source parts/types/projectile/feedbackLayer
		 * 
		 * Feedback layer for the prefabs spawned by this projectile.
		 * 
		 * @locale  en_US 
		 * Feedback Layer
		 * @locale_end
		 * @uc_ut_tabs CLIENT TOOLS EDITOR
		 * @prog_newline
		 * @default default
		 */
		[DefaultValue("default")]
		public string feedbackLayer_id = "default";
		[JsonIgnore]
		public FeedbackLayer feedbackLayer {
			get {
				// The layer object is looked up lazily by id and re-fetched whenever
				// feedbackLayer_id changes.
				if (_IsPropertyDirty(_feedbackLayer, feedbackLayer_id)) {
					_feedbackLayer = GetDb<GameConfig>().GetFeedbackLayerById(feedbackLayer_id);
				}
				return _feedbackLayer;
			}
		}
		private FeedbackLayer _feedbackLayer;

		/**
		 * Source parts/types/projectile/soundKey
		 * 
		 * The key used to play the default projectile sound.
		 *
		 * @locale  en_US 
		 * Sound Key
		 * @locale_end
		 *
		 * @default ""
		 */
		[DefaultValue("")]
		public string soundKey = String.Empty;


		//
		// Code
		//
		
		private bool _wbase = false;
		
		/// <summary>
		/// Fields are matched by numeric key, so a key number must never be reused for a different
		/// field once records exist; an unknown key falls through to Skip so newer data still
		/// loads.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			// While _wbase is set, the nested object under key 2 is being read, and its keys
			// belong to the base template rather than to this class.
			if (_wbase) {
				base.ReadKey(_key, _input);
			} else {
				switch (_key) {
				case 1:  
					id = _input.ReadString(); 
					break;
				case 2:  
					// Key 2 holds the inherited EntityTemplate fields as a nested object read into
					// this same instance; the flag is set only for the nested read and cleared
					// afterwards so later keys resolve here again.
					_wbase = true;
					_input.ReadObject(this); 
					_wbase = false;
					break;
				case 3:  
					// The enum travels as its unsigned number, so reordering or renumbering
					// ProjectileType members changes the meaning of stored data.
					projectileType = (ProjectileType)_input.ReadUint(); 
					break;
				case 4:  
					targetOffset = _input.ReadFloat(); 
					break;
				case 5:  
					targetOffsetDegrees = _input.ReadFloat(); 
					break;
				case 6:  
					focusHeight = _input.ReadFloat(); 
					break;
				case 7:  
					focusHeightDistance = _input.ReadFloat(); 
					break;
				case 8:  
					chaining = (ProjectileChaining)_input.ReadObject(typeof(ProjectileChaining)); 
					break;
				case 10:  
					extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); 
					break;
				case 11:  
					spawnVfx_id = _input.ReadString(); 
					break;
				case 12:  
					missVfx_id = _input.ReadString(); 
					break;
				case 13:  
					hitVfx_id = _input.ReadString(); 
					break;
				case 14:  
					isLandmine = _input.ReadBool(); 
					break;
				case 15:  
					landmineExplodeTime = _input.ReadFloat(); 
					break;
				case 16:  
					missChance = _input.ReadFloat(); 
					break;
				case 17:  
					missRadius = (FloatRange)_input.ReadObject(typeof(FloatRange)); 
					break;
				case 18:  
					flightPath_id = _input.ReadString(); 
					break;
				case 19:  
					spawnVFXFactionPrefab = (FactionPrefab[])_input.ReadObjects(typeof(FactionPrefab)); 
					break;
				case 20:  
					hitVFXFactionPrefab = (FactionPrefab[])_input.ReadObjects(typeof(FactionPrefab)); 
					break;
				case 100:  
					payloadDamage = (DamageInfo)_input.ReadObject(typeof(DamageInfo)); 
					break;
				case 101:  
					vfxPool_id = _input.ReadString(); 
					break;
				case 102:  
					factionPrefab = (FactionPrefab[])_input.ReadObjects(typeof(FactionPrefab)); 
					break;
				case 103:  
					speed = _input.ReadFloat(); 
					break;
				case 104:  
					combatAbilities_id = _input.ReadString(); 
					break;
				case 105:  
					soundKey = _input.ReadString(); 
					break;
				case 106:  
					feedbackLayer_id = _input.ReadString(); 
					break;
				case 107:  
					targetOffsetLinear = _input.ReadFloat(); 
					break;
				// Unrecognized keys, including the unused 9 and anything between 21 and 99, are
				// skipped rather than treated as errors.
				default: 
					_input.Skip(); 
					break;
				}
			}
		}
		
		/// <summary>
		/// Write mirrors ReadKey: while _wbase is set only the base fields are emitted, which is
		/// how key 2 nests the inherited data.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (_wbase) {
				base.Write(_output);
			} else {
				// The id is written even when empty, unlike the optional string fields below.
				_output.Write(1u, id);
				// The flag must be cleared right after the nested write or every later Write call
				// would emit only base fields.
				_wbase = true;
				_output.Write(2u, this); 
				_wbase = false;
				// Values equal to their defaults are left out to keep records small; a reader that
				// never sees the key keeps the field initializer's value, so the default here must
				// match the initializer.
				if (projectileType != ProjectileType.Tracking) {
					_output.Write(3u, (uint)projectileType);
				}
				if (targetOffset != 0f) {
					_output.Write(4u, targetOffset);
				}
				if (targetOffsetDegrees != 0f) {
					_output.Write(5u, targetOffsetDegrees);
				}
				if (focusHeight != 0f) {
					_output.Write(6u, focusHeight);
				}
				if (focusHeightDistance != 0f) {
					_output.Write(7u, focusHeightDistance);
				}
				if (chaining != null) {
					_output.Write(8u, chaining);
				}
				// An empty array is still written, because only null is skipped.
				if (extensions != null) {
					_output.Write(10u, extensions);
				}
				if (!String.IsNullOrEmpty(spawnVfx_id)) {
					_output.Write(11u, spawnVfx_id);
				}
				if (!String.IsNullOrEmpty(missVfx_id)) {
					_output.Write(12u, missVfx_id);
				}
				if (!String.IsNullOrEmpty(hitVfx_id)) {
					_output.Write(13u, hitVfx_id);
				}
				if (isLandmine != false) {
					_output.Write(14u, isLandmine);
				}
				if (landmineExplodeTime != 0f) {
					_output.Write(15u, landmineExplodeTime);
				}
				if (missChance != 0f) {
					_output.Write(16u, missChance);
				}
				if (missRadius != null) {
					_output.Write(17u, missRadius);
				}
				if (!String.IsNullOrEmpty(flightPath_id)) {
					_output.Write(18u, flightPath_id);
				}
				if (spawnVFXFactionPrefab != null) {
	                _output.Write(19u, spawnVFXFactionPrefab);
	            }
				if (hitVFXFactionPrefab != null) {
	                _output.Write(20u, hitVFXFactionPrefab);
	            }
				if (payloadDamage != null) {
					_output.Write(100u, payloadDamage);
				}
				if (!String.IsNullOrEmpty(vfxPool_id)) {
					_output.Write(101u, vfxPool_id);
				}
				if (factionPrefab != null) {
	                _output.Write(102u, factionPrefab);
	            }
				if (speed != 0f) {
					_output.Write(103u, speed);
				}
				if (!String.IsNullOrEmpty(combatAbilities_id)) {
					_output.Write(104u, combatAbilities_id);
				}
				if (!String.IsNullOrEmpty(soundKey)) {
					_output.Write(105u, soundKey);
				}
				// feedbackLayer_id defaults to "default", so it is written even when empty; an
				// omitted key would make a reload restore "default".
				if (feedbackLayer_id != null) {
					_output.Write(106u, feedbackLayer_id);
				}
				if (targetOffsetLinear != 0f) {
					_output.Write(107u, targetOffsetLinear);
				}
			}
		}
	}
}
