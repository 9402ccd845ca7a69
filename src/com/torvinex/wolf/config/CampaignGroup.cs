/*
 * Holds one campaign's settings as a RakshaItem. Public fields carry plain values and the ids of
 * related records, ReadKey fills them from a ProtoInput one numbered key at a time, and Write
 * emits them back under the same key numbers. Related records are not stored in those fields: the
 * JsonIgnore properties resolve each id through GetDb<config.GameConfig>() on first use and keep
 * the result in a private cache field. Both directions must agree on key numbers and defaults,
 * because a field that Write leaves out is never seen by ReadKey and keeps its initializer.
 */
using JsonFx.Json;
using raksha;
using System;
using System.ComponentModel;

using System.Diagnostics.CodeAnalysis;
using System.Linq;



namespace com.torvinex.wolf.config {
	// Campaigns in the game
	public class CampaignGroup : RakshaItem {
		/// <summary>
		/// Always written under key 1, even when empty, unlike the optional ids below.
		/// </summary>
		public String id = string.Empty;  
		[DefaultValue("")]
		public String requirements_id = string.Empty;
		private RequirementTemplate _requirements;  
		public CampaignNode[] campaignNodes = new CampaignNode[0];  
		[DefaultValue(null)]
		public Resource battleCost; 
		[DefaultValue("")]
		public String mapViewPrefab_id = string.Empty;
		private UnityAsset _mapViewPrefab;  
		[DefaultValue("")]
		public String mapUiPrefab_id = string.Empty;
		private UnityAsset _mapUiPrefab;  
		[DefaultValue("")]
		public String name = string.Empty;  
		[DefaultValue("")]
		public String showRequirements_id = string.Empty;
		private RequirementTemplate _showRequirements;  
		[DefaultValue("")]
		public String location = string.Empty;  
		[DefaultValue("")]
		public String overlayColour = string.Empty;  
		[DefaultValue("")]
		public String mapPrefab_id = string.Empty;
		private UnityAsset _mapPrefab;  
		[DefaultValue("")]
		public String uiIcon_id = string.Empty;
		private UnityAsset _uiIcon;  
		/// <summary>
		/// The initializer and DefaultValue must both stay 1000. Write omits key 21 at exactly
		/// 1000, and a reader then keeps the initializer.
		/// </summary>
		[DefaultValue(1000)]
		public int sortOrder = 1000;
		[DefaultValue("")]
		public String description = string.Empty;  
		[DefaultValue("")]
		public String uiImage_id = string.Empty;
		private ScalingSprite _uiImage;  
		public FactionScalingSprite[] uiImageByFaction = new FactionScalingSprite[0];
		[DefaultValue(null)]
		public BaseReward displayRewardOverride;
		/// <summary>
		/// These ids are resolved as a batch into equivalentCampaigns, and Write emits key 23
		/// without any emptiness check.
		/// </summary>
		public String[] equivalentCampaigns_id = new String[0];
		private CampaignGroup[] _equivalentCampaigns;  
		public StringKeyStringValuePair[] extensions = new StringKeyStringValuePair[0];

	  public CampaignGroup() { }
		public CampaignGroup(raksha.RakshaRoot root) : base(root) { }

	  /// <summary>
	  /// Looks up again only when _IsPropertyDirty returns true for the cached object and
	  /// requirements_id; otherwise it returns the cache without touching GameConfig. The other
	  /// single-id properties below follow the same pattern with their own lookup method and cache.
	  /// </summary>
	  [JsonIgnore]
	  public RequirementTemplate requirements { get { if(_IsPropertyDirty(_requirements, requirements_id)) { _requirements = GetDb<config.GameConfig>().GetRequirementById(requirements_id); } return _requirements; } }
	  [JsonIgnore]
	  public UnityAsset mapViewPrefab { get { if(_IsPropertyDirty(_mapViewPrefab, mapViewPrefab_id)) { _mapViewPrefab = GetDb<config.GameConfig>().GetUnityAssetById(mapViewPrefab_id); } return _mapViewPrefab; } }
	  [JsonIgnore]
	  public UnityAsset mapUiPrefab { get { if(_IsPropertyDirty(_mapUiPrefab, mapUiPrefab_id)) { _mapUiPrefab = GetDb<config.GameConfig>().GetUnityAssetById(mapUiPrefab_id); } return _mapUiPrefab; } }
	  [JsonIgnore]
	  public RequirementTemplate showRequirements { get { if(_IsPropertyDirty(_showRequirements, showRequirements_id)) { _showRequirements = GetDb<config.GameConfig>().GetRequirementById(showRequirements_id); } return _showRequirements; } }
	  [JsonIgnore]
	  public UnityAsset mapPrefab { get { if(_IsPropertyDirty(_mapPrefab, mapPrefab_id)) { _mapPrefab = GetDb<config.GameConfig>().GetUnityAssetById(mapPrefab_id); } return _mapPrefab; } }
	  [JsonIgnore]
	  public UnityAsset uiIcon { get { if(_IsPropertyDirty(_uiIcon, uiIcon_id)) { _uiIcon = GetDb<config.GameConfig>().GetUnityAssetById(uiIcon_id); } return _uiIcon; } }
	  [JsonIgnore]
	  public ScalingSprite uiImage { get { if(_IsPropertyDirty(_uiImage, uiImage_id)) { _uiImage = GetDb<config.GameConfig>().GetScalingSpriteById(uiImage_id); } return _uiImage; } }
	  /// <summary>
	  /// Unlike the single-id properties, this one fills its cache only while it is null. Once
	  /// loaded, later changes to equivalentCampaigns_id are not picked up until
	  /// _equivalentCampaigns is set back to null.
	  /// </summary>
	  [JsonIgnore]
	  public CampaignGroup[] equivalentCampaigns { get { if(_equivalentCampaigns == null) { _equivalentCampaigns = GetDb<config.GameConfig>().GetCampaignGroupsList(equivalentCampaigns_id); } return _equivalentCampaigns; } }

