/*
 * Holds battle tuning values, plus string ids that point at assets, a requirement and an ability,
 * and carries them through two serialized forms: JSON through the public fields, and a
 * numbered-key binary stream through ReadKey and Write. Each id has a read-only property that
 * looks it up in the GameConfig database on first use and caches the result in a private field.
 * Write emits under the same key number every key that ReadKey handles. Write leaves out a scalar
 * that equals its default, so on a freshly constructed instance that field keeps its initializer
 * when read back. The DefaultValue attribute, the field initializer and the skip test in Write
 * hold the same default for each field and have to change together.
 */
using System.ComponentModel;
using System.Linq;
using raksha;
using JsonFx.Json;

using UnityEngine;

namespace com.torvinex.wolf.config
{
	public class BattleConfig : RakshaItem 
	{
		/// <summary>
		/// Stored under key 1 in both directions, and only written when nonzero.
		/// </summary>
		[DefaultValue(0)]
		public int battleConfigVersion;
		/// <summary>
		/// Id strings like this one are what actually get stored; the UnityAsset property below is
		/// derived from it and is never serialized itself.
		/// </summary>
		[DefaultValue(typeof(string), "")]
		public string homeWorldBackground_id = string.Empty;
		/// <summary>
		/// JsonIgnore keeps the resolved object out of JSON output, so JSON carries only the id and
		/// the asset is looked up again after loading.
		/// </summary>
		[JsonIgnore]
		public UnityAsset homeWorldBackground
		{
			get
			{
				// Looks up the id again only when the base-class check _IsPropertyDirty reports
				// the cached value as stale for this id; otherwise it returns the cached object
				// without touching the database. Whether assigning a new id string causes a new
				// lookup is decided entirely by that check.
				if( _IsPropertyDirty( _homeWorldBackground, homeWorldBackground_id ) )
				{
					// GetDb<GameConfig>() gives the configuration database that owns the asset
					// table. The lookup result is stored as is, even if it is null.
					_homeWorldBackground =  GetDb<GameConfig>().GetUnityAssetById( homeWorldBackground_id );
				}
				return _homeWorldBackground;
			}
		}
		/// <summary>
		/// Cache behind homeWorldBackground. Every other id-backed property in this class follows
		/// the same cache-field pattern.
		/// </summary>
		private UnityAsset _homeWorldBackground;
		[DefaultValue(0)]
		public int maxMana;
		[DefaultValue(0)]
		public int maxManaDisplay;
		[DefaultValue(0)]
		public int battleSecondsGiven;
		/// <summary>
		/// Null by default. Write emits key 6 only when this is non-null, so a config without a
		/// battle cost round-trips as null.
		/// </summary>
		[DefaultValue(null)]
		public Resource battleCost;
		[DefaultValue(typeof(string), "")]
		public string battleWorldBackground_id = string.Empty;
		[JsonIgnore]
		public UnityAsset battleWorldBackground
		{
			get
			{
				// Same cached lookup as homeWorldBackground, keyed by battleWorldBackground_id.
				if( _IsPropertyDirty( _battleWorldBackground, battleWorldBackground_id ) )
				{
					_battleWorldBackground =  GetDb<GameConfig>().GetUnityAssetById( battleWorldBackground_id );
				}
				return _battleWorldBackground;
			}
		}
		private UnityAsset _battleWorldBackground;
		/// <summary>
		/// Also null by default and written under key 9 only when set.
		/// </summary>
		[DefaultValue(null)]
		public Resource campaignBattleCost;
		[DefaultValue(typeof(string), "")]
		public string mountainWorldBackground_id = string.Empty;
		[JsonIgnore]
		public UnityAsset mountainWorldBackground
		{
			get
			{
				if( _IsPropertyDirty( _mountainWorldBackground, mountainWorldBackground_id ) )
				{
					_mountainWorldBackground =  GetDb<GameConfig>().GetUnityAssetById( mountainWorldBackground_id );
				}
				return _mountainWorldBackground;
			}
		}
		private UnityAsset _mountainWorldBackground;
		/// <summary>
		/// Stored as a float under key 11 and omitted when exactly 0.
		/// </summary>
		[DefaultValue(0f)]
		public float attackedByTroopCalloutRange;
		[DefaultValue(0)]
		public int lowLodViewFilterMaxScore;
		[DefaultValue(0)]
		public int highLodViewFilterMaxScore;
		[DefaultValue(typeof(string), "")]
		public string selectionEffect_id = string.Empty;
		[JsonIgnore]
		public UnityAsset selectionEffect
		{
			get
			{
				if( _IsPropertyDirty( _selectionEffect, selectionEffect_id ) )
				{
					_selectionEffect =  GetDb<GameConfig>().GetUnityAssetById( selectionEffect_id );
				}
				return _selectionEffect;
			}
		}
		private UnityAsset _selectionEffect;
		[DefaultValue(typeof(string), "")]
		public string healthBar_id = string.Empty;
		[JsonIgnore]
		public UnityAsset healthBar
		{
			get
			{
				if( _IsPropertyDirty( _healthBar, healthBar_id ) )
				{
					_healthBar =  GetDb<GameConfig>().GetUnityAssetById( healthBar_id );
				}
				return _healthBar;
			}
		}
		private UnityAsset _healthBar;
		[DefaultValue(typeof(string), "")]
		public string rangeRadius_id = string.Empty;
		[JsonIgnore]
		public UnityAsset rangeRadius
		{
			get
			{
				if( _IsPropertyDirty( _rangeRadius, rangeRadius_id ) )
				{
					_rangeRadius =  GetDb<GameConfig>().GetUnityAssetById( rangeRadius_id );
				}
				return _rangeRadius;
			}
		}
		private UnityAsset _rangeRadius;
		[DefaultValue(typeof(string), "")]
		public string moveEffect_id = string.Empty;
		[JsonIgnore]
		public UnityAsset moveEffect
		{
			get
			{
				if( _IsPropertyDirty( _moveEffect, moveEffect_id ) )
				{
					_moveEffect =  GetDb<GameConfig>().GetUnityAssetById( moveEffect_id );
				}
				return _moveEffect;
			}
		}
		private UnityAsset _moveEffect;
		[DefaultValue(typeof(string), "")]
		public string goldHarvestingEffect_id = string.Empty;
		[JsonIgnore]
		public UnityAsset goldHarvestingEffect
		{
			get
			{
				if( _IsPropertyDirty( _goldHarvestingEffect, goldHarvestingEffect_id ) )
				{
					_goldHarvestingEffect =  GetDb<GameConfig>().GetUnityAssetById( goldHarvestingEffect_id );
				}
				return _goldHarvestingEffect;
			}
		}
		private UnityAsset _goldHarvestingEffect;
		[DefaultValue(typeof(string), "")]
		public string goldStoringEffect_id = string.Empty;
		[JsonIgnore]
		public UnityAsset goldStoringEffect
		{
			get
			{
				if( _IsPropertyDirty( _goldStoringEffect, goldStoringEffect_id ) )
				{
					_goldStoringEffect =  GetDb<GameConfig>().GetUnityAssetById( goldStoringEffect_id );
				}
				return _goldStoringEffect;
			}
		}
		private UnityAsset _goldStoringEffect;
		[DefaultValue(typeof(string), "")]
		public string deployTarget_id = string.Empty;
		[JsonIgnore]
		public UnityAsset deployTarget
		{
			get
			{
				if( _IsPropertyDirty( _deployTarget, deployTarget_id ) )
				{
					_deployTarget =  GetDb<GameConfig>().GetUnityAssetById( deployTarget_id );
				}
				return _deployTarget;
			}
		}
		private UnityAsset _deployTarget;
		[DefaultValue(typeof(string), "")]
		public string deployTroopRadius_id = string.Empty;
		[JsonIgnore]
		public UnityAsset deployTroopRadius
		{
			get
			{
				if( _IsPropertyDirty( _deployTroopRadius, deployTroopRadius_id ) )
				{
					_deployTroopRadius =  GetDb<GameConfig>().GetUnityAssetById( deployTroopRadius_id );
				}
				return _deployTroopRadius;
			}
		}
		private UnityAsset _deployTroopRadius;
		[DefaultValue(typeof(string), "")]
		public string deploySpellRadius_id = string.Empty;
		[JsonIgnore]
		public UnityAsset deploySpellRadius
		{
			get
			{
				if( _IsPropertyDirty( _deploySpellRadius, deploySpellRadius_id ) )
				{
					_deploySpellRadius =  GetDb<GameConfig>().GetUnityAssetById( deploySpellRadius_id );
				}
				return _deploySpellRadius;
			}
		}
		private UnityAsset _deploySpellRadius;
		[DefaultValue(typeof(string), "")]
		public string buyPlacementOverlay_id = string.Empty;
		[JsonIgnore]
		public UnityAsset buyPlacementOverlay
		{
			get
			{
				if( _IsPropertyDirty( _buyPlacementOverlay, buyPlacementOverlay_id ) )
				{
					_buyPlacementOverlay =  GetDb<GameConfig>().GetUnityAssetById( buyPlacementOverlay_id );
				}
				return _buyPlacementOverlay;
			}
		}
		private UnityAsset _buyPlacementOverlay;
		[DefaultValue(0)]
		public int maxTransitionsLowLOD;
		/// <summary>
		/// The only integer here besides deployMapBuffer whose default is not zero. Write tests
		/// against 10, not 0. With the value 10, key 63 is left out, ReadKey never sees it, and the
		/// field stays at its initializer of 10.
		/// </summary>
		[DefaultValue(10)]
		public int maxTransitionsHighLOD = 10;
		[DefaultValue(typeof(string), "")]
		public string deployLine_id = string.Empty;
		[JsonIgnore]
		public UnityAsset deployLine
		{
			get
			{
				if( _IsPropertyDirty( _deployLine, deployLine_id ) )
				{
					_deployLine =  GetDb<GameConfig>().GetUnityAssetById( deployLine_id );
				}
				return _deployLine;
			}
		}
		private UnityAsset _deployLine;
		[DefaultValue(typeof(string), "")]
		public string deployLineInward_id = string.Empty;
		[JsonIgnore]
		public UnityAsset deployLineInward
		{
			get
			{
				if( _IsPropertyDirty( _deployLineInward, deployLineInward_id ) )
				{
					_deployLineInward =  GetDb<GameConfig>().GetUnityAssetById( deployLineInward_id );
				}
				return _deployLineInward;
			}
		}
		private UnityAsset _deployLineInward;
		[DefaultValue(typeof(string), "")]
		public string deployLineOutward_id = string.Empty;
		[JsonIgnore]
		public UnityAsset deployLineOutward
		{
			get
			{
				if( _IsPropertyDirty( _deployLineOutward, deployLineOutward_id ) )
				{
					_deployLineOutward =  GetDb<GameConfig>().GetUnityAssetById( deployLineOutward_id );
				}
				return _deployLineOutward;
			}
		}
		private UnityAsset _deployLineOutward;
		[DefaultValue(typeof(string), "")]
		public string deployTargetRadius_id = string.Empty;
		[JsonIgnore]
		public UnityAsset deployTargetRadius
		{
			get
			{
				if( _IsPropertyDirty( _deployTargetRadius, deployTargetRadius_id ) )
				{
					_deployTargetRadius =  GetDb<GameConfig>().GetUnityAssetById( deployTargetRadius_id );
				}
				return _deployTargetRadius;
			}
		}
		private UnityAsset _deployTargetRadius;
		[DefaultValue(typeof(string), "")]
		public string attackedReplayRequirement_id = string.Empty;
		[JsonIgnore]
		public RequirementTemplate attackedReplayRequirement
		{
			get
			{
				if( _IsPropertyDirty( _attackedReplayRequirement, attackedReplayRequirement_id ) )
				{
					_attackedReplayRequirement =  GetDb<GameConfig>().GetRequirementById( attackedReplayRequirement_id );
				}
				return _attackedReplayRequirement;
			}
		}
		private RequirementTemplate _attackedReplayRequirement;
		/// <summary>
		/// The default is 1 rather than 0, and Write compares against 1f, so a scale of 1 is never
		/// written.
		/// </summary>
		[DefaultValue(1f)]
		public float spellDragGameTimeScale = 1f;
		/// <summary>
		/// Written under key 72 only when true, so false is the value any stream lacking that key
		/// yields.
		/// </summary>
		[DefaultValue(false)]
		public bool useUnityTimeScale = false;
		[DefaultValue(0f)]
		public float fastForwardSpeedMax;
		[DefaultValue(0f)]
		public float fastForwardSpeedIncrement;
		/// <summary>
		/// These four path-finder defaults (2, 6, 0.5, 0.33) are compared with exact float equality
		/// in Write. A value equal to the same literal, such as 0.33f, counts as default and is
		/// skipped, while any value computed to something merely close to it is written.
		/// </summary>
		[DefaultValue(2f)]
		public float pathFinderBaseBuildingCrossCost = 2f;
		[DefaultValue(6f)]
		public float pathFinderMaxBuildingCrossCost = 6f;
		[DefaultValue(0.5f)]
		public float pathFinderGlobalBuildingCrossCostMultiplier = 0.5f;
		[DefaultValue(0.33f)]
		public float pathFinderTileRandomness = 0.33f;
		[DefaultValue(typeof(string), "")]
		public string buildingStartRemovePrefab_id = string.Empty;
		[JsonIgnore]
		public UnityAsset buildingStartRemovePrefab
		{
			get
			{
				if( _IsPropertyDirty( _buildingStartRemovePrefab, buildingStartRemovePrefab_id ) )
				{
					_buildingStartRemovePrefab =  GetDb<GameConfig>().GetUnityAssetById( buildingStartRemovePrefab_id );
				}
				return _buildingStartRemovePrefab;
			}
		}
		private UnityAsset _buildingStartRemovePrefab;
		[DefaultValue(typeof(string), "")]
		public string buildingRemovingPrefab_id = string.Empty;
		[JsonIgnore]
		public UnityAsset buildingRemovingPrefab
		{
			get
			{
				if( _IsPropertyDirty( _buildingRemovingPrefab, buildingRemovingPrefab_id ) )
				{
					_buildingRemovingPrefab =  GetDb<GameConfig>().GetUnityAssetById( buildingRemovingPrefab_id );
				}
				return _buildingRemovingPrefab;
			}
		}
		private UnityAsset _buildingRemovingPrefab;
		[DefaultValue(typeof(string), "")]
		public string buildingRemovedPrefab_id = string.Empty;
		[JsonIgnore]
		public UnityAsset buildingRemovedPrefab
		{
			get
			{
				if( _IsPropertyDirty( _buildingRemovedPrefab, buildingRemovedPrefab_id ) )
				{
					_buildingRemovedPrefab =  GetDb<GameConfig>().GetUnityAssetById( buildingRemovedPrefab_id );
				}
				return _buildingRemovedPrefab;
			}
		}
		private UnityAsset _buildingRemovedPrefab;
		[DefaultValue(typeof(string), "")]
		public string buildingUpgradeOverlay_id = string.Empty;
		[JsonIgnore]
		public UnityAsset buildingUpgradeOverlay
		{
			get
			{
				if( _IsPropertyDirty( _buildingUpgradeOverlay, buildingUpgradeOverlay_id ) )
				{
					_buildingUpgradeOverlay =  GetDb<GameConfig>().GetUnityAssetById( buildingUpgradeOverlay_id );
				}
				return _buildingUpgradeOverlay;
			}
		}
		private UnityAsset _buildingUpgradeOverlay;
		[DefaultValue(0f)]
		public float spellPrecastDuration;
		[DefaultValue(0f)]
		public float spellPrecastTimeScale;
		/// <summary>
		/// Id lists have no DefaultValue attribute and start as empty arrays rather than null.
		/// Write emits them under their keys unconditionally, so even an empty list goes into the
		/// stream.
		/// </summary>
		public string[] targetedOverlays_id = new string[] {  };
		[JsonIgnore]
		public UnityAsset[] targetedOverlays
		{
			get
			{
				// The list is resolved only while the cache is null. Unlike the single-id
				// properties, no staleness check runs here, so once resolved the array stays as it
				// is even if targetedOverlays_id is reassigned later.
				if( _targetedOverlays == null )
				{
					// GetUnityAssetsList maps the whole id array in one call. The result is cached
					// as a single array.
					_targetedOverlays = GetDb<GameConfig>().GetUnityAssetsList( targetedOverlays_id );
				}
				return _targetedOverlays;
			}
		}
		private UnityAsset[] _targetedOverlays;
		public string[] targetableOverlays_id = new string[] {  };
		[JsonIgnore]
		public UnityAsset[] targetableOverlays
		{
			get
			{
				// Same one-time resolution as targetedOverlays; the cache is filled only while it
				// is null.
				if( _targetableOverlays == null )
				{
					_targetableOverlays = GetDb<GameConfig>().GetUnityAssetsList( targetableOverlays_id );
				}
				return _targetableOverlays;
			}
		}
		private UnityAsset[] _targetableOverlays;
		[DefaultValue(typeof(string), "")]
		public string deployCommandRadius_id = string.Empty;
		[JsonIgnore]
		public UnityAsset deployCommandRadius
		{
			get
			{
				if( _IsPropertyDirty( _deployCommandRadius, deployCommandRadius_id ) )
				{
					_deployCommandRadius =  GetDb<GameConfig>().GetUnityAssetById( deployCommandRadius_id );
				}
				return _deployCommandRadius;
			}
		}
		private UnityAsset _deployCommandRadius;
		/// <summary>
		/// Default of 2 seconds, matching the 2f check in Write under key 89.
		/// </summary>
		[DefaultValue(2f)]
		public float defaultRepairingSeconds = 2f;
		public string[] troopTargetedOverlays_id = new string[] {  };
		[JsonIgnore]
		public UnityAsset[] troopTargetedOverlays
		{
			get
			{
				// Resolved once while null, with no staleness check, the same as the other overlay
				// lists.
				if( _troopTargetedOverlays == null )
				{
					_troopTargetedOverlays = GetDb<GameConfig>().GetUnityAssetsList( troopTargetedOverlays_id );
				}
				return _troopTargetedOverlays;
			}
		}
		private UnityAsset[] _troopTargetedOverlays;
		public string[] troopTargetableOverlays_id = new string[] {  };
		[JsonIgnore]
		public UnityAsset[] troopTargetableOverlays
		{
			get
			{
				if( _troopTargetableOverlays == null )
				{
					_troopTargetableOverlays = GetDb<GameConfig>().GetUnityAssetsList( troopTargetableOverlays_id );
				}
				return _troopTargetableOverlays;
			}
		}
		private UnityAsset[] _troopTargetableOverlays;
		/// <summary>
		/// Default 1, and Write skips key 92 only when the value is exactly 1. That makes 0 an
		/// explicit value that still gets written.
		/// </summary>
		[DefaultValue(1)]
		public int deployMapBuffer = 1;
		/// <summary>
		/// Nested templates stored inline, not as ids. Read with ReadObjects under key 93 and
		/// written whenever the array is non-null, including when it is empty.
		/// </summary>
		public LandingPadTemplate[] landingPads = new LandingPadTemplate[] {  };
		[DefaultValue(0f)]
		public float reinforcementDestructionRequired;
		[DefaultValue(typeof(string), "")]
		public string fallbackDefensiveTroopAbility_id = string.Empty;
		[JsonIgnore]
		public AbilityTemplate fallbackDefensiveTroopAbility
		{
			get
			{
				if( _IsPropertyDirty( _fallbackDefensiveTroopAbility, fallbackDefensiveTroopAbility_id ) )
				{
					_fallbackDefensiveTroopAbility =  GetDb<GameConfig>().GetAbilityById( fallbackDefensiveTroopAbility_id );
				}
				return _fallbackDefensiveTroopAbility;
			}
		}
		private AbilityTemplate _fallbackDefensiveTroopAbility;
		/// <summary>
		/// Inline array of FactionPrefab objects under key 96, written whenever non-null.
		/// </summary>
		public FactionPrefab[] construction = new FactionPrefab[] {  };
		[DefaultValue(0)]
		public int startingMana;
		[DefaultValue(0f)]
		public float strongholdDamageRatio;
		[DefaultValue(0f)]
		public float strongholdDamageMinThreshold;
		[DefaultValue(0f)]
		public float reinforcementDefDmgCoef;
		[DefaultValue(0f)]
		public float reinforcementAtkDmgCoef;
		[DefaultValue(typeof(string), "")]
		public string floatingCombatText_id = string.Empty;
		[JsonIgnore]
		public UnityAsset floatingCombatText
		{
			get
			{
				if( _IsPropertyDirty( _floatingCombatText, floatingCombatText_id ) )
				{
					_floatingCombatText =  GetDb<GameConfig>().GetUnityAssetById( floatingCombatText_id );
				}
				return _floatingCombatText;
			}
		}
		private UnityAsset _floatingCombatText;
		[DefaultValue(0f)]
		public float stagedDestructionInterval;
		[DefaultValue(0f)]
		public float cheaperWallCostMultiplier;
		[DefaultValue(typeof(string), "")]
		public string shuttleCinematic_id = string.Empty;
		[JsonIgnore]
		public UnityAsset shuttleCinematic
		{
			get
			{
				if( _IsPropertyDirty( _shuttleCinematic, shuttleCinematic_id ) )
				{
					_shuttleCinematic =  GetDb<GameConfig>().GetUnityAssetById( shuttleCinematic_id );
				}
				return _shuttleCinematic;
			}
		}
		private UnityAsset _shuttleCinematic;
		[DefaultValue(typeof(string), "")]
		public string tileWorldRunner_id = string.Empty;
		[JsonIgnore]
		public UnityAsset tileWorldRunner
		{
			get
			{
				if( _IsPropertyDirty( _tileWorldRunner, tileWorldRunner_id ) )
				{
					_tileWorldRunner =  GetDb<GameConfig>().GetUnityAssetById( tileWorldRunner_id );
				}
				return _tileWorldRunner;
			}
		}
		private UnityAsset _tileWorldRunner;
		[DefaultValue(0f)]
		public float castleDistFactor;
		[DefaultValue(0f)]
		public float castleDistMin;
		/// <summary>
		/// Raw float lists under keys 64 and 65. Like the id lists they are always written, so
		/// Write expects them non-null.
		/// </summary>
		public float[] collidableRadiusRanges = new float[] {  };
		public float[] collidableRadiusRangesCanvas = new float[] {  };
		/// <summary>
		/// Free-form key/value pairs under key 200, the highest key this class uses. Written only
		/// when non-null.
		/// </summary>
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[] {  };

