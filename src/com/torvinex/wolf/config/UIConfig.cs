/*
 * Gathers client UI settings as flat fields that ReadKey reads from keys 1 to 148 and Write writes
 * back under the same keys. Most fields are asset id strings, and most of those have a property
 * that looks the id up with GetUnityAssetById on GameConfig and caches the UnityAsset until
 * _IsPropertyDirty reports it stale. Two id arrays are resolved once into asset arrays, four ids
 * resolve to RequirementTemplate objects and one resolves to a DialogueActionType. The remaining
 * floats, int, flag and nested objects are used as stored. Write skips empty strings, zeros, false
 * and null objects, but always writes the two string arrays.
 */
using System.ComponentModel;
using JsonFx.Json;
using raksha;

namespace com.torvinex.wolf.config {
	/// <summary>
	/// Client UI settings: the prefabs of every dialog, overlay and HUD (by asset id), refresh timings
	/// and the requirements that gate UI entries.
	/// </summary>
	public class UIConfig : RakshaItem {
		/// <summary>
		/// Fields are declared in key order: this first asset id is key 1, and the last field,
		/// spaceBridgeDialog_id, is key 148. Each *_id string stays string.Empty until ReadKey sets
		/// it, and Write leaves out any that are still empty.
		/// </summary>
		[DefaultValue("")]
		public string allianceProfileDialog_id = string.Empty;
		[DefaultValue("")]
		public string blacksmithOverlay_id = string.Empty;
		[DefaultValue("")]
		public string changeNameDialog_id = string.Empty;
		[DefaultValue("")]
		public string chargeBuildingOverlayUI_id = string.Empty;
		[DefaultValue("")]
		public string chatMessageButtonUI_id = string.Empty;
		[DefaultValue("")]
		public string chatMessageUI_id = string.Empty;
		[DefaultValue("")]
		public string chatRequestJoinUI_id = string.Empty;
		[DefaultValue("")]
		public string contestFinishedDialog_id = string.Empty;
		[DefaultValue("")]
		public string deployManaOverlayUI_id = string.Empty;
		[DefaultValue("")]
		public string diamondConfirmDialog_id = string.Empty;
		[DefaultValue("")]
		public string floatingTooltipOverlay_id = string.Empty;
		[DefaultValue("")]
		public string harvestManaOverlayUI_id = string.Empty;
		[DefaultValue("")]
		public string highlightArrow_id = string.Empty;
		[DefaultValue("")]
		public string manaTargetOverlayUI_id = string.Empty;
		[DefaultValue("")]
		public string messengerPanel_id = string.Empty;
		[DefaultValue("")]
		public string redeemPromoCodeDialog_id = string.Empty;
		[DefaultValue("")]
		public string repairingOverlayUI_id = string.Empty;
		[DefaultValue("")]
		public string reportOffenceDialog_id = string.Empty;
		[DefaultValue("")]
		public string rewardDialog_id = string.Empty;
		[DefaultValue("")]
		public string searchAllianceDialog_id = string.Empty;
		[DefaultValue("")]
		public string spaceBridgeOverlay_id = string.Empty;
		[DefaultValue("")]
		public string spaceBridgeReadyPrefab_id = string.Empty;
		[DefaultValue("")]
		public string statTooltipPrefab_id = string.Empty;
		[DefaultValue("")]
		public string timeLimitedBundleDialog_id = string.Empty;
		[DefaultValue("")]
		public string timeLimitedBundleShopItem_id = string.Empty;
		[DefaultValue("")]
		public string troopEntranceVisualiser_id = string.Empty;
		[DefaultValue("")]
		public string troopOutpostOverlayUI_id = string.Empty;
		[DefaultValue("")]
		public string troopTechniqueVisualiser_id = string.Empty;
		[DefaultValue("")]
		public string troopUpgradedDialog_id = string.Empty;
		[DefaultValue("")]
		public string underconstructionOverlayUI_id = string.Empty;
		[DefaultValue("")]
		public string upgradeOverlayUI_id = string.Empty;
		[DefaultValue("")]
		public string variantSelectionDialog_id = string.Empty;
		[DefaultValue("")]
		public string verifiedAllianceIcon_id = string.Empty;
		[DefaultValue("")]
		public string chestIcon_id = string.Empty;
		/// <summary>
		/// Capitalised like WorkshopPromptPrefab_id below; renaming either would change the name
		/// JsonFx uses for it in JSON, though not its key 35 in the keyed format.
		/// </summary>
		[DefaultValue("")]
		public string TroopSelectViewPrefab_id = string.Empty;
		[DefaultValue("")]
		public string WorkshopPromptPrefab_id = string.Empty;
		[DefaultValue("")]
		public string alertToast_id = string.Empty;
		[DefaultValue("")]
		public string allianceHubMenu_id = string.Empty;
		[DefaultValue("")]
		public string allianceLeaderboardDialog_id = string.Empty;
		[DefaultValue("")]
		public string allianceRoleChangeDialog_id = string.Empty;
		[DefaultValue("")]
		public string allianceSettingsDialog_id = string.Empty;
		[DefaultValue("")]
		public string battleHud_id = string.Empty;
		[DefaultValue("")]
		public string battleLogDialog_id = string.Empty;
		[DefaultValue("")]
		public string battleResult_id = string.Empty;
		[DefaultValue("")]
		public string battleSelectDialog_id = string.Empty;
		[DefaultValue("")]
		public string battleStoneRequirementDialog_id = string.Empty;
		[DefaultValue("")]
		public string boostSelectorDialog_id = string.Empty;
		[DefaultValue("")]
		public string buildingPortraitMaker_id = string.Empty;
		[DefaultValue("")]
		public string canvasHud_id = string.Empty;
		[DefaultValue("")]
		public string consolidatedRewardDialogPrefab_id = string.Empty;
		[DefaultValue("")]
		public string createAllianceDialog_id = string.Empty;
		[DefaultValue("")]
		public string crystalContentsDialog_id = string.Empty;
		[DefaultValue("")]
		public string defaultTooltipPrefab_id = string.Empty;
		[DefaultValue("")]
		public string demonstrateDragPrefab_id = string.Empty;
		[DefaultValue("")]
		public string devLoginDialog_id = string.Empty;
		[DefaultValue("")]
		public string dispatchMissionDialog_id = string.Empty;
		[DefaultValue("")]
		public string emailAccessEntryDialog_id = string.Empty;
		[DefaultValue("")]
		public string faqCategoriesDialog_id = string.Empty;
		[DefaultValue("")]
		public string faqCategoryDialog_id = string.Empty;
		[DefaultValue("")]
		public string findAllianceDialog_id = string.Empty;
		[DefaultValue("")]
		public string harvestOverlayUI_id = string.Empty;
		[DefaultValue("")]
		public string hubDialog_id = string.Empty;
		[DefaultValue("")]
		public string imageResourceRequirementDialog_id = string.Empty;
		[DefaultValue("")]
		public string inventoryDialog_id = string.Empty;
		[DefaultValue("")]
		public string joinAllianceDialog_id = string.Empty;
		[DefaultValue("")]
		public string kingdomLeagueInactiveDialog_id = string.Empty;
		[DefaultValue("")]
		public string kingdomLeagueInprogressDialog_id = string.Empty;
		[DefaultValue("")]
		public string kingdomLeaguePostDialog_id = string.Empty;
		[DefaultValue("")]
		public string kingdomLeagueWaitingDialog_id = string.Empty;
		[DefaultValue("")]
		public string leaderboardDialog_id = string.Empty;
		[DefaultValue("")]
		public string messageEntryDialog_id = string.Empty;
		[DefaultValue("")]
		public string nameYourVillageDialog_id = string.Empty;
		[DefaultValue("")]
		public string negativeClickFeedback_id = string.Empty;
		[DefaultValue("")]
		public string newsFeedPrefab_id = string.Empty;
		[DefaultValue("")]
		public string notificationsDialog_id = string.Empty;
		[DefaultValue("")]
		public string obstacleOverlay_id = string.Empty;
		[DefaultValue("")]
		public string outpostTroopSelectorDialog_id = string.Empty;
		[DefaultValue("")]
		public string playerLevelUpDialog_id = string.Empty;
		[DefaultValue("")]
		public string playerProfileDialog_id = string.Empty;
		[DefaultValue("")]
		public string pointsEventDialog_id = string.Empty;
		[DefaultValue("")]
		public string pointsEventUpcomingDialog_id = string.Empty;
		[DefaultValue("")]
		public string postBattle_id = string.Empty;
		[DefaultValue("")]
		public string postBattleTroopView_id = string.Empty;
		[DefaultValue("")]
		public string postBattleXPDialog_id = string.Empty;
		[DefaultValue("")]
		public string postEventBattle_id = string.Empty;
		[DefaultValue("")]
		public string postWarBattleScreen_id = string.Empty;
		[DefaultValue("")]
		public string preBattle_id = string.Empty;
		[DefaultValue("")]
		public string prestigeDialog_id = string.Empty;
		[DefaultValue("")]
		public string profileConflictConfirmDialog_id = string.Empty;
		[DefaultValue("")]
		public string profileConflictDialog_id = string.Empty;
		[DefaultValue("")]
		public string questAvailableItem_id = string.Empty;
		[DefaultValue("")]
		public string raidCompleteDialog_id = string.Empty;
		[DefaultValue("")]
		public string raidFailedDialog_id = string.Empty;
		[DefaultValue("")]
		public string rateGameDialog_id = string.Empty;
		[DefaultValue("")]
		public string recoveryCodeDialog_id = string.Empty;
		[DefaultValue("")]
		public string replayAttackedHud_id = string.Empty;
		[DefaultValue("")]
		public string replayHud_id = string.Empty;
		[DefaultValue("")]
		public string requirementStatusDialog_id = string.Empty;
		[DefaultValue("")]
		public string roleMemberSelectList_id = string.Empty;
		[DefaultValue("")]
		public string rolesDialog_id = string.Empty;
		[DefaultValue("")]
		public string settingsDialog_id = string.Empty;
		[DefaultValue("")]
		public string shopDialog_id = string.Empty;
		[DefaultValue("")]
		public string singleLeaderboardDialog_id = string.Empty;
		[DefaultValue("")]
		public string skipTroopReturnTimeDialog_id = string.Empty;
		[DefaultValue("")]
		public string spaceBridgeBackground_id = string.Empty;
		[DefaultValue("")]
		public string spaceBridgeDuplicateRewardsDialog_id = string.Empty;
		[DefaultValue("")]
		public string spaceshipOverlay_id = string.Empty;
		[DefaultValue("")]
		public string teamScreenBackground_id = string.Empty;
		[DefaultValue("")]
		public string techniqueOverlay_id = string.Empty;
		[DefaultValue("")]
		public string threeDimensionalViewGreyscaleMaterial_id = string.Empty;
		[DefaultValue("")]
		public string threeDimensionalViewOverrideMaterial_id = string.Empty;
		[DefaultValue("")]
		public string tooltipOverlayPrefab_id = string.Empty;
		[DefaultValue("")]
		public string troopDetailDialogPrefab_id = string.Empty;
		[DefaultValue("")]
		public string troopGridDialog_id = string.Empty;
		[DefaultValue("")]
		public string troopGridGetMoreItem_id = string.Empty;
		[DefaultValue("")]
		public string troopGridItem_id = string.Empty;
		[DefaultValue("")]
		public string troopGridRemoveItem_id = string.Empty;
		[DefaultValue("")]
		public string troopInfoDialog_id = string.Empty;
		[DefaultValue("")]
		public string troopLockedDialog_id = string.Empty;
		[DefaultValue("")]
		public string troopSelectDialog_id = string.Empty;
		[DefaultValue("")]
		public string troopTargetOverlay_id = string.Empty;
		[DefaultValue("")]
		public string troopUiAnimator_id = string.Empty;
		[DefaultValue("")]
		public string troopUnockDialogPrefab_id = string.Empty;
		[DefaultValue("")]
		public string troopUpgradeDialogPrefab_id = string.Empty;
		[DefaultValue("")]
		public string troopXpIcon_id = string.Empty;
		[DefaultValue("")]
		public string upgradeAbilityDialog_id = string.Empty;
		[DefaultValue("")]
		public string upgradeWeaponDialog_id = string.Empty;
		[DefaultValue("")]
		public string visitHud_id = string.Empty;
		[DefaultValue("")]
		public string waitingJoinAllianceDialog_id = string.Empty;
		/// <summary>
		/// Keys 130 to 133 are floats that Write drops when they are exactly 0, so a 0 and an
		/// absent key read back the same.
		/// </summary>
		[DefaultValue(0f)]
		public float bundleHUDRefreshTimeInSeconds;
		[DefaultValue(0f)]
		public float pointsEventCanvasButtonRefreshInterval;
		[DefaultValue(0f)]
		public float questNotificationDelay;
		[DefaultValue(0f)]
		public float resourceAnimation;
		/// <summary>
		/// Key 134 uses the Z integer pair, ReadIntZ and WriteZ; a count of 0 is not written.
		/// </summary>
		[DefaultValue(0)]
		public int suggestedQuestsPerCategory;
		/// <summary>
		/// Written only when true, so key 135 appears in the data only for a set flag.
		/// </summary>
		[DefaultValue(false)]
		public bool hideKeyboardInputPreview;
		/// <summary>
		/// Nested object under key 136; null writes nothing and reads back as null.
		/// </summary>
		[DefaultValue(null)]
		public CanvasHudConfig canvasHudConfig;
		[DefaultValue("")]
		public string defaultDialogueType_id = string.Empty;
		/// <summary>
		/// The id arrays for keys 138 and 139 start empty and, unlike the single ids, are written
		/// on every Write even when they have no entries.
		/// </summary>
		public string[] defaultUIFonts_id = new string[0];
		public string[] kingdomLeagueIcons_id = new string[0];
		/// <summary>
		/// Read with BaseAction.ReadAndCreate as the factory for each entry, and written back only
		/// when the array is not null.
		/// </summary>
		public BaseAction[] resumeBattleActions = new BaseAction[0];
		/// <summary>
		/// Keys 141, 142 and 147 hold plain nested object arrays that ReadObjects reads by type
		/// alone.
		/// </summary>
		public RewardDialogByType[] rewardDialogsByType = new RewardDialogByType[0];
		public StatRangeName[] statRangeNames = new StatRangeName[0];
		/// <summary>
		/// Keys 143 to 146 are requirement ids, resolved by the four RequirementTemplate properties
		/// below rather than by GetUnityAssetById.
		/// </summary>
		[DefaultValue("")]
		public string allianceButtonRequirement_id = string.Empty;
		[DefaultValue("")]
		public string pvpCtaRequirement_id = string.Empty;
		[DefaultValue("")]
		public string pvpHardLockRequirement_id = string.Empty;
		[DefaultValue("")]
		public string showQuestRequirement_id = string.Empty;
		public FactionPrefab[] lockedTroopMaterial = new FactionPrefab[0];
		/// <summary>
		/// Key 148 is declared last, although its property sits among the other space bridge
		/// assets; a new field needs a key unused in both ReadKey and Write.
		/// </summary>
		[DefaultValue("")]
		public string spaceBridgeDialog_id = string.Empty;

