/*
 * Holds a whole game configuration as one serializable record: many public arrays of template
 * records, several single settings objects, a version string and a countryStates string. ReadKey
 * fills these fields from a keyed protocol stream, and Write sends them back out under the same
 * keys. Each template array is paired with a private ArrayByIdCache field and two methods: a
 * Get...ById lookup, and a Get...List helper that maps an array of ids through that lookup,
 * keeping each id's position. A lookup builds its cache from the array on first use, and again
 * whenever IsValidFor says the cache does not fit the array now in the field. That lets ReadKey
 * swap arrays in without touching any cache. ReadKey and Write share the numeric key of every
 * field, so adding or renumbering a field means changing both.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.wolf.config
{
	/// <summary>
	/// Overrides four members of RakshaDatabase: GetVersion, SetVersion, ReadKey and Write. All
	/// data fields are public and mutable, so any caller can replace an array at any time, which is
	/// why every lookup rechecks its cache against the current array instead of trusting a cache
	/// built earlier.
	/// </summary>
	public class GameConfig : RakshaDatabase
	{
		/// <summary>
		/// DefaultValue only records metadata for code that inspects it; the empty-string
		/// initializer is what actually sets version. Write omits key 100 while this is null or
		/// empty, and GetVersion and SetVersion read and assign this field directly with no other
		/// bookkeeping.
		/// </summary>
		[DefaultValue("")]
		public string version = string.Empty;

		/// <summary>
		/// Template arrays start as empty arrays, not null, so a fresh config can be queried and
		/// its caches built without null checks, and Write emits each one, empty, under its key.
		/// ReadKey replaces this reference wholesale when key 3 arrives; old and new contents are
		/// never merged.
		/// </summary>
		public AbilityTemplate[] abilities = new AbilityTemplate[0];
		public ProjectileTemplate[] projectiles = new ProjectileTemplate[0];
		/// <summary>
		/// effects is read and written under key 5, and each element must expose an id for
		/// GetEffectById to index it; null elements are tolerated and skipped when the cache is
		/// built.
		/// </summary>
		public EffectTemplate[] effects = new EffectTemplate[0];
		public SpellTemplate[] spells = new SpellTemplate[0];
		/// <summary>
		/// Key 9 carries campaignLevels; the separate campaignGroups array under key 53 has its own
		/// cache, so a level id and a group id can be equal without clashing.
		/// </summary>
		public CampaignLevel[] campaignLevels = new CampaignLevel[0];
		public TroopView[] troopViews = new TroopView[0];
		/// <summary>
		/// Read and written under key 14; ScalingSprite elements are indexed by id only on the
		/// first GetScalingSpriteById call after the array is created or replaced.
		/// </summary>
		public ScalingSprite[] scalingSprites = new ScalingSprite[0];
		public ShopCategory[] shopCategories = new ShopCategory[0];
		public ResourceBundle[] resourceBundles = new ResourceBundle[0];
		public RequirementTemplate[] requirements = new RequirementTemplate[0];
		/// <summary>
		/// Element type is AllianceRole although the field and its lookup say RoleConfig; read and
		/// written under key 22, with keys 19 to 21 between requirements and this field having no
		/// case in ReadKey.
		/// </summary>
		public AllianceRole[] allianceRoleConfigs = new AllianceRole[0];
		public PerkTemplate[] perks = new PerkTemplate[0];
		public AllianceProjectTemplate[] allianceProjects = new AllianceProjectTemplate[0];
		public ContestTemplate[] contests = new ContestTemplate[0];
		public EmblemLayer[] emblems = new EmblemLayer[0];
		public PatternLayer[] patterns = new PatternLayer[0];
		public FlagColour[] flagColours = new FlagColour[0];
		/// <summary>
		/// Holds VillagerPathNode elements; GetVillagerPathById indexes single nodes by id, so a
		/// path made of several nodes needs one lookup per node id.
		/// </summary>
		public VillagerPathNode[] villagerPaths = new VillagerPathNode[0];
		public ActionGroup[] actionGroups = new ActionGroup[0];
		public PlayerSwitch[] playerSwitches = new PlayerSwitch[0];
		public UnityAsset[] unityAssets = new UnityAsset[0];
		/// <summary>
		/// Named in the singular though it holds an array; its cache is newsFeedTemplatesById and
		/// its list method is GetNewsFeedTemplateList, and it travels under key 33.
		/// </summary>
		public NewsFeedTemplate[] newsFeedTemplate = new NewsFeedTemplate[0];
		public FeedbackGroup[] feedbackGroups = new FeedbackGroup[0];
		/// <summary>
		/// Also singular in name while holding an array of FeedbackLayer; indexed by
		/// feedbackLayersById and read and written under key 35, right after feedbackGroups under
		/// key 34.
		/// </summary>
		public FeedbackLayer[] feedbackLayer = new FeedbackLayer[0];
		public QuestTemplate[] quests = new QuestTemplate[0];
		public PlayerStat[] playerStats = new PlayerStat[0];
		public NotificationTemplate[] notifications = new NotificationTemplate[0];
		public BattleBoost[] boosts = new BattleBoost[0];
		public TooltipConfig[] tooltipConfigs = new TooltipConfig[0];
		/// <summary>
		/// Holds ShopChestItem elements under key 41; clientChests (key 52) and shopChestHighlights
		/// (key 305) are separate arrays with separate caches, so an id found here is not searched
		/// for in those.
		/// </summary>
		public ShopChestItem[] shopChests = new ShopChestItem[0];
		/// <summary>
		/// The array is named buildingFx, while its cache is buildingFxsById and its list method
		/// GetBuildingFxList; the elements are BuildingFxGroup records, and they use key 42.
		/// </summary>
		public BuildingFxGroup[] buildingFx = new BuildingFxGroup[0];
		/// <summary>
		/// Defensive abilities get their own cache apart from abilities, so the same id can resolve
		/// to different records in the two lookups; keys 43 and 44 before this field's key 45 have
		/// no case in ReadKey.
		/// </summary>
		public DefensiveAbilityTemplate[] defensiveAbilities = new DefensiveAbilityTemplate[0];
		public InAppPurchaseSku[] inAppPurchaseSkus = new InAppPurchaseSku[0];
		public InAppPurchaseBundleItem[] inAppPurchaseBundleItems = new InAppPurchaseBundleItem[0];
		public BuildingInfoTemplate[] buildingInfoTemplates = new BuildingInfoTemplate[0];
		public InAppPurchaseBundle[] inAppPurchaseBundles = new InAppPurchaseBundle[0];
		public InAppPurchaseTimeline[] inAppPurchaseBundleTimelines = new InAppPurchaseTimeline[0];
		/// <summary>
		/// An array of PVPBattleConfig records under key 51, unrelated in storage to the single
		/// battleConfig object under key 103; only this array has a by-id lookup.
		/// </summary>
		public PVPBattleConfig[] pvpBattleConfig = new PVPBattleConfig[0];
		public ClientChestTemplate[] clientChests = new ClientChestTemplate[0];
		public CampaignGroup[] campaignGroups = new CampaignGroup[0];
		public InAppPurchaseTimelineStep[] inAppPurchaseBundleTimelineSteps = new InAppPurchaseTimelineStep[0];
		public Rarity[] rarities = new Rarity[0];
		public UnityAssetBundle[] unityAssetBundles = new UnityAssetBundle[0];
		public AvatarTemplate[] avatars = new AvatarTemplate[0];
		public AlliancePortalTemplate[] alliancePortals = new AlliancePortalTemplate[0];
		public FontConfig[] fonts = new FontConfig[0];
		public CanvasConfig[] canvases = new CanvasConfig[0];
		public FaqCategory[] faqCategories = new FaqCategory[0];
		public TutorialSlide[] tutorialSlides = new TutorialSlide[0];
		public AssetPoolConfig[] pools = new AssetPoolConfig[0];
		public DialogTemplate[] dialogs = new DialogTemplate[0];
		public FactionConfig[] factionConfigs = new FactionConfig[0];
		/// <summary>
		/// Singular name, array contents: prototypeConfig uses key 67, its cache is
		/// prototypeConfigsById and its list method GetPrototypeConfigList.
		/// </summary>
		public PrototypeConfig[] prototypeConfig = new PrototypeConfig[0];
		public TechniqueTemplate[] techniques = new TechniqueTemplate[0];
		public FormChangeTemplate[] formChanges = new FormChangeTemplate[0];
		public TroopAnimationTemplate[] troopAnimations = new TroopAnimationTemplate[0];
		public TroopAnimationGroup[] troopAnimationGroups = new TroopAnimationGroup[0];
		public ShuttleTemplate[] shuttleTemplates = new ShuttleTemplate[0];
		public EntranceTemplate[] entranceTemplates = new EntranceTemplate[0];
		public SpaceshipRoom[] spaceshipRooms = new SpaceshipRoom[0];
		public TroopClass[] troopClasses = new TroopClass[0];
		public TroopUpgradeLimit[] troopUpgradeLimits = new TroopUpgradeLimit[0];
		public PlayerLevel[] playerLevels = new PlayerLevel[0];
		public CanvasLayoutConfig[] canvasLayouts = new CanvasLayoutConfig[0];
		public FlightPathTemplate[] flightPaths = new FlightPathTemplate[0];
		public BuildingBaseplate[] buildingBaseplates = new BuildingBaseplate[0];
		public VFXSetTemplate[] vfxSetTemplates = new VFXSetTemplate[0];
		public TroopReactionAnimation[] troopReactionAnimations = new TroopReactionAnimation[0];
		public TroopReactionAnimationGroup[] troopReactionAnimationGroups = new TroopReactionAnimationGroup[0];
		/// <summary>
		/// Holds BattleZoneTemplate records under key 86; keys 84 and 85 before it have no case in
		/// ReadKey, and eventBattleZoneConfig under key 401 is a separate array of a different
		/// element type.
		/// </summary>
		public BattleZoneTemplate[] battleZoneConfig = new BattleZoneTemplate[0];
		public AttachmentTemplate[] attachments = new AttachmentTemplate[0];
		/// <summary>
		/// An array of BattleDifficultyTemplate under key 88, looked up through
		/// GetBattleDifficultyConfigById despite the singular field name.
		/// </summary>
		public BattleDifficultyTemplate[] battleDifficultyConfig = new BattleDifficultyTemplate[0];
		public CharacterTemplate[] characterTemplates = new CharacterTemplate[0];
		public DialogueActionType[] dialogueActionTypes = new DialogueActionType[0];
		public TroopIdentityTemplate[] troopIdentities = new TroopIdentityTemplate[0];
		public ResourceTemplate[] resourceTemplates = new ResourceTemplate[0];
		public CanvasVehicleFormTemplate[] canvasVehicleTemplates = new CanvasVehicleFormTemplate[0];
		public TroopPersonalityTemplate[] troopPersonalities = new TroopPersonalityTemplate[0];
		public SpeechBubbleGroupTemplate[] speechBubbleGroups = new SpeechBubbleGroupTemplate[0];
		public SpeechBubbleTriggerTemplate[] speechBubbleTriggers = new SpeechBubbleTriggerTemplate[0];
		public BeamTemplate[] beamTemplates = new BeamTemplate[0];
		/// <summary>
		/// Last array in the block below key 100, read and written under key 99; key 98 has no case
		/// and falls through to Skip.
		/// </summary>
		public BuildingUpgradePath[] buildingUpgradePaths = new BuildingUpgradePath[0];
		/// <summary>
		/// Single settings objects, unlike the arrays, start null and have no by-id lookup; Write
		/// emits each one only when non-null. A config whose input never carried key 101 keeps
		/// globals null, so callers must check before use.
		/// </summary>
		[DefaultValue(null)]
		public Globals globals;
		[DefaultValue(null)]
		public UIConfig uiConfig;
		[DefaultValue(null)]
		public BattleConfig battleConfig;
		/// <summary>
		/// feature is read under key 106; key 105 between leaderboardConfig (104) and this field
		/// has no case in ReadKey and is skipped.
		/// </summary>
		[DefaultValue(null)]
		public LeaderboardsDashboardConfig leaderboardConfig;
		[DefaultValue(null)]
		public FeatureConfig feature;
		[DefaultValue(null)]
		public VFXNodeConfig vfxNodeConfig;
		[DefaultValue(null)]
		public SpaceBridgeTemplate spaceBridge;
		[DefaultValue(null)]
		public AudioConfig audioConfig;
		/// <summary>
		/// featureFlags (key 110) is a single object separate from the feature object and from the
		/// clientFeatures array; each is read and written on its own.
		/// </summary>
		[DefaultValue(null)]
		public FeatureFlags featureFlags;
		/// <summary>
		/// Kept as one raw string rather than parsed into parts; read under key 111 and written
		/// only when non-empty, so an empty value and a missing key serialize the same way.
		/// </summary>
		[DefaultValue("")]
		public string countryStates = string.Empty;
		/// <summary>
		/// Arrays from here on use keys 300 to 310 and then 400 and 401 rather than continuing past
		/// 111; keys 112 to 299, 311 to 399 and above 401 all reach ReadKey's default branch.
		/// </summary>
		public TroopUpgradePath[] troopUpgradePaths = new TroopUpgradePath[0];
		public EntityCommonTemplate[] entityCommonTemplates = new EntityCommonTemplate[0];
		public EntityCombatAbilitiesTemplate[] entityCombatAbilitiesTemplates = new EntityCombatAbilitiesTemplate[0];
		public BuildingTemplate[] buildings = new BuildingTemplate[0];
		public TroopTemplate[] troops = new TroopTemplate[0];
		/// <summary>
		/// Element type ShopHighlightedItem, written under key 305; the field name ties it to shop
		/// chests, but its cache and ids are independent of the shopChests array.
		/// </summary>
		public ShopHighlightedItem[] shopChestHighlights = new ShopHighlightedItem[0];
		public DeviceProfileTemplate[] deviceProfiles = new DeviceProfileTemplate[0];
		public ClientFeatureTemplate[] clientFeatures = new ClientFeatureTemplate[0];
		public FactionSFXConfig[] factionSFXConfigs = new FactionSFXConfig[0];
		public TutorialGift[] tutorialGifts = new TutorialGift[0];
		public LeagueLevelConfig[] leagueLevels = new LeagueLevelConfig[0];
		public EventReward[] eventRewards = new EventReward[0];
		/// <summary>
		/// Last field in both ReadKey and Write, under key 401; it holds EventBattleZoneTemplate
		/// records, indexed by eventBattleZoneConfigsById.
		/// </summary>
		public EventBattleZoneTemplate[] eventBattleZoneConfig = new EventBattleZoneTemplate[0];


		/// <summary>
		/// Lazily built index from id to AbilityTemplate over the abilities array. It stays null
		/// until the first GetAbilityById call with a non-null id, and Write does not serialize it.
		/// </summary>
		ArrayByIdCache abilitiesById;
		/// <summary>
		/// Returns the ability whose id matches, or null when id is null or nothing matches. The
		/// first call builds the cache; later calls reuse it until IsValidFor says it no longer
		/// fits abilities, for example after ReadKey assigns a new array to the field.
		/// </summary>
		public AbilityTemplate GetAbilityById(string id)
		{
			object ret;
			// A null id returns before the cache is touched, so null is never used as a key and
			// never causes a rebuild.
			if(id == null)
				ret = null;
			else
			{
				// Rebuild when no cache exists yet or when the cache reports that it does not fit
				// the array now in the field. The check runs on every call, so each lookup costs
				// one validity test plus one TryGetValue.
				if( abilitiesById == null || !abilitiesById.IsValidFor(abilities) )
				{
					// The array and its Length go to the constructor. If the field has been set to
					// null, reading Length here throws a NullReferenceException, so the array must
					// be non-null whenever a rebuild happens.
					abilitiesById = new ArrayByIdCache(abilities,abilities.Length);
					
					// Items are indexed in array order. When ids repeat, the later item is
					// assigned last: for [A with id x, null, B with id x], the loop assigns x to
					// A, skips index 1, then assigns x to B.
					for(int i=0,n=abilities.Length; i<n; i++ )
					{
						AbilityTemplate item = abilities[i];
						// Null slots are skipped so that a sparse array does not throw on item.id.
						if(item!=null)
							abilitiesById[ item.id ] = item;
					}
				}

				// The cache stores plain objects. After TryGetValue, the as-cast below passes a
				// null ret through and turns any value that is not an AbilityTemplate into null,
				// so this method never throws on a miss.
				abilitiesById.TryGetValue(id, out ret);
			}
			return ret as AbilityTemplate;
		}

		/// <summary>
		/// Maps ids to abilities position by position: result[k] is GetAbilityById(ids[k]), which
		/// is null for a null or unknown id. The result always has the same length as ids, an empty
		/// ids gives an empty array, and a null ids throws at ids.Length.
		/// </summary>
		public AbilityTemplate[] GetAbilitiesList(string [] ids)
		{
			int i = ids.Length;
			AbilityTemplate [] list = new AbilityTemplate[ i ];

			// Walks from the last index down: for three ids, i starts at 3 and the pre-decrement
			// visits 2, 1, 0, then stops at -1. Only the first GetAbilityById call may build the
			// cache; the rest reuse it.
			while( --i>= 0)
				list[i] = GetAbilityById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over projectiles, which ReadKey fills from key 4. GetProjectileById below builds
		/// it on demand the same way the ability lookup does: a null id returns null, null slots
		/// are skipped, and a repeated id has its later entry assigned last.
		/// </summary>
		ArrayByIdCache projectilesById;
		public ProjectileTemplate GetProjectileById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( projectilesById == null || !projectilesById.IsValidFor(projectiles) )
				{
					projectilesById = new ArrayByIdCache(projectiles,projectiles.Length);
					
					for(int i=0,n=projectiles.Length; i<n; i++ )
					{
						ProjectileTemplate item = projectiles[i];
						if(item!=null)
							projectilesById[ item.id ] = item;
					}
				}

				projectilesById.TryGetValue(id, out ret);
			}
			return ret as ProjectileTemplate;
		}

		/// <summary>
		/// Same positional mapping as the ability list: three ids in, three results out, with null
		/// wherever GetProjectileById finds nothing.
		/// </summary>
		public ProjectileTemplate[] GetProjectilesList(string [] ids)
		{
			int i = ids.Length;
			ProjectileTemplate [] list = new ProjectileTemplate[ i ];

			while( --i>= 0)
				list[i] = GetProjectileById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over effects. Because each lookup passes the current effects field to IsValidFor,
		/// replacing that array from outside gives the next non-null lookup a chance to rebuild.
		/// </summary>
		ArrayByIdCache effectsById;
		public EffectTemplate GetEffectById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( effectsById == null || !effectsById.IsValidFor(effects) )
				{
					effectsById = new ArrayByIdCache(effects,effects.Length);
					
					for(int i=0,n=effects.Length; i<n; i++ )
					{
						EffectTemplate item = effects[i];
						if(item!=null)
							effectsById[ item.id ] = item;
					}
				}

				effectsById.TryGetValue(id, out ret);
			}
			return ret as EffectTemplate;
		}

		public EffectTemplate[] GetEffectsList(string [] ids)
		{
			int i = ids.Length;
			EffectTemplate [] list = new EffectTemplate[ i ];

			while( --i>= 0)
				list[i] = GetEffectById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over spells, which are read under key 7. Key 6, between effects and spells, has no
		/// case in ReadKey and is skipped on input.
		/// </summary>
		ArrayByIdCache spellsById;
		public SpellTemplate GetSpellById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( spellsById == null || !spellsById.IsValidFor(spells) )
				{
					spellsById = new ArrayByIdCache(spells,spells.Length);
					
					for(int i=0,n=spells.Length; i<n; i++ )
					{
						SpellTemplate item = spells[i];
						if(item!=null)
							spellsById[ item.id ] = item;
					}
				}

				spellsById.TryGetValue(id, out ret);
			}
			return ret as SpellTemplate;
		}

		public SpellTemplate[] GetSpellsList(string [] ids)
		{
			int i = ids.Length;
			SpellTemplate [] list = new SpellTemplate[ i ];

			while( --i>= 0)
				list[i] = GetSpellById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over campaignLevels only. Campaign groups have their own cache further down, so
		/// GetCampaignLevelById never returns a CampaignGroup even when the ids coincide.
		/// </summary>
		ArrayByIdCache campaignLevelsById;
		public CampaignLevel GetCampaignLevelById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( campaignLevelsById == null || !campaignLevelsById.IsValidFor(campaignLevels) )
				{
					campaignLevelsById = new ArrayByIdCache(campaignLevels,campaignLevels.Length);
					
					for(int i=0,n=campaignLevels.Length; i<n; i++ )
					{
						CampaignLevel item = campaignLevels[i];
						if(item!=null)
							campaignLevelsById[ item.id ] = item;
					}
				}

				campaignLevelsById.TryGetValue(id, out ret);
			}
			return ret as CampaignLevel;
		}

		public CampaignLevel[] GetCampaignLevelsList(string [] ids)
		{
			int i = ids.Length;
			CampaignLevel [] list = new CampaignLevel[ i ];

			while( --i>= 0)
				list[i] = GetCampaignLevelById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over troopViews (key 13). Keys 10 to 12, between campaignLevels and this field,
		/// have no case and are skipped.
		/// </summary>
		ArrayByIdCache troopViewsById;
		public TroopView GetTroopViewById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( troopViewsById == null || !troopViewsById.IsValidFor(troopViews) )
				{
					troopViewsById = new ArrayByIdCache(troopViews,troopViews.Length);
					
					for(int i=0,n=troopViews.Length; i<n; i++ )
					{
						TroopView item = troopViews[i];
						if(item!=null)
							troopViewsById[ item.id ] = item;
					}
				}

				troopViewsById.TryGetValue(id, out ret);
			}
			return ret as TroopView;
		}

		public TroopView[] GetTroopViewsList(string [] ids)
		{
			int i = ids.Length;
			TroopView [] list = new TroopView[ i ];

			while( --i>= 0)
				list[i] = GetTroopViewById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over scalingSprites (key 14). The as-cast in the lookup restores the ScalingSprite
		/// type from the object the cache holds.
		/// </summary>
		ArrayByIdCache scalingSpritesById;
		public ScalingSprite GetScalingSpriteById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( scalingSpritesById == null || !scalingSpritesById.IsValidFor(scalingSprites) )
				{
					scalingSpritesById = new ArrayByIdCache(scalingSprites,scalingSprites.Length);
					
					for(int i=0,n=scalingSprites.Length; i<n; i++ )
					{
						ScalingSprite item = scalingSprites[i];
						if(item!=null)
							scalingSpritesById[ item.id ] = item;
					}
				}

				scalingSpritesById.TryGetValue(id, out ret);
			}
			return ret as ScalingSprite;
		}

		public ScalingSprite[] GetScalingSpritesList(string [] ids)
		{
			int i = ids.Length;
			ScalingSprite [] list = new ScalingSprite[ i ];

			while( --i>= 0)
				list[i] = GetScalingSpriteById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over shopCategories (key 16). The plural in the list method is Categories while
		/// the single lookup is GetShopCategoryById; the list method calls the single lookup once
		/// per id.
		/// </summary>
		ArrayByIdCache shopCategoriesById;
		public ShopCategory GetShopCategoryById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( shopCategoriesById == null || !shopCategoriesById.IsValidFor(shopCategories) )
				{
					shopCategoriesById = new ArrayByIdCache(shopCategories,shopCategories.Length);
					
					for(int i=0,n=shopCategories.Length; i<n; i++ )
					{
						ShopCategory item = shopCategories[i];
						if(item!=null)
							shopCategoriesById[ item.id ] = item;
					}
				}

				shopCategoriesById.TryGetValue(id, out ret);
			}
			return ret as ShopCategory;
		}

		public ShopCategory[] GetShopCategoriesList(string [] ids)
		{
			int i = ids.Length;
			ShopCategory [] list = new ShopCategory[ i ];

			while( --i>= 0)
				list[i] = GetShopCategoryById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over resourceBundles (key 17), separate from resourceTemplates under key 92; each
		/// lookup searches only its own array.
		/// </summary>
		ArrayByIdCache resourceBundlesById;
		public ResourceBundle GetResourceBundleById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( resourceBundlesById == null || !resourceBundlesById.IsValidFor(resourceBundles) )
				{
					resourceBundlesById = new ArrayByIdCache(resourceBundles,resourceBundles.Length);
					
					for(int i=0,n=resourceBundles.Length; i<n; i++ )
					{
						ResourceBundle item = resourceBundles[i];
						if(item!=null)
							resourceBundlesById[ item.id ] = item;
					}
				}

				resourceBundlesById.TryGetValue(id, out ret);
			}
			return ret as ResourceBundle;
		}

		public ResourceBundle[] GetResourceBundlesList(string [] ids)
		{
			int i = ids.Length;
			ResourceBundle [] list = new ResourceBundle[ i ];

			while( --i>= 0)
				list[i] = GetResourceBundleById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over requirements. ReadKey builds these elements through
		/// RequirementTemplate.ReadAndCreate, but this index relies only on each non-null element
		/// exposing id.
		/// </summary>
		ArrayByIdCache requirementsById;
		public RequirementTemplate GetRequirementById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( requirementsById == null || !requirementsById.IsValidFor(requirements) )
				{
					requirementsById = new ArrayByIdCache(requirements,requirements.Length);
					
					for(int i=0,n=requirements.Length; i<n; i++ )
					{
						RequirementTemplate item = requirements[i];
						if(item!=null)
							requirementsById[ item.id ] = item;
					}
				}

				requirementsById.TryGetValue(id, out ret);
			}
			return ret as RequirementTemplate;
		}

		public RequirementTemplate[] GetRequirementsList(string [] ids)
		{
			int i = ids.Length;
			RequirementTemplate [] list = new RequirementTemplate[ i ];

			while( --i>= 0)
				list[i] = GetRequirementById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over allianceRoleConfigs, whose elements are AllianceRole. The lookup name
		/// GetAllianceRoleConfigById follows the field name, not the element type.
		/// </summary>
		ArrayByIdCache allianceRoleConfigsById;
		public AllianceRole GetAllianceRoleConfigById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( allianceRoleConfigsById == null || !allianceRoleConfigsById.IsValidFor(allianceRoleConfigs) )
				{
					allianceRoleConfigsById = new ArrayByIdCache(allianceRoleConfigs,allianceRoleConfigs.Length);
					
					for(int i=0,n=allianceRoleConfigs.Length; i<n; i++ )
					{
						AllianceRole item = allianceRoleConfigs[i];
						if(item!=null)
							allianceRoleConfigsById[ item.id ] = item;
					}
				}

				allianceRoleConfigsById.TryGetValue(id, out ret);
			}
			return ret as AllianceRole;
		}

		public AllianceRole[] GetAllianceRoleConfigsList(string [] ids)
		{
			int i = ids.Length;
			AllianceRole [] list = new AllianceRole[ i ];

			while( --i>= 0)
				list[i] = GetAllianceRoleConfigById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over perks. Like requirements, the array comes from ReadObjects with a factory,
		/// PerkTemplate.ReadAndCreate, so elements may be subtypes; the as-cast to PerkTemplate
		/// still succeeds for them.
		/// </summary>
		ArrayByIdCache perksById;
		public PerkTemplate GetPerkById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( perksById == null || !perksById.IsValidFor(perks) )
				{
					perksById = new ArrayByIdCache(perks,perks.Length);
					
					for(int i=0,n=perks.Length; i<n; i++ )
					{
						PerkTemplate item = perks[i];
						if(item!=null)
							perksById[ item.id ] = item;
					}
				}

				perksById.TryGetValue(id, out ret);
			}
			return ret as PerkTemplate;
		}

		public PerkTemplate[] GetPerksList(string [] ids)
		{
			int i = ids.Length;
			PerkTemplate [] list = new PerkTemplate[ i ];

			while( --i>= 0)
				list[i] = GetPerkById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over allianceProjects (key 24); alliancePortals under key 59 are a separate array
		/// with a separate cache.
		/// </summary>
		ArrayByIdCache allianceProjectsById;
		public AllianceProjectTemplate GetAllianceProjectById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( allianceProjectsById == null || !allianceProjectsById.IsValidFor(allianceProjects) )
				{
					allianceProjectsById = new ArrayByIdCache(allianceProjects,allianceProjects.Length);
					
					for(int i=0,n=allianceProjects.Length; i<n; i++ )
					{
						AllianceProjectTemplate item = allianceProjects[i];
						if(item!=null)
							allianceProjectsById[ item.id ] = item;
					}
				}

				allianceProjectsById.TryGetValue(id, out ret);
			}
			return ret as AllianceProjectTemplate;
		}

		public AllianceProjectTemplate[] GetAllianceProjectsList(string [] ids)
		{
			int i = ids.Length;
			AllianceProjectTemplate [] list = new AllianceProjectTemplate[ i ];

			while( --i>= 0)
				list[i] = GetAllianceProjectById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over contests (key 25). A lookup with an id missing from the array returns null
		/// rather than throwing.
		/// </summary>
		ArrayByIdCache contestsById;
		public ContestTemplate GetContestById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( contestsById == null || !contestsById.IsValidFor(contests) )
				{
					contestsById = new ArrayByIdCache(contests,contests.Length);
					
					for(int i=0,n=contests.Length; i<n; i++ )
					{
						ContestTemplate item = contests[i];
						if(item!=null)
							contestsById[ item.id ] = item;
					}
				}

				contestsById.TryGetValue(id, out ret);
			}
			return ret as ContestTemplate;
		}

		public ContestTemplate[] GetContestsList(string [] ids)
		{
			int i = ids.Length;
			ContestTemplate [] list = new ContestTemplate[ i ];

			while( --i>= 0)
				list[i] = GetContestById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over emblems, whose elements are EmblemLayer, under key 26. It is unrelated to
		/// patterns and flagColours, which each keep their own cache.
		/// </summary>
		ArrayByIdCache emblemsById;
		public EmblemLayer GetEmblemById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( emblemsById == null || !emblemsById.IsValidFor(emblems) )
				{
					emblemsById = new ArrayByIdCache(emblems,emblems.Length);
					
					for(int i=0,n=emblems.Length; i<n; i++ )
					{
						EmblemLayer item = emblems[i];
						if(item!=null)
							emblemsById[ item.id ] = item;
					}
				}

				emblemsById.TryGetValue(id, out ret);
			}
			return ret as EmblemLayer;
		}

		public EmblemLayer[] GetEmblemsList(string [] ids)
		{
			int i = ids.Length;
			EmblemLayer [] list = new EmblemLayer[ i ];

			while( --i>= 0)
				list[i] = GetEmblemById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over patterns, with PatternLayer elements, under key 27.
		/// </summary>
		ArrayByIdCache patternsById;
		public PatternLayer GetPatternById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( patternsById == null || !patternsById.IsValidFor(patterns) )
				{
					patternsById = new ArrayByIdCache(patterns,patterns.Length);
					
					for(int i=0,n=patterns.Length; i<n; i++ )
					{
						PatternLayer item = patterns[i];
						if(item!=null)
							patternsById[ item.id ] = item;
					}
				}

				patternsById.TryGetValue(id, out ret);
			}
			return ret as PatternLayer;
		}

		public PatternLayer[] GetPatternsList(string [] ids)
		{
			int i = ids.Length;
			PatternLayer [] list = new PatternLayer[ i ];

			while( --i>= 0)
				list[i] = GetPatternById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over flagColours (key 28). The list method returns FlagColour entries in the same
		/// order as the ids given.
		/// </summary>
		ArrayByIdCache flagColoursById;
		public FlagColour GetFlagColourById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( flagColoursById == null || !flagColoursById.IsValidFor(flagColours) )
				{
					flagColoursById = new ArrayByIdCache(flagColours,flagColours.Length);
					
					for(int i=0,n=flagColours.Length; i<n; i++ )
					{
						FlagColour item = flagColours[i];
						if(item!=null)
							flagColoursById[ item.id ] = item;
					}
				}

				flagColoursById.TryGetValue(id, out ret);
			}
			return ret as FlagColour;
		}

		public FlagColour[] GetFlagColoursList(string [] ids)
		{
			int i = ids.Length;
			FlagColour [] list = new FlagColour[ i ];

			while( --i>= 0)
				list[i] = GetFlagColourById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over villagerPaths (key 29), one entry per node id.
		/// </summary>
		ArrayByIdCache villagerPathsById;
		public VillagerPathNode GetVillagerPathById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( villagerPathsById == null || !villagerPathsById.IsValidFor(villagerPaths) )
				{
					villagerPathsById = new ArrayByIdCache(villagerPaths,villagerPaths.Length);
					
					for(int i=0,n=villagerPaths.Length; i<n; i++ )
					{
						VillagerPathNode item = villagerPaths[i];
						if(item!=null)
							villagerPathsById[ item.id ] = item;
					}
				}

				villagerPathsById.TryGetValue(id, out ret);
			}
			return ret as VillagerPathNode;
		}

		public VillagerPathNode[] GetVillagerPathsList(string [] ids)
		{
			int i = ids.Length;
			VillagerPathNode [] list = new VillagerPathNode[ i ];

			while( --i>= 0)
				list[i] = GetVillagerPathById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over actionGroups (key 30).
		/// </summary>
		ArrayByIdCache actionGroupsById;
		public ActionGroup GetActionGroupById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( actionGroupsById == null || !actionGroupsById.IsValidFor(actionGroups) )
				{
					actionGroupsById = new ArrayByIdCache(actionGroups,actionGroups.Length);
					
					for(int i=0,n=actionGroups.Length; i<n; i++ )
					{
						ActionGroup item = actionGroups[i];
						if(item!=null)
							actionGroupsById[ item.id ] = item;
					}
				}

				actionGroupsById.TryGetValue(id, out ret);
			}
			return ret as ActionGroup;
		}

		public ActionGroup[] GetActionGroupsList(string [] ids)
		{
			int i = ids.Length;
			ActionGroup [] list = new ActionGroup[ i ];

			while( --i>= 0)
				list[i] = GetActionGroupById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over playerSwitches (key 31).
		/// </summary>
		ArrayByIdCache playerSwitchesById;
		/// <summary>
		/// The method name is GetPlayerSwitcheById, and GetPlayerSwitchesList below calls it by
		/// that exact name, so renaming it means updating that call and every outside caller.
		/// </summary>
		public PlayerSwitch GetPlayerSwitcheById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( playerSwitchesById == null || !playerSwitchesById.IsValidFor(playerSwitches) )
				{
					playerSwitchesById = new ArrayByIdCache(playerSwitches,playerSwitches.Length);
					
					for(int i=0,n=playerSwitches.Length; i<n; i++ )
					{
						PlayerSwitch item = playerSwitches[i];
						if(item!=null)
							playerSwitchesById[ item.id ] = item;
					}
				}

				playerSwitchesById.TryGetValue(id, out ret);
			}
			return ret as PlayerSwitch;
		}

		public PlayerSwitch[] GetPlayerSwitchesList(string [] ids)
		{
			int i = ids.Length;
			PlayerSwitch [] list = new PlayerSwitch[ i ];

			while( --i>= 0)
				list[i] = GetPlayerSwitcheById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over unityAssets (key 32). unityAssetBundles under key 57 are held and indexed
		/// separately.
		/// </summary>
		ArrayByIdCache unityAssetsById;
		public UnityAsset GetUnityAssetById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( unityAssetsById == null || !unityAssetsById.IsValidFor(unityAssets) )
				{
					unityAssetsById = new ArrayByIdCache(unityAssets,unityAssets.Length);
					
					for(int i=0,n=unityAssets.Length; i<n; i++ )
					{
						UnityAsset item = unityAssets[i];
						if(item!=null)
							unityAssetsById[ item.id ] = item;
					}
				}

				unityAssetsById.TryGetValue(id, out ret);
			}
			return ret as UnityAsset;
		}

		public UnityAsset[] GetUnityAssetsList(string [] ids)
		{
			int i = ids.Length;
			UnityAsset [] list = new UnityAsset[ i ];

			while( --i>= 0)
				list[i] = GetUnityAssetById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// The cache name adds an s that the array field newsFeedTemplate lacks; both the check and
		/// the rebuild read the singular field.
		/// </summary>
		ArrayByIdCache newsFeedTemplatesById;
		public NewsFeedTemplate GetNewsFeedTemplateById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( newsFeedTemplatesById == null || !newsFeedTemplatesById.IsValidFor(newsFeedTemplate) )
				{
					newsFeedTemplatesById = new ArrayByIdCache(newsFeedTemplate,newsFeedTemplate.Length);
					
					for(int i=0,n=newsFeedTemplate.Length; i<n; i++ )
					{
						NewsFeedTemplate item = newsFeedTemplate[i];
						if(item!=null)
							newsFeedTemplatesById[ item.id ] = item;
					}
				}

				newsFeedTemplatesById.TryGetValue(id, out ret);
			}
			return ret as NewsFeedTemplate;
		}

		/// <summary>
		/// The list method also drops the plural, GetNewsFeedTemplateList, and returns one
		/// NewsFeedTemplate or null per id.
		/// </summary>
		public NewsFeedTemplate[] GetNewsFeedTemplateList(string [] ids)
		{
			int i = ids.Length;
			NewsFeedTemplate [] list = new NewsFeedTemplate[ i ];

			while( --i>= 0)
				list[i] = GetNewsFeedTemplateById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over feedbackGroups (key 34); layers are indexed separately below.
		/// </summary>
		ArrayByIdCache feedbackGroupsById;
		public FeedbackGroup GetFeedbackGroupById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( feedbackGroupsById == null || !feedbackGroupsById.IsValidFor(feedbackGroups) )
				{
					feedbackGroupsById = new ArrayByIdCache(feedbackGroups,feedbackGroups.Length);
					
					for(int i=0,n=feedbackGroups.Length; i<n; i++ )
					{
						FeedbackGroup item = feedbackGroups[i];
						if(item!=null)
							feedbackGroupsById[ item.id ] = item;
					}
				}

				feedbackGroupsById.TryGetValue(id, out ret);
			}
			return ret as FeedbackGroup;
		}

		public FeedbackGroup[] GetFeedbackGroupsList(string [] ids)
		{
			int i = ids.Length;
			FeedbackGroup [] list = new FeedbackGroup[ i ];

			while( --i>= 0)
				list[i] = GetFeedbackGroupById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Cache feedbackLayersById reads the singular field feedbackLayer in both the validity
		/// check and the rebuild loop.
		/// </summary>
		ArrayByIdCache feedbackLayersById;
		public FeedbackLayer GetFeedbackLayerById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( feedbackLayersById == null || !feedbackLayersById.IsValidFor(feedbackLayer) )
				{
					feedbackLayersById = new ArrayByIdCache(feedbackLayer,feedbackLayer.Length);
					
					for(int i=0,n=feedbackLayer.Length; i<n; i++ )
					{
						FeedbackLayer item = feedbackLayer[i];
						if(item!=null)
							feedbackLayersById[ item.id ] = item;
					}
				}

				feedbackLayersById.TryGetValue(id, out ret);
			}
			return ret as FeedbackLayer;
		}

		public FeedbackLayer[] GetFeedbackLayerList(string [] ids)
		{
			int i = ids.Length;
			FeedbackLayer [] list = new FeedbackLayer[ i ];

			while( --i>= 0)
				list[i] = GetFeedbackLayerById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over quests. ReadKey reads these through QuestTemplate.ReadAndCreate; the lookup
		/// only needs id on each non-null element.
		/// </summary>
		ArrayByIdCache questsById;
		public QuestTemplate GetQuestById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( questsById == null || !questsById.IsValidFor(quests) )
				{
					questsById = new ArrayByIdCache(quests,quests.Length);
					
					for(int i=0,n=quests.Length; i<n; i++ )
					{
						QuestTemplate item = quests[i];
						if(item!=null)
							questsById[ item.id ] = item;
					}
				}

				questsById.TryGetValue(id, out ret);
			}
			return ret as QuestTemplate;
		}

		public QuestTemplate[] GetQuestsList(string [] ids)
		{
			int i = ids.Length;
			QuestTemplate [] list = new QuestTemplate[ i ];

			while( --i>= 0)
				list[i] = GetQuestById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over playerStats (key 37).
		/// </summary>
		ArrayByIdCache playerStatsById;
		public PlayerStat GetPlayerStatById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( playerStatsById == null || !playerStatsById.IsValidFor(playerStats) )
				{
					playerStatsById = new ArrayByIdCache(playerStats,playerStats.Length);
					
					for(int i=0,n=playerStats.Length; i<n; i++ )
					{
						PlayerStat item = playerStats[i];
						if(item!=null)
							playerStatsById[ item.id ] = item;
					}
				}

				playerStatsById.TryGetValue(id, out ret);
			}
			return ret as PlayerStat;
		}

		public PlayerStat[] GetPlayerStatsList(string [] ids)
		{
			int i = ids.Length;
			PlayerStat [] list = new PlayerStat[ i ];

			while( --i>= 0)
				list[i] = GetPlayerStatById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over notifications (key 38).
		/// </summary>
		ArrayByIdCache notificationsById;
		public NotificationTemplate GetNotificationById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( notificationsById == null || !notificationsById.IsValidFor(notifications) )
				{
					notificationsById = new ArrayByIdCache(notifications,notifications.Length);
					
					for(int i=0,n=notifications.Length; i<n; i++ )
					{
						NotificationTemplate item = notifications[i];
						if(item!=null)
							notificationsById[ item.id ] = item;
					}
				}

				notificationsById.TryGetValue(id, out ret);
			}
			return ret as NotificationTemplate;
		}

		public NotificationTemplate[] GetNotificationsList(string [] ids)
		{
			int i = ids.Length;
			NotificationTemplate [] list = new NotificationTemplate[ i ];

			while( --i>= 0)
				list[i] = GetNotificationById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over boosts, whose elements are BattleBoost, under key 39; the lookup is named
		/// GetBoostById.
		/// </summary>
		ArrayByIdCache boostsById;
		public BattleBoost GetBoostById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( boostsById == null || !boostsById.IsValidFor(boosts) )
				{
					boostsById = new ArrayByIdCache(boosts,boosts.Length);
					
					for(int i=0,n=boosts.Length; i<n; i++ )
					{
						BattleBoost item = boosts[i];
						if(item!=null)
							boostsById[ item.id ] = item;
					}
				}

				boostsById.TryGetValue(id, out ret);
			}
			return ret as BattleBoost;
		}

		public BattleBoost[] GetBoostsList(string [] ids)
		{
			int i = ids.Length;
			BattleBoost [] list = new BattleBoost[ i ];

			while( --i>= 0)
				list[i] = GetBoostById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over tooltipConfigs (key 40).
		/// </summary>
		ArrayByIdCache tooltipConfigsById;
		public TooltipConfig GetTooltipConfigById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( tooltipConfigsById == null || !tooltipConfigsById.IsValidFor(tooltipConfigs) )
				{
					tooltipConfigsById = new ArrayByIdCache(tooltipConfigs,tooltipConfigs.Length);
					
					for(int i=0,n=tooltipConfigs.Length; i<n; i++ )
					{
						TooltipConfig item = tooltipConfigs[i];
						if(item!=null)
							tooltipConfigsById[ item.id ] = item;
					}
				}

				tooltipConfigsById.TryGetValue(id, out ret);
			}
			return ret as TooltipConfig;
		}

		public TooltipConfig[] GetTooltipConfigsList(string [] ids)
		{
			int i = ids.Length;
			TooltipConfig [] list = new TooltipConfig[ i ];

			while( --i>= 0)
				list[i] = GetTooltipConfigById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over shopChests (ShopChestItem, key 41). It is never consulted by the clientChests
		/// or shopChestHighlights lookups.
		/// </summary>
		ArrayByIdCache shopChestsById;
		public ShopChestItem GetShopChestById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( shopChestsById == null || !shopChestsById.IsValidFor(shopChests) )
				{
					shopChestsById = new ArrayByIdCache(shopChests,shopChests.Length);
					
					for(int i=0,n=shopChests.Length; i<n; i++ )
					{
						ShopChestItem item = shopChests[i];
						if(item!=null)
							shopChestsById[ item.id ] = item;
					}
				}

				shopChestsById.TryGetValue(id, out ret);
			}
			return ret as ShopChestItem;
		}

		public ShopChestItem[] GetShopChestsList(string [] ids)
		{
			int i = ids.Length;
			ShopChestItem [] list = new ShopChestItem[ i ];

			while( --i>= 0)
				list[i] = GetShopChestById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Cache buildingFxsById indexes the array buildingFx; note the extra s in the cache name
		/// only.
		/// </summary>
		ArrayByIdCache buildingFxsById;
		public BuildingFxGroup GetBuildingFxById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( buildingFxsById == null || !buildingFxsById.IsValidFor(buildingFx) )
				{
					buildingFxsById = new ArrayByIdCache(buildingFx,buildingFx.Length);
					
					for(int i=0,n=buildingFx.Length; i<n; i++ )
					{
						BuildingFxGroup item = buildingFx[i];
						if(item!=null)
							buildingFxsById[ item.id ] = item;
					}
				}

				buildingFxsById.TryGetValue(id, out ret);
			}
			return ret as BuildingFxGroup;
		}

		/// <summary>
		/// The list method is GetBuildingFxList, with no plural, and maps each id to a
		/// BuildingFxGroup or null.
		/// </summary>
		public BuildingFxGroup[] GetBuildingFxList(string [] ids)
		{
			int i = ids.Length;
			BuildingFxGroup [] list = new BuildingFxGroup[ i ];

			while( --i>= 0)
				list[i] = GetBuildingFxById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over defensiveAbilities (key 45), kept apart from abilitiesById.
		/// </summary>
		ArrayByIdCache defensiveAbilitiesById;
		public DefensiveAbilityTemplate GetDefensiveAbilityById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( defensiveAbilitiesById == null || !defensiveAbilitiesById.IsValidFor(defensiveAbilities) )
				{
					defensiveAbilitiesById = new ArrayByIdCache(defensiveAbilities,defensiveAbilities.Length);
					
					for(int i=0,n=defensiveAbilities.Length; i<n; i++ )
					{
						DefensiveAbilityTemplate item = defensiveAbilities[i];
						if(item!=null)
							defensiveAbilitiesById[ item.id ] = item;
					}
				}

				defensiveAbilitiesById.TryGetValue(id, out ret);
			}
			return ret as DefensiveAbilityTemplate;
		}

		public DefensiveAbilityTemplate[] GetDefensiveAbilitiesList(string [] ids)
		{
			int i = ids.Length;
			DefensiveAbilityTemplate [] list = new DefensiveAbilityTemplate[ i ];

			while( --i>= 0)
				list[i] = GetDefensiveAbilityById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over inAppPurchaseSkus (key 46). The purchase arrays below, for bundle items,
		/// bundles, timelines and timeline steps, each keep their own cache.
		/// </summary>
		ArrayByIdCache inAppPurchaseSkusById;
		public InAppPurchaseSku GetInAppPurchaseSkuById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( inAppPurchaseSkusById == null || !inAppPurchaseSkusById.IsValidFor(inAppPurchaseSkus) )
				{
					inAppPurchaseSkusById = new ArrayByIdCache(inAppPurchaseSkus,inAppPurchaseSkus.Length);
					
					for(int i=0,n=inAppPurchaseSkus.Length; i<n; i++ )
					{
						InAppPurchaseSku item = inAppPurchaseSkus[i];
						if(item!=null)
							inAppPurchaseSkusById[ item.id ] = item;
					}
				}

				inAppPurchaseSkusById.TryGetValue(id, out ret);
			}
			return ret as InAppPurchaseSku;
		}

		public InAppPurchaseSku[] GetInAppPurchaseSkusList(string [] ids)
		{
			int i = ids.Length;
			InAppPurchaseSku [] list = new InAppPurchaseSku[ i ];

			while( --i>= 0)
				list[i] = GetInAppPurchaseSkuById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over inAppPurchaseBundleItems (key 47).
		/// </summary>
		ArrayByIdCache inAppPurchaseBundleItemsById;
		public InAppPurchaseBundleItem GetInAppPurchaseBundleItemById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( inAppPurchaseBundleItemsById == null || !inAppPurchaseBundleItemsById.IsValidFor(inAppPurchaseBundleItems) )
				{
					inAppPurchaseBundleItemsById = new ArrayByIdCache(inAppPurchaseBundleItems,inAppPurchaseBundleItems.Length);
					
					for(int i=0,n=inAppPurchaseBundleItems.Length; i<n; i++ )
					{
						InAppPurchaseBundleItem item = inAppPurchaseBundleItems[i];
						if(item!=null)
							inAppPurchaseBundleItemsById[ item.id ] = item;
					}
				}

				inAppPurchaseBundleItemsById.TryGetValue(id, out ret);
			}
			return ret as InAppPurchaseBundleItem;
		}

		public InAppPurchaseBundleItem[] GetInAppPurchaseBundleItemsList(string [] ids)
		{
			int i = ids.Length;
			InAppPurchaseBundleItem [] list = new InAppPurchaseBundleItem[ i ];

			while( --i>= 0)
				list[i] = GetInAppPurchaseBundleItemById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over buildingInfoTemplates (key 48), separate from buildings under key 303.
		/// </summary>
		ArrayByIdCache buildingInfoTemplatesById;
		public BuildingInfoTemplate GetBuildingInfoTemplateById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( buildingInfoTemplatesById == null || !buildingInfoTemplatesById.IsValidFor(buildingInfoTemplates) )
				{
					buildingInfoTemplatesById = new ArrayByIdCache(buildingInfoTemplates,buildingInfoTemplates.Length);
					
					for(int i=0,n=buildingInfoTemplates.Length; i<n; i++ )
					{
						BuildingInfoTemplate item = buildingInfoTemplates[i];
						if(item!=null)
							buildingInfoTemplatesById[ item.id ] = item;
					}
				}

				buildingInfoTemplatesById.TryGetValue(id, out ret);
			}
			return ret as BuildingInfoTemplate;
		}

		public BuildingInfoTemplate[] GetBuildingInfoTemplatesList(string [] ids)
		{
			int i = ids.Length;
			BuildingInfoTemplate [] list = new BuildingInfoTemplate[ i ];

			while( --i>= 0)
				list[i] = GetBuildingInfoTemplateById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over inAppPurchaseBundles (key 49).
		/// </summary>
		ArrayByIdCache inAppPurchaseBundlesById;
		public InAppPurchaseBundle GetInAppPurchaseBundleById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( inAppPurchaseBundlesById == null || !inAppPurchaseBundlesById.IsValidFor(inAppPurchaseBundles) )
				{
					inAppPurchaseBundlesById = new ArrayByIdCache(inAppPurchaseBundles,inAppPurchaseBundles.Length);
					
					for(int i=0,n=inAppPurchaseBundles.Length; i<n; i++ )
					{
						InAppPurchaseBundle item = inAppPurchaseBundles[i];
						if(item!=null)
							inAppPurchaseBundlesById[ item.id ] = item;
					}
				}

				inAppPurchaseBundlesById.TryGetValue(id, out ret);
			}
			return ret as InAppPurchaseBundle;
		}

		public InAppPurchaseBundle[] GetInAppPurchaseBundlesList(string [] ids)
		{
			int i = ids.Length;
			InAppPurchaseBundle [] list = new InAppPurchaseBundle[ i ];

			while( --i>= 0)
				list[i] = GetInAppPurchaseBundleById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over inAppPurchaseBundleTimelines, whose element type is InAppPurchaseTimeline,
		/// under key 50. The lookup name says BundleTimeline to match the field.
		/// </summary>
		ArrayByIdCache inAppPurchaseBundleTimelinesById;
		public InAppPurchaseTimeline GetInAppPurchaseBundleTimelineById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( inAppPurchaseBundleTimelinesById == null || !inAppPurchaseBundleTimelinesById.IsValidFor(inAppPurchaseBundleTimelines) )
				{
					inAppPurchaseBundleTimelinesById = new ArrayByIdCache(inAppPurchaseBundleTimelines,inAppPurchaseBundleTimelines.Length);
					
					for(int i=0,n=inAppPurchaseBundleTimelines.Length; i<n; i++ )
					{
						InAppPurchaseTimeline item = inAppPurchaseBundleTimelines[i];
						if(item!=null)
							inAppPurchaseBundleTimelinesById[ item.id ] = item;
					}
				}

				inAppPurchaseBundleTimelinesById.TryGetValue(id, out ret);
			}
			return ret as InAppPurchaseTimeline;
		}

		public InAppPurchaseTimeline[] GetInAppPurchaseBundleTimelinesList(string [] ids)
		{
			int i = ids.Length;
			InAppPurchaseTimeline [] list = new InAppPurchaseTimeline[ i ];

			while( --i>= 0)
				list[i] = GetInAppPurchaseBundleTimelineById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Cache pvpBattleConfigsById indexes the singular-named array pvpBattleConfig (key 51).
		/// </summary>
		ArrayByIdCache pvpBattleConfigsById;
		public PVPBattleConfig GetPvpBattleConfigById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( pvpBattleConfigsById == null || !pvpBattleConfigsById.IsValidFor(pvpBattleConfig) )
				{
					pvpBattleConfigsById = new ArrayByIdCache(pvpBattleConfig,pvpBattleConfig.Length);
					
					for(int i=0,n=pvpBattleConfig.Length; i<n; i++ )
					{
						PVPBattleConfig item = pvpBattleConfig[i];
						if(item!=null)
							pvpBattleConfigsById[ item.id ] = item;
					}
				}

				pvpBattleConfigsById.TryGetValue(id, out ret);
			}
			return ret as PVPBattleConfig;
		}

		/// <summary>
		/// The list method GetPvpBattleConfigList keeps the singular name and returns one
		/// PVPBattleConfig or null per id.
		/// </summary>
		public PVPBattleConfig[] GetPvpBattleConfigList(string [] ids)
		{
			int i = ids.Length;
			PVPBattleConfig [] list = new PVPBattleConfig[ i ];

			while( --i>= 0)
				list[i] = GetPvpBattleConfigById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over clientChests (ClientChestTemplate, key 52).
		/// </summary>
		ArrayByIdCache clientChestsById;
		public ClientChestTemplate GetClientChestById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( clientChestsById == null || !clientChestsById.IsValidFor(clientChests) )
				{
					clientChestsById = new ArrayByIdCache(clientChests,clientChests.Length);
					
					for(int i=0,n=clientChests.Length; i<n; i++ )
					{
						ClientChestTemplate item = clientChests[i];
						if(item!=null)
							clientChestsById[ item.id ] = item;
					}
				}

				clientChestsById.TryGetValue(id, out ret);
			}
			return ret as ClientChestTemplate;
		}

		public ClientChestTemplate[] GetClientChestsList(string [] ids)
		{
			int i = ids.Length;
			ClientChestTemplate [] list = new ClientChestTemplate[ i ];

			while( --i>= 0)
				list[i] = GetClientChestById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over campaignGroups (key 53).
		/// </summary>
		ArrayByIdCache campaignGroupsById;
		public CampaignGroup GetCampaignGroupById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( campaignGroupsById == null || !campaignGroupsById.IsValidFor(campaignGroups) )
				{
					campaignGroupsById = new ArrayByIdCache(campaignGroups,campaignGroups.Length);
					
					for(int i=0,n=campaignGroups.Length; i<n; i++ )
					{
						CampaignGroup item = campaignGroups[i];
						if(item!=null)
							campaignGroupsById[ item.id ] = item;
					}
				}

				campaignGroupsById.TryGetValue(id, out ret);
			}
			return ret as CampaignGroup;
		}

		public CampaignGroup[] GetCampaignGroupsList(string [] ids)
		{
			int i = ids.Length;
			CampaignGroup [] list = new CampaignGroup[ i ];

			while( --i>= 0)
				list[i] = GetCampaignGroupById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over inAppPurchaseBundleTimelineSteps. These elements are read through
		/// InAppPurchaseTimelineStep.ReadAndCreate.
		/// </summary>
		ArrayByIdCache inAppPurchaseBundleTimelineStepsById;
		public InAppPurchaseTimelineStep GetInAppPurchaseBundleTimelineStepById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( inAppPurchaseBundleTimelineStepsById == null || !inAppPurchaseBundleTimelineStepsById.IsValidFor(inAppPurchaseBundleTimelineSteps) )
				{
					inAppPurchaseBundleTimelineStepsById = new ArrayByIdCache(inAppPurchaseBundleTimelineSteps,inAppPurchaseBundleTimelineSteps.Length);
					
					for(int i=0,n=inAppPurchaseBundleTimelineSteps.Length; i<n; i++ )
					{
						InAppPurchaseTimelineStep item = inAppPurchaseBundleTimelineSteps[i];
						if(item!=null)
							inAppPurchaseBundleTimelineStepsById[ item.id ] = item;
					}
				}

				inAppPurchaseBundleTimelineStepsById.TryGetValue(id, out ret);
			}
			return ret as InAppPurchaseTimelineStep;
		}

		public InAppPurchaseTimelineStep[] GetInAppPurchaseBundleTimelineStepsList(string [] ids)
		{
			int i = ids.Length;
			InAppPurchaseTimelineStep [] list = new InAppPurchaseTimelineStep[ i ];

			while( --i>= 0)
				list[i] = GetInAppPurchaseBundleTimelineStepById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over rarities (key 55). Key 56, just after this, has no case and is skipped.
		/// </summary>
		ArrayByIdCache raritiesById;
		public Rarity GetRarityById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( raritiesById == null || !raritiesById.IsValidFor(rarities) )
				{
					raritiesById = new ArrayByIdCache(rarities,rarities.Length);
					
					for(int i=0,n=rarities.Length; i<n; i++ )
					{
						Rarity item = rarities[i];
						if(item!=null)
							raritiesById[ item.id ] = item;
					}
				}

				raritiesById.TryGetValue(id, out ret);
			}
			return ret as Rarity;
		}

		public Rarity[] GetRaritiesList(string [] ids)
		{
			int i = ids.Length;
			Rarity [] list = new Rarity[ i ];

			while( --i>= 0)
				list[i] = GetRarityById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over unityAssetBundles (key 57).
		/// </summary>
		ArrayByIdCache unityAssetBundlesById;
		public UnityAssetBundle GetUnityAssetBundleById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( unityAssetBundlesById == null || !unityAssetBundlesById.IsValidFor(unityAssetBundles) )
				{
					unityAssetBundlesById = new ArrayByIdCache(unityAssetBundles,unityAssetBundles.Length);
					
					for(int i=0,n=unityAssetBundles.Length; i<n; i++ )
					{
						UnityAssetBundle item = unityAssetBundles[i];
						if(item!=null)
							unityAssetBundlesById[ item.id ] = item;
					}
				}

				unityAssetBundlesById.TryGetValue(id, out ret);
			}
			return ret as UnityAssetBundle;
		}

		public UnityAssetBundle[] GetUnityAssetBundlesList(string [] ids)
		{
			int i = ids.Length;
			UnityAssetBundle [] list = new UnityAssetBundle[ i ];

			while( --i>= 0)
				list[i] = GetUnityAssetBundleById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over avatars (key 58).
		/// </summary>
		ArrayByIdCache avatarsById;
		public AvatarTemplate GetAvatarById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( avatarsById == null || !avatarsById.IsValidFor(avatars) )
				{
					avatarsById = new ArrayByIdCache(avatars,avatars.Length);
					
					for(int i=0,n=avatars.Length; i<n; i++ )
					{
						AvatarTemplate item = avatars[i];
						if(item!=null)
							avatarsById[ item.id ] = item;
					}
				}

				avatarsById.TryGetValue(id, out ret);
			}
			return ret as AvatarTemplate;
		}

		public AvatarTemplate[] GetAvatarsList(string [] ids)
		{
			int i = ids.Length;
			AvatarTemplate [] list = new AvatarTemplate[ i ];

			while( --i>= 0)
				list[i] = GetAvatarById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over alliancePortals (key 59).
		/// </summary>
		ArrayByIdCache alliancePortalsById;
		public AlliancePortalTemplate GetAlliancePortalById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( alliancePortalsById == null || !alliancePortalsById.IsValidFor(alliancePortals) )
				{
					alliancePortalsById = new ArrayByIdCache(alliancePortals,alliancePortals.Length);
					
					for(int i=0,n=alliancePortals.Length; i<n; i++ )
					{
						AlliancePortalTemplate item = alliancePortals[i];
						if(item!=null)
							alliancePortalsById[ item.id ] = item;
					}
				}

				alliancePortalsById.TryGetValue(id, out ret);
			}
			return ret as AlliancePortalTemplate;
		}

		public AlliancePortalTemplate[] GetAlliancePortalsList(string [] ids)
		{
			int i = ids.Length;
			AlliancePortalTemplate [] list = new AlliancePortalTemplate[ i ];

			while( --i>= 0)
				list[i] = GetAlliancePortalById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over fonts, whose elements are FontConfig, under key 60; the lookup is named
		/// GetFontById.
		/// </summary>
		ArrayByIdCache fontsById;
		public FontConfig GetFontById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( fontsById == null || !fontsById.IsValidFor(fonts) )
				{
					fontsById = new ArrayByIdCache(fonts,fonts.Length);
					
					for(int i=0,n=fonts.Length; i<n; i++ )
					{
						FontConfig item = fonts[i];
						if(item!=null)
							fontsById[ item.id ] = item;
					}
				}

				fontsById.TryGetValue(id, out ret);
			}
			return ret as FontConfig;
		}

		public FontConfig[] GetFontsList(string [] ids)
		{
			int i = ids.Length;
			FontConfig [] list = new FontConfig[ i ];

			while( --i>= 0)
				list[i] = GetFontById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over canvases (key 61); canvasLayouts and canvasVehicleTemplates are indexed
		/// separately.
		/// </summary>
		ArrayByIdCache canvasesById;
		/// <summary>
		/// The lookup is spelled GetCanvaseById, and GetCanvasesList calls it by that name, so
		/// renaming it touches every call site.
		/// </summary>
		public CanvasConfig GetCanvaseById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( canvasesById == null || !canvasesById.IsValidFor(canvases) )
				{
					canvasesById = new ArrayByIdCache(canvases,canvases.Length);
					
					for(int i=0,n=canvases.Length; i<n; i++ )
					{
						CanvasConfig item = canvases[i];
						if(item!=null)
							canvasesById[ item.id ] = item;
					}
				}

				canvasesById.TryGetValue(id, out ret);
			}
			return ret as CanvasConfig;
		}

		public CanvasConfig[] GetCanvasesList(string [] ids)
		{
			int i = ids.Length;
			CanvasConfig [] list = new CanvasConfig[ i ];

			while( --i>= 0)
				list[i] = GetCanvaseById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over faqCategories (key 62).
		/// </summary>
		ArrayByIdCache faqCategoriesById;
		public FaqCategory GetFaqCategoryById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( faqCategoriesById == null || !faqCategoriesById.IsValidFor(faqCategories) )
				{
					faqCategoriesById = new ArrayByIdCache(faqCategories,faqCategories.Length);
					
					for(int i=0,n=faqCategories.Length; i<n; i++ )
					{
						FaqCategory item = faqCategories[i];
						if(item!=null)
							faqCategoriesById[ item.id ] = item;
					}
				}

				faqCategoriesById.TryGetValue(id, out ret);
			}
			return ret as FaqCategory;
		}

		public FaqCategory[] GetFaqCategoriesList(string [] ids)
		{
			int i = ids.Length;
			FaqCategory [] list = new FaqCategory[ i ];

			while( --i>= 0)
				list[i] = GetFaqCategoryById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over tutorialSlides (key 63); tutorialGifts under key 309 have their own cache.
		/// </summary>
		ArrayByIdCache tutorialSlidesById;
		public TutorialSlide GetTutorialSlideById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( tutorialSlidesById == null || !tutorialSlidesById.IsValidFor(tutorialSlides) )
				{
					tutorialSlidesById = new ArrayByIdCache(tutorialSlides,tutorialSlides.Length);
					
					for(int i=0,n=tutorialSlides.Length; i<n; i++ )
					{
						TutorialSlide item = tutorialSlides[i];
						if(item!=null)
							tutorialSlidesById[ item.id ] = item;
					}
				}

				tutorialSlidesById.TryGetValue(id, out ret);
			}
			return ret as TutorialSlide;
		}

		public TutorialSlide[] GetTutorialSlidesList(string [] ids)
		{
			int i = ids.Length;
			TutorialSlide [] list = new TutorialSlide[ i ];

			while( --i>= 0)
				list[i] = GetTutorialSlideById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over pools, whose elements are AssetPoolConfig, under key 64; the lookup is
		/// GetPoolById.
		/// </summary>
		ArrayByIdCache poolsById;
		public AssetPoolConfig GetPoolById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( poolsById == null || !poolsById.IsValidFor(pools) )
				{
					poolsById = new ArrayByIdCache(pools,pools.Length);
					
					for(int i=0,n=pools.Length; i<n; i++ )
					{
						AssetPoolConfig item = pools[i];
						if(item!=null)
							poolsById[ item.id ] = item;
					}
				}

				poolsById.TryGetValue(id, out ret);
			}
			return ret as AssetPoolConfig;
		}

		public AssetPoolConfig[] GetPoolsList(string [] ids)
		{
			int i = ids.Length;
			AssetPoolConfig [] list = new AssetPoolConfig[ i ];

			while( --i>= 0)
				list[i] = GetPoolById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over dialogs (key 65); dialogueActionTypes under key 90 are separate.
		/// </summary>
		ArrayByIdCache dialogsById;
		public DialogTemplate GetDialogById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( dialogsById == null || !dialogsById.IsValidFor(dialogs) )
				{
					dialogsById = new ArrayByIdCache(dialogs,dialogs.Length);
					
					for(int i=0,n=dialogs.Length; i<n; i++ )
					{
						DialogTemplate item = dialogs[i];
						if(item!=null)
							dialogsById[ item.id ] = item;
					}
				}

				dialogsById.TryGetValue(id, out ret);
			}
			return ret as DialogTemplate;
		}

		public DialogTemplate[] GetDialogsList(string [] ids)
		{
			int i = ids.Length;
			DialogTemplate [] list = new DialogTemplate[ i ];

			while( --i>= 0)
				list[i] = GetDialogById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over factionConfigs (key 66); factionSFXConfigs under key 308 are separate.
		/// </summary>
		ArrayByIdCache factionConfigsById;
		public FactionConfig GetFactionConfigById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( factionConfigsById == null || !factionConfigsById.IsValidFor(factionConfigs) )
				{
					factionConfigsById = new ArrayByIdCache(factionConfigs,factionConfigs.Length);
					
					for(int i=0,n=factionConfigs.Length; i<n; i++ )
					{
						FactionConfig item = factionConfigs[i];
						if(item!=null)
							factionConfigsById[ item.id ] = item;
					}
				}

				factionConfigsById.TryGetValue(id, out ret);
			}
			return ret as FactionConfig;
		}

		public FactionConfig[] GetFactionConfigsList(string [] ids)
		{
			int i = ids.Length;
			FactionConfig [] list = new FactionConfig[ i ];

			while( --i>= 0)
				list[i] = GetFactionConfigById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Cache over the singular-named array prototypeConfig (key 67).
		/// </summary>
		ArrayByIdCache prototypeConfigsById;
		public PrototypeConfig GetPrototypeConfigById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( prototypeConfigsById == null || !prototypeConfigsById.IsValidFor(prototypeConfig) )
				{
					prototypeConfigsById = new ArrayByIdCache(prototypeConfig,prototypeConfig.Length);
					
					for(int i=0,n=prototypeConfig.Length; i<n; i++ )
					{
						PrototypeConfig item = prototypeConfig[i];
						if(item!=null)
							prototypeConfigsById[ item.id ] = item;
					}
				}

				prototypeConfigsById.TryGetValue(id, out ret);
			}
			return ret as PrototypeConfig;
		}

		public PrototypeConfig[] GetPrototypeConfigList(string [] ids)
		{
			int i = ids.Length;
			PrototypeConfig [] list = new PrototypeConfig[ i ];

			while( --i>= 0)
				list[i] = GetPrototypeConfigById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over techniques. ReadKey builds these through TechniqueTemplate.ReadAndCreate.
		/// </summary>
		ArrayByIdCache techniquesById;
		public TechniqueTemplate GetTechniqueById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( techniquesById == null || !techniquesById.IsValidFor(techniques) )
				{
					techniquesById = new ArrayByIdCache(techniques,techniques.Length);
					
					for(int i=0,n=techniques.Length; i<n; i++ )
					{
						TechniqueTemplate item = techniques[i];
						if(item!=null)
							techniquesById[ item.id ] = item;
					}
				}

				techniquesById.TryGetValue(id, out ret);
			}
			return ret as TechniqueTemplate;
		}

		public TechniqueTemplate[] GetTechniquesList(string [] ids)
		{
			int i = ids.Length;
			TechniqueTemplate [] list = new TechniqueTemplate[ i ];

			while( --i>= 0)
				list[i] = GetTechniqueById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over formChanges (key 69).
		/// </summary>
		ArrayByIdCache formChangesById;
		public FormChangeTemplate GetFormChangeById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( formChangesById == null || !formChangesById.IsValidFor(formChanges) )
				{
					formChangesById = new ArrayByIdCache(formChanges,formChanges.Length);
					
					for(int i=0,n=formChanges.Length; i<n; i++ )
					{
						FormChangeTemplate item = formChanges[i];
						if(item!=null)
							formChangesById[ item.id ] = item;
					}
				}

				formChangesById.TryGetValue(id, out ret);
			}
			return ret as FormChangeTemplate;
		}

		public FormChangeTemplate[] GetFormChangesList(string [] ids)
		{
			int i = ids.Length;
			FormChangeTemplate [] list = new FormChangeTemplate[ i ];

			while( --i>= 0)
				list[i] = GetFormChangeById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over troopAnimations (key 70).
		/// </summary>
		ArrayByIdCache troopAnimationsById;
		public TroopAnimationTemplate GetTroopAnimationById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( troopAnimationsById == null || !troopAnimationsById.IsValidFor(troopAnimations) )
				{
					troopAnimationsById = new ArrayByIdCache(troopAnimations,troopAnimations.Length);
					
					for(int i=0,n=troopAnimations.Length; i<n; i++ )
					{
						TroopAnimationTemplate item = troopAnimations[i];
						if(item!=null)
							troopAnimationsById[ item.id ] = item;
					}
				}

				troopAnimationsById.TryGetValue(id, out ret);
			}
			return ret as TroopAnimationTemplate;
		}

		public TroopAnimationTemplate[] GetTroopAnimationsList(string [] ids)
		{
			int i = ids.Length;
			TroopAnimationTemplate [] list = new TroopAnimationTemplate[ i ];

			while( --i>= 0)
				list[i] = GetTroopAnimationById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over troopAnimationGroups (key 71), separate from the individual animations.
		/// </summary>
		ArrayByIdCache troopAnimationGroupsById;
		public TroopAnimationGroup GetTroopAnimationGroupById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( troopAnimationGroupsById == null || !troopAnimationGroupsById.IsValidFor(troopAnimationGroups) )
				{
					troopAnimationGroupsById = new ArrayByIdCache(troopAnimationGroups,troopAnimationGroups.Length);
					
					for(int i=0,n=troopAnimationGroups.Length; i<n; i++ )
					{
						TroopAnimationGroup item = troopAnimationGroups[i];
						if(item!=null)
							troopAnimationGroupsById[ item.id ] = item;
					}
				}

				troopAnimationGroupsById.TryGetValue(id, out ret);
			}
			return ret as TroopAnimationGroup;
		}

		public TroopAnimationGroup[] GetTroopAnimationGroupsList(string [] ids)
		{
			int i = ids.Length;
			TroopAnimationGroup [] list = new TroopAnimationGroup[ i ];

			while( --i>= 0)
				list[i] = GetTroopAnimationGroupById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over shuttleTemplates (key 72).
		/// </summary>
		ArrayByIdCache shuttleTemplatesById;
		public ShuttleTemplate GetShuttleTemplateById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( shuttleTemplatesById == null || !shuttleTemplatesById.IsValidFor(shuttleTemplates) )
				{
					shuttleTemplatesById = new ArrayByIdCache(shuttleTemplates,shuttleTemplates.Length);
					
					for(int i=0,n=shuttleTemplates.Length; i<n; i++ )
					{
						ShuttleTemplate item = shuttleTemplates[i];
						if(item!=null)
							shuttleTemplatesById[ item.id ] = item;
					}
				}

				shuttleTemplatesById.TryGetValue(id, out ret);
			}
			return ret as ShuttleTemplate;
		}

		public ShuttleTemplate[] GetShuttleTemplatesList(string [] ids)
		{
			int i = ids.Length;
			ShuttleTemplate [] list = new ShuttleTemplate[ i ];

			while( --i>= 0)
				list[i] = GetShuttleTemplateById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over entranceTemplates (key 73).
		/// </summary>
		ArrayByIdCache entranceTemplatesById;
		public EntranceTemplate GetEntranceTemplateById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( entranceTemplatesById == null || !entranceTemplatesById.IsValidFor(entranceTemplates) )
				{
					entranceTemplatesById = new ArrayByIdCache(entranceTemplates,entranceTemplates.Length);
					
					for(int i=0,n=entranceTemplates.Length; i<n; i++ )
					{
						EntranceTemplate item = entranceTemplates[i];
						if(item!=null)
							entranceTemplatesById[ item.id ] = item;
					}
				}

				entranceTemplatesById.TryGetValue(id, out ret);
			}
			return ret as EntranceTemplate;
		}

		public EntranceTemplate[] GetEntranceTemplatesList(string [] ids)
		{
			int i = ids.Length;
			EntranceTemplate [] list = new EntranceTemplate[ i ];

			while( --i>= 0)
				list[i] = GetEntranceTemplateById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over spaceshipRooms (key 74).
		/// </summary>
		ArrayByIdCache spaceshipRoomsById;
		public SpaceshipRoom GetSpaceshipRoomById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( spaceshipRoomsById == null || !spaceshipRoomsById.IsValidFor(spaceshipRooms) )
				{
					spaceshipRoomsById = new ArrayByIdCache(spaceshipRooms,spaceshipRooms.Length);
					
					for(int i=0,n=spaceshipRooms.Length; i<n; i++ )
					{
						SpaceshipRoom item = spaceshipRooms[i];
						if(item!=null)
							spaceshipRoomsById[ item.id ] = item;
					}
				}

				spaceshipRoomsById.TryGetValue(id, out ret);
			}
			return ret as SpaceshipRoom;
		}

		public SpaceshipRoom[] GetSpaceshipRoomsList(string [] ids)
		{
			int i = ids.Length;
			SpaceshipRoom [] list = new SpaceshipRoom[ i ];

			while( --i>= 0)
				list[i] = GetSpaceshipRoomById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over troopClasses (key 75).
		/// </summary>
		ArrayByIdCache troopClassesById;
		/// <summary>
		/// The lookup is spelled GetTroopClasseById, and GetTroopClassesList calls it by that name.
		/// </summary>
		public TroopClass GetTroopClasseById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( troopClassesById == null || !troopClassesById.IsValidFor(troopClasses) )
				{
					troopClassesById = new ArrayByIdCache(troopClasses,troopClasses.Length);
					
					for(int i=0,n=troopClasses.Length; i<n; i++ )
					{
						TroopClass item = troopClasses[i];
						if(item!=null)
							troopClassesById[ item.id ] = item;
					}
				}

				troopClassesById.TryGetValue(id, out ret);
			}
			return ret as TroopClass;
		}

		public TroopClass[] GetTroopClassesList(string [] ids)
		{
			int i = ids.Length;
			TroopClass [] list = new TroopClass[ i ];

			while( --i>= 0)
				list[i] = GetTroopClasseById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over troopUpgradeLimits (key 76).
		/// </summary>
		ArrayByIdCache troopUpgradeLimitsById;
		public TroopUpgradeLimit GetTroopUpgradeLimitById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( troopUpgradeLimitsById == null || !troopUpgradeLimitsById.IsValidFor(troopUpgradeLimits) )
				{
					troopUpgradeLimitsById = new ArrayByIdCache(troopUpgradeLimits,troopUpgradeLimits.Length);
					
					for(int i=0,n=troopUpgradeLimits.Length; i<n; i++ )
					{
						TroopUpgradeLimit item = troopUpgradeLimits[i];
						if(item!=null)
							troopUpgradeLimitsById[ item.id ] = item;
					}
				}

				troopUpgradeLimitsById.TryGetValue(id, out ret);
			}
			return ret as TroopUpgradeLimit;
		}

		public TroopUpgradeLimit[] GetTroopUpgradeLimitsList(string [] ids)
		{
			int i = ids.Length;
			TroopUpgradeLimit [] list = new TroopUpgradeLimit[ i ];

			while( --i>= 0)
				list[i] = GetTroopUpgradeLimitById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over playerLevels (key 77); leagueLevels under key 310 are a different array.
		/// </summary>
		ArrayByIdCache playerLevelsById;
		public PlayerLevel GetPlayerLevelById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( playerLevelsById == null || !playerLevelsById.IsValidFor(playerLevels) )
				{
					playerLevelsById = new ArrayByIdCache(playerLevels,playerLevels.Length);
					
					for(int i=0,n=playerLevels.Length; i<n; i++ )
					{
						PlayerLevel item = playerLevels[i];
						if(item!=null)
							playerLevelsById[ item.id ] = item;
					}
				}

				playerLevelsById.TryGetValue(id, out ret);
			}
			return ret as PlayerLevel;
		}

		public PlayerLevel[] GetPlayerLevelsList(string [] ids)
		{
			int i = ids.Length;
			PlayerLevel [] list = new PlayerLevel[ i ];

			while( --i>= 0)
				list[i] = GetPlayerLevelById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over canvasLayouts (key 78).
		/// </summary>
		ArrayByIdCache canvasLayoutsById;
		public CanvasLayoutConfig GetCanvasLayoutById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( canvasLayoutsById == null || !canvasLayoutsById.IsValidFor(canvasLayouts) )
				{
					canvasLayoutsById = new ArrayByIdCache(canvasLayouts,canvasLayouts.Length);
					
					for(int i=0,n=canvasLayouts.Length; i<n; i++ )
					{
						CanvasLayoutConfig item = canvasLayouts[i];
						if(item!=null)
							canvasLayoutsById[ item.id ] = item;
					}
				}

				canvasLayoutsById.TryGetValue(id, out ret);
			}
			return ret as CanvasLayoutConfig;
		}

		public CanvasLayoutConfig[] GetCanvasLayoutsList(string [] ids)
		{
			int i = ids.Length;
			CanvasLayoutConfig [] list = new CanvasLayoutConfig[ i ];

			while( --i>= 0)
				list[i] = GetCanvasLayoutById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over flightPaths. ReadKey builds these through FlightPathTemplate.ReadAndCreate.
		/// </summary>
		ArrayByIdCache flightPathsById;
		public FlightPathTemplate GetFlightPathById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( flightPathsById == null || !flightPathsById.IsValidFor(flightPaths) )
				{
					flightPathsById = new ArrayByIdCache(flightPaths,flightPaths.Length);
					
					for(int i=0,n=flightPaths.Length; i<n; i++ )
					{
						FlightPathTemplate item = flightPaths[i];
						if(item!=null)
							flightPathsById[ item.id ] = item;
					}
				}

				flightPathsById.TryGetValue(id, out ret);
			}
			return ret as FlightPathTemplate;
		}

		public FlightPathTemplate[] GetFlightPathsList(string [] ids)
		{
			int i = ids.Length;
			FlightPathTemplate [] list = new FlightPathTemplate[ i ];

			while( --i>= 0)
				list[i] = GetFlightPathById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over buildingBaseplates (key 80).
		/// </summary>
		ArrayByIdCache buildingBaseplatesById;
		public BuildingBaseplate GetBuildingBaseplateById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( buildingBaseplatesById == null || !buildingBaseplatesById.IsValidFor(buildingBaseplates) )
				{
					buildingBaseplatesById = new ArrayByIdCache(buildingBaseplates,buildingBaseplates.Length);
					
					for(int i=0,n=buildingBaseplates.Length; i<n; i++ )
					{
						BuildingBaseplate item = buildingBaseplates[i];
						if(item!=null)
							buildingBaseplatesById[ item.id ] = item;
					}
				}

				buildingBaseplatesById.TryGetValue(id, out ret);
			}
			return ret as BuildingBaseplate;
		}

		public BuildingBaseplate[] GetBuildingBaseplatesList(string [] ids)
		{
			int i = ids.Length;
			BuildingBaseplate [] list = new BuildingBaseplate[ i ];

			while( --i>= 0)
				list[i] = GetBuildingBaseplateById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over vfxSetTemplates (key 81). The lookup casing is GetVfxSetTemplateById while
		/// the element type is VFXSetTemplate.
		/// </summary>
		ArrayByIdCache vfxSetTemplatesById;
		public VFXSetTemplate GetVfxSetTemplateById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( vfxSetTemplatesById == null || !vfxSetTemplatesById.IsValidFor(vfxSetTemplates) )
				{
					vfxSetTemplatesById = new ArrayByIdCache(vfxSetTemplates,vfxSetTemplates.Length);
					
					for(int i=0,n=vfxSetTemplates.Length; i<n; i++ )
					{
						VFXSetTemplate item = vfxSetTemplates[i];
						if(item!=null)
							vfxSetTemplatesById[ item.id ] = item;
					}
				}

				vfxSetTemplatesById.TryGetValue(id, out ret);
			}
			return ret as VFXSetTemplate;
		}

		public VFXSetTemplate[] GetVfxSetTemplatesList(string [] ids)
		{
			int i = ids.Length;
			VFXSetTemplate [] list = new VFXSetTemplate[ i ];

			while( --i>= 0)
				list[i] = GetVfxSetTemplateById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over troopReactionAnimations (key 82).
		/// </summary>
		ArrayByIdCache troopReactionAnimationsById;
		public TroopReactionAnimation GetTroopReactionAnimationById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( troopReactionAnimationsById == null || !troopReactionAnimationsById.IsValidFor(troopReactionAnimations) )
				{
					troopReactionAnimationsById = new ArrayByIdCache(troopReactionAnimations,troopReactionAnimations.Length);
					
					for(int i=0,n=troopReactionAnimations.Length; i<n; i++ )
					{
						TroopReactionAnimation item = troopReactionAnimations[i];
						if(item!=null)
							troopReactionAnimationsById[ item.id ] = item;
					}
				}

				troopReactionAnimationsById.TryGetValue(id, out ret);
			}
			return ret as TroopReactionAnimation;
		}

		public TroopReactionAnimation[] GetTroopReactionAnimationsList(string [] ids)
		{
			int i = ids.Length;
			TroopReactionAnimation [] list = new TroopReactionAnimation[ i ];

			while( --i>= 0)
				list[i] = GetTroopReactionAnimationById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over troopReactionAnimationGroups (key 83).
		/// </summary>
		ArrayByIdCache troopReactionAnimationGroupsById;
		public TroopReactionAnimationGroup GetTroopReactionAnimationGroupById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( troopReactionAnimationGroupsById == null || !troopReactionAnimationGroupsById.IsValidFor(troopReactionAnimationGroups) )
				{
					troopReactionAnimationGroupsById = new ArrayByIdCache(troopReactionAnimationGroups,troopReactionAnimationGroups.Length);
					
					for(int i=0,n=troopReactionAnimationGroups.Length; i<n; i++ )
					{
						TroopReactionAnimationGroup item = troopReactionAnimationGroups[i];
						if(item!=null)
							troopReactionAnimationGroupsById[ item.id ] = item;
					}
				}

				troopReactionAnimationGroupsById.TryGetValue(id, out ret);
			}
			return ret as TroopReactionAnimationGroup;
		}

		public TroopReactionAnimationGroup[] GetTroopReactionAnimationGroupsList(string [] ids)
		{
			int i = ids.Length;
			TroopReactionAnimationGroup [] list = new TroopReactionAnimationGroup[ i ];

			while( --i>= 0)
				list[i] = GetTroopReactionAnimationGroupById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Cache over battleZoneConfig (key 86), the array of BattleZoneTemplate.
		/// </summary>
		ArrayByIdCache battleZoneConfigsById;
		public BattleZoneTemplate GetBattleZoneConfigById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( battleZoneConfigsById == null || !battleZoneConfigsById.IsValidFor(battleZoneConfig) )
				{
					battleZoneConfigsById = new ArrayByIdCache(battleZoneConfig,battleZoneConfig.Length);
					
					for(int i=0,n=battleZoneConfig.Length; i<n; i++ )
					{
						BattleZoneTemplate item = battleZoneConfig[i];
						if(item!=null)
							battleZoneConfigsById[ item.id ] = item;
					}
				}

				battleZoneConfigsById.TryGetValue(id, out ret);
			}
			return ret as BattleZoneTemplate;
		}

		public BattleZoneTemplate[] GetBattleZoneConfigList(string [] ids)
		{
			int i = ids.Length;
			BattleZoneTemplate [] list = new BattleZoneTemplate[ i ];

			while( --i>= 0)
				list[i] = GetBattleZoneConfigById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over attachments (key 87).
		/// </summary>
		ArrayByIdCache attachmentsById;
		public AttachmentTemplate GetAttachmentById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( attachmentsById == null || !attachmentsById.IsValidFor(attachments) )
				{
					attachmentsById = new ArrayByIdCache(attachments,attachments.Length);
					
					for(int i=0,n=attachments.Length; i<n; i++ )
					{
						AttachmentTemplate item = attachments[i];
						if(item!=null)
							attachmentsById[ item.id ] = item;
					}
				}

				attachmentsById.TryGetValue(id, out ret);
			}
			return ret as AttachmentTemplate;
		}

		public AttachmentTemplate[] GetAttachmentsList(string [] ids)
		{
			int i = ids.Length;
			AttachmentTemplate [] list = new AttachmentTemplate[ i ];

			while( --i>= 0)
				list[i] = GetAttachmentById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Cache over battleDifficultyConfig (key 88).
		/// </summary>
		ArrayByIdCache battleDifficultyConfigsById;
		public BattleDifficultyTemplate GetBattleDifficultyConfigById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( battleDifficultyConfigsById == null || !battleDifficultyConfigsById.IsValidFor(battleDifficultyConfig) )
				{
					battleDifficultyConfigsById = new ArrayByIdCache(battleDifficultyConfig,battleDifficultyConfig.Length);
					
					for(int i=0,n=battleDifficultyConfig.Length; i<n; i++ )
					{
						BattleDifficultyTemplate item = battleDifficultyConfig[i];
						if(item!=null)
							battleDifficultyConfigsById[ item.id ] = item;
					}
				}

				battleDifficultyConfigsById.TryGetValue(id, out ret);
			}
			return ret as BattleDifficultyTemplate;
		}

		public BattleDifficultyTemplate[] GetBattleDifficultyConfigList(string [] ids)
		{
			int i = ids.Length;
			BattleDifficultyTemplate [] list = new BattleDifficultyTemplate[ i ];

			while( --i>= 0)
				list[i] = GetBattleDifficultyConfigById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over characterTemplates (key 89).
		/// </summary>
		ArrayByIdCache characterTemplatesById;
		public CharacterTemplate GetCharacterTemplateById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( characterTemplatesById == null || !characterTemplatesById.IsValidFor(characterTemplates) )
				{
					characterTemplatesById = new ArrayByIdCache(characterTemplates,characterTemplates.Length);
					
					for(int i=0,n=characterTemplates.Length; i<n; i++ )
					{
						CharacterTemplate item = characterTemplates[i];
						if(item!=null)
							characterTemplatesById[ item.id ] = item;
					}
				}

				characterTemplatesById.TryGetValue(id, out ret);
			}
			return ret as CharacterTemplate;
		}

		public CharacterTemplate[] GetCharacterTemplatesList(string [] ids)
		{
			int i = ids.Length;
			CharacterTemplate [] list = new CharacterTemplate[ i ];

			while( --i>= 0)
				list[i] = GetCharacterTemplateById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over dialogueActionTypes (key 90).
		/// </summary>
		ArrayByIdCache dialogueActionTypesById;
		public DialogueActionType GetDialogueActionTypeById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( dialogueActionTypesById == null || !dialogueActionTypesById.IsValidFor(dialogueActionTypes) )
				{
					dialogueActionTypesById = new ArrayByIdCache(dialogueActionTypes,dialogueActionTypes.Length);
					
					for(int i=0,n=dialogueActionTypes.Length; i<n; i++ )
					{
						DialogueActionType item = dialogueActionTypes[i];
						if(item!=null)
							dialogueActionTypesById[ item.id ] = item;
					}
				}

				dialogueActionTypesById.TryGetValue(id, out ret);
			}
			return ret as DialogueActionType;
		}

		public DialogueActionType[] GetDialogueActionTypesList(string [] ids)
		{
			int i = ids.Length;
			DialogueActionType [] list = new DialogueActionType[ i ];

			while( --i>= 0)
				list[i] = GetDialogueActionTypeById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over troopIdentities (key 91).
		/// </summary>
		ArrayByIdCache troopIdentitiesById;
		public TroopIdentityTemplate GetTroopIdentityById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( troopIdentitiesById == null || !troopIdentitiesById.IsValidFor(troopIdentities) )
				{
					troopIdentitiesById = new ArrayByIdCache(troopIdentities,troopIdentities.Length);
					
					for(int i=0,n=troopIdentities.Length; i<n; i++ )
					{
						TroopIdentityTemplate item = troopIdentities[i];
						if(item!=null)
							troopIdentitiesById[ item.id ] = item;
					}
				}

				troopIdentitiesById.TryGetValue(id, out ret);
			}
			return ret as TroopIdentityTemplate;
		}

		public TroopIdentityTemplate[] GetTroopIdentitiesList(string [] ids)
		{
			int i = ids.Length;
			TroopIdentityTemplate [] list = new TroopIdentityTemplate[ i ];

			while( --i>= 0)
				list[i] = GetTroopIdentityById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over resourceTemplates (key 92).
		/// </summary>
		ArrayByIdCache resourceTemplatesById;
		public ResourceTemplate GetResourceTemplateById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( resourceTemplatesById == null || !resourceTemplatesById.IsValidFor(resourceTemplates) )
				{
					resourceTemplatesById = new ArrayByIdCache(resourceTemplates,resourceTemplates.Length);
					
					for(int i=0,n=resourceTemplates.Length; i<n; i++ )
					{
						ResourceTemplate item = resourceTemplates[i];
						if(item!=null)
							resourceTemplatesById[ item.id ] = item;
					}
				}

				resourceTemplatesById.TryGetValue(id, out ret);
			}
			return ret as ResourceTemplate;
		}

		public ResourceTemplate[] GetResourceTemplatesList(string [] ids)
		{
			int i = ids.Length;
			ResourceTemplate [] list = new ResourceTemplate[ i ];

			while( --i>= 0)
				list[i] = GetResourceTemplateById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over canvasVehicleTemplates, whose elements are CanvasVehicleFormTemplate, under
		/// key 93.
		/// </summary>
		ArrayByIdCache canvasVehicleTemplatesById;
		public CanvasVehicleFormTemplate GetCanvasVehicleTemplateById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( canvasVehicleTemplatesById == null || !canvasVehicleTemplatesById.IsValidFor(canvasVehicleTemplates) )
				{
					canvasVehicleTemplatesById = new ArrayByIdCache(canvasVehicleTemplates,canvasVehicleTemplates.Length);
					
					for(int i=0,n=canvasVehicleTemplates.Length; i<n; i++ )
					{
						CanvasVehicleFormTemplate item = canvasVehicleTemplates[i];
						if(item!=null)
							canvasVehicleTemplatesById[ item.id ] = item;
					}
				}

				canvasVehicleTemplatesById.TryGetValue(id, out ret);
			}
			return ret as CanvasVehicleFormTemplate;
		}

		public CanvasVehicleFormTemplate[] GetCanvasVehicleTemplatesList(string [] ids)
		{
			int i = ids.Length;
			CanvasVehicleFormTemplate [] list = new CanvasVehicleFormTemplate[ i ];

			while( --i>= 0)
				list[i] = GetCanvasVehicleTemplateById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over troopPersonalities (key 94).
		/// </summary>
		ArrayByIdCache troopPersonalitiesById;
		public TroopPersonalityTemplate GetTroopPersonalityById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( troopPersonalitiesById == null || !troopPersonalitiesById.IsValidFor(troopPersonalities) )
				{
					troopPersonalitiesById = new ArrayByIdCache(troopPersonalities,troopPersonalities.Length);
					
					for(int i=0,n=troopPersonalities.Length; i<n; i++ )
					{
						TroopPersonalityTemplate item = troopPersonalities[i];
						if(item!=null)
							troopPersonalitiesById[ item.id ] = item;
					}
				}

				troopPersonalitiesById.TryGetValue(id, out ret);
			}
			return ret as TroopPersonalityTemplate;
		}

		public TroopPersonalityTemplate[] GetTroopPersonalitiesList(string [] ids)
		{
			int i = ids.Length;
			TroopPersonalityTemplate [] list = new TroopPersonalityTemplate[ i ];

			while( --i>= 0)
				list[i] = GetTroopPersonalityById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over speechBubbleGroups (key 95).
		/// </summary>
		ArrayByIdCache speechBubbleGroupsById;
		public SpeechBubbleGroupTemplate GetSpeechBubbleGroupById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( speechBubbleGroupsById == null || !speechBubbleGroupsById.IsValidFor(speechBubbleGroups) )
				{
					speechBubbleGroupsById = new ArrayByIdCache(speechBubbleGroups,speechBubbleGroups.Length);
					
					for(int i=0,n=speechBubbleGroups.Length; i<n; i++ )
					{
						SpeechBubbleGroupTemplate item = speechBubbleGroups[i];
						if(item!=null)
							speechBubbleGroupsById[ item.id ] = item;
					}
				}

				speechBubbleGroupsById.TryGetValue(id, out ret);
			}
			return ret as SpeechBubbleGroupTemplate;
		}

		public SpeechBubbleGroupTemplate[] GetSpeechBubbleGroupsList(string [] ids)
		{
			int i = ids.Length;
			SpeechBubbleGroupTemplate [] list = new SpeechBubbleGroupTemplate[ i ];

			while( --i>= 0)
				list[i] = GetSpeechBubbleGroupById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over speechBubbleTriggers (key 96).
		/// </summary>
		ArrayByIdCache speechBubbleTriggersById;
		public SpeechBubbleTriggerTemplate GetSpeechBubbleTriggerById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( speechBubbleTriggersById == null || !speechBubbleTriggersById.IsValidFor(speechBubbleTriggers) )
				{
					speechBubbleTriggersById = new ArrayByIdCache(speechBubbleTriggers,speechBubbleTriggers.Length);
					
					for(int i=0,n=speechBubbleTriggers.Length; i<n; i++ )
					{
						SpeechBubbleTriggerTemplate item = speechBubbleTriggers[i];
						if(item!=null)
							speechBubbleTriggersById[ item.id ] = item;
					}
				}

				speechBubbleTriggersById.TryGetValue(id, out ret);
			}
			return ret as SpeechBubbleTriggerTemplate;
		}

		public SpeechBubbleTriggerTemplate[] GetSpeechBubbleTriggersList(string [] ids)
		{
			int i = ids.Length;
			SpeechBubbleTriggerTemplate [] list = new SpeechBubbleTriggerTemplate[ i ];

			while( --i>= 0)
				list[i] = GetSpeechBubbleTriggerById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over beamTemplates (key 97).
		/// </summary>
		ArrayByIdCache beamTemplatesById;
		public BeamTemplate GetBeamTemplateById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( beamTemplatesById == null || !beamTemplatesById.IsValidFor(beamTemplates) )
				{
					beamTemplatesById = new ArrayByIdCache(beamTemplates,beamTemplates.Length);
					
					for(int i=0,n=beamTemplates.Length; i<n; i++ )
					{
						BeamTemplate item = beamTemplates[i];
						if(item!=null)
							beamTemplatesById[ item.id ] = item;
					}
				}

				beamTemplatesById.TryGetValue(id, out ret);
			}
			return ret as BeamTemplate;
		}

		public BeamTemplate[] GetBeamTemplatesList(string [] ids)
		{
			int i = ids.Length;
			BeamTemplate [] list = new BeamTemplate[ i ];

			while( --i>= 0)
				list[i] = GetBeamTemplateById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over buildingUpgradePaths (key 99), separate from troopUpgradePaths under key 300.
		/// </summary>
		ArrayByIdCache buildingUpgradePathsById;
		public BuildingUpgradePath GetBuildingUpgradePathById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( buildingUpgradePathsById == null || !buildingUpgradePathsById.IsValidFor(buildingUpgradePaths) )
				{
					buildingUpgradePathsById = new ArrayByIdCache(buildingUpgradePaths,buildingUpgradePaths.Length);
					
					for(int i=0,n=buildingUpgradePaths.Length; i<n; i++ )
					{
						BuildingUpgradePath item = buildingUpgradePaths[i];
						if(item!=null)
							buildingUpgradePathsById[ item.id ] = item;
					}
				}

				buildingUpgradePathsById.TryGetValue(id, out ret);
			}
			return ret as BuildingUpgradePath;
		}

		public BuildingUpgradePath[] GetBuildingUpgradePathsList(string [] ids)
		{
			int i = ids.Length;
			BuildingUpgradePath [] list = new BuildingUpgradePath[ i ];

			while( --i>= 0)
				list[i] = GetBuildingUpgradePathById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// First cache for the arrays keyed from 300 up. The build and lookup steps are the same as
		/// for the arrays below key 100.
		/// </summary>
		ArrayByIdCache troopUpgradePathsById;
		public TroopUpgradePath GetTroopUpgradePathById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( troopUpgradePathsById == null || !troopUpgradePathsById.IsValidFor(troopUpgradePaths) )
				{
					troopUpgradePathsById = new ArrayByIdCache(troopUpgradePaths,troopUpgradePaths.Length);
					
					for(int i=0,n=troopUpgradePaths.Length; i<n; i++ )
					{
						TroopUpgradePath item = troopUpgradePaths[i];
						if(item!=null)
							troopUpgradePathsById[ item.id ] = item;
					}
				}

				troopUpgradePathsById.TryGetValue(id, out ret);
			}
			return ret as TroopUpgradePath;
		}

		public TroopUpgradePath[] GetTroopUpgradePathsList(string [] ids)
		{
			int i = ids.Length;
			TroopUpgradePath [] list = new TroopUpgradePath[ i ];

			while( --i>= 0)
				list[i] = GetTroopUpgradePathById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over entityCommonTemplates (key 301).
		/// </summary>
		ArrayByIdCache entityCommonTemplatesById;
		public EntityCommonTemplate GetEntityCommonTemplateById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( entityCommonTemplatesById == null || !entityCommonTemplatesById.IsValidFor(entityCommonTemplates) )
				{
					entityCommonTemplatesById = new ArrayByIdCache(entityCommonTemplates,entityCommonTemplates.Length);
					
					for(int i=0,n=entityCommonTemplates.Length; i<n; i++ )
					{
						EntityCommonTemplate item = entityCommonTemplates[i];
						if(item!=null)
							entityCommonTemplatesById[ item.id ] = item;
					}
				}

				entityCommonTemplatesById.TryGetValue(id, out ret);
			}
			return ret as EntityCommonTemplate;
		}

		public EntityCommonTemplate[] GetEntityCommonTemplatesList(string [] ids)
		{
			int i = ids.Length;
			EntityCommonTemplate [] list = new EntityCommonTemplate[ i ];

			while( --i>= 0)
				list[i] = GetEntityCommonTemplateById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over entityCombatAbilitiesTemplates (key 302), separate from abilities and
		/// defensiveAbilities.
		/// </summary>
		ArrayByIdCache entityCombatAbilitiesTemplatesById;
		public EntityCombatAbilitiesTemplate GetEntityCombatAbilitiesTemplateById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( entityCombatAbilitiesTemplatesById == null || !entityCombatAbilitiesTemplatesById.IsValidFor(entityCombatAbilitiesTemplates) )
				{
					entityCombatAbilitiesTemplatesById = new ArrayByIdCache(entityCombatAbilitiesTemplates,entityCombatAbilitiesTemplates.Length);
					
					for(int i=0,n=entityCombatAbilitiesTemplates.Length; i<n; i++ )
					{
						EntityCombatAbilitiesTemplate item = entityCombatAbilitiesTemplates[i];
						if(item!=null)
							entityCombatAbilitiesTemplatesById[ item.id ] = item;
					}
				}

				entityCombatAbilitiesTemplatesById.TryGetValue(id, out ret);
			}
			return ret as EntityCombatAbilitiesTemplate;
		}

		public EntityCombatAbilitiesTemplate[] GetEntityCombatAbilitiesTemplatesList(string [] ids)
		{
			int i = ids.Length;
			EntityCombatAbilitiesTemplate [] list = new EntityCombatAbilitiesTemplate[ i ];

			while( --i>= 0)
				list[i] = GetEntityCombatAbilitiesTemplateById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over buildings (BuildingTemplate, key 303).
		/// </summary>
		ArrayByIdCache buildingsById;
		public BuildingTemplate GetBuildingById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( buildingsById == null || !buildingsById.IsValidFor(buildings) )
				{
					buildingsById = new ArrayByIdCache(buildings,buildings.Length);
					
					for(int i=0,n=buildings.Length; i<n; i++ )
					{
						BuildingTemplate item = buildings[i];
						if(item!=null)
							buildingsById[ item.id ] = item;
					}
				}

				buildingsById.TryGetValue(id, out ret);
			}
			return ret as BuildingTemplate;
		}

		public BuildingTemplate[] GetBuildingsList(string [] ids)
		{
			int i = ids.Length;
			BuildingTemplate [] list = new BuildingTemplate[ i ];

			while( --i>= 0)
				list[i] = GetBuildingById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over troops (TroopTemplate, key 304).
		/// </summary>
		ArrayByIdCache troopsById;
		public TroopTemplate GetTroopById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( troopsById == null || !troopsById.IsValidFor(troops) )
				{
					troopsById = new ArrayByIdCache(troops,troops.Length);
					
					for(int i=0,n=troops.Length; i<n; i++ )
					{
						TroopTemplate item = troops[i];
						if(item!=null)
							troopsById[ item.id ] = item;
					}
				}

				troopsById.TryGetValue(id, out ret);
			}
			return ret as TroopTemplate;
		}

		/// <summary>
		/// For ids ["a", null, "b"], the result has three slots: troop a or null, then null, then
		/// troop b or null, in that order.
		/// </summary>
		public TroopTemplate[] GetTroopsList(string [] ids)
		{
			int i = ids.Length;
			TroopTemplate [] list = new TroopTemplate[ i ];

			while( --i>= 0)
				list[i] = GetTroopById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over shopChestHighlights (ShopHighlightedItem, key 305).
		/// </summary>
		ArrayByIdCache shopChestHighlightsById;
		public ShopHighlightedItem GetShopChestHighlightById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( shopChestHighlightsById == null || !shopChestHighlightsById.IsValidFor(shopChestHighlights) )
				{
					shopChestHighlightsById = new ArrayByIdCache(shopChestHighlights,shopChestHighlights.Length);
					
					for(int i=0,n=shopChestHighlights.Length; i<n; i++ )
					{
						ShopHighlightedItem item = shopChestHighlights[i];
						if(item!=null)
							shopChestHighlightsById[ item.id ] = item;
					}
				}

				shopChestHighlightsById.TryGetValue(id, out ret);
			}
			return ret as ShopHighlightedItem;
		}

		public ShopHighlightedItem[] GetShopChestHighlightsList(string [] ids)
		{
			int i = ids.Length;
			ShopHighlightedItem [] list = new ShopHighlightedItem[ i ];

			while( --i>= 0)
				list[i] = GetShopChestHighlightById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over deviceProfiles (key 306).
		/// </summary>
		ArrayByIdCache deviceProfilesById;
		public DeviceProfileTemplate GetDeviceProfileById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( deviceProfilesById == null || !deviceProfilesById.IsValidFor(deviceProfiles) )
				{
					deviceProfilesById = new ArrayByIdCache(deviceProfiles,deviceProfiles.Length);
					
					for(int i=0,n=deviceProfiles.Length; i<n; i++ )
					{
						DeviceProfileTemplate item = deviceProfiles[i];
						if(item!=null)
							deviceProfilesById[ item.id ] = item;
					}
				}

				deviceProfilesById.TryGetValue(id, out ret);
			}
			return ret as DeviceProfileTemplate;
		}

		public DeviceProfileTemplate[] GetDeviceProfilesList(string [] ids)
		{
			int i = ids.Length;
			DeviceProfileTemplate [] list = new DeviceProfileTemplate[ i ];

			while( --i>= 0)
				list[i] = GetDeviceProfileById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over clientFeatures (key 307). It does not consult the feature object or
		/// featureFlags.
		/// </summary>
		ArrayByIdCache clientFeaturesById;
		public ClientFeatureTemplate GetClientFeatureById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( clientFeaturesById == null || !clientFeaturesById.IsValidFor(clientFeatures) )
				{
					clientFeaturesById = new ArrayByIdCache(clientFeatures,clientFeatures.Length);
					
					for(int i=0,n=clientFeatures.Length; i<n; i++ )
					{
						ClientFeatureTemplate item = clientFeatures[i];
						if(item!=null)
							clientFeaturesById[ item.id ] = item;
					}
				}

				clientFeaturesById.TryGetValue(id, out ret);
			}
			return ret as ClientFeatureTemplate;
		}

		public ClientFeatureTemplate[] GetClientFeaturesList(string [] ids)
		{
			int i = ids.Length;
			ClientFeatureTemplate [] list = new ClientFeatureTemplate[ i ];

			while( --i>= 0)
				list[i] = GetClientFeatureById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over factionSFXConfigs (key 308).
		/// </summary>
		ArrayByIdCache factionSFXConfigsById;
		public FactionSFXConfig GetFactionSFXConfigById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( factionSFXConfigsById == null || !factionSFXConfigsById.IsValidFor(factionSFXConfigs) )
				{
					factionSFXConfigsById = new ArrayByIdCache(factionSFXConfigs,factionSFXConfigs.Length);
					
					for(int i=0,n=factionSFXConfigs.Length; i<n; i++ )
					{
						FactionSFXConfig item = factionSFXConfigs[i];
						if(item!=null)
							factionSFXConfigsById[ item.id ] = item;
					}
				}

				factionSFXConfigsById.TryGetValue(id, out ret);
			}
			return ret as FactionSFXConfig;
		}

		public FactionSFXConfig[] GetFactionSFXConfigsList(string [] ids)
		{
			int i = ids.Length;
			FactionSFXConfig [] list = new FactionSFXConfig[ i ];

			while( --i>= 0)
				list[i] = GetFactionSFXConfigById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over tutorialGifts (key 309).
		/// </summary>
		ArrayByIdCache tutorialGiftsById;
		public TutorialGift GetTutorialGiftById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( tutorialGiftsById == null || !tutorialGiftsById.IsValidFor(tutorialGifts) )
				{
					tutorialGiftsById = new ArrayByIdCache(tutorialGifts,tutorialGifts.Length);
					
					for(int i=0,n=tutorialGifts.Length; i<n; i++ )
					{
						TutorialGift item = tutorialGifts[i];
						if(item!=null)
							tutorialGiftsById[ item.id ] = item;
					}
				}

				tutorialGiftsById.TryGetValue(id, out ret);
			}
			return ret as TutorialGift;
		}

		public TutorialGift[] GetTutorialGiftsList(string [] ids)
		{
			int i = ids.Length;
			TutorialGift [] list = new TutorialGift[ i ];

			while( --i>= 0)
				list[i] = GetTutorialGiftById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over leagueLevels (key 310).
		/// </summary>
		ArrayByIdCache leagueLevelsById;
		public LeagueLevelConfig GetLeagueLevelById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( leagueLevelsById == null || !leagueLevelsById.IsValidFor(leagueLevels) )
				{
					leagueLevelsById = new ArrayByIdCache(leagueLevels,leagueLevels.Length);
					
					for(int i=0,n=leagueLevels.Length; i<n; i++ )
					{
						LeagueLevelConfig item = leagueLevels[i];
						if(item!=null)
							leagueLevelsById[ item.id ] = item;
					}
				}

				leagueLevelsById.TryGetValue(id, out ret);
			}
			return ret as LeagueLevelConfig;
		}

		public LeagueLevelConfig[] GetLeagueLevelsList(string [] ids)
		{
			int i = ids.Length;
			LeagueLevelConfig [] list = new LeagueLevelConfig[ i ];

			while( --i>= 0)
				list[i] = GetLeagueLevelById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Index over eventRewards (key 400).
		/// </summary>
		ArrayByIdCache eventRewardsById;
		public EventReward GetEventRewardById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( eventRewardsById == null || !eventRewardsById.IsValidFor(eventRewards) )
				{
					eventRewardsById = new ArrayByIdCache(eventRewards,eventRewards.Length);
					
					for(int i=0,n=eventRewards.Length; i<n; i++ )
					{
						EventReward item = eventRewards[i];
						if(item!=null)
							eventRewardsById[ item.id ] = item;
					}
				}

				eventRewardsById.TryGetValue(id, out ret);
			}
			return ret as EventReward;
		}

		public EventReward[] GetEventRewardsList(string [] ids)
		{
			int i = ids.Length;
			EventReward [] list = new EventReward[ i ];

			while( --i>= 0)
				list[i] = GetEventRewardById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Last cache in the class, over eventBattleZoneConfig (key 401).
		/// </summary>
		ArrayByIdCache eventBattleZoneConfigsById;
		public EventBattleZoneTemplate GetEventBattleZoneConfigById(string id)
		{
			object ret;
			if(id == null)
				ret = null;
			else
			{
				if( eventBattleZoneConfigsById == null || !eventBattleZoneConfigsById.IsValidFor(eventBattleZoneConfig) )
				{
					eventBattleZoneConfigsById = new ArrayByIdCache(eventBattleZoneConfig,eventBattleZoneConfig.Length);
					
					for(int i=0,n=eventBattleZoneConfig.Length; i<n; i++ )
					{
						EventBattleZoneTemplate item = eventBattleZoneConfig[i];
						if(item!=null)
							eventBattleZoneConfigsById[ item.id ] = item;
					}
				}

				eventBattleZoneConfigsById.TryGetValue(id, out ret);
			}
			return ret as EventBattleZoneTemplate;
		}

		/// <summary>
		/// Last list helper; like the others, it returns a new array whose length equals
		/// ids.Length.
		/// </summary>
		public EventBattleZoneTemplate[] GetEventBattleZoneConfigList(string [] ids)
		{
			int i = ids.Length;
			EventBattleZoneTemplate [] list = new EventBattleZoneTemplate[ i ];

			while( --i>= 0)
				list[i] = GetEventBattleZoneConfigById( ids[i] );
			
			return list;
		}
		/// <summary>
		/// Returns the field as it is: an empty string for a fresh config, or whatever key 100
		/// carried after a read.
		/// </summary>
		public override string GetVersion()
		{
			return version;
		}
		/// <summary>
		/// Assigns without checks; a null or empty value makes Write leave out key 100.
		/// </summary>
		public override void SetVersion(string ver)
		{
			version = ver;
		}
		/// <summary>
		/// Handles one field read from the input, chosen by its numeric key, and replaces the
		/// matching field with the freshly read value. Each case consumes exactly that field's
		/// data, and unknown keys go to Skip so the stream stays in step. A key absent from the
		/// input leaves its field as this method found it.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input)
		{
			switch(_key)
			{
			case 3:
				// ReadObjects returns the elements for the given type, and the cast narrows the
				// result to AbilityTemplate[]; a result of any other runtime array type would
				// throw InvalidCastException. The new array replaces abilities, and the next
				// GetAbilityById passes it to IsValidFor.
				abilities = (AbilityTemplate[])_input.ReadObjects(typeof(AbilityTemplate));
				break;
			case 4:
				projectiles = (ProjectileTemplate[])_input.ReadObjects(typeof(ProjectileTemplate));
				break;
			case 5:
				effects = (EffectTemplate[])_input.ReadObjects(typeof(EffectTemplate));
				break;
			case 7:
				spells = (SpellTemplate[])_input.ReadObjects(typeof(SpellTemplate));
				break;
			case 9:
				campaignLevels = (CampaignLevel[])_input.ReadObjects(typeof(CampaignLevel));
				break;
			case 13:
				troopViews = (TroopView[])_input.ReadObjects(typeof(TroopView));
				break;
			case 14:
				scalingSprites = (ScalingSprite[])_input.ReadObjects(typeof(ScalingSprite));
				break;
			case 16:
				shopCategories = (ShopCategory[])_input.ReadObjects(typeof(ShopCategory));
				break;
			case 17:
				resourceBundles = (ResourceBundle[])_input.ReadObjects(typeof(ResourceBundle));
				break;
			case 18:
				// Unlike most cases, this one passes a second argument,
				// RequirementTemplate.ReadAndCreate, so that type's own factory creates each
				// element; perks, quests, timeline steps, techniques and flight paths are read the
				// same way.
				requirements = (RequirementTemplate[])_input.ReadObjects(typeof(RequirementTemplate), RequirementTemplate.ReadAndCreate);
				break;
			case 22:
				allianceRoleConfigs = (AllianceRole[])_input.ReadObjects(typeof(AllianceRole));
				break;
			case 23:
				// Perks are read through PerkTemplate.ReadAndCreate.
				perks = (PerkTemplate[])_input.ReadObjects(typeof(PerkTemplate), PerkTemplate.ReadAndCreate);
				break;
			case 24:
				allianceProjects = (AllianceProjectTemplate[])_input.ReadObjects(typeof(AllianceProjectTemplate));
				break;
			case 25:
				contests = (ContestTemplate[])_input.ReadObjects(typeof(ContestTemplate));
				break;
			case 26:
				emblems = (EmblemLayer[])_input.ReadObjects(typeof(EmblemLayer));
				break;
			case 27:
				patterns = (PatternLayer[])_input.ReadObjects(typeof(PatternLayer));
				break;
			case 28:
				flagColours = (FlagColour[])_input.ReadObjects(typeof(FlagColour));
				break;
			case 29:
				villagerPaths = (VillagerPathNode[])_input.ReadObjects(typeof(VillagerPathNode));
				break;
			case 30:
				actionGroups = (ActionGroup[])_input.ReadObjects(typeof(ActionGroup));
				break;
			case 31:
				playerSwitches = (PlayerSwitch[])_input.ReadObjects(typeof(PlayerSwitch));
				break;
			case 32:
				unityAssets = (UnityAsset[])_input.ReadObjects(typeof(UnityAsset));
				break;
			case 33:
				// Reads into the singular-named field newsFeedTemplate, the same field its cache
				// and Write use.
				newsFeedTemplate = (NewsFeedTemplate[])_input.ReadObjects(typeof(NewsFeedTemplate));
				break;
			case 34:
				feedbackGroups = (FeedbackGroup[])_input.ReadObjects(typeof(FeedbackGroup));
				break;
			case 35:
				feedbackLayer = (FeedbackLayer[])_input.ReadObjects(typeof(FeedbackLayer));
				break;
			case 36:
				// Quests are read through QuestTemplate.ReadAndCreate.
				quests = (QuestTemplate[])_input.ReadObjects(typeof(QuestTemplate), QuestTemplate.ReadAndCreate);
				break;
			case 37:
				playerStats = (PlayerStat[])_input.ReadObjects(typeof(PlayerStat));
				break;
			case 38:
				notifications = (NotificationTemplate[])_input.ReadObjects(typeof(NotificationTemplate));
				break;
			case 39:
				boosts = (BattleBoost[])_input.ReadObjects(typeof(BattleBoost));
				break;
			case 40:
				tooltipConfigs = (TooltipConfig[])_input.ReadObjects(typeof(TooltipConfig));
				break;
			case 41:
				shopChests = (ShopChestItem[])_input.ReadObjects(typeof(ShopChestItem));
				break;
			case 42:
				buildingFx = (BuildingFxGroup[])_input.ReadObjects(typeof(BuildingFxGroup));
				break;
			case 45:
				defensiveAbilities = (DefensiveAbilityTemplate[])_input.ReadObjects(typeof(DefensiveAbilityTemplate));
				break;
			case 46:
				inAppPurchaseSkus = (InAppPurchaseSku[])_input.ReadObjects(typeof(InAppPurchaseSku));
				break;
			case 47:
				inAppPurchaseBundleItems = (InAppPurchaseBundleItem[])_input.ReadObjects(typeof(InAppPurchaseBundleItem));
				break;
			case 48:
				buildingInfoTemplates = (BuildingInfoTemplate[])_input.ReadObjects(typeof(BuildingInfoTemplate));
				break;
			case 49:
				inAppPurchaseBundles = (InAppPurchaseBundle[])_input.ReadObjects(typeof(InAppPurchaseBundle));
				break;
			case 50:
				inAppPurchaseBundleTimelines = (InAppPurchaseTimeline[])_input.ReadObjects(typeof(InAppPurchaseTimeline));
				break;
			case 51:
				pvpBattleConfig = (PVPBattleConfig[])_input.ReadObjects(typeof(PVPBattleConfig));
				break;
			case 52:
				clientChests = (ClientChestTemplate[])_input.ReadObjects(typeof(ClientChestTemplate));
				break;
			case 53:
				campaignGroups = (CampaignGroup[])_input.ReadObjects(typeof(CampaignGroup));
				break;
			case 54:
				// Timeline steps are read through InAppPurchaseTimelineStep.ReadAndCreate.
				inAppPurchaseBundleTimelineSteps = (InAppPurchaseTimelineStep[])_input.ReadObjects(typeof(InAppPurchaseTimelineStep), InAppPurchaseTimelineStep.ReadAndCreate);
				break;
			case 55:
				rarities = (Rarity[])_input.ReadObjects(typeof(Rarity));
				break;
			case 57:
				unityAssetBundles = (UnityAssetBundle[])_input.ReadObjects(typeof(UnityAssetBundle));
				break;
			case 58:
				avatars = (AvatarTemplate[])_input.ReadObjects(typeof(AvatarTemplate));
				break;
			case 59:
				alliancePortals = (AlliancePortalTemplate[])_input.ReadObjects(typeof(AlliancePortalTemplate));
				break;
			case 60:
				fonts = (FontConfig[])_input.ReadObjects(typeof(FontConfig));
				break;
			case 61:
				canvases = (CanvasConfig[])_input.ReadObjects(typeof(CanvasConfig));
				break;
			case 62:
				faqCategories = (FaqCategory[])_input.ReadObjects(typeof(FaqCategory));
				break;
			case 63:
				tutorialSlides = (TutorialSlide[])_input.ReadObjects(typeof(TutorialSlide));
				break;
			case 64:
				pools = (AssetPoolConfig[])_input.ReadObjects(typeof(AssetPoolConfig));
				break;
			case 65:
				dialogs = (DialogTemplate[])_input.ReadObjects(typeof(DialogTemplate));
				break;
			case 66:
				factionConfigs = (FactionConfig[])_input.ReadObjects(typeof(FactionConfig));
				break;
			case 67:
				prototypeConfig = (PrototypeConfig[])_input.ReadObjects(typeof(PrototypeConfig));
				break;
			case 68:
				// Techniques are read through TechniqueTemplate.ReadAndCreate.
				techniques = (TechniqueTemplate[])_input.ReadObjects(typeof(TechniqueTemplate), TechniqueTemplate.ReadAndCreate);
				break;
			case 69:
				formChanges = (FormChangeTemplate[])_input.ReadObjects(typeof(FormChangeTemplate));
				break;
			case 70:
				troopAnimations = (TroopAnimationTemplate[])_input.ReadObjects(typeof(TroopAnimationTemplate));
				break;
			case 71:
				troopAnimationGroups = (TroopAnimationGroup[])_input.ReadObjects(typeof(TroopAnimationGroup));
				break;
			case 72:
				shuttleTemplates = (ShuttleTemplate[])_input.ReadObjects(typeof(ShuttleTemplate));
				break;
			case 73:
				entranceTemplates = (EntranceTemplate[])_input.ReadObjects(typeof(EntranceTemplate));
				break;
			case 74:
				spaceshipRooms = (SpaceshipRoom[])_input.ReadObjects(typeof(SpaceshipRoom));
				break;
			case 75:
				troopClasses = (TroopClass[])_input.ReadObjects(typeof(TroopClass));
				break;
			case 76:
				troopUpgradeLimits = (TroopUpgradeLimit[])_input.ReadObjects(typeof(TroopUpgradeLimit));
				break;
			case 77:
				playerLevels = (PlayerLevel[])_input.ReadObjects(typeof(PlayerLevel));
				break;
			case 78:
				canvasLayouts = (CanvasLayoutConfig[])_input.ReadObjects(typeof(CanvasLayoutConfig));
				break;
			case 79:
				// Flight paths are read through FlightPathTemplate.ReadAndCreate.
				flightPaths = (FlightPathTemplate[])_input.ReadObjects(typeof(FlightPathTemplate), FlightPathTemplate.ReadAndCreate);
				break;
			case 80:
				buildingBaseplates = (BuildingBaseplate[])_input.ReadObjects(typeof(BuildingBaseplate));
				break;
			case 81:
				vfxSetTemplates = (VFXSetTemplate[])_input.ReadObjects(typeof(VFXSetTemplate));
				break;
			case 82:
				troopReactionAnimations = (TroopReactionAnimation[])_input.ReadObjects(typeof(TroopReactionAnimation));
				break;
			case 83:
				troopReactionAnimationGroups = (TroopReactionAnimationGroup[])_input.ReadObjects(typeof(TroopReactionAnimationGroup));
				break;
			case 86:
				battleZoneConfig = (BattleZoneTemplate[])_input.ReadObjects(typeof(BattleZoneTemplate));
				break;
			case 87:
				attachments = (AttachmentTemplate[])_input.ReadObjects(typeof(AttachmentTemplate));
				break;
			case 88:
				battleDifficultyConfig = (BattleDifficultyTemplate[])_input.ReadObjects(typeof(BattleDifficultyTemplate));
				break;
			case 89:
				characterTemplates = (CharacterTemplate[])_input.ReadObjects(typeof(CharacterTemplate));
				break;
			case 90:
				dialogueActionTypes = (DialogueActionType[])_input.ReadObjects(typeof(DialogueActionType));
				break;
			case 91:
				troopIdentities = (TroopIdentityTemplate[])_input.ReadObjects(typeof(TroopIdentityTemplate));
				break;
			case 92:
				resourceTemplates = (ResourceTemplate[])_input.ReadObjects(typeof(ResourceTemplate));
				break;
			case 93:
				canvasVehicleTemplates = (CanvasVehicleFormTemplate[])_input.ReadObjects(typeof(CanvasVehicleFormTemplate));
				break;
			case 94:
				troopPersonalities = (TroopPersonalityTemplate[])_input.ReadObjects(typeof(TroopPersonalityTemplate));
				break;
			case 95:
				speechBubbleGroups = (SpeechBubbleGroupTemplate[])_input.ReadObjects(typeof(SpeechBubbleGroupTemplate));
				break;
			case 96:
				speechBubbleTriggers = (SpeechBubbleTriggerTemplate[])_input.ReadObjects(typeof(SpeechBubbleTriggerTemplate));
				break;
			case 97:
				beamTemplates = (BeamTemplate[])_input.ReadObjects(typeof(BeamTemplate));
				break;
			case 99:
				buildingUpgradePaths = (BuildingUpgradePath[])_input.ReadObjects(typeof(BuildingUpgradePath));
				break;
			case 100:
				// version arrives as a plain string under key 100, between the array keys below it
				// and the single-object keys above it.
				version = _input.ReadString();
				break;
			case 101:
				// Single objects use ReadObject rather than ReadObjects and a one-object cast; no
				// cache depends on them.
				globals = (Globals)_input.ReadObject(typeof(Globals));
				break;
			case 102:
				uiConfig = (UIConfig)_input.ReadObject(typeof(UIConfig));
				break;
			case 103:
				battleConfig = (BattleConfig)_input.ReadObject(typeof(BattleConfig));
				break;
			case 104:
				leaderboardConfig = (LeaderboardsDashboardConfig)_input.ReadObject(typeof(LeaderboardsDashboardConfig));
				break;
			case 106:
				// Key 106 fills feature; key 105 has no case and is skipped.
				feature = (FeatureConfig)_input.ReadObject(typeof(FeatureConfig));
				break;
			case 107:
				vfxNodeConfig = (VFXNodeConfig)_input.ReadObject(typeof(VFXNodeConfig));
				break;
			case 108:
				spaceBridge = (SpaceBridgeTemplate)_input.ReadObject(typeof(SpaceBridgeTemplate));
				break;
			case 109:
				audioConfig = (AudioConfig)_input.ReadObject(typeof(AudioConfig));
				break;
			case 110:
				featureFlags = (FeatureFlags)_input.ReadObject(typeof(FeatureFlags));
				break;
			case 111:
				// countryStates is stored exactly as read, with no parsing here.
				countryStates = _input.ReadString();
				break;
			case 300:
				// First of the 300-range keys; the arrays read here use the same ReadObjects
				// pattern as those below key 100.
				troopUpgradePaths = (TroopUpgradePath[])_input.ReadObjects(typeof(TroopUpgradePath));
				break;
			case 301:
				entityCommonTemplates = (EntityCommonTemplate[])_input.ReadObjects(typeof(EntityCommonTemplate));
				break;
			case 302:
				entityCombatAbilitiesTemplates = (EntityCombatAbilitiesTemplate[])_input.ReadObjects(typeof(EntityCombatAbilitiesTemplate));
				break;
			case 303:
				buildings = (BuildingTemplate[])_input.ReadObjects(typeof(BuildingTemplate));
				break;
			case 304:
				troops = (TroopTemplate[])_input.ReadObjects(typeof(TroopTemplate));
				break;
			case 305:
				shopChestHighlights = (ShopHighlightedItem[])_input.ReadObjects(typeof(ShopHighlightedItem));
				break;
			case 306:
				deviceProfiles = (DeviceProfileTemplate[])_input.ReadObjects(typeof(DeviceProfileTemplate));
				break;
			case 307:
				clientFeatures = (ClientFeatureTemplate[])_input.ReadObjects(typeof(ClientFeatureTemplate));
				break;
			case 308:
				factionSFXConfigs = (FactionSFXConfig[])_input.ReadObjects(typeof(FactionSFXConfig));
				break;
			case 309:
				tutorialGifts = (TutorialGift[])_input.ReadObjects(typeof(TutorialGift));
				break;
			case 310:
				leagueLevels = (LeagueLevelConfig[])_input.ReadObjects(typeof(LeagueLevelConfig));
				break;
			case 400:
				// First of the 400-range keys.
				eventRewards = (EventReward[])_input.ReadObjects(typeof(EventReward));
				break;
			case 401:
				eventBattleZoneConfig = (EventBattleZoneTemplate[])_input.ReadObjects(typeof(EventBattleZoneTemplate));
				break;
			default:
				// Keys with no case, including gaps such as 6, 8, 43 and 105, are skipped rather
				// than rejected, so input carrying extra fields still loads. Their data is dropped
				// and does not come back out of Write.
				_input.Skip();
				break;
			}
		}
		/// <summary>
		/// Writes every set field under the key that ReadKey expects, in ascending key order.
		/// Arrays go out when non-null, including the empty arrays the initializers supply; strings
		/// go out only when non-empty, and single objects only when non-null. The id caches are not
		/// written, since a reader rebuilds them on its first lookup.
		/// </summary>
		public override void Write(ProtoOutput _output)
		{
			// Only an explicit null assignment skips this key; an empty abilities array is still
			// written under key 3.
			if(abilities != null)
			{
				_output.Write(3, abilities);
			}
			if(projectiles != null)
			{
				_output.Write(4, projectiles);
			}
			if(effects != null)
			{
				_output.Write(5, effects);
			}
			if(spells != null)
			{
				_output.Write(7, spells);
			}
			if(campaignLevels != null)
			{
				_output.Write(9, campaignLevels);
			}
			if(troopViews != null)
			{
				_output.Write(13, troopViews);
			}
			if(scalingSprites != null)
			{
				_output.Write(14, scalingSprites);
			}
			if(shopCategories != null)
			{
				_output.Write(16, shopCategories);
			}
			if(resourceBundles != null)
			{
				_output.Write(17, resourceBundles);
			}
			if(requirements != null)
			{
				// Requirements are written with the same plain Write as the other arrays, even
				// though reading them uses a factory.
				_output.Write(18, requirements);
			}
			if(allianceRoleConfigs != null)
			{
				_output.Write(22, allianceRoleConfigs);
			}
			if(perks != null)
			{
				_output.Write(23, perks);
			}
			if(allianceProjects != null)
			{
				_output.Write(24, allianceProjects);
			}
			if(contests != null)
			{
				_output.Write(25, contests);
			}
			if(emblems != null)
			{
				_output.Write(26, emblems);
			}
			if(patterns != null)
			{
				_output.Write(27, patterns);
			}
			if(flagColours != null)
			{
				_output.Write(28, flagColours);
			}
			if(villagerPaths != null)
			{
				_output.Write(29, villagerPaths);
			}
			if(actionGroups != null)
			{
				_output.Write(30, actionGroups);
			}
			if(playerSwitches != null)
			{
				_output.Write(31, playerSwitches);
			}
			if(unityAssets != null)
			{
				_output.Write(32, unityAssets);
			}
			if(newsFeedTemplate != null)
			{
				// Writes the singular-named newsFeedTemplate field under key 33, the key ReadKey
				// reads it from.
				_output.Write(33, newsFeedTemplate);
			}
			if(feedbackGroups != null)
			{
				_output.Write(34, feedbackGroups);
			}
			if(feedbackLayer != null)
			{
				_output.Write(35, feedbackLayer);
			}
			if(quests != null)
			{
				_output.Write(36, quests);
			}
			if(playerStats != null)
			{
				_output.Write(37, playerStats);
			}
			if(notifications != null)
			{
				_output.Write(38, notifications);
			}
			if(boosts != null)
			{
				_output.Write(39, boosts);
			}
			if(tooltipConfigs != null)
			{
				_output.Write(40, tooltipConfigs);
			}
			if(shopChests != null)
			{
				_output.Write(41, shopChests);
			}
			if(buildingFx != null)
			{
				_output.Write(42, buildingFx);
			}
			if(defensiveAbilities != null)
			{
				_output.Write(45, defensiveAbilities);
			}
			if(inAppPurchaseSkus != null)
			{
				_output.Write(46, inAppPurchaseSkus);
			}
			if(inAppPurchaseBundleItems != null)
			{
				_output.Write(47, inAppPurchaseBundleItems);
			}
			if(buildingInfoTemplates != null)
			{
				_output.Write(48, buildingInfoTemplates);
			}
			if(inAppPurchaseBundles != null)
			{
				_output.Write(49, inAppPurchaseBundles);
			}
			if(inAppPurchaseBundleTimelines != null)
			{
				_output.Write(50, inAppPurchaseBundleTimelines);
			}
			if(pvpBattleConfig != null)
			{
				// The pvpBattleConfig array goes out under key 51, apart from the single
				// battleConfig object under key 103.
				_output.Write(51, pvpBattleConfig);
			}
			if(clientChests != null)
			{
				_output.Write(52, clientChests);
			}
			if(campaignGroups != null)
			{
				_output.Write(53, campaignGroups);
			}
			if(inAppPurchaseBundleTimelineSteps != null)
			{
				_output.Write(54, inAppPurchaseBundleTimelineSteps);
			}
			if(rarities != null)
			{
				_output.Write(55, rarities);
			}
			if(unityAssetBundles != null)
			{
				_output.Write(57, unityAssetBundles);
			}
			if(avatars != null)
			{
				_output.Write(58, avatars);
			}
			if(alliancePortals != null)
			{
				_output.Write(59, alliancePortals);
			}
			if(fonts != null)
			{
				_output.Write(60, fonts);
			}
			if(canvases != null)
			{
				_output.Write(61, canvases);
			}
			if(faqCategories != null)
			{
				_output.Write(62, faqCategories);
			}
			if(tutorialSlides != null)
			{
				_output.Write(63, tutorialSlides);
			}
			if(pools != null)
			{
				_output.Write(64, pools);
			}
			if(dialogs != null)
			{
				_output.Write(65, dialogs);
			}
			if(factionConfigs != null)
			{
				_output.Write(66, factionConfigs);
			}
			if(prototypeConfig != null)
			{
				_output.Write(67, prototypeConfig);
			}
			if(techniques != null)
			{
				_output.Write(68, techniques);
			}
			if(formChanges != null)
			{
				_output.Write(69, formChanges);
			}
			if(troopAnimations != null)
			{
				_output.Write(70, troopAnimations);
			}
			if(troopAnimationGroups != null)
			{
				_output.Write(71, troopAnimationGroups);
			}
			if(shuttleTemplates != null)
			{
				_output.Write(72, shuttleTemplates);
			}
			if(entranceTemplates != null)
			{
				_output.Write(73, entranceTemplates);
			}
			if(spaceshipRooms != null)
			{
				_output.Write(74, spaceshipRooms);
			}
			if(troopClasses != null)
			{
				_output.Write(75, troopClasses);
			}
			if(troopUpgradeLimits != null)
			{
				_output.Write(76, troopUpgradeLimits);
			}
			if(playerLevels != null)
			{
				_output.Write(77, playerLevels);
			}
			if(canvasLayouts != null)
			{
				_output.Write(78, canvasLayouts);
			}
			if(flightPaths != null)
			{
				_output.Write(79, flightPaths);
			}
			if(buildingBaseplates != null)
			{
				_output.Write(80, buildingBaseplates);
			}
			if(vfxSetTemplates != null)
			{
				_output.Write(81, vfxSetTemplates);
			}
			if(troopReactionAnimations != null)
			{
				_output.Write(82, troopReactionAnimations);
			}
			if(troopReactionAnimationGroups != null)
			{
				_output.Write(83, troopReactionAnimationGroups);
			}
			if(battleZoneConfig != null)
			{
				_output.Write(86, battleZoneConfig);
			}
			if(attachments != null)
			{
				_output.Write(87, attachments);
			}
			if(battleDifficultyConfig != null)
			{
				_output.Write(88, battleDifficultyConfig);
			}
			if(characterTemplates != null)
			{
				_output.Write(89, characterTemplates);
			}
			if(dialogueActionTypes != null)
			{
				_output.Write(90, dialogueActionTypes);
			}
			if(troopIdentities != null)
			{
				_output.Write(91, troopIdentities);
			}
			if(resourceTemplates != null)
			{
				_output.Write(92, resourceTemplates);
			}
			if(canvasVehicleTemplates != null)
			{
				_output.Write(93, canvasVehicleTemplates);
			}
			if(troopPersonalities != null)
			{
				_output.Write(94, troopPersonalities);
			}
			if(speechBubbleGroups != null)
			{
				_output.Write(95, speechBubbleGroups);
			}
			if(speechBubbleTriggers != null)
			{
				_output.Write(96, speechBubbleTriggers);
			}
			if(beamTemplates != null)
			{
				_output.Write(97, beamTemplates);
			}
			if(buildingUpgradePaths != null)
			{
				// Last array below key 100; the version string and single objects follow.
				_output.Write(99, buildingUpgradePaths);
			}
			// An empty or null version omits key 100, so after a round trip the field keeps the
			// value it already had before reading.
			if(!string.IsNullOrEmpty(version))
				_output.Write(100, version);
			// Single objects are written only when set, so a config that never held globals writes
			// no key 101.
			if(globals != null)
				_output.Write(101, globals);
			if(uiConfig != null)
				_output.Write(102, uiConfig);
			if(battleConfig != null)
				_output.Write(103, battleConfig);
			if(leaderboardConfig != null)
				_output.Write(104, leaderboardConfig);
			// Key 105 is never written, matching ReadKey, which has no case for it.
			if(feature != null)
				_output.Write(106, feature);
			if(vfxNodeConfig != null)
				_output.Write(107, vfxNodeConfig);
			if(spaceBridge != null)
				_output.Write(108, spaceBridge);
			if(audioConfig != null)
				_output.Write(109, audioConfig);
			if(featureFlags != null)
				_output.Write(110, featureFlags);
			// Same empty-string rule as version: a blank countryStates is left out of the output.
			if(!string.IsNullOrEmpty(countryStates))
				_output.Write(111, countryStates);
			// The arrays keyed from 300 up follow the same null-only rule as the arrays below key
			// 100.
			if(troopUpgradePaths != null)
			{
				_output.Write(300, troopUpgradePaths);
			}
			if(entityCommonTemplates != null)
			{
				_output.Write(301, entityCommonTemplates);
			}
			if(entityCombatAbilitiesTemplates != null)
			{
				_output.Write(302, entityCombatAbilitiesTemplates);
			}
			if(buildings != null)
			{
				_output.Write(303, buildings);
			}
			if(troops != null)
			{
				_output.Write(304, troops);
			}
			if(shopChestHighlights != null)
			{
				_output.Write(305, shopChestHighlights);
			}
			if(deviceProfiles != null)
			{
				_output.Write(306, deviceProfiles);
			}
			if(clientFeatures != null)
			{
				_output.Write(307, clientFeatures);
			}
			if(factionSFXConfigs != null)
			{
				_output.Write(308, factionSFXConfigs);
			}
			if(tutorialGifts != null)
			{
				_output.Write(309, tutorialGifts);
			}
			if(leagueLevels != null)
			{
				_output.Write(310, leagueLevels);
			}
			// Event data uses keys 400 and 401, the highest keys written.
			if(eventRewards != null)
			{
				_output.Write(400, eventRewards);
			}
			// Last field written; its key, 401, matches the last case in ReadKey.
			if(eventBattleZoneConfig != null)
			{
				_output.Write(401, eventBattleZoneConfig);
			}
		}
	}
}