		#region Constructors

		/// <summary>
		/// Parameterless constructor, leaving every field at its initializer. That is what gives
		/// absent stream keys their default values.
		/// </summary>
		public BattleConfig()
			: base() {}

		/// <summary>
		/// Hands the RakshaRoot to the base item. Everything else starts from the same initializers
		/// as the parameterless constructor.
		/// </summary>
		public BattleConfig( RakshaRoot root )
			: base( root ) {}

		#endregion

		#region Read/Write Methods

		/// <summary>
		/// Called once for each key found in the stream. Each case must consume exactly one value
		/// with a reader that matches how Write encoded that key, or the following keys would be
		/// read from the wrong position.
		/// </summary>
		protected override void ReadKey( int _key, ProtoInput _input )
		{
			// Case order does not matter; lookup is by key number. Key 7 (homeWorldBackground_id)
			// sits ahead of key 3 here, while Write emits keys in ascending order.
			switch(_key)
			{
			case 1:			
				// Integers are read with ReadIntZ, pairing with WriteZ in Write. Reading one with
				// another reader would misinterpret the value.
				battleConfigVersion = _input.ReadIntZ();
				break;
			case 7:			
				homeWorldBackground_id = _input.ReadString();
				break;
			case 3:			
				maxMana = _input.ReadIntZ();
				break;
			case 4:			
				maxManaDisplay = _input.ReadIntZ();
				break;
			case 5:			
				battleSecondsGiven = _input.ReadIntZ();
				break;
			case 6:			
				// ReadObject builds a nested Resource, and the cast fixes its type. A present key
				// always replaces the field, even one that was null before.
				battleCost = (Resource) _input.ReadObject(typeof(Resource));
				break;
			case 8:			
				battleWorldBackground_id = _input.ReadString();
				break;
			case 9:			
				campaignBattleCost = (Resource) _input.ReadObject(typeof(Resource));
				break;
			case 10:			
				mountainWorldBackground_id = _input.ReadString();
				break;
			case 11:			
				attackedByTroopCalloutRange = _input.ReadFloat();
				break;
			case 12:			
				lowLodViewFilterMaxScore = _input.ReadIntZ();
				break;
			case 13:			
				highLodViewFilterMaxScore = _input.ReadIntZ();
				break;
			case 50:			
				selectionEffect_id = _input.ReadString();
				break;
			case 51:			
				healthBar_id = _input.ReadString();
				break;
			case 52:			
				rangeRadius_id = _input.ReadString();
				break;
			case 54:			
				moveEffect_id = _input.ReadString();
				break;
			case 55:			
				goldHarvestingEffect_id = _input.ReadString();
				break;
			case 56:			
				goldStoringEffect_id = _input.ReadString();
				break;
			case 58:			
				deployTarget_id = _input.ReadString();
				break;
			case 59:			
				deployTroopRadius_id = _input.ReadString();
				break;
			case 60:			
				deploySpellRadius_id = _input.ReadString();
				break;
			case 61:			
				buyPlacementOverlay_id = _input.ReadString();
				break;
			case 62:			
				maxTransitionsLowLOD = _input.ReadIntZ();
				break;
			case 63:			
				maxTransitionsHighLOD = _input.ReadIntZ();
				break;
			case 64:			
				// Replaces the whole array; nothing is merged with the previous contents.
				collidableRadiusRanges = _input.ReadFloats();
				break;
			case 65:			
				collidableRadiusRangesCanvas = _input.ReadFloats();
				break;
			case 66:			
				deployLine_id = _input.ReadString();
				break;
			case 67:			
				deployLineInward_id = _input.ReadString();
				break;
			case 68:			
				deployLineOutward_id = _input.ReadString();
				break;
			case 69:			
				deployTargetRadius_id = _input.ReadString();
				break;
			case 70:			
				attackedReplayRequirement_id = _input.ReadString();
				break;
			case 71:			
				spellDragGameTimeScale = _input.ReadFloat();
				break;
			case 72:			
				useUnityTimeScale = _input.ReadBool();
				break;
			case 73:			
				fastForwardSpeedMax = _input.ReadFloat();
				break;
			case 74:			
				fastForwardSpeedIncrement = _input.ReadFloat();
				break;
			case 76:			
				pathFinderBaseBuildingCrossCost = _input.ReadFloat();
				break;
			case 77:			
				pathFinderMaxBuildingCrossCost = _input.ReadFloat();
				break;
			case 78:			
				pathFinderGlobalBuildingCrossCostMultiplier = _input.ReadFloat();
				break;
			case 79:			
				pathFinderTileRandomness = _input.ReadFloat();
				break;
			case 80:			
				buildingStartRemovePrefab_id = _input.ReadString();
				break;
			case 81:			
				buildingRemovingPrefab_id = _input.ReadString();
				break;
			case 82:			
				buildingRemovedPrefab_id = _input.ReadString();
				break;
			case 83:			
				buildingUpgradeOverlay_id = _input.ReadString();
				break;
			case 84:			
				spellPrecastDuration = _input.ReadFloat();
				break;
			case 85:			
				spellPrecastTimeScale = _input.ReadFloat();
				break;
			case 86:			
				// Replaces only the id list. The resolved array cached in _targetedOverlays is not
				// cleared here.
				targetedOverlays_id = _input.ReadStrings();
				break;
			case 87:			
				targetableOverlays_id = _input.ReadStrings();
				break;
			case 88:			
				deployCommandRadius_id = _input.ReadString();
				break;
			case 89:			
				defaultRepairingSeconds = _input.ReadFloat();
				break;
			case 90:			
				troopTargetedOverlays_id = _input.ReadStrings();
				break;
			case 91:			
				troopTargetableOverlays_id = _input.ReadStrings();
				break;
			case 92:			
				deployMapBuffer = _input.ReadIntZ();
				break;
			case 93:			
				// ReadObjects returns the whole nested array. The cast requires it to be built as
				// LandingPadTemplate[].
				landingPads = (LandingPadTemplate[]) _input.ReadObjects(typeof(LandingPadTemplate));
				break;
			case 94:			
				reinforcementDestructionRequired = _input.ReadFloat();
				break;
			case 95:			
				fallbackDefensiveTroopAbility_id = _input.ReadString();
				break;
			case 96:			
				construction = (FactionPrefab[]) _input.ReadObjects(typeof(FactionPrefab));
				break;
			case 97:			
				startingMana = _input.ReadIntZ();
				break;
			case 98:			
				strongholdDamageRatio = _input.ReadFloat();
				break;
			case 99:			
				strongholdDamageMinThreshold = _input.ReadFloat();
				break;
			case 100:			
				reinforcementDefDmgCoef = _input.ReadFloat();
				break;
			case 101:			
				reinforcementAtkDmgCoef = _input.ReadFloat();
				break;
			case 102:			
				floatingCombatText_id = _input.ReadString();
				break;
			case 103:			
				stagedDestructionInterval = _input.ReadFloat();
				break;
			case 105:			
				cheaperWallCostMultiplier = _input.ReadFloat();
				break;
			case 106:			
				shuttleCinematic_id = _input.ReadString();
				break;
			case 107:			
				tileWorldRunner_id = _input.ReadString();
				break;
			case 108:			
				castleDistFactor = _input.ReadFloat();
				break;
			case 109:			
				castleDistMin = _input.ReadFloat();
				break;
			case 200:			
				// Extension pairs are read as objects, the same as the other nested arrays.
				extensions = (StringKeyStringValuePair[]) _input.ReadObjects(typeof(StringKeyStringValuePair));
				break;

			// Any key number not listed above, for example 2 or 53, comes here.
			default:
				// Skip consumes the unrecognised value so the stream stays aligned and reading can
				// go on with the next key. Its data is dropped and will not be written back out.
				_input.Skip();
				break;
			}
		}