		public UIConfig() : base() {
		}

		public UIConfig(RakshaRoot root) : base(root) {
		}

		/// <summary>
		/// Reads allianceProfileDialog_id (key 1) and asks GameConfig for the UnityAsset with that
		/// id when _IsPropertyDirty reports the cached value out of date; otherwise it returns the
		/// cached asset. JsonIgnore keeps the resolved asset out of JSON, so only the id string is
		/// saved. Every single-asset property below follows this pattern, each with its own id
		/// field and cache.
		/// </summary>
		[JsonIgnore]
		public UnityAsset allianceProfileDialog {
			get {
				if (_IsPropertyDirty(_allianceProfileDialog, allianceProfileDialog_id)) {
					_allianceProfileDialog = GetDb<GameConfig>().GetUnityAssetById(allianceProfileDialog_id);
				}
				return _allianceProfileDialog;
			}
		}
		/// <summary>
		/// Private cache for the property above; it stays null until the getter first assigns it.
		/// </summary>
		private UnityAsset _allianceProfileDialog;

		/// <summary>
		/// Resolves blacksmithOverlay_id, the string under key 2, and keeps the result in
		/// _blacksmithOverlay between calls.
		/// </summary>
		[JsonIgnore]
		public UnityAsset blacksmithOverlay {
			get {
				if (_IsPropertyDirty(_blacksmithOverlay, blacksmithOverlay_id)) {
					_blacksmithOverlay = GetDb<GameConfig>().GetUnityAssetById(blacksmithOverlay_id);
				}
				return _blacksmithOverlay;
			}
		}
		private UnityAsset _blacksmithOverlay;

		/// <summary>
		/// Key 3 holds changeNameDialog_id; the lookup runs again only when the dirty check against
		/// that id reports a change.
		/// </summary>
		[JsonIgnore]
		public UnityAsset changeNameDialog {
			get {
				if (_IsPropertyDirty(_changeNameDialog, changeNameDialog_id)) {
					_changeNameDialog = GetDb<GameConfig>().GetUnityAssetById(changeNameDialog_id);
				}
				return _changeNameDialog;
			}
		}
		private UnityAsset _changeNameDialog;

		/// <summary>
		/// chargeBuildingOverlayUI comes from key 4, and the dirty check against
		/// chargeBuildingOverlayUI_id decides whether it is fetched again.
		/// </summary>
		[JsonIgnore]
		public UnityAsset chargeBuildingOverlayUI {
			get {
				if (_IsPropertyDirty(_chargeBuildingOverlayUI, chargeBuildingOverlayUI_id)) {
					_chargeBuildingOverlayUI = GetDb<GameConfig>().GetUnityAssetById(chargeBuildingOverlayUI_id);
				}
				return _chargeBuildingOverlayUI;
			}
		}
		private UnityAsset _chargeBuildingOverlayUI;

		/// <summary>
		/// Key 5 id. chatMessageButtonUI and chatMessageUI use separate ids and caches, so setting
		/// one does not affect the other.
		/// </summary>
		[JsonIgnore]
		public UnityAsset chatMessageButtonUI {
			get {
				if (_IsPropertyDirty(_chatMessageButtonUI, chatMessageButtonUI_id)) {
					_chatMessageButtonUI = GetDb<GameConfig>().GetUnityAssetById(chatMessageButtonUI_id);
				}
				return _chatMessageButtonUI;
			}
		}
		private UnityAsset _chatMessageButtonUI;

		/// <summary>
		/// Resolves chatMessageUI_id from key 6 into a UnityAsset held in _chatMessageUI.
		/// </summary>
		[JsonIgnore]
		public UnityAsset chatMessageUI {
			get {
				if (_IsPropertyDirty(_chatMessageUI, chatMessageUI_id)) {
					_chatMessageUI = GetDb<GameConfig>().GetUnityAssetById(chatMessageUI_id);
				}
				return _chatMessageUI;
			}
		}
		private UnityAsset _chatMessageUI;

		/// <summary>
		/// Key 7 id, looked up through the GameConfig returned by GetDb each time the cache is
		/// stale.
		/// </summary>
		[JsonIgnore]
		public UnityAsset chatRequestJoinUI {
			get {
				if (_IsPropertyDirty(_chatRequestJoinUI, chatRequestJoinUI_id)) {
					_chatRequestJoinUI = GetDb<GameConfig>().GetUnityAssetById(chatRequestJoinUI_id);
				}
				return _chatRequestJoinUI;
			}
		}
		private UnityAsset _chatRequestJoinUI;

		/// <summary>
		/// contestFinishedDialog is fetched by its key 8 id; an id missing from the data reads back
		/// as string.Empty because Write skipped it.
		/// </summary>
		[JsonIgnore]
		public UnityAsset contestFinishedDialog {
			get {
				if (_IsPropertyDirty(_contestFinishedDialog, contestFinishedDialog_id)) {
					_contestFinishedDialog = GetDb<GameConfig>().GetUnityAssetById(contestFinishedDialog_id);
				}
				return _contestFinishedDialog;
			}
		}
		private UnityAsset _contestFinishedDialog;

		/// <summary>
		/// Key 9 asset. deployManaOverlayUI, harvestManaOverlayUI and manaTargetOverlayUI come from
		/// keys 9, 12 and 14, each with its own id field.
		/// </summary>
		[JsonIgnore]
		public UnityAsset deployManaOverlayUI {
			get {
				if (_IsPropertyDirty(_deployManaOverlayUI, deployManaOverlayUI_id)) {
					_deployManaOverlayUI = GetDb<GameConfig>().GetUnityAssetById(deployManaOverlayUI_id);
				}
				return _deployManaOverlayUI;
			}
		}
		private UnityAsset _deployManaOverlayUI;

		/// <summary>
		/// Resolves diamondConfirmDialog_id (key 10) through GetUnityAssetById when the cache is
		/// stale.
		/// </summary>
		[JsonIgnore]
		public UnityAsset diamondConfirmDialog {
			get {
				if (_IsPropertyDirty(_diamondConfirmDialog, diamondConfirmDialog_id)) {
					_diamondConfirmDialog = GetDb<GameConfig>().GetUnityAssetById(diamondConfirmDialog_id);
				}
				return _diamondConfirmDialog;
			}
		}
		private UnityAsset _diamondConfirmDialog;

		/// <summary>
		/// floatingTooltipOverlay uses key 11; the tooltip assets at keys 23, 53 and 112 are
		/// separate fields with separate caches.
		/// </summary>
		[JsonIgnore]
		public UnityAsset floatingTooltipOverlay {
			get {
				if (_IsPropertyDirty(_floatingTooltipOverlay, floatingTooltipOverlay_id)) {
					_floatingTooltipOverlay = GetDb<GameConfig>().GetUnityAssetById(floatingTooltipOverlay_id);
				}
				return _floatingTooltipOverlay;
			}
		}
		private UnityAsset _floatingTooltipOverlay;

		/// <summary>
		/// Key 12 id for harvestManaOverlayUI; harvestOverlayUI at key 61 is a different field.
		/// </summary>
		[JsonIgnore]
		public UnityAsset harvestManaOverlayUI {
			get {
				if (_IsPropertyDirty(_harvestManaOverlayUI, harvestManaOverlayUI_id)) {
					_harvestManaOverlayUI = GetDb<GameConfig>().GetUnityAssetById(harvestManaOverlayUI_id);
				}
				return _harvestManaOverlayUI;
			}
		}
		private UnityAsset _harvestManaOverlayUI;

		/// <summary>
		/// highlightArrow is looked up from the string read under key 13.
		/// </summary>
		[JsonIgnore]
		public UnityAsset highlightArrow {
			get {
				if (_IsPropertyDirty(_highlightArrow, highlightArrow_id)) {
					_highlightArrow = GetDb<GameConfig>().GetUnityAssetById(highlightArrow_id);
				}
				return _highlightArrow;
			}
		}
		private UnityAsset _highlightArrow;

		/// <summary>
		/// Resolves manaTargetOverlayUI_id, key 14, and caches the UnityAsset in its private field.
		/// </summary>
		[JsonIgnore]
		public UnityAsset manaTargetOverlayUI {
			get {
				if (_IsPropertyDirty(_manaTargetOverlayUI, manaTargetOverlayUI_id)) {
					_manaTargetOverlayUI = GetDb<GameConfig>().GetUnityAssetById(manaTargetOverlayUI_id);
				}
				return _manaTargetOverlayUI;
			}
		}
		private UnityAsset _manaTargetOverlayUI;

		/// <summary>
		/// messengerPanel comes from key 15 and is fetched again only when _IsPropertyDirty reports
		/// a mismatch with messengerPanel_id.
		/// </summary>
		[JsonIgnore]
		public UnityAsset messengerPanel {
			get {
				if (_IsPropertyDirty(_messengerPanel, messengerPanel_id)) {
					_messengerPanel = GetDb<GameConfig>().GetUnityAssetById(messengerPanel_id);
				}
				return _messengerPanel;
			}
		}
		private UnityAsset _messengerPanel;

		/// <summary>
		/// Key 16 id for redeemPromoCodeDialog, resolved from GameConfig like the other assets.
		/// </summary>
		[JsonIgnore]
		public UnityAsset redeemPromoCodeDialog {
			get {
				if (_IsPropertyDirty(_redeemPromoCodeDialog, redeemPromoCodeDialog_id)) {
					_redeemPromoCodeDialog = GetDb<GameConfig>().GetUnityAssetById(redeemPromoCodeDialog_id);
				}
				return _redeemPromoCodeDialog;
			}
		}
		private UnityAsset _redeemPromoCodeDialog;

		/// <summary>
		/// repairingOverlayUI reads the key 17 id; Write emits key 17 only for a non-empty id.
		/// </summary>
		[JsonIgnore]
		public UnityAsset repairingOverlayUI {
			get {
				if (_IsPropertyDirty(_repairingOverlayUI, repairingOverlayUI_id)) {
					_repairingOverlayUI = GetDb<GameConfig>().GetUnityAssetById(repairingOverlayUI_id);
				}
				return _repairingOverlayUI;
			}
		}
		private UnityAsset _repairingOverlayUI;

		/// <summary>
		/// Resolves reportOffenceDialog_id, key 18.
		/// </summary>
		[JsonIgnore]
		public UnityAsset reportOffenceDialog {
			get {
				if (_IsPropertyDirty(_reportOffenceDialog, reportOffenceDialog_id)) {
					_reportOffenceDialog = GetDb<GameConfig>().GetUnityAssetById(reportOffenceDialog_id);
				}
				return _reportOffenceDialog;
			}
		}
		private UnityAsset _reportOffenceDialog;

		/// <summary>
		/// rewardDialog at key 19 is a single asset; the per-type reward dialogs are kept in
		/// rewardDialogsByType under key 141 and are not resolved here.
		/// </summary>
		[JsonIgnore]
		public UnityAsset rewardDialog {
			get {
				if (_IsPropertyDirty(_rewardDialog, rewardDialog_id)) {
					_rewardDialog = GetDb<GameConfig>().GetUnityAssetById(rewardDialog_id);
				}
				return _rewardDialog;
			}
		}
		private UnityAsset _rewardDialog;

		/// <summary>
		/// searchAllianceDialog comes from key 20; findAllianceDialog at key 60 is a separate id.
		/// </summary>
		[JsonIgnore]
		public UnityAsset searchAllianceDialog {
			get {
				if (_IsPropertyDirty(_searchAllianceDialog, searchAllianceDialog_id)) {
					_searchAllianceDialog = GetDb<GameConfig>().GetUnityAssetById(searchAllianceDialog_id);
				}
				return _searchAllianceDialog;
			}
		}
		private UnityAsset _searchAllianceDialog;

		/// <summary>
		/// Key 21. The space bridge assets use keys 21, 22, 105, 106 and 148, so they are not
		/// contiguous in the data.
		/// </summary>
		[JsonIgnore]
		public UnityAsset spaceBridgeOverlay {
			get {
				if (_IsPropertyDirty(_spaceBridgeOverlay, spaceBridgeOverlay_id)) {
					_spaceBridgeOverlay = GetDb<GameConfig>().GetUnityAssetById(spaceBridgeOverlay_id);
				}
				return _spaceBridgeOverlay;
			}
		}
		private UnityAsset _spaceBridgeOverlay;

		/// <summary>
		/// Resolves spaceBridgeReadyPrefab_id, key 22, through the shared asset lookup.
		/// </summary>
		[JsonIgnore]
		public UnityAsset spaceBridgeReadyPrefab {
			get {
				if (_IsPropertyDirty(_spaceBridgeReadyPrefab, spaceBridgeReadyPrefab_id)) {
					_spaceBridgeReadyPrefab = GetDb<GameConfig>().GetUnityAssetById(spaceBridgeReadyPrefab_id);
				}
				return _spaceBridgeReadyPrefab;
			}
		}
		private UnityAsset _spaceBridgeReadyPrefab;

		/// <summary>
		/// statTooltipPrefab reads its id from key 23.
		/// </summary>
		[JsonIgnore]
		public UnityAsset statTooltipPrefab {
			get {
				if (_IsPropertyDirty(_statTooltipPrefab, statTooltipPrefab_id)) {
					_statTooltipPrefab = GetDb<GameConfig>().GetUnityAssetById(statTooltipPrefab_id);
				}
				return _statTooltipPrefab;
			}
		}
		private UnityAsset _statTooltipPrefab;

		/// <summary>
		/// Key 24 id for timeLimitedBundleDialog; key 25 holds the separate
		/// timeLimitedBundleShopItem id.
		/// </summary>
		[JsonIgnore]
		public UnityAsset timeLimitedBundleDialog {
			get {
				if (_IsPropertyDirty(_timeLimitedBundleDialog, timeLimitedBundleDialog_id)) {
					_timeLimitedBundleDialog = GetDb<GameConfig>().GetUnityAssetById(timeLimitedBundleDialog_id);
				}
				return _timeLimitedBundleDialog;
			}
		}
		private UnityAsset _timeLimitedBundleDialog;

		/// <summary>
		/// Resolves timeLimitedBundleShopItem_id from key 25.
		/// </summary>
		[JsonIgnore]
		public UnityAsset timeLimitedBundleShopItem {
			get {
				if (_IsPropertyDirty(_timeLimitedBundleShopItem, timeLimitedBundleShopItem_id)) {
					_timeLimitedBundleShopItem = GetDb<GameConfig>().GetUnityAssetById(timeLimitedBundleShopItem_id);
				}
				return _timeLimitedBundleShopItem;
			}
		}
		private UnityAsset _timeLimitedBundleShopItem;