		/// <summary>
		/// Called once for each key found in the input. Keys with no case, such as 4, 5, 8, 14 and
		/// 15, go to Skip so the rest of the record is still read. Fields whose key never appears
		/// keep their initializers.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch(_key) {
				case 1: id = _input.ReadString(); break;
				case 2: requirements_id = _input.ReadString(); break;
				case 3: campaignNodes = (CampaignNode[])_input.ReadObjects(typeof(CampaignNode)); break;
				case 6: mapViewPrefab_id = _input.ReadString(); break;
				case 7: mapUiPrefab_id = _input.ReadString(); break;
				case 9: name = _input.ReadString(); break;
				case 10: showRequirements_id = _input.ReadString(); break;
				case 11: location = _input.ReadString(); break;
				case 12: overlayColour = _input.ReadString(); break;
				case 13: mapPrefab_id = _input.ReadString(); break;
				case 16: uiIcon_id = _input.ReadString(); break;
				case 17: description = _input.ReadString(); break;
				case 18: uiImage_id = _input.ReadString(); break;
				case 19: battleCost = (Resource)_input.ReadObject(typeof(Resource)); break;
				case 20: uiImageByFaction = (FactionScalingSprite[])_input.ReadObjects(typeof(FactionScalingSprite)); break;
				case 21: sortOrder = _input.ReadIntZ(); break;
				// Built through BaseReward.ReadAndCreate rather than a ReadObject call with a
				// fixed type, so construction is left to that method.
				case 22: displayRewardOverride = BaseReward.ReadAndCreate(_input); break;
				case 23: equivalentCampaigns_id = _input.ReadStrings(); break;
				case 100: extensions = (StringKeyStringValuePair[])_input.ReadObjects(typeof(StringKeyStringValuePair)); break;
				default: _input.Skip(); break;
			}
		}

		/// <summary>
		/// Omits each optional field at its default. For example, sortOrder 1000 writes nothing for
		/// key 21, and on read the initializer restores 1000. Null arrays and objects are skipped
		/// by their null checks.
		/// </summary>
		public override void Write(ProtoOutput _output) {
			_output.Write(1, id);
			if(!string.IsNullOrEmpty(requirements_id)) { _output.Write(2, requirements_id); }
			if(campaignNodes != null) { _output.Write(3, campaignNodes); }
			if(!string.IsNullOrEmpty(mapViewPrefab_id)) { _output.Write(6, mapViewPrefab_id); }
			if(!string.IsNullOrEmpty(mapUiPrefab_id)) { _output.Write(7, mapUiPrefab_id); }
			if(name != string.Empty) { _output.Write(9, name); }
			if(!string.IsNullOrEmpty(showRequirements_id)) { _output.Write(10, showRequirements_id); }
			if(location != string.Empty) { _output.Write(11, location); }
			if(!string.IsNullOrEmpty(overlayColour)) { _output.Write(12, overlayColour); }
			if(!string.IsNullOrEmpty(mapPrefab_id)) { _output.Write(13, mapPrefab_id); }
			if(!string.IsNullOrEmpty(uiIcon_id)) { _output.Write(16, uiIcon_id); }
			if(description != string.Empty) { _output.Write(17, description); }
			if(!string.IsNullOrEmpty(uiImage_id)) { _output.Write(18, uiImage_id); }
			if(battleCost != null) { _output.Write(19, battleCost); }
			if(uiImageByFaction != null) { _output.Write(20, uiImageByFaction); }
			// WriteZ pairs with ReadIntZ in ReadKey, so changing one encoding without the other
			// misreads the value.
			if(sortOrder != 1000) { _output.WriteZ(21, sortOrder); }
			if(displayRewardOverride != null) { _output.Write(22, displayRewardOverride); }
			_output.Write(23, equivalentCampaigns_id);
			if(extensions != null) { _output.Write(100, extensions); }
		}
  }
}
