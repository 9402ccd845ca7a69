/*
 * Describes one troop's upgrade path: combat numbers, unlock costs, display assets and links to
 * many other config records. Each linked record is stored as a plain id string and resolved
 * through GetDb<GameConfig>() by a lazily cached property. Single ids re-resolve when
 * _IsPropertyDirty says so, while id arrays resolve once. ReadKey and Write map each field to a
 * fixed numeric key, and Write drops fields at their default, so a round trip restores them from
 * the initializers.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;
using UnityEngine;

namespace com.torvinex.wolf.config
{

	// This is an auto generated file.


	// Define a basic data item with all attributes having sensible default values.
	
	public class TroopUpgradePath : RakshaItem
	{
		public TroopUpgradePath() {}
		public TroopUpgradePath(RakshaRoot root) : base(root) {}

		[DefaultValue("")]
		public string id = string.Empty;

		/// <summary>
		/// Defaults to null and is serialized only when set; key 2 reads it back as a FloatRange.
		/// </summary>
		[DefaultValue(null)]
		public FloatRange baseDamageStat;

		[DefaultValue(0)]
		public int troopUnlockSparkRequired;

		[DefaultValue("")]
		public string troopUnlockCampaignGroup_id = string.Empty;

		private CampaignGroup _troopUnlockCampaignGroup;
		[JsonIgnoreAttribute]
		public CampaignGroup troopUnlockCampaignGroup
		{
			get
			{
				// The lookup runs again whenever _IsPropertyDirty flags the cache against the
				// current id, so a changed troopUnlockCampaignGroup_id is picked up on the next
				// read. The other single-id properties below follow the same pattern.
				if (_IsPropertyDirty(_troopUnlockCampaignGroup, this.troopUnlockCampaignGroup_id))
					_troopUnlockCampaignGroup = GetDb<GameConfig>().GetCampaignGroupById (this.troopUnlockCampaignGroup_id);
				return _troopUnlockCampaignGroup;
			}
		}

		[DefaultValue("")]
		public string idleAnimation_id = string.Empty;

		private TroopAnimationTemplate _idleAnimation;
		[JsonIgnoreAttribute]
		public TroopAnimationTemplate idleAnimation
		{
			get
			{
				if (_IsPropertyDirty(_idleAnimation, this.idleAnimation_id))
					_idleAnimation = GetDb<GameConfig>().GetTroopAnimationById (this.idleAnimation_id);
				return _idleAnimation;
			}
		}

		[DefaultValue("")]
		public string troopUnlockSuggestedChest_id = string.Empty;

		private ClientChestTemplate _troopUnlockSuggestedChest;
		[JsonIgnoreAttribute]
		public ClientChestTemplate troopUnlockSuggestedChest
		{
			get
			{
				if (_IsPropertyDirty(_troopUnlockSuggestedChest, this.troopUnlockSuggestedChest_id))
					_troopUnlockSuggestedChest = GetDb<GameConfig>().GetClientChestById (this.troopUnlockSuggestedChest_id);
				return _troopUnlockSuggestedChest;
			}
		}

		/// <summary>
		/// Initialized to 1f to match its DefaultValue. Write omits exactly 1f, and a reader that
		/// never sees key 8 keeps this initializer, so the two must stay equal.
		/// </summary>
		[DefaultValue(1f)]
		public float dispatchAutoSelectLevelScale = 1f;

		[DefaultValue("")]
		public string troopIdentity_id = string.Empty;

		private TroopIdentityTemplate _troopIdentity;
		[JsonIgnoreAttribute]
		public TroopIdentityTemplate troopIdentity
		{
			get
			{
				if (_IsPropertyDirty(_troopIdentity, this.troopIdentity_id))
					_troopIdentity = GetDb<GameConfig>().GetTroopIdentityById (this.troopIdentity_id);
				return _troopIdentity;
			}
		}

		[DefaultValue(0)]
		public int troopStars;

		[DefaultValue("")]
		public string technique_id = string.Empty;

		private TechniqueTemplate _technique;
		[JsonIgnoreAttribute]
		public TechniqueTemplate technique
		{
			get
			{
				if (_IsPropertyDirty(_technique, this.technique_id))
					_technique = GetDb<GameConfig>().GetTechniqueById (this.technique_id);
				return _technique;
			}
		}

		[DefaultValue(0)]
		public int sparkOnDuplicateUnlock;

		[DefaultValue(0f)]
		public float speed;

		[DefaultValue("")]
		public string troopPrefab_id = string.Empty;

		private UnityAsset _troopPrefab;
		[JsonIgnoreAttribute]
		public UnityAsset troopPrefab
		{
			get
			{
				if (_IsPropertyDirty(_troopPrefab, this.troopPrefab_id))
					_troopPrefab = GetDb<GameConfig>().GetUnityAssetById (this.troopPrefab_id);
				return _troopPrefab;
			}
		}

		[DefaultValue("")]
		public string combatAbilities_id = string.Empty;

		private EntityCombatAbilitiesTemplate _combatAbilities;
		[JsonIgnoreAttribute]
		public EntityCombatAbilitiesTemplate combatAbilities
		{
			get
			{
				if (_IsPropertyDirty(_combatAbilities, this.combatAbilities_id))
					_combatAbilities = GetDb<GameConfig>().GetEntityCombatAbilitiesTemplateById (this.combatAbilities_id);
				return _combatAbilities;
			}
		}

		[DefaultValue("")]
		public string portrait_id = string.Empty;

		private ScalingSprite _portrait;
		[JsonIgnoreAttribute]
		public ScalingSprite portrait
		{
			get
			{
				if (_IsPropertyDirty(_portrait, this.portrait_id))
					_portrait = GetDb<GameConfig>().GetScalingSpriteById (this.portrait_id);
				return _portrait;
			}
		}

		[DefaultValue("")]
		public string detailPrefab_id = string.Empty;

		private UnityAsset _detailPrefab;
		[JsonIgnoreAttribute]
		public UnityAsset detailPrefab
		{
			get
			{
				if (_IsPropertyDirty(_detailPrefab, this.detailPrefab_id))
					_detailPrefab = GetDb<GameConfig>().GetUnityAssetById (this.detailPrefab_id);
				return _detailPrefab;
			}
		}

		public string[] abilitiesVsEnemyTroops_id = new string[]{};

		private AbilityTemplate[] _abilitiesVsEnemyTroops;
		[JsonIgnoreAttribute]
		public AbilityTemplate[] abilitiesVsEnemyTroops
		{
			get
			{
				// The cache test looks only at null, not at abilitiesVsEnemyTroops_id, so after
				// the first resolution the array is reused even if the ids change.
				if (_abilitiesVsEnemyTroops == null)
					_abilitiesVsEnemyTroops = GetDb<GameConfig>().GetAbilitiesList(abilitiesVsEnemyTroops_id);
				return _abilitiesVsEnemyTroops;
			}
		}

		[DefaultValue("")]
		public string rivalUpgradePath_id = string.Empty;

		private TroopUpgradePath _rivalUpgradePath;
		[JsonIgnoreAttribute]
		public TroopUpgradePath rivalUpgradePath
		{
			get
			{
				// Points at another record of this same type. It is resolved by id through
				// GetTroopUpgradePathById rather than held as a nested object, so paths can refer
				// to one another.
				if (_IsPropertyDirty(_rivalUpgradePath, this.rivalUpgradePath_id))
					_rivalUpgradePath = GetDb<GameConfig>().GetTroopUpgradePathById (this.rivalUpgradePath_id);
				return _rivalUpgradePath;
			}
		}

		public string[] sourceChests_id = new string[]{};

		private ClientChestTemplate[] _sourceChests;
		[JsonIgnoreAttribute]
		public ClientChestTemplate[] sourceChests
		{
			get
			{
				// Uses the same null-only caching as abilitiesVsEnemyTroops, resolved as a whole
				// list through GetClientChestsList.
				if (_sourceChests == null)
					_sourceChests = GetDb<GameConfig>().GetClientChestsList(sourceChests_id);
				return _sourceChests;
			}
		}

		[DefaultValue(false)]
		public bool hidden;

		public BaseReward[] duplicateRewards = new BaseReward[0];

		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

		/// <summary>
		/// Called once per key in whatever order the input presents them. Each case overwrites one
		/// field, so a repeated key leaves the last value. Every case must use the reader that
		/// matches Write: ReadIntZ pairs with WriteZ, and ReadFloat pairs with the float Write.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch (_key)
			{
				case 1:
						this.id = _input.ReadString();
						break;
				case 2:
						// If ReadObject returns something other than a FloatRange, the as cast
						// leaves the field null, which Write then skips.
						this.baseDamageStat = _input.ReadObject(typeof(FloatRange)) as FloatRange;
						break;
				case 3:
						this.troopUnlockSparkRequired = _input.ReadIntZ();
						break;
				case 4:
						this.troopUnlockCampaignGroup_id = _input.ReadString();
						break;
				case 5:
						this.idleAnimation_id = _input.ReadString();
						break;
				case 6:
						this.troopUnlockSuggestedChest_id = _input.ReadString();
						break;
				case 8:
						this.dispatchAutoSelectLevelScale = _input.ReadFloat();
						break;
				case 9:
						this.troopIdentity_id = _input.ReadString();
						break;
				case 10:
						this.troopStars = _input.ReadIntZ();
						break;
				case 11:
						this.technique_id = _input.ReadString();
						break;
				case 12:
						this.sparkOnDuplicateUnlock = _input.ReadIntZ();
						break;
				case 15:
						this.speed = _input.ReadFloat();
						break;
				case 16:
						this.troopPrefab_id = _input.ReadString();
						break;
				case 17:
						this.combatAbilities_id = _input.ReadString();
						break;
				case 18:
						this.portrait_id = _input.ReadString();
						break;
				case 19:
						this.detailPrefab_id = _input.ReadString();
						break;
				case 20:
						// Assigns a new id array without clearing _abilitiesVsEnemyTroops, so a
						// list resolved before this read is still what the property returns.
						this.abilitiesVsEnemyTroops_id = _input.ReadStrings();
						break;
				case 21:
						this.rivalUpgradePath_id = _input.ReadString();
						break;
				case 22:
						this.sourceChests_id = _input.ReadStrings();
						break;
				case 23:
						this.hidden = _input.ReadBool();
						break;
				case 24:
						// Passes BaseReward.ReadAndCreate as the element factory. The other object
						// arrays here are read by type alone.
						this.duplicateRewards = _input.ReadObjects(typeof(BaseReward), BaseReward.ReadAndCreate) as BaseReward[];
						break;
				case 100:
						this.extensions = _input.ReadObjects(typeof(StringKeyStringValuePair)) as StringKeyStringValuePair[];
						break;
				default:
					_input.Skip();
					break;
			}
		}

		/// <summary>
		/// Fields are emitted in ascending key order, and each is skipped when it equals its
		/// initializer value. For example, troopStars = 0 writes nothing for key 10, and a reader
		/// restores 0 from the field default.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			if (!string.IsNullOrEmpty (this.id)) 
				_output.Write(1, this.id);
			if (this.baseDamageStat != null) 
				_output.Write(2, this.baseDamageStat);
			if (this.troopUnlockSparkRequired != 0) 
				_output.WriteZ(3, this.troopUnlockSparkRequired);
			if (!string.IsNullOrEmpty (this.troopUnlockCampaignGroup_id)) 
				_output.Write(4, this.troopUnlockCampaignGroup_id);
			if (!string.IsNullOrEmpty (this.idleAnimation_id)) 
				_output.Write(5, this.idleAnimation_id);
			if (!string.IsNullOrEmpty (this.troopUnlockSuggestedChest_id)) 
				_output.Write(6, this.troopUnlockSuggestedChest_id);
			// Compared exactly with 1f, so a value such as 1.0001f is written and only exactly 1f
			// is left out.
			if (this.dispatchAutoSelectLevelScale != 1f) 
				_output.Write(8, this.dispatchAutoSelectLevelScale);
			if (!string.IsNullOrEmpty (this.troopIdentity_id)) 
				_output.Write(9, this.troopIdentity_id);
			if (this.troopStars != 0) 
				_output.WriteZ(10, this.troopStars);
			if (!string.IsNullOrEmpty (this.technique_id)) 
				_output.Write(11, this.technique_id);
			if (this.sparkOnDuplicateUnlock != 0) 
				_output.WriteZ(12, this.sparkOnDuplicateUnlock);
			if (this.speed != 0f) 
				_output.Write(15, this.speed);
			if (!string.IsNullOrEmpty (this.troopPrefab_id)) 
				_output.Write(16, this.troopPrefab_id);
			if (!string.IsNullOrEmpty (this.combatAbilities_id)) 
				_output.Write(17, this.combatAbilities_id);
			if (!string.IsNullOrEmpty (this.portrait_id)) 
				_output.Write(18, this.portrait_id);
			if (!string.IsNullOrEmpty (this.detailPrefab_id)) 
				_output.Write(19, this.detailPrefab_id);
			// The id arrays at keys 20 and 22 are written unconditionally, with no null or empty
			// check.
			_output.Write(20, this.abilitiesVsEnemyTroops_id);
			if (!string.IsNullOrEmpty (this.rivalUpgradePath_id)) 
				_output.Write(21, this.rivalUpgradePath_id);
			_output.Write(22, this.sourceChests_id);
			// A bool is written only when true; false falls back to the field default on read.
			if (this.hidden) 
				_output.Write(23, this.hidden);
			if (this.duplicateRewards != null) 
				_output.Write(24, this.duplicateRewards);
			if (this.extensions != null) 
				_output.Write(100, this.extensions);
		}
	

	}
}