		/// <summary>
		/// troopEntranceVisualiser is looked up from the key 26 id and cached until the dirty check
		/// reports it stale.
		/// </summary>
		[JsonIgnore]
		public UnityAsset troopEntranceVisualiser {
			get {
				if (_IsPropertyDirty(_troopEntranceVisualiser, troopEntranceVisualiser_id)) {
					_troopEntranceVisualiser = GetDb<GameConfig>().GetUnityAssetById(troopEntranceVisualiser_id);
				}
				return _troopEntranceVisualiser;
			}
		}
		private UnityAsset _troopEntranceVisualiser;

		/// <summary>
		/// Key 27 id for troopOutpostOverlayUI.
		/// </summary>
		[JsonIgnore]
		public UnityAsset troopOutpostOverlayUI {
			get {
				if (_IsPropertyDirty(_troopOutpostOverlayUI, troopOutpostOverlayUI_id)) {
					_troopOutpostOverlayUI = GetDb<GameConfig>().GetUnityAssetById(troopOutpostOverlayUI_id);
				}
				return _troopOutpostOverlayUI;
			}
		}
		private UnityAsset _troopOutpostOverlayUI;

		/// <summary>
		/// troopTechniqueVisualiser uses key 28; techniqueOverlay at key 109 is a different asset
		/// id.
		/// </summary>
		[JsonIgnore]
		public UnityAsset troopTechniqueVisualiser {
			get {
				if (_IsPropertyDirty(_troopTechniqueVisualiser, troopTechniqueVisualiser_id)) {
					_troopTechniqueVisualiser = GetDb<GameConfig>().GetUnityAssetById(troopTechniqueVisualiser_id);
				}
				return _troopTechniqueVisualiser;
			}
		}
		private UnityAsset _troopTechniqueVisualiser;

		/// <summary>
		/// Key 29 holds troopUpgradedDialog_id; troopUpgradeDialogPrefab at key 124 is a separate
		/// field despite the similar name.
		/// </summary>
		[JsonIgnore]
		public UnityAsset troopUpgradedDialog {
			get {
				if (_IsPropertyDirty(_troopUpgradedDialog, troopUpgradedDialog_id)) {
					_troopUpgradedDialog = GetDb<GameConfig>().GetUnityAssetById(troopUpgradedDialog_id);
				}
				return _troopUpgradedDialog;
			}
		}
		private UnityAsset _troopUpgradedDialog;

		/// <summary>
		/// Resolves underconstructionOverlayUI_id from key 30.
		/// </summary>
		[JsonIgnore]
		public UnityAsset underconstructionOverlayUI {
			get {
				if (_IsPropertyDirty(_underconstructionOverlayUI, underconstructionOverlayUI_id)) {
					_underconstructionOverlayUI = GetDb<GameConfig>().GetUnityAssetById(underconstructionOverlayUI_id);
				}
				return _underconstructionOverlayUI;
			}
		}
		private UnityAsset _underconstructionOverlayUI;

		/// <summary>
		/// upgradeOverlayUI comes from key 31.
		/// </summary>
		[JsonIgnore]
		public UnityAsset upgradeOverlayUI {
			get {
				if (_IsPropertyDirty(_upgradeOverlayUI, upgradeOverlayUI_id)) {
					_upgradeOverlayUI = GetDb<GameConfig>().GetUnityAssetById(upgradeOverlayUI_id);
				}
				return _upgradeOverlayUI;
			}
		}
		private UnityAsset _upgradeOverlayUI;

		/// <summary>
		/// Key 32 id for variantSelectionDialog.
		/// </summary>
		[JsonIgnore]
		public UnityAsset variantSelectionDialog {
			get {
				if (_IsPropertyDirty(_variantSelectionDialog, variantSelectionDialog_id)) {
					_variantSelectionDialog = GetDb<GameConfig>().GetUnityAssetById(variantSelectionDialog_id);
				}
				return _variantSelectionDialog;
			}
		}
		private UnityAsset _variantSelectionDialog;

		/// <summary>
		/// verifiedAllianceIcon resolves the key 33 id into a UnityAsset.
		/// </summary>
		[JsonIgnore]
		public UnityAsset verifiedAllianceIcon {
			get {
				if (_IsPropertyDirty(_verifiedAllianceIcon, verifiedAllianceIcon_id)) {
					_verifiedAllianceIcon = GetDb<GameConfig>().GetUnityAssetById(verifiedAllianceIcon_id);
				}
				return _verifiedAllianceIcon;
			}
		}
		private UnityAsset _verifiedAllianceIcon;

		/// <summary>
		/// chestIcon reads the key 34 id.
		/// </summary>
		[JsonIgnore]
		public UnityAsset chestIcon {
			get {
				if (_IsPropertyDirty(_chestIcon, chestIcon_id)) {
					_chestIcon = GetDb<GameConfig>().GetUnityAssetById(chestIcon_id);
				}
				return _chestIcon;
			}
		}
		private UnityAsset _chestIcon;

		/// <summary>
		/// WorkshopPromptPrefab uses key 36 and keeps the capitalised name of its field.
		/// </summary>
		[JsonIgnore]
		public UnityAsset WorkshopPromptPrefab {
			get {
				if (_IsPropertyDirty(_WorkshopPromptPrefab, WorkshopPromptPrefab_id)) {
					_WorkshopPromptPrefab = GetDb<GameConfig>().GetUnityAssetById(WorkshopPromptPrefab_id);
				}
				return _WorkshopPromptPrefab;
			}
		}
		private UnityAsset _WorkshopPromptPrefab;

		/// <summary>
		/// alertToast, from key 37, starts the run of ids at keys 37 to 129, which are declared in
		/// name order.
		/// </summary>
		[JsonIgnore]
		public UnityAsset alertToast {
			get {
				if (_IsPropertyDirty(_alertToast, alertToast_id)) {
					_alertToast = GetDb<GameConfig>().GetUnityAssetById(alertToast_id);
				}
				return _alertToast;
			}
		}
		private UnityAsset _alertToast;

		/// <summary>
		/// allianceHubMenu resolves the key 38 id.
		/// </summary>
		[JsonIgnore]
		public UnityAsset allianceHubMenu {
			get {
				if (_IsPropertyDirty(_allianceHubMenu, allianceHubMenu_id)) {
					_allianceHubMenu = GetDb<GameConfig>().GetUnityAssetById(allianceHubMenu_id);
				}
				return _allianceHubMenu;
			}
		}
		private UnityAsset _allianceHubMenu;

		/// <summary>
		/// Key 39 id. allianceLeaderboardDialog, leaderboardDialog (key 70) and
		/// singleLeaderboardDialog (key 103) are three separate assets.
		/// </summary>
		[JsonIgnore]
		public UnityAsset allianceLeaderboardDialog {
			get {
				if (_IsPropertyDirty(_allianceLeaderboardDialog, allianceLeaderboardDialog_id)) {
					_allianceLeaderboardDialog = GetDb<GameConfig>().GetUnityAssetById(allianceLeaderboardDialog_id);
				}
				return _allianceLeaderboardDialog;
			}
		}
		private UnityAsset _allianceLeaderboardDialog;

		/// <summary>
		/// allianceRoleChangeDialog reads key 40.
		/// </summary>
		[JsonIgnore]
		public UnityAsset allianceRoleChangeDialog {
			get {
				if (_IsPropertyDirty(_allianceRoleChangeDialog, allianceRoleChangeDialog_id)) {
					_allianceRoleChangeDialog = GetDb<GameConfig>().GetUnityAssetById(allianceRoleChangeDialog_id);
				}
				return _allianceRoleChangeDialog;
			}
		}
		private UnityAsset _allianceRoleChangeDialog;

		/// <summary>
		/// Resolves allianceSettingsDialog_id from key 41.
		/// </summary>
		[JsonIgnore]
		public UnityAsset allianceSettingsDialog {
			get {
				if (_IsPropertyDirty(_allianceSettingsDialog, allianceSettingsDialog_id)) {
					_allianceSettingsDialog = GetDb<GameConfig>().GetUnityAssetById(allianceSettingsDialog_id);
				}
				return _allianceSettingsDialog;
			}
		}
		private UnityAsset _allianceSettingsDialog;

		/// <summary>
		/// battleHud uses key 42; visitHud, replayHud and replayAttackedHud use keys 128, 97 and
		/// 96.
		/// </summary>
		[JsonIgnore]
		public UnityAsset battleHud {
			get {
				if (_IsPropertyDirty(_battleHud, battleHud_id)) {
					_battleHud = GetDb<GameConfig>().GetUnityAssetById(battleHud_id);
				}
				return _battleHud;
			}
		}
		private UnityAsset _battleHud;

		/// <summary>
		/// Key 43 id for battleLogDialog.
		/// </summary>
		[JsonIgnore]
		public UnityAsset battleLogDialog {
			get {
				if (_IsPropertyDirty(_battleLogDialog, battleLogDialog_id)) {
					_battleLogDialog = GetDb<GameConfig>().GetUnityAssetById(battleLogDialog_id);
				}
				return _battleLogDialog;
			}
		}
		private UnityAsset _battleLogDialog;

		/// <summary>
		/// battleResult comes from key 44, separate from the post-battle assets at keys 82 to 86.
		/// </summary>
		[JsonIgnore]
		public UnityAsset battleResult {
			get {
				if (_IsPropertyDirty(_battleResult, battleResult_id)) {
					_battleResult = GetDb<GameConfig>().GetUnityAssetById(battleResult_id);
				}
				return _battleResult;
			}
		}
		private UnityAsset _battleResult;

		/// <summary>
		/// Resolves battleSelectDialog_id, key 45.
		/// </summary>
		[JsonIgnore]
		public UnityAsset battleSelectDialog {
			get {
				if (_IsPropertyDirty(_battleSelectDialog, battleSelectDialog_id)) {
					_battleSelectDialog = GetDb<GameConfig>().GetUnityAssetById(battleSelectDialog_id);
				}
				return _battleSelectDialog;
			}
		}
		private UnityAsset _battleSelectDialog;

		/// <summary>
		/// battleStoneRequirementDialog resolves the key 46 id.
		/// </summary>
		[JsonIgnore]
		public UnityAsset battleStoneRequirementDialog {
			get {
				if (_IsPropertyDirty(_battleStoneRequirementDialog, battleStoneRequirementDialog_id)) {
					_battleStoneRequirementDialog = GetDb<GameConfig>().GetUnityAssetById(battleStoneRequirementDialog_id);
				}
				return _battleStoneRequirementDialog;
			}
		}
		private UnityAsset _battleStoneRequirementDialog;

		/// <summary>
		/// Key 47 id for boostSelectorDialog.
		/// </summary>
		[JsonIgnore]
		public UnityAsset boostSelectorDialog {
			get {
				if (_IsPropertyDirty(_boostSelectorDialog, boostSelectorDialog_id)) {
					_boostSelectorDialog = GetDb<GameConfig>().GetUnityAssetById(boostSelectorDialog_id);
				}
				return _boostSelectorDialog;
			}
		}
		private UnityAsset _boostSelectorDialog;

		/// <summary>
		/// buildingPortraitMaker is fetched from the key 48 id with the same asset lookup as the
		/// dialogs.
		/// </summary>
		[JsonIgnore]
		public UnityAsset buildingPortraitMaker {
			get {
				if (_IsPropertyDirty(_buildingPortraitMaker, buildingPortraitMaker_id)) {
					_buildingPortraitMaker = GetDb<GameConfig>().GetUnityAssetById(buildingPortraitMaker_id);
				}
				return _buildingPortraitMaker;
			}
		}
		private UnityAsset _buildingPortraitMaker;

		/// <summary>
		/// canvasHud comes from key 49; the nested canvasHudConfig at key 136 is stored as an
		/// object and is not resolved here.
		/// </summary>
		[JsonIgnore]
		public UnityAsset canvasHud {
			get {
				if (_IsPropertyDirty(_canvasHud, canvasHud_id)) {
					_canvasHud = GetDb<GameConfig>().GetUnityAssetById(canvasHud_id);
				}
				return _canvasHud;
			}
		}
		private UnityAsset _canvasHud;

		/// <summary>
		/// Resolves consolidatedRewardDialogPrefab_id from key 50.
		/// </summary>
		[JsonIgnore]
		public UnityAsset consolidatedRewardDialogPrefab {
			get {
				if (_IsPropertyDirty(_consolidatedRewardDialogPrefab, consolidatedRewardDialogPrefab_id)) {
					_consolidatedRewardDialogPrefab = GetDb<GameConfig>().GetUnityAssetById(consolidatedRewardDialogPrefab_id);
				}
				return _consolidatedRewardDialogPrefab;
			}
		}
		private UnityAsset _consolidatedRewardDialogPrefab;

		/// <summary>
		/// createAllianceDialog reads key 51.
		/// </summary>
		[JsonIgnore]
		public UnityAsset createAllianceDialog {
			get {
				if (_IsPropertyDirty(_createAllianceDialog, createAllianceDialog_id)) {
					_createAllianceDialog = GetDb<GameConfig>().GetUnityAssetById(createAllianceDialog_id);
				}
				return _createAllianceDialog;
			}
		}
		private UnityAsset _createAllianceDialog;

		/// <summary>
		/// Key 52 id for crystalContentsDialog.
		/// </summary>
		[JsonIgnore]
		public UnityAsset crystalContentsDialog {
			get {
				if (_IsPropertyDirty(_crystalContentsDialog, crystalContentsDialog_id)) {
					_crystalContentsDialog = GetDb<GameConfig>().GetUnityAssetById(crystalContentsDialog_id);
				}
				return _crystalContentsDialog;
			}
		}
		private UnityAsset _crystalContentsDialog;

		/// <summary>
		/// defaultTooltipPrefab uses key 53.
		/// </summary>
		[JsonIgnore]
		public UnityAsset defaultTooltipPrefab {
			get {
				if (_IsPropertyDirty(_defaultTooltipPrefab, defaultTooltipPrefab_id)) {
					_defaultTooltipPrefab = GetDb<GameConfig>().GetUnityAssetById(defaultTooltipPrefab_id);
				}
				return _defaultTooltipPrefab;
			}
		}
		private UnityAsset _defaultTooltipPrefab;

		/// <summary>
		/// Resolves demonstrateDragPrefab_id, key 54.
		/// </summary>
		[JsonIgnore]
		public UnityAsset demonstrateDragPrefab {
			get {
				if (_IsPropertyDirty(_demonstrateDragPrefab, demonstrateDragPrefab_id)) {
					_demonstrateDragPrefab = GetDb<GameConfig>().GetUnityAssetById(demonstrateDragPrefab_id);
				}
				return _demonstrateDragPrefab;
			}
		}
		private UnityAsset _demonstrateDragPrefab;

