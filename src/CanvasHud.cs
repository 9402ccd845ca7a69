/*
 * Drives the home-canvas HUD. Awake sets up the debug and feature-flagged buttons and spawns the
 * player HUD under CanvasUI. Start hooks the sibling WorldEditorUI, spawns the optional context
 * menu, sets up rooster badge formulas and queues first-run prompts. UpdateUIModeView picks the
 * visible layer from two inputs, the editor's edit mode and whether the CanvasTroopHud has a troop
 * selected, and runs again on edit-mode and selection changes. Dialogs hide the whole HUD through
 * HideOnDialog, and an open context menu hides the bottom and top bars.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf;

[RequireComponent (typeof (WorldEditorUI))]
public class CanvasHud : BaseHudUi {
	/// <summary>
	/// Assigned in Start, so UpdateUIModeView, HideEditMode and the context-menu handler all need
	/// Start to have run before they are called.
	/// </summary>
	private WorldEditorUI Editor;

	
	/// <summary>
	/// Optional; when unset PlayerHud stays null, and the toaster properties, SpawnNotification and
	/// the Escape override, which all forward to PlayerHud, cannot be used.
	/// </summary>
	[SerializeField]
	PlayerHud playerHudPrefab;


	/// <summary>
	/// UpdateUIModeView activates at most one of these three roots: troop mode wins over edit mode,
	/// and CanvasUI shows only when neither applies.
	/// </summary>
	public GameObject CanvasUI;
	public GameObject EditModeUI;
	public GameObject TroopModeUI;

	/// <summary>
	/// Both are hidden while the context menu is open; Bottom is also hidden for the battle-button
	/// delay.
	/// </summary>
	public GameObject Bottom;
	public GameObject TopLeft;

	public ButtonSymbol BattleSelfButton;
	public ButtonSymbol DebugLeaderboardButton;

	public Toast QuestNotificationPrefab;
	public Toast GenericNotificationPrefab;

	public CanvasContextMenu ContextMenuPrefab;
	
	/// <summary>
	/// Set in Start only when ContextMenuPrefab is assigned, otherwise null, which is why every use
	/// checks it first.
	/// </summary>
	public CanvasContextMenu ContextMenu {
		get;
		private set;
	}

	public PlayerHud PlayerHud { get; private set; }

	/// <summary>
	/// Resolved from TileWorld.Primary on each access rather than cached.
	/// </summary>
	public TileWorld World { get { return TileWorld.Primary; } }

	/// <summary>
	/// Badge counters: the first four get a count formula in SetUpRoosters, BattleRooster is set up
	/// through RoosterUtils, and all five are refreshed on enable and on edit-mode changes.
	/// </summary>
	public RoosterSymbol ShopRooster;
	public RoosterSymbol LogRooster;
	public RoosterSymbol KingdomRooster;
	public RoosterSymbol BattleRooster;
	public RoosterSymbol TeamRooster;

	public GameObject FeedbackButton;
	public GameObject AllianceButton;

	public void Awake () {
		if (BattleSelfButton != null) {
			// The self-battle button needs both a debug or editor build and
			// DeviceSettings.DebugAllowed; any other case hides it.
			if (Debug.isDebugBuild || Application.isEditor) {
				if (DeviceSettings.DebugAllowed) {
					BattleSelfButton.gameObject.SetActive (true);
					BattleSelfButton.Enable ();
					BattleSelfButton.OnClick += BattleSelfClicked;
				} else {
					BattleSelfButton.gameObject.SetActive (false);
				}
			} else {
				BattleSelfButton.gameObject.SetActive (false);
			}
		}

		if (DebugLeaderboardButton != null) {
			if (ClientFeatureFlags.IsFeatureEnabled (ClientFeatureFlags.ClientFeatureType.Leaderboard)) {
				DebugLeaderboardButton.gameObject.SetActive (true);
				DebugLeaderboardButton.Enable ();
				// ResetOnClick swaps out any handler wired on the prefab, so this button only
				// opens Rankings.
				DebugLeaderboardButton.ResetOnClick ((ButtonSymbol but) => Rankings ());
			} else {
				DebugLeaderboardButton.gameObject.SetActive (false);
			}
		}

		if (playerHudPrefab){
			// Parenting under CanvasUI means the player HUD is deactivated along with CanvasUI
			// whenever edit or troop mode takes over.
			PlayerHud = NGUITools.AddChild (CanvasUI, playerHudPrefab.gameObject).GetComponent<PlayerHud>();
			// Routes Escape through this HUD so the side bar and context menu close before the
			// player HUD's own action runs.
			PlayerHud.EscKeyHandleOverride = EscKeyHandleOverride;
			// Adds the player HUD's anchors to the inherited screenAnchors list.
			if(PlayerHud.ScreenAnchors != null) screenAnchors.AddRange(PlayerHud.ScreenAnchors);
		}

		if (FeedbackButton != null) {
			FeedbackButton.SetActive(ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.FeedbackButton));
		}

		// A static event, so it is removed again in OnDestroy to release this instance.
		AnnounceWarStartedDialog.Display += this.HideEditMode;
	}
	
	// Use this for initialization
	public void Start () {
		UserProfile profile = Session.Instance.Profile;

		// HideOnDialog is added at runtime and reports dialog open and close to
		// HandleOnDialogOpen.
		HideOnDialog hider = gameObject.AddComponent<HideOnDialog>();
		hider.CustomHandler = HandleOnDialogOpen;

		// editor
		Editor = GetComponent<WorldEditorUI>();
		Editor.EditModeChanged += HandleEditModeChanged;

		if (ContextMenuPrefab) {
			// Falls back to this object when CanvasUI is unset; under CanvasUI the menu is hidden
			// together with it in edit or troop mode.
			ContextMenu = NGUITools.AddChild (CanvasUI ? CanvasUI : gameObject, ContextMenuPrefab.gameObject).GetComponent<CanvasContextMenu>();
			ContextMenu.OpenStateChanged += HandleContextMenuStateChanged;
		}

		// Runs after Editor and ContextMenu are set, since UpdateUIModeView reads Editor.EditMode.
		UpdateUIModeView ();

		// The naming prompt is queued rather than shown, so it runs once the session's non-battle
		// queue is popped, as LateUpdate does.
		if (string.IsNullOrEmpty(profile.Name) && profile.profileExtraTo.nameChangesAvailable > 0) {
			Session.Instance.Queues.QueueNonBattle (
				()=>NamePlayerDialog.Show (),
				index:null,
				priority:SessionCallbackQueues.NonBattlePriority.Standard);
		}
		
		SetUpRoosters();

		if(ProfileConflictDialog.ShouldShowConflicts()) {
			ProfileConflictDialog.Show();
		}
		
		Analytics.RewardForAttributionIfAvailable();

		WolfSocial.DeepLinkingCheck();

		// Gives the troop handler its back-reference to this HUD, which it needs to change the
		// mode view and close the context menu.
		if (troopTapHandler != null) {
			troopTapHandler.Init(this);
		}

		// With alliances disabled, the alliance button and the kingdom rooster are both hidden.
		if (ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.DisableAlliances)) {
			if (AllianceButton != null) {
				AllianceButton.SetActive(false);
			}

			if (KingdomRooster != null) {
				KingdomRooster.gameObject.SetActive(false);
			}
		}

		PrestigeStatus.CheckForPrestigeAndShow();

		// opt in to events
		WorldView.Current.Grid.AddEvents();
	}

	/// <summary>
	/// Adds the overlay only when the prefab resolved through the config fallback.
	/// </summary>
	private void SpawnSpaceshipOverlay(){
		var prefab = ResourceLoader.Instance.LoadWithFallback((config) => config.uiConfig.spaceshipOverlay);
		if (prefab) {
			WorldView.Current.AddOverlayUiPrefab<HarvestBuildingOverlay>(prefab);
		}
	}
	
	/// <summary>
	/// Escape closes the innermost layer first: the side bar, then the context menu, and only then
	/// the player HUD's own action. ContextMenu may be null here, since its prefab is optional.
	/// </summary>
	private void EscKeyHandleOverride() {
		if (SideBar.Current != null && SideBar.Current.Opened) {
			SideBar.Current.Close ();
		} else if (ContextMenu != null && ContextMenu.Opened) {
			ContextMenu.Close ();
		} else {
			PlayerHud.PerformEscKeyAction();
		}
	}

	/// <summary>
	/// While chat is open the world editor stops accepting selections.
	/// </summary>
	void ChatOpenedCloseChanged(bool opened) {
		if (Editor != null) {
			Editor.Selectable = !opened;
		}
	}

	/// <summary>
	/// Tracks whether this HUD has added the "Not_HomeCanvas" sound preset, so OnEnable and
	/// OnDisable each remove or add it only once.
	/// </summary>
	public bool PresetActive = false;

	private void OnEnable() {
		if(PresetActive) {
			Sound.RemovePreset("Not_HomeCanvas");
			PresetActive = false;
		}

		Sound.SwitchMusic (Sound.Music.Canvas);

		RefreshRoosters();

		FactionUtils.StartAmbiance();
	}
	
	private void OnDisable () {
		// Uses CloseInstantly rather than Close, so the menu is shut when the HUD goes inactive.
		if (ContextIsOpen () && ContextMenu != null) {
			ContextMenu.CloseInstantly();
		}

		if(!PresetActive) {
			Sound.AddPreset("Not_HomeCanvas");
			PresetActive = true;
		}

		FactionUtils.StopAmbiance();
	}

	private void HandleOnDialogOpen (bool opened){
		// Unity's destroyed-object check; the handler can still be called after this component is
		// gone.
		if (!this) {
			return;
		}

		if (opened) {
			gameObject.SetActive(false);
		} else {
			// On close, the HUD is only restored when the world view is present and visible.
			if (WorldView.Current && WorldView.Current.Visible) {
				gameObject.SetActive(true);	
			}
		}

		// Both opening and closing a dialog close an open context menu.
		if (ContextIsOpen () && ContextMenu != null) {
			ContextMenu.Close();
		}
	}
	
	// Update is called once per frame
	protected void LateUpdate () {
		// Tries the non-battle queue first and only then the canvas queue, and sets the inherited
		// VisiblityAnimation to 1 whenever either popped something.
		if(Session.Exists) {

			var popped = Session.Instance.Queues.PopNonBattleQueue ();
			
			if (!popped) {
				popped = Session.Instance.Queues.PopCanvasQueue(this);
			}

			if (popped) {
				VisiblityAnimation = 1;
			}
		}
	}

	/// <summary>
	/// These members forward to PlayerHud and need it to have been spawned in Awake.
	/// </summary>
	public ToastStacker NotificationsToaster
	{
		get {
			return PlayerHud.NotificationsToaster;
		}
	}

	public ToastStacker DispatchMissionToaster
	{
		get {
			return PlayerHud.DispatchMissionToaster;
		}
	}

	public Toast SpawnNotification() {
		return PlayerHud.SpawnNotification();
	}

	public Toast SpawnNotification(Toast notificationPrefab, float delay = 0f) {
		return PlayerHud.SpawnNotification(notificationPrefab, delay);
	}

	void HandleEditModeChanged () {
		UpdateUIModeView ();
		RefreshRoosters();
	}

	void HandleContextMenuStateChanged (bool opened) {
		// Bottom is always toggled; the top parts are toggled only when a player HUD exists, and
		// the side bar stays locked after the menu closes if edit mode is still on.
		GameObjectUtils.SetActiveIfExists (Bottom, !opened);
		if (PlayerHud) {
			GameObjectUtils.SetActiveIfExists (TopLeft, !opened);
			GameObjectUtils.SetActiveIfExists (PlayerHud.TopLeft, !opened);
			GameObjectUtils.SetActiveIfExists (PlayerHud.TopCenter, !opened);

			if (SideBar.Current) {
				SideBar.Current.SetLock (opened || Editor.EditMode);
			}
		}
	}

	public void UpdateUIModeView () {
		// show troop ui if a troop is selected
		bool troopSelected = troopTapHandler != null && troopTapHandler.IsTroopSelected ();

		// disable when in edit mode
		bool editMode = Editor.EditMode;
		if (SideBar.Current) {
			// Locks the side bar when edit mode is on or a troop is selected.
			SideBar.Current.SetLock (editMode ? true : troopSelected);
		}

		// Example: edit mode with a troop selected gives TroopModeUI on, CanvasUI and EditModeUI
		// off; edit mode alone gives EditModeUI only.
		GameObjectUtils.SetActiveIfExists (TroopModeUI, troopSelected);
		GameObjectUtils.SetActiveIfExists (CanvasUI, !editMode && !troopSelected);
		GameObjectUtils.SetActiveIfExists (EditModeUI,  editMode && !troopSelected);
	}

	public static GameObject LoadPrefab () {
		// The as-cast yields null if the loaded asset is not a GameObject.
		return ResourceLoader.Instance.Load (Config.Shared.uiConfig.canvasHud) as GameObject;
	}

	public static CanvasHud Load () {
		return RootUI.AddPrefab<CanvasHud>(LoadPrefab());
	}

	// EDITOR MODE
	public void StartEditModeClicked () {
		Editor.GetWorldEditor ().StartEditMode (null);
	}

	public void BattleClicked () {
		// The building scan only runs when an unwrap action is configured; the lambda returns
		// false at the first building whose work can be finished.
		bool hasStuffToFinish = false;
		if(Config.Globals.battleBtnNeedsUnwrapAction != null && Config.Globals.battleBtnNeedsUnwrapAction.Length > 0){
			World.Entities.ForEachTargetableBuilding((EntityBuilding building) => {
				if(building.WorkInProgress){
					if(building.CanFinishWork()){
						hasStuffToFinish = true;
						return false;
					}
				}
				return true;
			});
		}

		// Unwrap stuff if you click the battle button.
		if(hasStuffToFinish){
			// When work can be finished, the unwrap action runs instead of the battle flow.
			Session.Instance.Actions.Run(Config.Globals.battleBtnNeedsUnwrapAction);
		}else{
			// Every entity with a shuttle template is sent off for battle before the select dialog
			// appears.
			if (GameFeatures.Instance.CanvasShuttles_BattleDeparture) {
				List<TileEntity> shuttles = World.Entities.Entities.FindAll(e => e.ShuttleTemplate != null);
				if(shuttles != null ) {
					foreach (TileEntity shuttle in shuttles) {
						ShuttleNavigation nav = shuttle.FindComponent<ShuttleNavigation>();
						nav.SetState(ShuttleNavigation.State.LeavingForBattle);
					}
				}
			}
			FactionUtils.PostSoundEvent("battle_button",true);
			BattleSelectDialog.ShowAfterDelay(GameFeatures.Instance.CanvasShuttles_BattleButtonDelay);
			if (Bottom != null && GameFeatures.Instance.CanvasShuttles_BattleButtonDelay > 0f) {
				Bottom.SetActive(false);
				// Started on the session, so the coroutine keeps running if this HUD is
				// deactivated, for example by HideOnDialog once the battle dialog opens.
				Session.Instance.StartCoroutine(SetBottomActiveAfterDelay());
			}
			if (GameFeatures.Instance.CanvasShuttles_BattleDeparture) Session.Instance.StartCoroutine(LandAfterDelay());
		}

	}

	private IEnumerator SetBottomActiveAfterDelay() {
		// Waits 0.1 s longer than the dialog delay before bringing Bottom back.
		yield return new WaitForSeconds(GameFeatures.Instance.CanvasShuttles_BattleButtonDelay + 0.1f);
		if ( Bottom != null) {
			Bottom.SetActive(true);
		} 
	}

	private IEnumerator LandAfterDelay() {
		// After the same delay the dialog uses, every shuttle is switched to returning from
		// battle.
		yield return new WaitForSeconds(GameFeatures.Instance.CanvasShuttles_BattleButtonDelay);
		if (World != null) {
			List<TileEntity> shuttles = World.Entities.Entities.FindAll(e => e.ShuttleTemplate != null);
			if( shuttles != null ) {
				foreach (TileEntity shuttle in shuttles) {
					ShuttleNavigation nav = shuttle.FindComponent<ShuttleNavigation>();
					nav.SetState(ShuttleNavigation.State.ReturningFromBattle);
				}
			}
		}
	}
	
	public void BattleLogClicked () {
		BattleLogDialog.Show(false);
	}

	public void Rankings () {
		SingleLeaderboardDialog dialog = SingleLeaderboardDialog.Show ();
		dialog.Setup (LeaderboardType.PlayerHonour);
	}
	
	public void OpenHub (){
		HubDialog.Show();
	}

	public void NotificationClicked () {
		BattleLogDialog.Show(false);
	}

	public void PlayerIconClicked () {
		// Falls back to the avatar or flag creator when no profile dialog was returned.
		PlayerProfileDialog profileDialog = PlayerProfileDialog.Show(Session.Instance.Profile);
		
		if(profileDialog == null){
			AvatarDialog.ShowAvatarOrLegacyFlagCreator();
		}
	}

	public void HubClicked () {
		// Does nothing when there is no personal tournament.
		var ourPersonalContest = Session.Instance.Contests.PersonalTournament;
		if(ourPersonalContest != null) {
			ourPersonalContest.ShowMainDialog();
		}
	}

	public void BattleSelfClicked (ButtonSymbol button) {
		// The button is disabled before starting, so a repeat click cannot start a second battle.
		button.Enabled = false;
		BattleSelfStart ();
	}
	
	/// <summary>
	/// Builds a debug battle setup against the player's own profile, with no intro, and applies the
	/// configured prototype only when one exists.
	/// </summary>
	public static void BattleSelfStart(){
		UserProfile profile = Session.Instance.Profile;

		// create a simple battle setup
		BattleWorldSetup worldSetup = comms.AttackPlayerCommand.CreateDebugBattleSetup (profile, false, null);
		worldSetup.PopulateRewardsForBattleZone ();
		worldSetup.BattleIntro = false;

		var spawnProto = Config.Shared.globals.fightSelfPrototypeConfig;
		if (spawnProto != null) {
			Debug.Log ("Loading prototype config " + spawnProto.id);
			worldSetup.SetPrototype (spawnProto);
		}

		Session.Instance.Scenes.GoToWorldSetup (worldSetup);
	}

	public void OpenShop () {
		ShopDialog.Show ();
	}

	public void OpenAlliance () {
		// Waits 0.2 s before switching to the alliance menu; the coroutine runs on this component.
		StartCoroutine (DelayButton (delegate {Session.Instance.Scenes.GoToAllianceMenu();}));
	}

	private IEnumerator DelayButton (Action callback) {
		yield return new WaitForSeconds (0.2f);
		callback();
	}

	/**** updating roosters ***/
	private void RefreshRoosters(){
		RefreshRooster (KingdomRooster);
		RefreshRooster (LogRooster);
		RefreshRooster (ShopRooster);
		RefreshRooster (BattleRooster);
		RefreshRooster (TeamRooster);
	}

	private void RefreshRooster (RoosterSymbol rooster) {
		if (rooster != null) {
			rooster.Refresh ();
		}
	}

	private void SetUpRoosters () {
		SetUpRooster (KingdomRooster, IsKingdomLeagueActiveAndUnseen);
		SetUpRooster (LogRooster, GetLogRoosterCount);
		SetUpRooster (ShopRooster, GetShopRoosterCount);
		SetUpRooster (TeamRooster, GetTeamRoosterCount);
		RoosterUtils.SetBattleStoneRooster (BattleRooster);
	}

	/// <summary>
	/// Always returns 0, so the team badge shows no count.
	/// </summary>
	private int GetTeamRoosterCount () {
		return 0;
	}

	private void SetUpRooster (RoosterSymbol rooster, RoosterDelegate formula) {
		if (rooster != null) {
			rooster.SetRoosterFormula (formula);
		}
	}

	/// <summary>
	/// Returns an int to fit the rooster formula; 0 when the session, contests or kingdom league
	/// are missing.
	/// </summary>
	private int IsKingdomLeagueActiveAndUnseen () {
		if (Session.Exists && Session.Instance.Contests != null && Session.Instance.Contests.KingdomLeague != null) {
			return Session.Instance.Contests.KingdomLeague.IsKingdomLeagueActiveAndUnseen ();
		}
		return 0;
	}

	/// <summary>
	/// Counts recent defences that have replay inputs and no campaign id and are newer than the
	/// last log view; e.g. last view at T ms and defences at T-5, T+1 and T+9 give 2.
	/// </summary>
	private int GetLogRoosterCount () {
		UserProfile			prof		= Session.Instance.Profile;
		List<BattleResultTO>	defences	= prof.Records.RecentDefences;
		
		// exclude non replay or quest battles
		defences = defences.FindAll((BattleResultTO b) => {
			return (b.replay != null) &&
				(b.replay.inputs != null) &&
					(b.replay.inputs.Length > 0) &&
					(string.IsNullOrEmpty (b.campaignId));
		});

		int numChanges = 0;
		DateTime lastShownTime = Session.Instance.Profile.RoosterData.GetRoosterValueAsTime(RoosterType.LogViewTime);
		
		long timestamp = DateUtils.DateTimeToUnixMSTimestamp (lastShownTime);
		foreach (BattleResultTO b in defences) {
			// Both values are Unix milliseconds; a defence at exactly the view time is not
			// counted.
			if ((long)b.timestamp > timestamp) {
				numChanges++;
			}
		}
		
		return numChanges;
	}

	private int GetShopRoosterCount () {
		// Sums the per-category counts over every configured shop category.
		ShopCategory[] categories = Config.Shared.shopCategories;
		int shopAvailableCounts = 0;
		foreach (ShopCategory category in categories) {
			shopAvailableCounts += ConfigUtils.GetRoosterCountForShopCategory (category);
		}
		
		return shopAvailableCounts;
	}

	/// <summary>
	/// Opens the team screen, pans to the configured spaceship point, and queues one uniquely named
	/// canvas callback that soft-pans back to the earlier ground x/z position.
	/// </summary>
	public void ShowSpaceShip () {
		TroopSelectorDialog.ShowTeamScreen ();

		// pan to spaceship region
		if (WorldView.Current != null && WorldView.Current.Camera != null && GameFeatures.Instance.Camera_SpaceShipPanEnabled) {
			Vector3 prevPos = WorldView.Current.Camera.GetCameraCenterInGround ();
			Vector2f shipCenter = Config.Shared.uiConfig.canvasHudConfig.spaceshipButton;
			WorldView.Current.Camera.PanToPosition (shipCenter.x, shipCenter.y, -1f, -1f);
			Session.Instance.Queues.QueueCanvasUnique ((CanvasHud a) => {
				WorldView.Current.Camera.SoftPanToPosition (prevPos.x, prevPos.z, GameFeatures.Instance.Camera_SpaceShipPanReturnTime);
				// reset zoom
				float prevHeight = WorldView.Current.Camera.CameraHeight;
				// Zoom snaps to minZoom and then animates back up to the earlier height over the
				// same return time.
				WorldView.Current.Camera.CameraHeight = WorldView.Current.Camera.minZoom;
				WorldView.Current.Camera.AnimateCameraHeight (prevHeight, GameFeatures.Instance.Camera_SpaceShipPanReturnTime);
			}, "ShowSpaceShip", SessionCallbackQueues.CanvasPriority.Standard);
		}
	}

	/// <summary>
	/// Counts an open sub-context as open even if the main menu reports closed.
	/// </summary>
	public bool ContextIsOpen () {
		return ContextMenu != null && (ContextMenu.Opened || ContextMenu.IsSubContextOpen());
	}

	public void OnDestroy () {
		AnnounceWarStartedDialog.Display -= this.HideEditMode;
	}

	/// Feedback Button code

	public void FeedbackClicked () {
		ContactUsDialog.Show ();
	}

	/// Push back from edit mode

	public void HideEditMode () {
		// Also invoked through the war-start dialog event subscribed in Awake.
		Editor.CancelEditMode ();
	}

	public void CloseContext () {
		if (ContextMenu != null && ContextMenu.Opened) {
			ContextMenu.Close ();
		}
	}

	/// <summary>
	/// Recomputes the view only while the troop UI is active, which keeps the per-frame call from
	/// CanvasTroopHud cheap.
	/// </summary>
	public void EnsureTroopUiIsHidden () {
		if(TroopModeUI != null && TroopModeUI.activeSelf){
			UpdateUIModeView();
		}
	}

	/// <summary>
	/// Optional; when unset, no troop is ever considered selected.
	/// </summary>
	[SerializeField] private CanvasTroopHud troopTapHandler;

}