		/// <summary>
		/// Emits fields in ascending key order. Each scalar is guarded by a comparison with its
		/// default, strings by IsNullOrEmpty and objects by a null check, so a config left at its
		/// defaults produces only the keys that are written unconditionally.
		/// </summary>
		public override void Write( ProtoOutput _output )
		{
			if ( battleConfigVersion != 0 )
			{
				// WriteZ pairs with ReadIntZ on the reading side. Int keys 1, 3, 4, 5, 12, 13, 62,
				// 63, 92 and 97 all use this pair.
				_output.WriteZ( 1, battleConfigVersion );
			}
			if ( maxMana != 0 )
			{
				_output.WriteZ( 3, maxMana );
			}
			if ( maxManaDisplay != 0 )
			{
				_output.WriteZ( 4, maxManaDisplay );
			}
			if ( battleSecondsGiven != 0 )
			{
				_output.WriteZ( 5, battleSecondsGiven );
			}
			if ( battleCost != null  )
			{
				_output.Write( 6, battleCost );
			}
			// An empty id counts as unset and is left out. On reading, the field then keeps its
			// string.Empty initializer.
			if ( ! string.IsNullOrEmpty( homeWorldBackground_id ) )
			{
				_output.Write( 7, homeWorldBackground_id );
			}
			if ( ! string.IsNullOrEmpty( battleWorldBackground_id ) )
			{
				_output.Write( 8, battleWorldBackground_id );
			}
			if ( campaignBattleCost != null  )
			{
				_output.Write( 9, campaignBattleCost );
			}
			if ( ! string.IsNullOrEmpty( mountainWorldBackground_id ) )
			{
				_output.Write( 10, mountainWorldBackground_id );
			}
			// Floats are compared exactly against 0f, so a value as small as 0.0001f is still
			// written.
			if ( attackedByTroopCalloutRange != 0f )
			{
				_output.Write( 11, attackedByTroopCalloutRange );
			}
			if ( lowLodViewFilterMaxScore != 0 )
			{
				_output.WriteZ( 12, lowLodViewFilterMaxScore );
			}
			if ( highLodViewFilterMaxScore != 0 )
			{
				_output.WriteZ( 13, highLodViewFilterMaxScore );
			}
			if ( ! string.IsNullOrEmpty( selectionEffect_id ) )
			{
				_output.Write( 50, selectionEffect_id );
			}
			if ( ! string.IsNullOrEmpty( healthBar_id ) )
			{
				_output.Write( 51, healthBar_id );
			}
			if ( ! string.IsNullOrEmpty( rangeRadius_id ) )
			{
				_output.Write( 52, rangeRadius_id );
			}
			if ( ! string.IsNullOrEmpty( moveEffect_id ) )
			{
				_output.Write( 54, moveEffect_id );
			}
			if ( ! string.IsNullOrEmpty( goldHarvestingEffect_id ) )
			{
				_output.Write( 55, goldHarvestingEffect_id );
			}
			if ( ! string.IsNullOrEmpty( goldStoringEffect_id ) )
			{
				_output.Write( 56, goldStoringEffect_id );
			}
			if ( ! string.IsNullOrEmpty( deployTarget_id ) )
			{
				_output.Write( 58, deployTarget_id );
			}
			if ( ! string.IsNullOrEmpty( deployTroopRadius_id ) )
			{
				_output.Write( 59, deployTroopRadius_id );
			}
			if ( ! string.IsNullOrEmpty( deploySpellRadius_id ) )
			{
				_output.Write( 60, deploySpellRadius_id );
			}
			if ( ! string.IsNullOrEmpty( buyPlacementOverlay_id ) )
			{
				_output.Write( 61, buyPlacementOverlay_id );
			}
			if ( maxTransitionsLowLOD != 0 )
			{
				_output.WriteZ( 62, maxTransitionsLowLOD );
			}
			// Compared with 10 to match the DefaultValue and initializer. If this check were 0
			// instead, a stored 0 would read back as 10.
			if ( maxTransitionsHighLOD != 10 )
			{
				_output.WriteZ( 63, maxTransitionsHighLOD );
			}
				// Written without a guard, so these arrays have to be non-null when Write runs.
				_output.Write( 64, collidableRadiusRanges );
				_output.Write( 65, collidableRadiusRangesCanvas );
			if ( ! string.IsNullOrEmpty( deployLine_id ) )
			{
				_output.Write( 66, deployLine_id );
			}
			if ( ! string.IsNullOrEmpty( deployLineInward_id ) )
			{
				_output.Write( 67, deployLineInward_id );
			}
			if ( ! string.IsNullOrEmpty( deployLineOutward_id ) )
			{
				_output.Write( 68, deployLineOutward_id );
			}
			if ( ! string.IsNullOrEmpty( deployTargetRadius_id ) )
			{
				_output.Write( 69, deployTargetRadius_id );
			}
			if ( ! string.IsNullOrEmpty( attackedReplayRequirement_id ) )
			{
				_output.Write( 70, attackedReplayRequirement_id );
			}
			if ( spellDragGameTimeScale != 1f )
			{
				_output.Write( 71, spellDragGameTimeScale );
			}
			// Only true is stored. A stream without key 72 reads back as false.
			if ( useUnityTimeScale != false )
			{
				_output.Write( 72, useUnityTimeScale );
			}
			if ( fastForwardSpeedMax != 0f )
			{
				_output.Write( 73, fastForwardSpeedMax );
			}
			if ( fastForwardSpeedIncrement != 0f )
			{
				_output.Write( 74, fastForwardSpeedIncrement );
			}
			if ( pathFinderBaseBuildingCrossCost != 2f )
			{
				_output.Write( 76, pathFinderBaseBuildingCrossCost );
			}
			if ( pathFinderMaxBuildingCrossCost != 6f )
			{
				_output.Write( 77, pathFinderMaxBuildingCrossCost );
			}
			if ( pathFinderGlobalBuildingCrossCostMultiplier != 0.5f )
			{
				_output.Write( 78, pathFinderGlobalBuildingCrossCostMultiplier );
			}
			// The exact comparison works because the initializer and this check use the same 0.33f
			// literal.
			if ( pathFinderTileRandomness != 0.33f )
			{
				_output.Write( 79, pathFinderTileRandomness );
			}
			if ( ! string.IsNullOrEmpty( buildingStartRemovePrefab_id ) )
			{
				_output.Write( 80, buildingStartRemovePrefab_id );
			}
			if ( ! string.IsNullOrEmpty( buildingRemovingPrefab_id ) )
			{
				_output.Write( 81, buildingRemovingPrefab_id );
			}
			if ( ! string.IsNullOrEmpty( buildingRemovedPrefab_id ) )
			{
				_output.Write( 82, buildingRemovedPrefab_id );
			}
			if ( ! string.IsNullOrEmpty( buildingUpgradeOverlay_id ) )
			{
				_output.Write( 83, buildingUpgradeOverlay_id );
			}
			if ( spellPrecastDuration != 0f )
			{
				_output.Write( 84, spellPrecastDuration );
			}
			if ( spellPrecastTimeScale != 0f )
			{
				_output.Write( 85, spellPrecastTimeScale );
			}
				// The id lists for keys 86, 87, 90 and 91 are always written, even when empty, and
				// need to be non-null here.
				_output.Write( 86, targetedOverlays_id );
				_output.Write( 87, targetableOverlays_id );
			if ( ! string.IsNullOrEmpty( deployCommandRadius_id ) )
			{
				_output.Write( 88, deployCommandRadius_id );
			}
			if ( defaultRepairingSeconds != 2f )
			{
				_output.Write( 89, defaultRepairingSeconds );
			}
				_output.Write( 90, troopTargetedOverlays_id );
				_output.Write( 91, troopTargetableOverlays_id );
			// Compared against the default of 1, so deployMapBuffer values of 0 or of 2 and above
			// are written.
			if ( deployMapBuffer != 1 )
			{
				_output.WriteZ( 92, deployMapBuffer );
			}
			// Object arrays are guarded by null only, so an empty landingPads array is still
			// emitted under key 93.
			if ( landingPads != null  )
			{
				_output.Write( 93, landingPads );
			}
			if ( reinforcementDestructionRequired != 0f )
			{
				_output.Write( 94, reinforcementDestructionRequired );
			}
			if ( ! string.IsNullOrEmpty( fallbackDefensiveTroopAbility_id ) )
			{
				_output.Write( 95, fallbackDefensiveTroopAbility_id );
			}
			if ( construction != null  )
			{
				_output.Write( 96, construction );
			}
			if ( startingMana != 0 )
			{
				_output.WriteZ( 97, startingMana );
			}
			if ( strongholdDamageRatio != 0f )
			{
				_output.Write( 98, strongholdDamageRatio );
			}
			if ( strongholdDamageMinThreshold != 0f )
			{
				_output.Write( 99, strongholdDamageMinThreshold );
			}
			if ( reinforcementDefDmgCoef != 0f )
			{
				_output.Write( 100, reinforcementDefDmgCoef );
			}
			if ( reinforcementAtkDmgCoef != 0f )
			{
				_output.Write( 101, reinforcementAtkDmgCoef );
			}
			if ( ! string.IsNullOrEmpty( floatingCombatText_id ) )
			{
				_output.Write( 102, floatingCombatText_id );
			}
			if ( stagedDestructionInterval != 0f )
			{
				_output.Write( 103, stagedDestructionInterval );
			}
			if ( cheaperWallCostMultiplier != 0f )
			{
				_output.Write( 105, cheaperWallCostMultiplier );
			}
			if ( ! string.IsNullOrEmpty( shuttleCinematic_id ) )
			{
				_output.Write( 106, shuttleCinematic_id );
			}
			if ( ! string.IsNullOrEmpty( tileWorldRunner_id ) )
			{
				_output.Write( 107, tileWorldRunner_id );
			}
			if ( castleDistFactor != 0f )
			{
				_output.Write( 108, castleDistFactor );
			}
			if ( castleDistMin != 0f )
			{
				_output.Write( 109, castleDistMin );
			}
			// Last key written, 200. Written whenever the array exists, even with no pairs.
			if ( extensions != null )
			{
				_output.Write( 200, extensions );
			}
		}

		#endregion
	}
}