		/// <summary>
		/// devLoginDialog reads key 55; an empty id is simply not written.
		/// </summary>
		[JsonIgnore]
		public UnityAsset devLoginDialog {
			get {
				if (_IsPropertyDirty(_devLoginDialog, devLoginDialog_id)) {
					_devLoginDialog = GetDb<GameConfig>().GetUnityAssetById(devLoginDialog_id);
				}
				return _devLoginDialog;
			}
		}
		private UnityAsset _devLoginDialog;

		/// <summary>
		/// Key 56 id for dispatchMissionDialog.
		/// </summary>
		[JsonIgnore]
		public UnityAsset dispatchMissionDialog {
			get {
				if (_IsPropertyDirty(_dispatchMissionDialog, dispatchMissionDialog_id)) {
					_dispatchMissionDialog = GetDb<GameConfig>().GetUnityAssetById(dispatchMissionDialog_id);
				}
				return _dispatchMissionDialog;
			}
		}
		private UnityAsset _dispatchMissionDialog;

		/// <summary>
		/// emailAccessEntryDialog comes from key 57.
		/// </summary>
		[JsonIgnore]
		public UnityAsset emailAccessEntryDialog {
			get {
				if (_IsPropertyDirty(_emailAccessEntryDialog, emailAccessEntryDialog_id)) {
					_emailAccessEntryDialog = GetDb<GameConfig>().GetUnityAssetById(emailAccessEntryDialog_id);
				}
				return _emailAccessEntryDialog;
			}
		}
		private UnityAsset _emailAccessEntryDialog;

		/// <summary>
		/// faqCategoriesDialog (key 58) and faqCategoryDialog (key 59) differ by a few letters but
		/// have separate ids and caches.
		/// </summary>
		[JsonIgnore]
		public UnityAsset faqCategoriesDialog {
			get {
				if (_IsPropertyDirty(_faqCategoriesDialog, faqCategoriesDialog_id)) {
					_faqCategoriesDialog = GetDb<GameConfig>().GetUnityAssetById(faqCategoriesDialog_id);
				}
				return _faqCategoriesDialog;
			}
		}
		private UnityAsset _faqCategoriesDialog;

		/// <summary>
		/// Resolves faqCategoryDialog_id from key 59.
		/// </summary>
		[JsonIgnore]
		public UnityAsset faqCategoryDialog {
			get {
				if (_IsPropertyDirty(_faqCategoryDialog, faqCategoryDialog_id)) {
					_faqCategoryDialog = GetDb<GameConfig>().GetUnityAssetById(faqCategoryDialog_id);
				}
				return _faqCategoryDialog;
			}
		}
		private UnityAsset _faqCategoryDialog;

		/// <summary>
		/// findAllianceDialog reads key 60.
		/// </summary>
		[JsonIgnore]
		public UnityAsset findAllianceDialog {
			get {
				if (_IsPropertyDirty(_findAllianceDialog, findAllianceDialog_id)) {
					_findAllianceDialog = GetDb<GameConfig>().GetUnityAssetById(findAllianceDialog_id);
				}
				return _findAllianceDialog;
			}
		}
		private UnityAsset _findAllianceDialog;

		/// <summary>
		/// Key 61 id for harvestOverlayUI.
		/// </summary>
		[JsonIgnore]
		public UnityAsset harvestOverlayUI {
			get {
				if (_IsPropertyDirty(_harvestOverlayUI, harvestOverlayUI_id)) {
					_harvestOverlayUI = GetDb<GameConfig>().GetUnityAssetById(harvestOverlayUI_id);
				}
				return _harvestOverlayUI;
			}
		}
		private UnityAsset _harvestOverlayUI;

		/// <summary>
		/// hubDialog comes from key 62.
		/// </summary>
		[JsonIgnore]
		public UnityAsset hubDialog {
			get {
				if (_IsPropertyDirty(_hubDialog, hubDialog_id)) {
					_hubDialog = GetDb<GameConfig>().GetUnityAssetById(hubDialog_id);
				}
				return _hubDialog;
			}
		}
		private UnityAsset _hubDialog;

		/// <summary>
		/// Resolves imageResourceRequirementDialog_id, key 63.
		/// </summary>
		[JsonIgnore]
		public UnityAsset imageResourceRequirementDialog {
			get {
				if (_IsPropertyDirty(_imageResourceRequirementDialog, imageResourceRequirementDialog_id)) {
					_imageResourceRequirementDialog = GetDb<GameConfig>().GetUnityAssetById(imageResourceRequirementDialog_id);
				}
				return _imageResourceRequirementDialog;
			}
		}
		private UnityAsset _imageResourceRequirementDialog;

		/// <summary>
		/// inventoryDialog reads key 64.
		/// </summary>
		[JsonIgnore]
		public UnityAsset inventoryDialog {
			get {
				if (_IsPropertyDirty(_inventoryDialog, inventoryDialog_id)) {
					_inventoryDialog = GetDb<GameConfig>().GetUnityAssetById(inventoryDialog_id);
				}
				return _inventoryDialog;
			}
		}
		private UnityAsset _inventoryDialog;

		/// <summary>
		/// Key 65 id for joinAllianceDialog; waitingJoinAllianceDialog at key 129 is a separate
		/// asset.
		/// </summary>
		[JsonIgnore]
		public UnityAsset joinAllianceDialog {
			get {
				if (_IsPropertyDirty(_joinAllianceDialog, joinAllianceDialog_id)) {
					_joinAllianceDialog = GetDb<GameConfig>().GetUnityAssetById(joinAllianceDialog_id);
				}
				return _joinAllianceDialog;
			}
		}
		private UnityAsset _joinAllianceDialog;

		/// <summary>
		/// Keys 66 to 69 hold the four kingdom league dialog ids; this property resolves key 66.
		/// </summary>
		[JsonIgnore]
		public UnityAsset kingdomLeagueInactiveDialog {
			get {
				if (_IsPropertyDirty(_kingdomLeagueInactiveDialog, kingdomLeagueInactiveDialog_id)) {
					_kingdomLeagueInactiveDialog = GetDb<GameConfig>().GetUnityAssetById(kingdomLeagueInactiveDialog_id);
				}
				return _kingdomLeagueInactiveDialog;
			}
		}
		private UnityAsset _kingdomLeagueInactiveDialog;

		/// <summary>
		/// kingdomLeagueInprogressDialog resolves key 67.
		/// </summary>
		[JsonIgnore]
		public UnityAsset kingdomLeagueInprogressDialog {
			get {
				if (_IsPropertyDirty(_kingdomLeagueInprogressDialog, kingdomLeagueInprogressDialog_id)) {
					_kingdomLeagueInprogressDialog = GetDb<GameConfig>().GetUnityAssetById(kingdomLeagueInprogressDialog_id);
				}
				return _kingdomLeagueInprogressDialog;
			}
		}
		private UnityAsset _kingdomLeagueInprogressDialog;

		/// <summary>
		/// kingdomLeaguePostDialog resolves key 68.
		/// </summary>
		[JsonIgnore]
		public UnityAsset kingdomLeaguePostDialog {
			get {
				if (_IsPropertyDirty(_kingdomLeaguePostDialog, kingdomLeaguePostDialog_id)) {
					_kingdomLeaguePostDialog = GetDb<GameConfig>().GetUnityAssetById(kingdomLeaguePostDialog_id);
				}
				return _kingdomLeaguePostDialog;
			}
		}
		private UnityAsset _kingdomLeaguePostDialog;

		/// <summary>
		/// kingdomLeagueWaitingDialog resolves key 69; the league icons at key 139 are an id array
		/// resolved by a separate property.
		/// </summary>
		[JsonIgnore]
		public UnityAsset kingdomLeagueWaitingDialog {
			get {
				if (_IsPropertyDirty(_kingdomLeagueWaitingDialog, kingdomLeagueWaitingDialog_id)) {
					_kingdomLeagueWaitingDialog = GetDb<GameConfig>().GetUnityAssetById(kingdomLeagueWaitingDialog_id);
				}
				return _kingdomLeagueWaitingDialog;
			}
		}
		private UnityAsset _kingdomLeagueWaitingDialog;

		/// <summary>
		/// leaderboardDialog reads key 70.
		/// </summary>
		[JsonIgnore]
		public UnityAsset leaderboardDialog {
			get {
				if (_IsPropertyDirty(_leaderboardDialog, leaderboardDialog_id)) {
					_leaderboardDialog = GetDb<GameConfig>().GetUnityAssetById(leaderboardDialog_id);
				}
				return _leaderboardDialog;
			}
		}
		private UnityAsset _leaderboardDialog;

		/// <summary>
		/// Key 71 id for messageEntryDialog.
		/// </summary>
		[JsonIgnore]
		public UnityAsset messageEntryDialog {
			get {
				if (_IsPropertyDirty(_messageEntryDialog, messageEntryDialog_id)) {
					_messageEntryDialog = GetDb<GameConfig>().GetUnityAssetById(messageEntryDialog_id);
				}
				return _messageEntryDialog;
			}
		}
		private UnityAsset _messageEntryDialog;

		/// <summary>
		/// nameYourVillageDialog comes from key 72.
		/// </summary>
		[JsonIgnore]
		public UnityAsset nameYourVillageDialog {
			get {
				if (_IsPropertyDirty(_nameYourVillageDialog, nameYourVillageDialog_id)) {
					_nameYourVillageDialog = GetDb<GameConfig>().GetUnityAssetById(nameYourVillageDialog_id);
				}
				return _nameYourVillageDialog;
			}
		}
		private UnityAsset _nameYourVillageDialog;

		/// <summary>
		/// Resolves negativeClickFeedback_id, key 73.
		/// </summary>
		[JsonIgnore]
		public UnityAsset negativeClickFeedback {
			get {
				if (_IsPropertyDirty(_negativeClickFeedback, negativeClickFeedback_id)) {
					_negativeClickFeedback = GetDb<GameConfig>().GetUnityAssetById(negativeClickFeedback_id);
				}
				return _negativeClickFeedback;
			}
		}
		private UnityAsset _negativeClickFeedback;

		/// <summary>
		/// newsFeedPrefab reads key 74.
		/// </summary>
		[JsonIgnore]
		public UnityAsset newsFeedPrefab {
			get {
				if (_IsPropertyDirty(_newsFeedPrefab, newsFeedPrefab_id)) {
					_newsFeedPrefab = GetDb<GameConfig>().GetUnityAssetById(newsFeedPrefab_id);
				}
				return _newsFeedPrefab;
			}
		}
		private UnityAsset _newsFeedPrefab;

		/// <summary>
		/// Key 75 id for notificationsDialog.
		/// </summary>
		[JsonIgnore]
		public UnityAsset notificationsDialog {
			get {
				if (_IsPropertyDirty(_notificationsDialog, notificationsDialog_id)) {
					_notificationsDialog = GetDb<GameConfig>().GetUnityAssetById(notificationsDialog_id);
				}
				return _notificationsDialog;
			}
		}
		private UnityAsset _notificationsDialog;

		/// <summary>
		/// obstacleOverlay comes from key 76.
		/// </summary>
		[JsonIgnore]
		public UnityAsset obstacleOverlay {
			get {
				if (_IsPropertyDirty(_obstacleOverlay, obstacleOverlay_id)) {
					_obstacleOverlay = GetDb<GameConfig>().GetUnityAssetById(obstacleOverlay_id);
				}
				return _obstacleOverlay;
			}
		}
		private UnityAsset _obstacleOverlay;

		/// <summary>
		/// Resolves outpostTroopSelectorDialog_id, key 77.
		/// </summary>
		[JsonIgnore]
		public UnityAsset outpostTroopSelectorDialog {
			get {
				if (_IsPropertyDirty(_outpostTroopSelectorDialog, outpostTroopSelectorDialog_id)) {
					_outpostTroopSelectorDialog = GetDb<GameConfig>().GetUnityAssetById(outpostTroopSelectorDialog_id);
				}
				return _outpostTroopSelectorDialog;
			}
		}
		private UnityAsset _outpostTroopSelectorDialog;

		/// <summary>
		/// playerLevelUpDialog reads key 78.
		/// </summary>
		[JsonIgnore]
		public UnityAsset playerLevelUpDialog {
			get {
				if (_IsPropertyDirty(_playerLevelUpDialog, playerLevelUpDialog_id)) {
					_playerLevelUpDialog = GetDb<GameConfig>().GetUnityAssetById(playerLevelUpDialog_id);
				}
				return _playerLevelUpDialog;
			}
		}
		private UnityAsset _playerLevelUpDialog;

		/// <summary>
		/// Key 79 id for playerProfileDialog; allianceProfileDialog at key 1 is a separate asset.
		/// </summary>
		[JsonIgnore]
		public UnityAsset playerProfileDialog {
			get {
				if (_IsPropertyDirty(_playerProfileDialog, playerProfileDialog_id)) {
					_playerProfileDialog = GetDb<GameConfig>().GetUnityAssetById(playerProfileDialog_id);
				}
				return _playerProfileDialog;
			}
		}
		private UnityAsset _playerProfileDialog;

		/// <summary>
		/// pointsEventDialog (key 80) and pointsEventUpcomingDialog (key 81) are separate ids with
		/// separate caches.
		/// </summary>
		[JsonIgnore]
		public UnityAsset pointsEventDialog {
			get {
				if (_IsPropertyDirty(_pointsEventDialog, pointsEventDialog_id)) {
					_pointsEventDialog = GetDb<GameConfig>().GetUnityAssetById(pointsEventDialog_id);
				}
				return _pointsEventDialog;
			}
		}
		private UnityAsset _pointsEventDialog;

		/// <summary>
		/// Resolves pointsEventUpcomingDialog_id from key 81.
		/// </summary>
		[JsonIgnore]
		public UnityAsset pointsEventUpcomingDialog {
			get {
				if (_IsPropertyDirty(_pointsEventUpcomingDialog, pointsEventUpcomingDialog_id)) {
					_pointsEventUpcomingDialog = GetDb<GameConfig>().GetUnityAssetById(pointsEventUpcomingDialog_id);
				}
				return _pointsEventUpcomingDialog;
			}
		}
		private UnityAsset _pointsEventUpcomingDialog;

		/// <summary>
		/// Keys 82 to 86 hold the post-battle assets, starting with postBattle at key 82.
		/// </summary>
		[JsonIgnore]
		public UnityAsset postBattle {
			get {
				if (_IsPropertyDirty(_postBattle, postBattle_id)) {
					_postBattle = GetDb<GameConfig>().GetUnityAssetById(postBattle_id);
				}
				return _postBattle;
			}
		}
		private UnityAsset _postBattle;

		/// <summary>
		/// postBattleTroopView reads key 83.
		/// </summary>
		[JsonIgnore]
		public UnityAsset postBattleTroopView {
			get {
				if (_IsPropertyDirty(_postBattleTroopView, postBattleTroopView_id)) {
					_postBattleTroopView = GetDb<GameConfig>().GetUnityAssetById(postBattleTroopView_id);
				}
				return _postBattleTroopView;
			}
		}
		private UnityAsset _postBattleTroopView;

		/// <summary>
		/// Key 84 id for postBattleXPDialog.
		/// </summary>
		[JsonIgnore]
		public UnityAsset postBattleXPDialog {
			get {
				if (_IsPropertyDirty(_postBattleXPDialog, postBattleXPDialog_id)) {
					_postBattleXPDialog = GetDb<GameConfig>().GetUnityAssetById(postBattleXPDialog_id);
				}
				return _postBattleXPDialog;
			}
		}
		private UnityAsset _postBattleXPDialog;

		/// <summary>
		/// postEventBattle comes from key 85.
		/// </summary>
		[JsonIgnore]
		public UnityAsset postEventBattle {
			get {
				if (_IsPropertyDirty(_postEventBattle, postEventBattle_id)) {
					_postEventBattle = GetDb<GameConfig>().GetUnityAssetById(postEventBattle_id);
				}
				return _postEventBattle;
			}
		}
		private UnityAsset _postEventBattle;

		/// <summary>
		/// Resolves postWarBattleScreen_id, key 86.
		/// </summary>
		[JsonIgnore]
		public UnityAsset postWarBattleScreen {
			get {
				if (_IsPropertyDirty(_postWarBattleScreen, postWarBattleScreen_id)) {
					_postWarBattleScreen = GetDb<GameConfig>().GetUnityAssetById(postWarBattleScreen_id);
				}
				return _postWarBattleScreen;
			}
		}
		private UnityAsset _postWarBattleScreen;

		/// <summary>
		/// preBattle reads key 87.
		/// </summary>
		[JsonIgnore]
		public UnityAsset preBattle {
			get {
				if (_IsPropertyDirty(_preBattle, preBattle_id)) {
					_preBattle = GetDb<GameConfig>().GetUnityAssetById(preBattle_id);
				}
				return _preBattle;
			}
		}
		private UnityAsset _preBattle;

		/// <summary>
		/// Key 88 id for prestigeDialog.
		/// </summary>
		[JsonIgnore]
		public UnityAsset prestigeDialog {
			get {
				if (_IsPropertyDirty(_prestigeDialog, prestigeDialog_id)) {
					_prestigeDialog = GetDb<GameConfig>().GetUnityAssetById(prestigeDialog_id);
				}
				return _prestigeDialog;
			}
		}
		private UnityAsset _prestigeDialog;

		/// <summary>
		/// profileConflictConfirmDialog (key 89) and profileConflictDialog (key 90) keep separate
		/// caches.
		/// </summary>
		[JsonIgnore]
		public UnityAsset profileConflictConfirmDialog {
			get {
				if (_IsPropertyDirty(_profileConflictConfirmDialog, profileConflictConfirmDialog_id)) {
					_profileConflictConfirmDialog = GetDb<GameConfig>().GetUnityAssetById(profileConflictConfirmDialog_id);
				}
				return _profileConflictConfirmDialog;
			}
		}
		private UnityAsset _profileConflictConfirmDialog;

		/// <summary>
		/// Resolves profileConflictDialog_id from key 90.
		/// </summary>
		[JsonIgnore]
		public UnityAsset profileConflictDialog {
			get {
				if (_IsPropertyDirty(_profileConflictDialog, profileConflictDialog_id)) {
					_profileConflictDialog = GetDb<GameConfig>().GetUnityAssetById(profileConflictDialog_id);
				}
				return _profileConflictDialog;
			}
		}
		private UnityAsset _profileConflictDialog;

		/// <summary>
		/// questAvailableItem reads key 91; it is an asset id, unlike the quest settings at keys
		/// 132, 134 and 146.
		/// </summary>
		[JsonIgnore]
		public UnityAsset questAvailableItem {
			get {
				if (_IsPropertyDirty(_questAvailableItem, questAvailableItem_id)) {
					_questAvailableItem = GetDb<GameConfig>().GetUnityAssetById(questAvailableItem_id);
				}
				return _questAvailableItem;
			}
		}
		private UnityAsset _questAvailableItem;

		/// <summary>
		/// Key 92 id for raidCompleteDialog.
		/// </summary>
		[JsonIgnore]
		public UnityAsset raidCompleteDialog {
			get {
				if (_IsPropertyDirty(_raidCompleteDialog, raidCompleteDialog_id)) {
					_raidCompleteDialog = GetDb<GameConfig>().GetUnityAssetById(raidCompleteDialog_id);
				}
				return _raidCompleteDialog;
			}
		}
		private UnityAsset _raidCompleteDialog;

		/// <summary>
		/// raidFailedDialog comes from key 93.
		/// </summary>
		[JsonIgnore]
		public UnityAsset raidFailedDialog {
			get {
				if (_IsPropertyDirty(_raidFailedDialog, raidFailedDialog_id)) {
					_raidFailedDialog = GetDb<GameConfig>().GetUnityAssetById(raidFailedDialog_id);
				}
				return _raidFailedDialog;
			}
		}
		private UnityAsset _raidFailedDialog;

		/// <summary>
		/// Resolves rateGameDialog_id, key 94.
		/// </summary>
		[JsonIgnore]
		public UnityAsset rateGameDialog {
			get {
				if (_IsPropertyDirty(_rateGameDialog, rateGameDialog_id)) {
					_rateGameDialog = GetDb<GameConfig>().GetUnityAssetById(rateGameDialog_id);
				}
				return _rateGameDialog;
			}
		}
		private UnityAsset _rateGameDialog;

		/// <summary>
		/// recoveryCodeDialog reads key 95.
		/// </summary>
		[JsonIgnore]
		public UnityAsset recoveryCodeDialog {
			get {
				if (_IsPropertyDirty(_recoveryCodeDialog, recoveryCodeDialog_id)) {
					_recoveryCodeDialog = GetDb<GameConfig>().GetUnityAssetById(recoveryCodeDialog_id);
				}
				return _recoveryCodeDialog;
			}
		}
		private UnityAsset _recoveryCodeDialog;

		/// <summary>
		/// Key 96 id for replayAttackedHud.
		/// </summary>
		[JsonIgnore]
		public UnityAsset replayAttackedHud {
			get {
				if (_IsPropertyDirty(_replayAttackedHud, replayAttackedHud_id)) {
					_replayAttackedHud = GetDb<GameConfig>().GetUnityAssetById(replayAttackedHud_id);
				}
				return _replayAttackedHud;
			}
		}
		private UnityAsset _replayAttackedHud;

		/// <summary>
		/// replayHud comes from key 97.
		/// </summary>
		[JsonIgnore]
		public UnityAsset replayHud {
			get {
				if (_IsPropertyDirty(_replayHud, replayHud_id)) {
					_replayHud = GetDb<GameConfig>().GetUnityAssetById(replayHud_id);
				}
				return _replayHud;
			}
		}
		private UnityAsset _replayHud;

		/// <summary>
		/// Resolves requirementStatusDialog_id, key 98; the requirement templates themselves come
		/// from keys 143 to 146.
		/// </summary>
		[JsonIgnore]
		public UnityAsset requirementStatusDialog {
			get {
				if (_IsPropertyDirty(_requirementStatusDialog, requirementStatusDialog_id)) {
					_requirementStatusDialog = GetDb<GameConfig>().GetUnityAssetById(requirementStatusDialog_id);
				}
				return _requirementStatusDialog;
			}
		}
		private UnityAsset _requirementStatusDialog;

		/// <summary>
		/// roleMemberSelectList reads key 99.
		/// </summary>
		[JsonIgnore]
		public UnityAsset roleMemberSelectList {
			get {
				if (_IsPropertyDirty(_roleMemberSelectList, roleMemberSelectList_id)) {
					_roleMemberSelectList = GetDb<GameConfig>().GetUnityAssetById(roleMemberSelectList_id);
				}
				return _roleMemberSelectList;
			}
		}
		private UnityAsset _roleMemberSelectList;

		/// <summary>
		/// Key 100 id for rolesDialog.
		/// </summary>
		[JsonIgnore]
		public UnityAsset rolesDialog {
			get {
				if (_IsPropertyDirty(_rolesDialog, rolesDialog_id)) {
					_rolesDialog = GetDb<GameConfig>().GetUnityAssetById(rolesDialog_id);
				}
				return _rolesDialog;
			}
		}
		private UnityAsset _rolesDialog;

		/// <summary>
		/// settingsDialog comes from key 101.
		/// </summary>
		[JsonIgnore]
		public UnityAsset settingsDialog {
			get {
				if (_IsPropertyDirty(_settingsDialog, settingsDialog_id)) {
					_settingsDialog = GetDb<GameConfig>().GetUnityAssetById(settingsDialog_id);
				}
				return _settingsDialog;
			}
		}
		private UnityAsset _settingsDialog;

		/// <summary>
		/// Resolves shopDialog_id, key 102.
		/// </summary>
		[JsonIgnore]
		public UnityAsset shopDialog {
			get {
				if (_IsPropertyDirty(_shopDialog, shopDialog_id)) {
					_shopDialog = GetDb<GameConfig>().GetUnityAssetById(shopDialog_id);
				}
				return _shopDialog;
			}
		}
		private UnityAsset _shopDialog;

		/// <summary>
		/// singleLeaderboardDialog reads key 103.
		/// </summary>
		[JsonIgnore]
		public UnityAsset singleLeaderboardDialog {
			get {
				if (_IsPropertyDirty(_singleLeaderboardDialog, singleLeaderboardDialog_id)) {
					_singleLeaderboardDialog = GetDb<GameConfig>().GetUnityAssetById(singleLeaderboardDialog_id);
				}
				return _singleLeaderboardDialog;
			}
		}
		private UnityAsset _singleLeaderboardDialog;

		/// <summary>
		/// Key 104 id for skipTroopReturnTimeDialog.
		/// </summary>
		[JsonIgnore]
		public UnityAsset skipTroopReturnTimeDialog {
			get {
				if (_IsPropertyDirty(_skipTroopReturnTimeDialog, skipTroopReturnTimeDialog_id)) {
					_skipTroopReturnTimeDialog = GetDb<GameConfig>().GetUnityAssetById(skipTroopReturnTimeDialog_id);
				}
				return _skipTroopReturnTimeDialog;
			}
		}
		private UnityAsset _skipTroopReturnTimeDialog;

		/// <summary>
		/// spaceBridgeBackground comes from key 105.
		/// </summary>
		[JsonIgnore]
		public UnityAsset spaceBridgeBackground {
			get {
				if (_IsPropertyDirty(_spaceBridgeBackground, spaceBridgeBackground_id)) {
					_spaceBridgeBackground = GetDb<GameConfig>().GetUnityAssetById(spaceBridgeBackground_id);
				}
				return _spaceBridgeBackground;
			}
		}
		private UnityAsset _spaceBridgeBackground;

		/// <summary>
		/// spaceBridgeDialog resolves key 148, the highest key, even though it is placed here
		/// between the properties for keys 105 and 106.
		/// </summary>
		[JsonIgnore]
		public UnityAsset spaceBridgeDialog {
			get {
				if (_IsPropertyDirty(_spaceBridgeDialog, spaceBridgeDialog_id)) {
					_spaceBridgeDialog = GetDb<GameConfig>().GetUnityAssetById(spaceBridgeDialog_id);
				}
				return _spaceBridgeDialog;
			}
		}
		private UnityAsset _spaceBridgeDialog;

		/// <summary>
		/// Resolves spaceBridgeDuplicateRewardsDialog_id, key 106.
		/// </summary>
		[JsonIgnore]
		public UnityAsset spaceBridgeDuplicateRewardsDialog {
			get {
				if (_IsPropertyDirty(_spaceBridgeDuplicateRewardsDialog, spaceBridgeDuplicateRewardsDialog_id)) {
					_spaceBridgeDuplicateRewardsDialog = GetDb<GameConfig>().GetUnityAssetById(spaceBridgeDuplicateRewardsDialog_id);
				}
				return _spaceBridgeDuplicateRewardsDialog;
			}
		}
		private UnityAsset _spaceBridgeDuplicateRewardsDialog;

		/// <summary>
		/// spaceshipOverlay reads key 107.
		/// </summary>
		[JsonIgnore]
		public UnityAsset spaceshipOverlay {
			get {
				if (_IsPropertyDirty(_spaceshipOverlay, spaceshipOverlay_id)) {
					_spaceshipOverlay = GetDb<GameConfig>().GetUnityAssetById(spaceshipOverlay_id);
				}
				return _spaceshipOverlay;
			}
		}
		private UnityAsset _spaceshipOverlay;

		/// <summary>
		/// Key 108 id for teamScreenBackground.
		/// </summary>
		[JsonIgnore]
		public UnityAsset teamScreenBackground {
			get {
				if (_IsPropertyDirty(_teamScreenBackground, teamScreenBackground_id)) {
					_teamScreenBackground = GetDb<GameConfig>().GetUnityAssetById(teamScreenBackground_id);
				}
				return _teamScreenBackground;
			}
		}
		private UnityAsset _teamScreenBackground;

		/// <summary>
		/// techniqueOverlay comes from key 109.
		/// </summary>
		[JsonIgnore]
		public UnityAsset techniqueOverlay {
			get {
				if (_IsPropertyDirty(_techniqueOverlay, techniqueOverlay_id)) {
					_techniqueOverlay = GetDb<GameConfig>().GetUnityAssetById(techniqueOverlay_id);
				}
				return _techniqueOverlay;
			}
		}
		private UnityAsset _techniqueOverlay;

		/// <summary>
		/// Key 110. This and key 111 are named as materials but are resolved by the same
		/// GetUnityAssetById as the prefabs.
		/// </summary>
		[JsonIgnore]
		public UnityAsset threeDimensionalViewGreyscaleMaterial {
			get {
				if (_IsPropertyDirty(_threeDimensionalViewGreyscaleMaterial, threeDimensionalViewGreyscaleMaterial_id)) {
					_threeDimensionalViewGreyscaleMaterial = GetDb<GameConfig>().GetUnityAssetById(threeDimensionalViewGreyscaleMaterial_id);
				}
				return _threeDimensionalViewGreyscaleMaterial;
			}
		}
		private UnityAsset _threeDimensionalViewGreyscaleMaterial;

		/// <summary>
		/// Resolves threeDimensionalViewOverrideMaterial_id, key 111.
		/// </summary>
		[JsonIgnore]
		public UnityAsset threeDimensionalViewOverrideMaterial {
			get {
				if (_IsPropertyDirty(_threeDimensionalViewOverrideMaterial, threeDimensionalViewOverrideMaterial_id)) {
					_threeDimensionalViewOverrideMaterial = GetDb<GameConfig>().GetUnityAssetById(threeDimensionalViewOverrideMaterial_id);
				}
				return _threeDimensionalViewOverrideMaterial;
			}
		}
		private UnityAsset _threeDimensionalViewOverrideMaterial;

		/// <summary>
		/// tooltipOverlayPrefab reads key 112.
		/// </summary>
		[JsonIgnore]
		public UnityAsset tooltipOverlayPrefab {
			get {
				if (_IsPropertyDirty(_tooltipOverlayPrefab, tooltipOverlayPrefab_id)) {
					_tooltipOverlayPrefab = GetDb<GameConfig>().GetUnityAssetById(tooltipOverlayPrefab_id);
				}
				return _tooltipOverlayPrefab;
			}
		}
		private UnityAsset _tooltipOverlayPrefab;

		/// <summary>
		/// Key 113 id for troopDetailDialogPrefab.
		/// </summary>
		[JsonIgnore]
		public UnityAsset troopDetailDialogPrefab {
			get {
				if (_IsPropertyDirty(_troopDetailDialogPrefab, troopDetailDialogPrefab_id)) {
					_troopDetailDialogPrefab = GetDb<GameConfig>().GetUnityAssetById(troopDetailDialogPrefab_id);
				}
				return _troopDetailDialogPrefab;
			}
		}
		private UnityAsset _troopDetailDialogPrefab;

		/// <summary>
		/// Keys 114 to 117 hold the troop grid assets, starting with troopGridDialog at key 114.
		/// </summary>
		[JsonIgnore]
		public UnityAsset troopGridDialog {
			get {
				if (_IsPropertyDirty(_troopGridDialog, troopGridDialog_id)) {
					_troopGridDialog = GetDb<GameConfig>().GetUnityAssetById(troopGridDialog_id);
				}
				return _troopGridDialog;
			}
		}
		private UnityAsset _troopGridDialog;

		/// <summary>
		/// troopGridGetMoreItem reads key 115.
		/// </summary>
		[JsonIgnore]
		public UnityAsset troopGridGetMoreItem {
			get {
				if (_IsPropertyDirty(_troopGridGetMoreItem, troopGridGetMoreItem_id)) {
					_troopGridGetMoreItem = GetDb<GameConfig>().GetUnityAssetById(troopGridGetMoreItem_id);
				}
				return _troopGridGetMoreItem;
			}
		}
		private UnityAsset _troopGridGetMoreItem;

		/// <summary>
		/// Key 116 id for troopGridItem.
		/// </summary>
		[JsonIgnore]
		public UnityAsset troopGridItem {
			get {
				if (_IsPropertyDirty(_troopGridItem, troopGridItem_id)) {
					_troopGridItem = GetDb<GameConfig>().GetUnityAssetById(troopGridItem_id);
				}
				return _troopGridItem;
			}
		}
		private UnityAsset _troopGridItem;

		/// <summary>
		/// troopGridRemoveItem comes from key 117.
		/// </summary>
		[JsonIgnore]
		public UnityAsset troopGridRemoveItem {
			get {
				if (_IsPropertyDirty(_troopGridRemoveItem, troopGridRemoveItem_id)) {
					_troopGridRemoveItem = GetDb<GameConfig>().GetUnityAssetById(troopGridRemoveItem_id);
				}
				return _troopGridRemoveItem;
			}
		}
		private UnityAsset _troopGridRemoveItem;

		/// <summary>
		/// Resolves troopInfoDialog_id, key 118.
		/// </summary>
		[JsonIgnore]
		public UnityAsset troopInfoDialog {
			get {
				if (_IsPropertyDirty(_troopInfoDialog, troopInfoDialog_id)) {
					_troopInfoDialog = GetDb<GameConfig>().GetUnityAssetById(troopInfoDialog_id);
				}
				return _troopInfoDialog;
			}
		}
		private UnityAsset _troopInfoDialog;

		/// <summary>
		/// troopLockedDialog reads key 119.
		/// </summary>
		[JsonIgnore]
		public UnityAsset troopLockedDialog {
			get {
				if (_IsPropertyDirty(_troopLockedDialog, troopLockedDialog_id)) {
					_troopLockedDialog = GetDb<GameConfig>().GetUnityAssetById(troopLockedDialog_id);
				}
				return _troopLockedDialog;
			}
		}
		private UnityAsset _troopLockedDialog;

		/// <summary>
		/// Key 120 id for troopSelectDialog.
		/// </summary>
		[JsonIgnore]
		public UnityAsset troopSelectDialog {
			get {
				if (_IsPropertyDirty(_troopSelectDialog, troopSelectDialog_id)) {
					_troopSelectDialog = GetDb<GameConfig>().GetUnityAssetById(troopSelectDialog_id);
				}
				return _troopSelectDialog;
			}
		}
		private UnityAsset _troopSelectDialog;

		/// <summary>
		/// troopTargetOverlay comes from key 121.
		/// </summary>
		[JsonIgnore]
		public UnityAsset troopTargetOverlay {
			get {
				if (_IsPropertyDirty(_troopTargetOverlay, troopTargetOverlay_id)) {
					_troopTargetOverlay = GetDb<GameConfig>().GetUnityAssetById(troopTargetOverlay_id);
				}
				return _troopTargetOverlay;
			}
		}
		private UnityAsset _troopTargetOverlay;

		/// <summary>
		/// Resolves troopUiAnimator_id, key 122.
		/// </summary>
		[JsonIgnore]
		public UnityAsset troopUiAnimator {
			get {
				if (_IsPropertyDirty(_troopUiAnimator, troopUiAnimator_id)) {
					_troopUiAnimator = GetDb<GameConfig>().GetUnityAssetById(troopUiAnimator_id);
				}
				return _troopUiAnimator;
			}
		}
		private UnityAsset _troopUiAnimator;

		/// <summary>
		/// troopUnockDialogPrefab reads key 123 through the field of the same name with _id added.
		/// </summary>
		[JsonIgnore]
		public UnityAsset troopUnockDialogPrefab {
			get {
				if (_IsPropertyDirty(_troopUnockDialogPrefab, troopUnockDialogPrefab_id)) {
					_troopUnockDialogPrefab = GetDb<GameConfig>().GetUnityAssetById(troopUnockDialogPrefab_id);
				}
				return _troopUnockDialogPrefab;
			}
		}
		private UnityAsset _troopUnockDialogPrefab;

		/// <summary>
		/// Key 124 id for troopUpgradeDialogPrefab.
		/// </summary>
		[JsonIgnore]
		public UnityAsset troopUpgradeDialogPrefab {
			get {
				if (_IsPropertyDirty(_troopUpgradeDialogPrefab, troopUpgradeDialogPrefab_id)) {
					_troopUpgradeDialogPrefab = GetDb<GameConfig>().GetUnityAssetById(troopUpgradeDialogPrefab_id);
				}
				return _troopUpgradeDialogPrefab;
			}
		}
		private UnityAsset _troopUpgradeDialogPrefab;

		/// <summary>
		/// troopXpIcon comes from key 125.
		/// </summary>
		[JsonIgnore]
		public UnityAsset troopXpIcon {
			get {
				if (_IsPropertyDirty(_troopXpIcon, troopXpIcon_id)) {
					_troopXpIcon = GetDb<GameConfig>().GetUnityAssetById(troopXpIcon_id);
				}
				return _troopXpIcon;
			}
		}
		private UnityAsset _troopXpIcon;

		/// <summary>
		/// Resolves upgradeAbilityDialog_id, key 126.
		/// </summary>
		[JsonIgnore]
		public UnityAsset upgradeAbilityDialog {
			get {
				if (_IsPropertyDirty(_upgradeAbilityDialog, upgradeAbilityDialog_id)) {
					_upgradeAbilityDialog = GetDb<GameConfig>().GetUnityAssetById(upgradeAbilityDialog_id);
				}
				return _upgradeAbilityDialog;
			}
		}
		private UnityAsset _upgradeAbilityDialog;

		/// <summary>
		/// upgradeWeaponDialog reads key 127.
		/// </summary>
		[JsonIgnore]
		public UnityAsset upgradeWeaponDialog {
			get {
				if (_IsPropertyDirty(_upgradeWeaponDialog, upgradeWeaponDialog_id)) {
					_upgradeWeaponDialog = GetDb<GameConfig>().GetUnityAssetById(upgradeWeaponDialog_id);
				}
				return _upgradeWeaponDialog;
			}
		}
		private UnityAsset _upgradeWeaponDialog;

		/// <summary>
		/// Key 128 id for visitHud.
		/// </summary>
		[JsonIgnore]
		public UnityAsset visitHud {
			get {
				if (_IsPropertyDirty(_visitHud, visitHud_id)) {
					_visitHud = GetDb<GameConfig>().GetUnityAssetById(visitHud_id);
				}
				return _visitHud;
			}
		}
		private UnityAsset _visitHud;

		/// <summary>
		/// waitingJoinAllianceDialog comes from key 129, the last asset id before the float, int,
		/// flag and object fields at keys 130 to 136.
		/// </summary>
		[JsonIgnore]
		public UnityAsset waitingJoinAllianceDialog {
			get {
				if (_IsPropertyDirty(_waitingJoinAllianceDialog, waitingJoinAllianceDialog_id)) {
					_waitingJoinAllianceDialog = GetDb<GameConfig>().GetUnityAssetById(waitingJoinAllianceDialog_id);
				}
				return _waitingJoinAllianceDialog;
			}
		}
		private UnityAsset _waitingJoinAllianceDialog;

		/// <summary>
		/// The key 137 id is resolved with GetDialogueActionTypeById instead of the asset lookup,
		/// with the same dirty-check caching.
		/// </summary>
		[JsonIgnore]
		public DialogueActionType defaultDialogueType {
			get {
				if (_IsPropertyDirty(_defaultDialogueType, defaultDialogueType_id)) {
					_defaultDialogueType = GetDb<GameConfig>().GetDialogueActionTypeById(defaultDialogueType_id);
				}
				return _defaultDialogueType;
			}
		}
		private DialogueActionType _defaultDialogueType;

		/// <summary>
		/// Builds the whole font array from defaultUIFonts_id (key 138) in one call while the cache
		/// is null; later changes to the id array do not rebuild it.
		/// </summary>
		[JsonIgnore]
		public UnityAsset[] defaultUIFonts {
			get {
				if (_defaultUIFonts == null) {
					_defaultUIFonts = GetDb<GameConfig>().GetUnityAssetsList(defaultUIFonts_id);
				}
				return _defaultUIFonts;
			}
		}
		private UnityAsset[] _defaultUIFonts;

		/// <summary>
		/// kingdomLeagueIcons follows the same build-once rule for the key 139 ids.
		/// </summary>
		[JsonIgnore]
		public UnityAsset[] kingdomLeagueIcons {
			get {
				if (_kingdomLeagueIcons == null) {
					_kingdomLeagueIcons = GetDb<GameConfig>().GetUnityAssetsList(kingdomLeagueIcons_id);
				}
				return _kingdomLeagueIcons;
			}
		}
		private UnityAsset[] _kingdomLeagueIcons;

		/// <summary>
		/// Requirement for key 143, fetched with GetRequirementById and cached until the dirty
		/// check reports a change.
		/// </summary>
		[JsonIgnore]
		public RequirementTemplate allianceButtonRequirement {
			get {
				if (_IsPropertyDirty(_allianceButtonRequirement, allianceButtonRequirement_id)) {
					_allianceButtonRequirement = GetDb<GameConfig>().GetRequirementById(allianceButtonRequirement_id);
				}
				return _allianceButtonRequirement;
			}
		}
		private RequirementTemplate _allianceButtonRequirement;

		/// <summary>
		/// pvpCtaRequirement resolves the key 144 id.
		/// </summary>
		[JsonIgnore]
		public RequirementTemplate pvpCtaRequirement {
			get {
				if (_IsPropertyDirty(_pvpCtaRequirement, pvpCtaRequirement_id)) {
					_pvpCtaRequirement = GetDb<GameConfig>().GetRequirementById(pvpCtaRequirement_id);
				}
				return _pvpCtaRequirement;
			}
		}
		private RequirementTemplate _pvpCtaRequirement;

		/// <summary>
		/// pvpHardLockRequirement resolves key 145; it and key 144 are separate requirements with
		/// separate caches.
		/// </summary>
		[JsonIgnore]
		public RequirementTemplate pvpHardLockRequirement {
			get {
				if (_IsPropertyDirty(_pvpHardLockRequirement, pvpHardLockRequirement_id)) {
					_pvpHardLockRequirement = GetDb<GameConfig>().GetRequirementById(pvpHardLockRequirement_id);
				}
				return _pvpHardLockRequirement;
			}
		}
		private RequirementTemplate _pvpHardLockRequirement;

		/// <summary>
		/// showQuestRequirement resolves key 146, the last of the four requirement ids.
		/// </summary>
		[JsonIgnore]
		public RequirementTemplate showQuestRequirement {
			get {
				if (_IsPropertyDirty(_showQuestRequirement, showQuestRequirement_id)) {
					_showQuestRequirement = GetDb<GameConfig>().GetRequirementById(showQuestRequirement_id);
				}
				return _showQuestRequirement;
			}
		}
		private RequirementTemplate _showQuestRequirement;

		/// <summary>
		/// Each call handles one key: the matching case overwrites one field, so a key seen twice
		/// keeps its last value, and a key absent from the data leaves the field at its
		/// initializer.
		/// </summary>
		protected override void ReadKey(int _key, ProtoInput _input) {
			switch (_key) {
				// Cases 1 to 129 all use ReadString; the value read here is what the matching
				// property later resolves.
				case 1: allianceProfileDialog_id = _input.ReadString(); break;
				case 2: blacksmithOverlay_id = _input.ReadString(); break;
				case 3: changeNameDialog_id = _input.ReadString(); break;
				case 4: chargeBuildingOverlayUI_id = _input.ReadString(); break;
				case 5: chatMessageButtonUI_id = _input.ReadString(); break;
				case 6: chatMessageUI_id = _input.ReadString(); break;
				case 7: chatRequestJoinUI_id = _input.ReadString(); break;
				case 8: contestFinishedDialog_id = _input.ReadString(); break;
				case 9: deployManaOverlayUI_id = _input.ReadString(); break;
				case 10: diamondConfirmDialog_id = _input.ReadString(); break;
				case 11: floatingTooltipOverlay_id = _input.ReadString(); break;
				case 12: harvestManaOverlayUI_id = _input.ReadString(); break;
				case 13: highlightArrow_id = _input.ReadString(); break;
				case 14: manaTargetOverlayUI_id = _input.ReadString(); break;
				case 15: messengerPanel_id = _input.ReadString(); break;
				case 16: redeemPromoCodeDialog_id = _input.ReadString(); break;
				case 17: repairingOverlayUI_id = _input.ReadString(); break;
				case 18: reportOffenceDialog_id = _input.ReadString(); break;
				case 19: rewardDialog_id = _input.ReadString(); break;
				case 20: searchAllianceDialog_id = _input.ReadString(); break;
				case 21: spaceBridgeOverlay_id = _input.ReadString(); break;
				case 22: spaceBridgeReadyPrefab_id = _input.ReadString(); break;
				case 23: statTooltipPrefab_id = _input.ReadString(); break;
				case 24: timeLimitedBundleDialog_id = _input.ReadString(); break;
				case 25: timeLimitedBundleShopItem_id = _input.ReadString(); break;
				case 26: troopEntranceVisualiser_id = _input.ReadString(); break;
				case 27: troopOutpostOverlayUI_id = _input.ReadString(); break;
				case 28: troopTechniqueVisualiser_id = _input.ReadString(); break;
				case 29: troopUpgradedDialog_id = _input.ReadString(); break;
				case 30: underconstructionOverlayUI_id = _input.ReadString(); break;
				case 31: upgradeOverlayUI_id = _input.ReadString(); break;
				case 32: variantSelectionDialog_id = _input.ReadString(); break;
				case 33: verifiedAllianceIcon_id = _input.ReadString(); break;
				case 34: chestIcon_id = _input.ReadString(); break;
				case 35: TroopSelectViewPrefab_id = _input.ReadString(); break;
				case 36: WorkshopPromptPrefab_id = _input.ReadString(); break;
				case 37: alertToast_id = _input.ReadString(); break;
				case 38: allianceHubMenu_id = _input.ReadString(); break;
				case 39: allianceLeaderboardDialog_id = _input.ReadString(); break;
				case 40: allianceRoleChangeDialog_id = _input.ReadString(); break;
				case 41: allianceSettingsDialog_id = _input.ReadString(); break;
				case 42: battleHud_id = _input.ReadString(); break;
				case 43: battleLogDialog_id = _input.ReadString(); break;
				case 44: battleResult_id = _input.ReadString(); break;
				case 45: battleSelectDialog_id = _input.ReadString(); break;
				case 46: battleStoneRequirementDialog_id = _input.ReadString(); break;
				case 47: boostSelectorDialog_id = _input.ReadString(); break;
				case 48: buildingPortraitMaker_id = _input.ReadString(); break;
				case 49: canvasHud_id = _input.ReadString(); break;
				case 50: consolidatedRewardDialogPrefab_id = _input.ReadString(); break;
				case 51: createAllianceDialog_id = _input.ReadString(); break;
				case 52: crystalContentsDialog_id = _input.ReadString(); break;
				case 53: defaultTooltipPrefab_id = _input.ReadString(); break;
				case 54: demonstrateDragPrefab_id = _input.ReadString(); break;
				case 55: devLoginDialog_id = _input.ReadString(); break;
				case 56: dispatchMissionDialog_id = _input.ReadString(); break;
				case 57: emailAccessEntryDialog_id = _input.ReadString(); break;
				case 58: faqCategoriesDialog_id = _input.ReadString(); break;
				case 59: faqCategoryDialog_id = _input.ReadString(); break;
				case 60: findAllianceDialog_id = _input.ReadString(); break;
				case 61: harvestOverlayUI_id = _input.ReadString(); break;
				case 62: hubDialog_id = _input.ReadString(); break;
				case 63: imageResourceRequirementDialog_id = _input.ReadString(); break;
				case 64: inventoryDialog_id = _input.ReadString(); break;
				case 65: joinAllianceDialog_id = _input.ReadString(); break;
				case 66: kingdomLeagueInactiveDialog_id = _input.ReadString(); break;
				case 67: kingdomLeagueInprogressDialog_id = _input.ReadString(); break;
				case 68: kingdomLeaguePostDialog_id = _input.ReadString(); break;
				case 69: kingdomLeagueWaitingDialog_id = _input.ReadString(); break;
				case 70: leaderboardDialog_id = _input.ReadString(); break;
				case 71: messageEntryDialog_id = _input.ReadString(); break;
				case 72: nameYourVillageDialog_id = _input.ReadString(); break;
				case 73: negativeClickFeedback_id = _input.ReadString(); break;
				case 74: newsFeedPrefab_id = _input.ReadString(); break;
				case 75: notificationsDialog_id = _input.ReadString(); break;
				case 76: obstacleOverlay_id = _input.ReadString(); break;
				case 77: outpostTroopSelectorDialog_id = _input.ReadString(); break;
				case 78: playerLevelUpDialog_id = _input.ReadString(); break;
				case 79: playerProfileDialog_id = _input.ReadString(); break;
				case 80: pointsEventDialog_id = _input.ReadString(); break;
				case 81: pointsEventUpcomingDialog_id = _input.ReadString(); break;
				case 82: postBattle_id = _input.ReadString(); break;
				case 83: postBattleTroopView_id = _input.ReadString(); break;
				case 84: postBattleXPDialog_id = _input.ReadString(); break;
				case 85: postEventBattle_id = _input.ReadString(); break;
				case 86: postWarBattleScreen_id = _input.ReadString(); break;
				case 87: preBattle_id = _input.ReadString(); break;
				case 88: prestigeDialog_id = _input.ReadString(); break;
				case 89: profileConflictConfirmDialog_id = _input.ReadString(); break;
				case 90: profileConflictDialog_id = _input.ReadString(); break;
				case 91: questAvailableItem_id = _input.ReadString(); break;
				case 92: raidCompleteDialog_id = _input.ReadString(); break;
				case 93: raidFailedDialog_id = _input.ReadString(); break;
				case 94: rateGameDialog_id = _input.ReadString(); break;
				case 95: recoveryCodeDialog_id = _input.ReadString(); break;
				case 96: replayAttackedHud_id = _input.ReadString(); break;
				case 97: replayHud_id = _input.ReadString(); break;
				case 98: requirementStatusDialog_id = _input.ReadString(); break;
				case 99: roleMemberSelectList_id = _input.ReadString(); break;
				case 100: rolesDialog_id = _input.ReadString(); break;
				case 101: settingsDialog_id = _input.ReadString(); break;
				case 102: shopDialog_id = _input.ReadString(); break;
				case 103: singleLeaderboardDialog_id = _input.ReadString(); break;
				case 104: skipTroopReturnTimeDialog_id = _input.ReadString(); break;
				case 105: spaceBridgeBackground_id = _input.ReadString(); break;
				case 106: spaceBridgeDuplicateRewardsDialog_id = _input.ReadString(); break;
				case 107: spaceshipOverlay_id = _input.ReadString(); break;
				case 108: teamScreenBackground_id = _input.ReadString(); break;
				case 109: techniqueOverlay_id = _input.ReadString(); break;
				case 110: threeDimensionalViewGreyscaleMaterial_id = _input.ReadString(); break;
				case 111: threeDimensionalViewOverrideMaterial_id = _input.ReadString(); break;
				case 112: tooltipOverlayPrefab_id = _input.ReadString(); break;
				case 113: troopDetailDialogPrefab_id = _input.ReadString(); break;
				case 114: troopGridDialog_id = _input.ReadString(); break;
				case 115: troopGridGetMoreItem_id = _input.ReadString(); break;
				case 116: troopGridItem_id = _input.ReadString(); break;
				case 117: troopGridRemoveItem_id = _input.ReadString(); break;
				case 118: troopInfoDialog_id = _input.ReadString(); break;
				case 119: troopLockedDialog_id = _input.ReadString(); break;
				case 120: troopSelectDialog_id = _input.ReadString(); break;
				case 121: troopTargetOverlay_id = _input.ReadString(); break;
				case 122: troopUiAnimator_id = _input.ReadString(); break;
				case 123: troopUnockDialogPrefab_id = _input.ReadString(); break;
				case 124: troopUpgradeDialogPrefab_id = _input.ReadString(); break;
				case 125: troopXpIcon_id = _input.ReadString(); break;
				case 126: upgradeAbilityDialog_id = _input.ReadString(); break;
				case 127: upgradeWeaponDialog_id = _input.ReadString(); break;
				case 128: visitHud_id = _input.ReadString(); break;
				case 129: waitingJoinAllianceDialog_id = _input.ReadString(); break;
				// Floats use ReadFloat and pair with the plain Write calls on keys 130 to 133.
				case 130: bundleHUDRefreshTimeInSeconds = _input.ReadFloat(); break;
				case 131: pointsEventCanvasButtonRefreshInterval = _input.ReadFloat(); break;
				case 132: questNotificationDelay = _input.ReadFloat(); break;
				case 133: resourceAnimation = _input.ReadFloat(); break;
				// ReadIntZ here must stay matched with WriteZ for key 134 in Write.
				case 134: suggestedQuestsPerCategory = _input.ReadIntZ(); break;
				case 135: hideKeyboardInputPreview = _input.ReadBool(); break;
				// ReadObject builds one CanvasHudConfig by type; a present key 136 replaces any
				// object already in the field.
				case 136: canvasHudConfig = (CanvasHudConfig)_input.ReadObject(typeof(CanvasHudConfig)); break;
				case 137: defaultDialogueType_id = _input.ReadString(); break;
				// ReadStrings assigns a new array to the field, so the ids from the data replace
				// the previous ones rather than being added to them.
				case 138: defaultUIFonts_id = _input.ReadStrings(); break;
				case 139: kingdomLeagueIcons_id = _input.ReadStrings(); break;
				// The factory, not the bare BaseAction type, builds each entry of the array.
				case 140: resumeBattleActions = (BaseAction[])_input.ReadObjects(typeof(BaseAction), BaseAction.ReadAndCreate); break;
				case 141: rewardDialogsByType = (RewardDialogByType[])_input.ReadObjects(typeof(RewardDialogByType)); break;
				case 142: statRangeNames = (StatRangeName[])_input.ReadObjects(typeof(StatRangeName)); break;
				case 143: allianceButtonRequirement_id = _input.ReadString(); break;
				case 144: pvpCtaRequirement_id = _input.ReadString(); break;
				case 145: pvpHardLockRequirement_id = _input.ReadString(); break;
				case 146: showQuestRequirement_id = _input.ReadString(); break;
				case 147: lockedTroopMaterial = (FactionPrefab[])_input.ReadObjects(typeof(FactionPrefab)); break;
				case 148: spaceBridgeDialog_id = _input.ReadString(); break;
				// Unknown keys, such as any above 148, are skipped, so data from a larger key set
				// still loads the known fields.
				default: _input.Skip(); break;
			}
		}

		/// <summary>
		/// Writes in key order from 1 to 148. Every key here must match the case that reads it in
		/// ReadKey, and the guards make an empty or zero value indistinguishable from a missing one
		/// on the next read.
		/// </summary>
		public override void Write(ProtoOutput _output) {
			// Strings are written only when non-empty, so a config with few assets set produces
			// only those keys.
			if (!string.IsNullOrEmpty(allianceProfileDialog_id)) _output.Write(1, allianceProfileDialog_id);
			if (!string.IsNullOrEmpty(blacksmithOverlay_id)) _output.Write(2, blacksmithOverlay_id);
			if (!string.IsNullOrEmpty(changeNameDialog_id)) _output.Write(3, changeNameDialog_id);
			if (!string.IsNullOrEmpty(chargeBuildingOverlayUI_id)) _output.Write(4, chargeBuildingOverlayUI_id);
			if (!string.IsNullOrEmpty(chatMessageButtonUI_id)) _output.Write(5, chatMessageButtonUI_id);
			if (!string.IsNullOrEmpty(chatMessageUI_id)) _output.Write(6, chatMessageUI_id);
			if (!string.IsNullOrEmpty(chatRequestJoinUI_id)) _output.Write(7, chatRequestJoinUI_id);
			if (!string.IsNullOrEmpty(contestFinishedDialog_id)) _output.Write(8, contestFinishedDialog_id);
			if (!string.IsNullOrEmpty(deployManaOverlayUI_id)) _output.Write(9, deployManaOverlayUI_id);
			if (!string.IsNullOrEmpty(diamondConfirmDialog_id)) _output.Write(10, diamondConfirmDialog_id);
			if (!string.IsNullOrEmpty(floatingTooltipOverlay_id)) _output.Write(11, floatingTooltipOverlay_id);
			if (!string.IsNullOrEmpty(harvestManaOverlayUI_id)) _output.Write(12, harvestManaOverlayUI_id);
			if (!string.IsNullOrEmpty(highlightArrow_id)) _output.Write(13, highlightArrow_id);
			if (!string.IsNullOrEmpty(manaTargetOverlayUI_id)) _output.Write(14, manaTargetOverlayUI_id);
			if (!string.IsNullOrEmpty(messengerPanel_id)) _output.Write(15, messengerPanel_id);
			if (!string.IsNullOrEmpty(redeemPromoCodeDialog_id)) _output.Write(16, redeemPromoCodeDialog_id);
			if (!string.IsNullOrEmpty(repairingOverlayUI_id)) _output.Write(17, repairingOverlayUI_id);
			if (!string.IsNullOrEmpty(reportOffenceDialog_id)) _output.Write(18, reportOffenceDialog_id);
			if (!string.IsNullOrEmpty(rewardDialog_id)) _output.Write(19, rewardDialog_id);
			if (!string.IsNullOrEmpty(searchAllianceDialog_id)) _output.Write(20, searchAllianceDialog_id);
			if (!string.IsNullOrEmpty(spaceBridgeOverlay_id)) _output.Write(21, spaceBridgeOverlay_id);
			if (!string.IsNullOrEmpty(spaceBridgeReadyPrefab_id)) _output.Write(22, spaceBridgeReadyPrefab_id);
			if (!string.IsNullOrEmpty(statTooltipPrefab_id)) _output.Write(23, statTooltipPrefab_id);
			if (!string.IsNullOrEmpty(timeLimitedBundleDialog_id)) _output.Write(24, timeLimitedBundleDialog_id);
			if (!string.IsNullOrEmpty(timeLimitedBundleShopItem_id)) _output.Write(25, timeLimitedBundleShopItem_id);
			if (!string.IsNullOrEmpty(troopEntranceVisualiser_id)) _output.Write(26, troopEntranceVisualiser_id);
			if (!string.IsNullOrEmpty(troopOutpostOverlayUI_id)) _output.Write(27, troopOutpostOverlayUI_id);
			if (!string.IsNullOrEmpty(troopTechniqueVisualiser_id)) _output.Write(28, troopTechniqueVisualiser_id);
			if (!string.IsNullOrEmpty(troopUpgradedDialog_id)) _output.Write(29, troopUpgradedDialog_id);
			if (!string.IsNullOrEmpty(underconstructionOverlayUI_id)) _output.Write(30, underconstructionOverlayUI_id);
			if (!string.IsNullOrEmpty(upgradeOverlayUI_id)) _output.Write(31, upgradeOverlayUI_id);
			if (!string.IsNullOrEmpty(variantSelectionDialog_id)) _output.Write(32, variantSelectionDialog_id);
			if (!string.IsNullOrEmpty(verifiedAllianceIcon_id)) _output.Write(33, verifiedAllianceIcon_id);
			if (!string.IsNullOrEmpty(chestIcon_id)) _output.Write(34, chestIcon_id);
			if (!string.IsNullOrEmpty(TroopSelectViewPrefab_id)) _output.Write(35, TroopSelectViewPrefab_id);
			if (!string.IsNullOrEmpty(WorkshopPromptPrefab_id)) _output.Write(36, WorkshopPromptPrefab_id);
			if (!string.IsNullOrEmpty(alertToast_id)) _output.Write(37, alertToast_id);
			if (!string.IsNullOrEmpty(allianceHubMenu_id)) _output.Write(38, allianceHubMenu_id);
			if (!string.IsNullOrEmpty(allianceLeaderboardDialog_id)) _output.Write(39, allianceLeaderboardDialog_id);
			if (!string.IsNullOrEmpty(allianceRoleChangeDialog_id)) _output.Write(40, allianceRoleChangeDialog_id);
			if (!string.IsNullOrEmpty(allianceSettingsDialog_id)) _output.Write(41, allianceSettingsDialog_id);
			if (!string.IsNullOrEmpty(battleHud_id)) _output.Write(42, battleHud_id);
			if (!string.IsNullOrEmpty(battleLogDialog_id)) _output.Write(43, battleLogDialog_id);
			if (!string.IsNullOrEmpty(battleResult_id)) _output.Write(44, battleResult_id);
			if (!string.IsNullOrEmpty(battleSelectDialog_id)) _output.Write(45, battleSelectDialog_id);
			if (!string.IsNullOrEmpty(battleStoneRequirementDialog_id)) _output.Write(46, battleStoneRequirementDialog_id);
			if (!string.IsNullOrEmpty(boostSelectorDialog_id)) _output.Write(47, boostSelectorDialog_id);
			if (!string.IsNullOrEmpty(buildingPortraitMaker_id)) _output.Write(48, buildingPortraitMaker_id);
			if (!string.IsNullOrEmpty(canvasHud_id)) _output.Write(49, canvasHud_id);
			if (!string.IsNullOrEmpty(consolidatedRewardDialogPrefab_id)) _output.Write(50, consolidatedRewardDialogPrefab_id);
			if (!string.IsNullOrEmpty(createAllianceDialog_id)) _output.Write(51, createAllianceDialog_id);
			if (!string.IsNullOrEmpty(crystalContentsDialog_id)) _output.Write(52, crystalContentsDialog_id);
			if (!string.IsNullOrEmpty(defaultTooltipPrefab_id)) _output.Write(53, defaultTooltipPrefab_id);
			if (!string.IsNullOrEmpty(demonstrateDragPrefab_id)) _output.Write(54, demonstrateDragPrefab_id);
			if (!string.IsNullOrEmpty(devLoginDialog_id)) _output.Write(55, devLoginDialog_id);
			if (!string.IsNullOrEmpty(dispatchMissionDialog_id)) _output.Write(56, dispatchMissionDialog_id);
			if (!string.IsNullOrEmpty(emailAccessEntryDialog_id)) _output.Write(57, emailAccessEntryDialog_id);
			if (!string.IsNullOrEmpty(faqCategoriesDialog_id)) _output.Write(58, faqCategoriesDialog_id);
			if (!string.IsNullOrEmpty(faqCategoryDialog_id)) _output.Write(59, faqCategoryDialog_id);
			if (!string.IsNullOrEmpty(findAllianceDialog_id)) _output.Write(60, findAllianceDialog_id);
			if (!string.IsNullOrEmpty(harvestOverlayUI_id)) _output.Write(61, harvestOverlayUI_id);
			if (!string.IsNullOrEmpty(hubDialog_id)) _output.Write(62, hubDialog_id);
			if (!string.IsNullOrEmpty(imageResourceRequirementDialog_id)) _output.Write(63, imageResourceRequirementDialog_id);
			if (!string.IsNullOrEmpty(inventoryDialog_id)) _output.Write(64, inventoryDialog_id);
			if (!string.IsNullOrEmpty(joinAllianceDialog_id)) _output.Write(65, joinAllianceDialog_id);
			if (!string.IsNullOrEmpty(kingdomLeagueInactiveDialog_id)) _output.Write(66, kingdomLeagueInactiveDialog_id);
			if (!string.IsNullOrEmpty(kingdomLeagueInprogressDialog_id)) _output.Write(67, kingdomLeagueInprogressDialog_id);
			if (!string.IsNullOrEmpty(kingdomLeaguePostDialog_id)) _output.Write(68, kingdomLeaguePostDialog_id);
			if (!string.IsNullOrEmpty(kingdomLeagueWaitingDialog_id)) _output.Write(69, kingdomLeagueWaitingDialog_id);
			if (!string.IsNullOrEmpty(leaderboardDialog_id)) _output.Write(70, leaderboardDialog_id);
			if (!string.IsNullOrEmpty(messageEntryDialog_id)) _output.Write(71, messageEntryDialog_id);
			if (!string.IsNullOrEmpty(nameYourVillageDialog_id)) _output.Write(72, nameYourVillageDialog_id);
			if (!string.IsNullOrEmpty(negativeClickFeedback_id)) _output.Write(73, negativeClickFeedback_id);
			if (!string.IsNullOrEmpty(newsFeedPrefab_id)) _output.Write(74, newsFeedPrefab_id);
			if (!string.IsNullOrEmpty(notificationsDialog_id)) _output.Write(75, notificationsDialog_id);
			if (!string.IsNullOrEmpty(obstacleOverlay_id)) _output.Write(76, obstacleOverlay_id);
			if (!string.IsNullOrEmpty(outpostTroopSelectorDialog_id)) _output.Write(77, outpostTroopSelectorDialog_id);
			if (!string.IsNullOrEmpty(playerLevelUpDialog_id)) _output.Write(78, playerLevelUpDialog_id);
			if (!string.IsNullOrEmpty(playerProfileDialog_id)) _output.Write(79, playerProfileDialog_id);
			if (!string.IsNullOrEmpty(pointsEventDialog_id)) _output.Write(80, pointsEventDialog_id);
			if (!string.IsNullOrEmpty(pointsEventUpcomingDialog_id)) _output.Write(81, pointsEventUpcomingDialog_id);
			if (!string.IsNullOrEmpty(postBattle_id)) _output.Write(82, postBattle_id);
			if (!string.IsNullOrEmpty(postBattleTroopView_id)) _output.Write(83, postBattleTroopView_id);
			if (!string.IsNullOrEmpty(postBattleXPDialog_id)) _output.Write(84, postBattleXPDialog_id);
			if (!string.IsNullOrEmpty(postEventBattle_id)) _output.Write(85, postEventBattle_id);
			if (!string.IsNullOrEmpty(postWarBattleScreen_id)) _output.Write(86, postWarBattleScreen_id);
			if (!string.IsNullOrEmpty(preBattle_id)) _output.Write(87, preBattle_id);
			if (!string.IsNullOrEmpty(prestigeDialog_id)) _output.Write(88, prestigeDialog_id);
			if (!string.IsNullOrEmpty(profileConflictConfirmDialog_id)) _output.Write(89, profileConflictConfirmDialog_id);
			if (!string.IsNullOrEmpty(profileConflictDialog_id)) _output.Write(90, profileConflictDialog_id);
			if (!string.IsNullOrEmpty(questAvailableItem_id)) _output.Write(91, questAvailableItem_id);
			if (!string.IsNullOrEmpty(raidCompleteDialog_id)) _output.Write(92, raidCompleteDialog_id);
			if (!string.IsNullOrEmpty(raidFailedDialog_id)) _output.Write(93, raidFailedDialog_id);
			if (!string.IsNullOrEmpty(rateGameDialog_id)) _output.Write(94, rateGameDialog_id);
			if (!string.IsNullOrEmpty(recoveryCodeDialog_id)) _output.Write(95, recoveryCodeDialog_id);
			if (!string.IsNullOrEmpty(replayAttackedHud_id)) _output.Write(96, replayAttackedHud_id);
			if (!string.IsNullOrEmpty(replayHud_id)) _output.Write(97, replayHud_id);
			if (!string.IsNullOrEmpty(requirementStatusDialog_id)) _output.Write(98, requirementStatusDialog_id);
			if (!string.IsNullOrEmpty(roleMemberSelectList_id)) _output.Write(99, roleMemberSelectList_id);
			if (!string.IsNullOrEmpty(rolesDialog_id)) _output.Write(100, rolesDialog_id);
			if (!string.IsNullOrEmpty(settingsDialog_id)) _output.Write(101, settingsDialog_id);
			if (!string.IsNullOrEmpty(shopDialog_id)) _output.Write(102, shopDialog_id);
			if (!string.IsNullOrEmpty(singleLeaderboardDialog_id)) _output.Write(103, singleLeaderboardDialog_id);
			if (!string.IsNullOrEmpty(skipTroopReturnTimeDialog_id)) _output.Write(104, skipTroopReturnTimeDialog_id);
			if (!string.IsNullOrEmpty(spaceBridgeBackground_id)) _output.Write(105, spaceBridgeBackground_id);
			if (!string.IsNullOrEmpty(spaceBridgeDuplicateRewardsDialog_id)) _output.Write(106, spaceBridgeDuplicateRewardsDialog_id);
			if (!string.IsNullOrEmpty(spaceshipOverlay_id)) _output.Write(107, spaceshipOverlay_id);
			if (!string.IsNullOrEmpty(teamScreenBackground_id)) _output.Write(108, teamScreenBackground_id);
			if (!string.IsNullOrEmpty(techniqueOverlay_id)) _output.Write(109, techniqueOverlay_id);
			if (!string.IsNullOrEmpty(threeDimensionalViewGreyscaleMaterial_id)) _output.Write(110, threeDimensionalViewGreyscaleMaterial_id);
			if (!string.IsNullOrEmpty(threeDimensionalViewOverrideMaterial_id)) _output.Write(111, threeDimensionalViewOverrideMaterial_id);
			if (!string.IsNullOrEmpty(tooltipOverlayPrefab_id)) _output.Write(112, tooltipOverlayPrefab_id);
			if (!string.IsNullOrEmpty(troopDetailDialogPrefab_id)) _output.Write(113, troopDetailDialogPrefab_id);
			if (!string.IsNullOrEmpty(troopGridDialog_id)) _output.Write(114, troopGridDialog_id);
			if (!string.IsNullOrEmpty(troopGridGetMoreItem_id)) _output.Write(115, troopGridGetMoreItem_id);
			if (!string.IsNullOrEmpty(troopGridItem_id)) _output.Write(116, troopGridItem_id);
			if (!string.IsNullOrEmpty(troopGridRemoveItem_id)) _output.Write(117, troopGridRemoveItem_id);
			if (!string.IsNullOrEmpty(troopInfoDialog_id)) _output.Write(118, troopInfoDialog_id);
			if (!string.IsNullOrEmpty(troopLockedDialog_id)) _output.Write(119, troopLockedDialog_id);
			if (!string.IsNullOrEmpty(troopSelectDialog_id)) _output.Write(120, troopSelectDialog_id);
			if (!string.IsNullOrEmpty(troopTargetOverlay_id)) _output.Write(121, troopTargetOverlay_id);
			if (!string.IsNullOrEmpty(troopUiAnimator_id)) _output.Write(122, troopUiAnimator_id);
			if (!string.IsNullOrEmpty(troopUnockDialogPrefab_id)) _output.Write(123, troopUnockDialogPrefab_id);
			if (!string.IsNullOrEmpty(troopUpgradeDialogPrefab_id)) _output.Write(124, troopUpgradeDialogPrefab_id);
			if (!string.IsNullOrEmpty(troopXpIcon_id)) _output.Write(125, troopXpIcon_id);
			if (!string.IsNullOrEmpty(upgradeAbilityDialog_id)) _output.Write(126, upgradeAbilityDialog_id);
			if (!string.IsNullOrEmpty(upgradeWeaponDialog_id)) _output.Write(127, upgradeWeaponDialog_id);
			if (!string.IsNullOrEmpty(visitHud_id)) _output.Write(128, visitHud_id);
			if (!string.IsNullOrEmpty(waitingJoinAllianceDialog_id)) _output.Write(129, waitingJoinAllianceDialog_id);
			// A float that is exactly 0 is skipped; a value such as 0.25 is written.
			if (bundleHUDRefreshTimeInSeconds != 0) _output.Write(130, bundleHUDRefreshTimeInSeconds);
			if (pointsEventCanvasButtonRefreshInterval != 0) _output.Write(131, pointsEventCanvasButtonRefreshInterval);
			if (questNotificationDelay != 0) _output.Write(132, questNotificationDelay);
			if (resourceAnimation != 0) _output.Write(133, resourceAnimation);
			// WriteZ pairs with ReadIntZ for key 134.
			if (suggestedQuestsPerCategory != 0) _output.WriteZ(134, suggestedQuestsPerCategory);
			// Only a true flag is written.
			if (hideKeyboardInputPreview) _output.Write(135, hideKeyboardInputPreview);
			if (canvasHudConfig != null) _output.Write(136, canvasHudConfig);
			if (!string.IsNullOrEmpty(defaultDialogueType_id)) _output.Write(137, defaultDialogueType_id);
			// These two id arrays are written with no guard, even when empty.
			_output.Write(138, defaultUIFonts_id);
			_output.Write(139, kingdomLeagueIcons_id);
			// Object arrays are checked only against null; an empty array is still passed to
			// Write.
			if (resumeBattleActions != null) _output.Write(140, resumeBattleActions);
			if (rewardDialogsByType != null) _output.Write(141, rewardDialogsByType);
			if (statRangeNames != null) _output.Write(142, statRangeNames);
			if (!string.IsNullOrEmpty(allianceButtonRequirement_id)) _output.Write(143, allianceButtonRequirement_id);
			if (!string.IsNullOrEmpty(pvpCtaRequirement_id)) _output.Write(144, pvpCtaRequirement_id);
			if (!string.IsNullOrEmpty(pvpHardLockRequirement_id)) _output.Write(145, pvpHardLockRequirement_id);
			if (!string.IsNullOrEmpty(showQuestRequirement_id)) _output.Write(146, showQuestRequirement_id);
			if (lockedTroopMaterial != null) _output.Write(147, lockedTroopMaterial);
			// Key 148 is written last, after the requirement ids and lockedTroopMaterial.
			if (!string.IsNullOrEmpty(spaceBridgeDialog_id)) _output.Write(148, spaceBridgeDialog_id);
		}
	}
}
