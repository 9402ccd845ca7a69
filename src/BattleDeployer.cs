/*
 * Turns taps on the battlefield and clicks on the deploy bar into deployments of troops, troop
 * techniques and a boost. Start subscribes to the director's stage, class-filter and castle events
 * and builds the buttons; Update rebuilds invalidated bars, refreshes tips, checks which
 * techniques are ready and turns a short press-and-release into one action. A tap is tried in a
 * fixed order: select a ready technique troop near the tap point, cast the selected troop's
 * technique, deploy from the selected troop button, deploy the boost, and otherwise show brief
 * negative feedback. The selected troop button, the selected technique troop and the target-mode
 * overlays are shared state kept in step by these methods.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using com.torvinex.wolf.config;

/// <summary>
/// Populates and handles the buttons in the deploy bar, and deploys troops, techniques and boosts into the world.
/// The buttons are set up in the unity scene and store the troop they deploy, so that when the user
/// selects one to deploy, we know what to create.
/// </summary>
public class BattleDeployer : WorldDependent
{
	public BattleManaBar ManaBar;

	/// <summary>
	/// Matched by index to the shuttle's troop list in BuildTroopButtons; buttons past the end of
	/// that list are hidden.
	/// </summary>
	public List<DeployTroopButton> DeployTroopButtons;
	/// <summary>
	/// Matched by the same index as the troop buttons, but shown only for troops whose template has
	/// a technique.
	/// </summary>
	public List<DeployTechniqueButton> DeployTechniqueButtons;

	public TechniqueInfoTip TechniqueInfoTip;
	public TechniqueInfoTip TroopInfoTip;

	public GameObject SelectBoostContainer;
	public GameObject DeployBoostContainer;
	public DeployBoostButton DeployBoostButton;

	public GameObject DeployTip;
	public GameObject TargetTip;

	public BooleanSwitcher BattleInProgressSwitcher;

	private BattleDirector director;
	private bool hasDeployedSomething;

	/// <summary>
	/// Index into the attacker's available boosts; RefreshBoostButton wraps it when NextBoost or
	/// PrevBoost push it out of range.
	/// </summary>
	private int selectedBoostIndex;
	public GameObject ChangeTroopButton;

	public TechniqueTapController techniqueTapController;

	[SerializeField]
	private GameObject DeployModeOverlay;

	[SerializeField]
	private GameObject TargetModeOverlay;

	private bool targetModeEnabled;

	/// <summary>
	/// Reset to zero on every troop deploy, so CheckAbilities holds back the "abilities ready"
	/// sound for two seconds after one.
	/// </summary>
	private float timeSinceAbilitiesVoice;

	/// <summary>
	/// Both start true, so the first Update rebuilds the mana bar and the troop buttons again after
	/// Start has built them.
	/// </summary>
	private bool spellBarInvalidated = true;
	private bool troopBarInvalidated = true;

	/// <summary>
	/// An entry is set to null rather than removed once its view is told it was deployed or
	/// cancelled, so a second RemoveDeployVFX call for the same button does nothing.
	/// </summary>
	private Dictionary<BattleDeployButton, DeployRadiusView> deployVFX = new Dictionary<BattleDeployButton , DeployRadiusView>();

	/// <summary>
	/// Lives for 0.3 seconds after a failed tap; Update counts negativeClickTime down and destroys
	/// it. The prefab is loaded once and then cached in negativeClickPrefab.
	/// </summary>
	private GameObject negativeClickFeedback;
	private float negativeClickTime;

	private UnityEngine.Object negativeClickPrefab;

	
	/// <summary>
	/// Track one press: set when the button goes down off the UI, read and cleared when it comes
	/// up.
	/// </summary>
	private float mouseDownTime;
	private bool pressing;
	private Vector3 mouseDownPosition;

	/// <summary>
	/// Count of technique buttons whose ability was ready last frame, kept so CheckAbilities can
	/// spot the change from zero to some.
	/// </summary>
	private int abilitiesReady;

	 
	void Start()
	{
		// The director is needed by CanSelectButton, UpdateSelectedTroopTechnique and Update, so
		// it must be found before the buttons are built.
		director = World.FindComponent<BattleDirector>();
		director.StageChanged += HandleStageChanged;
		director.OnDeployableClassIdsSet += OnClassIdsSet;
		director.OnCastleDestroyed += CastleDestroyed;
		
		hasDeployedSomething = false;

		if(WorldView.Current)
		{
			WorldView.Current.Camera.IsDraggableHandle = IsoCameraDraggable;
		}

		// Applies the current stage once now, since the event fires only on later changes; this
		// sets which click handler the boost button uses.
		HandleStageChanged(director.Stage);

		BuildTroopButtons();
		BuildBoostButton();

		if(ManaBar)
		{
			ManaBar.Populate(World);
		}

		if (ChangeTroopButton != null)
		{
			if (GameFeatures.Instance.Debug_ChangeTroopsInBattle)
			{
				ChangeTroopButton.SetActive(true);
			}
			else
			{
				ChangeTroopButton.SetActive(false);
			}
		}

		GameObjectUtils.SetActiveIfExists(TargetModeOverlay, false);
		// Starts in deploy mode; UpdateSelectedTroopTechnique switches the overlays only when
		// target mode actually changes.
		GameObjectUtils.SetActiveIfExists(DeployModeOverlay, true);
	}

	private void CastleDestroyed()
	{
		// Passing null leaves target mode and tells the director no spell is being dragged.
		UpdateSelectedTroopTechnique(null);
		WorldView.Current.RemoveAllTickRateMultipliers();
	}


	void Update()
	{

		if (spellBarInvalidated)
		{
			BuildSpellBar();
		}

		if (troopBarInvalidated)
		{
			BuildTroopButtons();
		}

		// Without a director the cached flag is kept, so the tip state does not change.
		bool hasDeployed = (director == null) ? hasDeployedSomething : director.HasDeployedTroops();
		if (hasDeployed != hasDeployedSomething)
		{
			hasDeployedSomething = hasDeployed;
			if (hasDeployedSomething)
			{
				GameObjectUtils.SetActiveIfExists(DeployTip, false);
			}
		}
		if (!hasDeployed)
		{
			if (Session.Exists && Session.Instance.Prompts != null)
			{
                // While nothing is deployed, the tip shows only when no prompt is active and the
                // user is attacking.
                bool deployTip = (Session.Instance.Prompts.GetCurrent() == null && !UserIsDefending());
				GameObjectUtils.SetActiveIfExists(DeployTip, deployTip);
            }
        }

		if (DeployBoostContainer != null && DeployBoostContainer.activeSelf)
		{
			// Hides the boost bar as soon as the attacker can no longer spend a boost, for example
			// after using it.
			if (World.AttackerState == null || !World.AttackerState.CanSpendBoost())
			{
				DeployBoostContainer.SetActive(false);
			}
		}

		CheckAbilities();

		UpdateTapHandler();

		timeSinceAbilitiesVoice += Time.deltaTime;

		if (negativeClickFeedback != null)
		{
			negativeClickTime -= Time.deltaTime;
			if (negativeClickTime <= 0)
			{
				Destroy(negativeClickFeedback);
				negativeClickFeedback = null;
			}
		}
	}

	private bool UserIsDefending()
	{
        // Outside a campaign level, or with any link missing, the user counts as the attacker.
        if (World != null && World.Setup != null && World.Setup.GetCampaignNode() != null && World.Setup.GetCampaignNode().campaignLevel != null)
        {
            return World.Setup.GetCampaignNode().campaignLevel.userIsDefender;
        }
        return false;
	}

	private void UpdateTapHandler()
	{
		// A press that starts on the UI never sets pressing, so its release is ignored here.
		if (Input.GetMouseButtonDown(0) && !SARootUI.IsTouchHittingUI(false))
		{
			pressing = true;
			mouseDownTime += Time.time;
			mouseDownPosition = Input.mousePosition;
		}
		if (Input.GetMouseButtonUp(0))
		{
			// effectively mouse button UP
			if (pressing)
			{
				Vector3 endPosition = Input.mousePosition;
				float dist = (endPosition - mouseDownPosition).magnitude;
				// Only a short, nearly still press counts as a tap; a drag or long hold (for
				// example moving the camera) fails the distance or time limit and does nothing.
				if (dist < GameFeatures.Instance.Deploy_ThresholdDist && (Time.time - mouseDownTime) < GameFeatures.Instance.Deploy_ThresholdTime &&
				    (WorldView.Current == null || !WorldView.Current.IsShuttleEnterring()))
				{
					bool deploySuccess = false;
					bool selectedFound = false;

					if (!deploySuccess && GameFeatures.Instance.TechniqueTap_Enabled && TryToSelectTroopAtMousePoint())
					{
						selectedFound = deploySuccess = true;
					}

					// Casts the selected troop's technique if the tap point is a valid target,
					// through the technique button whose template id matches that troop.
					if (!deploySuccess && techniqueTapController != null && techniqueTapController.GetSelectedTroop() != null &&
						techniqueTapController.IsValidTargetAtMousePoint(World))
					{
						foreach (DeployTechniqueButton button in DeployTechniqueButtons)
						{
							if (techniqueTapController.GetSelectedTroop() != null && button.TroopTemplate != null && techniqueTapController.GetSelectedTroop().TemplateAsTroop != null && button.TroopTemplate.id == techniqueTapController.GetSelectedTroop().TemplateAsTroop.id) // ensure the button matches our selected troop
							{
								selectedFound = true;
								if (DeployFromButton(button, false))
								{
									deploySuccess = true;
									SetSelectedTroop(null);
								}
							}
						}
					}

					// A selected troop without a matching button is cleared so the player does not
					// stay in target mode.
					if (!selectedFound && techniqueTapController != null && techniqueTapController.GetSelectedTroop() != null)
					{
						SetSelectedTroop(null);
					}

					if (!deploySuccess)
					{
						// Only the first selected, unspent troop button is tried; on success the
						// technique buttons for that template are repositioned.
						foreach (DeployTroopButton button in DeployTroopButtons)
						{
							if (button.Selected && !button.HaveSpent)
							{
								if (DeployFromButton(button, false))
								{
									foreach (DeployTechniqueButton tech in DeployTechniqueButtons)
									{
										if (button.TroopTemplate == tech.TroopTemplate)
										{
											tech.Reposition();
										}
									}
									deploySuccess = true;
									break;
								}
							}
						}
					}

					if (!deploySuccess && DeployBoostButton != null && DeployBoostButton.Selected)
					{
						if (DeployFromButton(DeployBoostButton, false))
						{
							// After a boost, selection returns to the first selectable troop
							// button and the boost button is deselected.
							SelectNextTroopButton(null);
							deploySuccess = true;
						}
					}

					// Failed taps before the battle starts give no feedback.
					if (!deploySuccess && director != null && director.Stage != BattleDirectorStage.NotStarted)
					{
						if (negativeClickFeedback == null)
						{
							if (negativeClickPrefab == null && Config.Shared.uiConfig.negativeClickFeedback != null)
							{
								negativeClickPrefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.negativeClickFeedback);
							}

							if (negativeClickPrefab != null)
							{
								negativeClickFeedback = Instantiate(negativeClickPrefab) as GameObject;
							}
						}

						if (negativeClickFeedback != null)
						{
							// Restarts the 0.3 second countdown, so repeated failed taps reuse and
							// move one feedback object.
							negativeClickTime = 0.3f;

							Vector3 deployPoint = World.Inputs.GetDeployPositionFromView(WorldView.Current, Input.mousePosition, false);

							negativeClickFeedback.transform.position = TileViewUtils.ModelToView(deployPoint);
						}
					}
				}
			}
			mouseDownTime = 0;
			pressing = false;
		}
	}

	/// <summary>
	/// Marks only the technique button whose template equals troopTemplate, with null clearing all
	/// of them. It returns the first non-null TroopEntity from the first marked button onward and
	/// passes it to UpdateSelectedTroopTechnique, so a null return also leaves target mode.
	/// </summary>
	private TileEntity SelectTechniqueButton(TroopTemplate troopTemplate)
	{
		TileEntity techniqueTroopEntity = null;
		var hasSelection = false;
		if (DeployTechniqueButtons != null)
		{
			foreach (DeployTechniqueButton button in DeployTechniqueButtons)
			{
				button.SetSelection(troopTemplate == button.TroopTemplate);
				hasSelection = hasSelection || button.Selected;
				
				if (hasSelection && techniqueTroopEntity == null)
				{
					techniqueTroopEntity = button.TroopEntity;
				}
			}
		}
		
		UpdateSelectedTroopTechnique(techniqueTroopEntity);
		return techniqueTroopEntity;
	}

	/// <summary>
	/// Does nothing without a tap controller. Otherwise it selects the troop's technique button and
	/// shows both info tips for the entity SelectTechniqueButton returns, or hides them when that
	/// is null.
	/// </summary>
	private void SetSelectedTroop(TileEntity troop)
	{
		if (techniqueTapController != null)
		{
			TroopTemplate troopTemplate = troop == null ? null : troop.TemplateAsTroop;

			TileEntity citadel = SelectTechniqueButton(troopTemplate);
			
			if (TroopInfoTip != null)
			{
				if (citadel == null)
				{
					TroopInfoTip.gameObject.SetActive(false);
				}
				else
				{
					TroopInfoTip.gameObject.SetActive(true);
					TroopInfoTip.SetTroop(citadel.TemplateAsTroop, true);
				}
			}

			if (TechniqueInfoTip != null)
			{
				if (citadel == null)
				{
					TechniqueInfoTip.gameObject.SetActive(false);
				}
				else
				{
					TechniqueInfoTip.gameObject.SetActive(true);
					TechniqueInfoTip.SetTroopTechnique(citadel);
				}
			}
		}
	}

	private void HandleStageChanged(BattleDirectorStage stage)
	{
		if (BattleInProgressSwitcher)
		{
			BattleInProgressSwitcher.SetSwitch(stage != BattleDirectorStage.NotStarted);
		}

		// Before the battle, clicking the boost button opens the boost picker instead of
		// deploying.
		if (stage == BattleDirectorStage.NotStarted && this.DeployBoostButton != null)
		{
			// switch the button behavior
			this.DeployBoostButton.OnClick = ChangeBoost;
		}

		if (stage == BattleDirectorStage.Started)
		{
			if (SelectBoostContainer != null)
			{
				SelectBoostContainer.SetActive(false);
			}

			if (this.DeployBoostButton != null)
			{
				// Once started, the boost button deploys like a troop button and the picker is
				// hidden for the rest of the battle.
				this.DeployBoostButton.OnClick = OnDeployButtonClick;
			}

			Session.Instance.Profile.Squads.UpdateBattleSetups(); // lock in the recent squads

			if (ManaBar)
			{
				ManaBar.WinFromCastleDestroy = director.WinFromCastleDestroy;
			}
		}
	}

	/// <summary>
	/// Handed to the camera in Start; returns false while the UI blocks the touch, so dragging a
	/// card does not also pan the camera.
	/// </summary>
	private bool IsoCameraDraggable()
	{
		// when we're dragging a card, then we need to hog the iso-camera's attention
		return !RootUI.IsTouchBlockedByUI(false);
	}
	/// <summary>
	/// Non-troop buttons, such as the boost, are always selectable. A troop button needs a template
	/// and must not be spent, and if the director limits deployable classes, the troop's class id
	/// must be in that list; an empty or null list allows every class.
	/// </summary>
	private bool CanSelectButton(BattleDeployButton btn)
	{
		DeployTroopButton troopButton = btn as DeployTroopButton;
		if(troopButton == null)
		{
			return true;
		}
		
		if(btn.TroopTemplate != null && !btn.HaveSpent)
		{
			//Check if deployment is limited to specific troop classes.
			if(director.DeployableClassIds == null || director.DeployableClassIds.Count == 0)
			{
				return true;
			}
			else
			{	
				// unpack
				var troop = btn.TroopTemplate; 
				var troopClass = TroopUtils.GetTroopClass(troop);
				
				if(director.DeployableClassIds.Contains(troopClass.id))
				{
					return true;
				}			
			}
		}
		
		return false;
	}
	
	private void BuildTroopButtons()
	{
		troopBarInvalidated = false;
		
		// Each entry pairs (template, level) with a flag that is true when the shuttle index is
		// above zero; the flag and the level are passed to the button.
		var shuttle = World.AttackerState.Shuttle;
		var suppliedTroops = new List<KeyValuePair<KeyValuePair<TroopTemplate, int>, bool>>();
		if (shuttle != null)
		{
			if (Session.HasProfile)
			{
				shuttle.UpdateTroops(Session.Instance.Profile);
			}
			foreach (var troopTemplateLevel in shuttle.GetTroopsAndLevels())
			{
				var pair = new KeyValuePair<KeyValuePair<TroopTemplate, int>, bool>(troopTemplateLevel, shuttle.GetIndex() > 0);
				suppliedTroops.Add(pair);
			}
		}

		bool foundFirstValidButton = false;

		for (int i = 0; i < DeployTroopButtons.Count; ++i)
		{
			var button = DeployTroopButtons[i];
			if (i < suppliedTroops.Count)
			{
				button.gameObject.SetActive(true);
				button.SetTroop(suppliedTroops[i].Key.Key, i, suppliedTroops[i].Value, suppliedTroops[i].Key.Value);
				button.OnClick = OnDeployButtonClick;
			}
			else
			{
				button.gameObject.SetActive(false);
			}
			// The first selectable button is selected and all others are cleared, so at most one
			// troop button stays selected after a rebuild.
			if (!foundFirstValidButton && CanSelectButton(button))
			{
				button.SetSelection(true);
				foundFirstValidButton = true;
			}
			else
			{
				button.SetSelection(false);
			}
		}


		// Build the technique buttons.

		DeployTechniqueButton techniqueButton = null;
		for (int i = 0; i < DeployTechniqueButtons.Count; ++i)
		{
			techniqueButton = DeployTechniqueButtons[i];
			if (i < suppliedTroops.Count 
			    && EntityConfigUtils.GetTechnique(suppliedTroops[i].Key.Key) != null)
			{
				techniqueButton.gameObject.SetActive(true);
				techniqueButton.SetTroop(suppliedTroops[i].Key.Key, i, suppliedTroops[i].Key.Value);
				techniqueButton.OnClick = OnTechniqueButtonClick;
				// Pressing a technique button enters or leaves target mode directly through
				// UpdateSelectedTroopTechnique.
				techniqueButton.TechniquePressChanged = UpdateSelectedTroopTechnique;
			}
			else
			{
				techniqueButton.gameObject.SetActive(false);
			}
		}
	}
	
	private void BuildBoostButton()
	{
		var boosts = World.AttackerState.GetAvailableBoosts();
		// Starts on the last used boost if it is still available; otherwise the previous index is
		// kept.
		var selectedBoost = Session.Instance.Profile.Boosts.GetLastUsedBoost();
		if (selectedBoost != null)
		{
			for (int i = 0; i < boosts.Count; ++i)
			{
				if (boosts[i].boost == selectedBoost)
				{
					selectedBoostIndex = i;
					break;
				}
			}
		}

		// The picker is only useful with two or more boosts.
		if (boosts == null || boosts.Count < 2)
		{
			if (SelectBoostContainer != null)
			{
				SelectBoostContainer.SetActive(false);
			}
		}

		RefreshBoostButton();

	}
	
	public void ChangeBoost( BattleDeployButton btn )
	{
		BoostSelectorDialog.Show(OnBoostSelected, null);
	}

	void OnBoostSelected(BattleBoost boost)
	{
		var boosts = World.AttackerState.GetAvailableBoosts();
		for (int i = 0; i < boosts.Count; ++i)
		{
			if (boosts[i].boost == boost)
			{
				selectedBoostIndex = i;
				break;
			}
		}
		RefreshBoostButton();
	}
	
	
	public void NextBoost()
	{
		selectedBoostIndex++;
		RefreshBoostButton();
	}
	
	public void PrevBoost()
	{
		selectedBoostIndex--;
		RefreshBoostButton();	
	}
	
	void RefreshBoostButton()
	{

		var boosts = World.AttackerState.GetAvailableBoosts();

		// With no boosts, or none spendable, the bar is hidden and the index is left unchanged.
		if (boosts.Count == 0 || !World.AttackerState.CanSpendBoost())
		{
			if (DeployBoostContainer != null)
			{
				DeployBoostContainer.SetActive(false);
			}
			return;
		}

		// Wraps the index both ways: with three boosts, NextBoost from 2 gives 3, which becomes 0,
		// and PrevBoost from 0 gives -1, which becomes 2.
		if (selectedBoostIndex >= boosts.Count)
		{
			selectedBoostIndex = 0;
		}
		if (selectedBoostIndex < 0)
		{
			selectedBoostIndex = boosts.Count - 1;
		}

		var boost = boosts[selectedBoostIndex];
		
		if (DeployBoostContainer != null)
		{
			DeployBoostContainer.SetActive(true);
		}
		
		if (this.DeployBoostButton != null)
		{
			this.DeployBoostButton.SetBoost(World, boost.boost);
		}

		if (Session.HasProfile)
		{
			// Stores the shown boost with the squad setups so it is used when the battle starts.
			Session.Instance.Profile.Squads.UpdateBattleSetups(boost.boost.id); 
		}
	}
	
	/// <summary>
	/// Build the spell buttons 
	/// </summary>
	private void BuildSpellBar()
	{
		spellBarInvalidated = false;

		if(ManaBar)
		{
			ManaBar.Populate(World);
		}
	}
	
	/// <summary>
	/// Called when someone touches a button.  We may need to unselect other buttons that are currently selected.
	/// </summary>
	/// <param name="btn"></param>
	void OnDeployButtonClick(BattleDeployButton btn) {

		if (this.DeployBoostButton != null)
		{
			// The boost button stays selected only if it was clicked and can still deploy;
			// clicking any other button deselects it.
			this.DeployBoostButton.SetSelection(btn == this.DeployBoostButton && this.DeployBoostButton.CanDeploy());
		}
		// A click on a troop button that cannot be selected leaves the current troop selection as
		// it is.
		if (DeployTroopButtons != null && CanSelectButton(btn))
		{
			foreach (DeployTroopButton button in DeployTroopButtons)
			{
				button.SetSelection(btn == button);
			}
		}
	}

	private void OnTechniqueButtonClick(BattleDeployButton btn)
	{
		SelectTechniqueButton(btn.TroopTemplate);
	}
	
	/// <summary>
	/// Deploy troops from the value of the button.
	/// </summary>
	/// <param name="btn"></param>
	bool DeployFromButton(BattleDeployButton btn, bool withOffset)
	{
		Logger.LogCh("troops", "Attempting to deploy from "+ btn);
		if (Session.Exists)
		{
			var prompt = Session.Instance.Prompts.GetCurrent();
			if (prompt != null && prompt.BlocksDeployment())
			{
				Logger.LogCh("troops", "Blocked by " + prompt);
				return false;
			}
		}


		Vector2 mousePos;
		if (WorldView.Current)
		{
			Vector3 deployPoint = World.Inputs.GetDeployPositionFromView(WorldView.Current, Input.mousePosition, withOffset);
			mousePos = new Vector2(deployPoint.x, deployPoint.y);
		}
		else
		{
			// Without a world view, the deploy falls back to a fixed point, (20, 20).
			mousePos = new Vector2(20, 20);
		}
		
		// The second argument is the inverse of withOffset; every call in this class passes
		// withOffset as false.
		bool success = btn.TryDeploy(mousePos, !withOffset);
		Logger.LogCh("troops", "Deploy success: "+success);
		
		// The button's radius view, if any, is told whether the deploy happened.
		RemoveDeployVFX(btn, success);


		if (success)
		{
			// hide the change troops button
			if (ChangeTroopButton != null)
			{
				ChangeTroopButton.SetActive(false);
			}
			if (btn is DeployTroopButton)
			{
				SelectNextTroopButton(btn as DeployTroopButton);
				timeSinceAbilitiesVoice = 0;
			}
		}
		
		return success;
	}

	private void SelectNextTroopButton(DeployTroopButton justDeployed)
	{
		// A null or unknown button starts the search at index 0.
		int justDeployedIdx = (justDeployed != null) ? DeployTroopButtons.IndexOf(justDeployed) : (0);
		if (justDeployedIdx == -1)
		{
			justDeployedIdx = 0;
		}

		// prefer cycling through later buttons first.  Only cycle to earlier buttons if necessary
		bool selectionFound = false;
		// Checks from the deployed button's own index to the end, then wraps to the start. With
		// four buttons and index 2 deployed, the order is 2, 3, 0, 1, and the first selectable one
		// wins. The deployed button itself stays selected if it can still be selected.
		for (int i = justDeployedIdx; i < DeployTroopButtons.Count; ++i)
		{
			selectionFound = TrySelectTroopButton(DeployTroopButtons[i], selectionFound);
		}

		for (int i = 0; i < justDeployedIdx; ++i)
		{
			selectionFound = TrySelectTroopButton(DeployTroopButtons[i], selectionFound);
		}
		
		if (this.DeployBoostButton != null)
		{
			this.DeployBoostButton.SetSelection(false);
		}
	}

	/// <summary>
	/// Threads the "already found" flag through the loop: it selects the button only if nothing was
	/// selected yet and the button can be selected, and clears it otherwise. A null button leaves
	/// the flag unchanged.
	/// </summary>
	private bool TrySelectTroopButton(DeployTroopButton button, bool selected)
	{
		if (button == null) { return selected; }

		if (!selected && CanSelectButton(button))
		{
			button.SetSelection(true);
			return true;
		}
		button.SetSelection(false);
		return selected;

	}

	public void ChangeTroopsClicked()
	{
		// The troop bar is rebuilt on the next Update once troopBarInvalidated is set in the
		// confirm callback.
		var setup = World.Setup; // not setup.Attacker, since we're using our shuttle for the squads, instead of what's in the WorldSetup

		BattleSetupTroopSelector squadSelector = BattleSetupTroopSelector.Show(setup.TroopsAvailable, setup.Shuttle, null, 0, null);

		Action updateTroops = () =>
		{
			squadSelector.PopulateToBattleWorldSetup(setup);
			World.AttackerState.SetupTroopChanged();
			troopBarInvalidated = true;

			Dictionary<string, string> eventParams = null;
			if (setup is PVPWorldSetup)
			{
				eventParams = new Dictionary<string, string>();
				// PVP battles add the battle id as transaction_id; other setups send the event
				// without parameters.
				eventParams.Add("transaction_id", (setup as PVPWorldSetup).battleId);
			}
			Analytics.TrackEvent("pvp.troop.select", eventParams);
		};

		squadSelector.OnConfirm = updateTroops;

		Analytics.TrackEvent("app.view", "app_funnel_page", "battle_select_troop");
	}

	private void CheckAbilities()
	{
		TileEntity curTechniqueTroop = null;
		// Picks the ready technique with the lowest mana cost; on a tie the earlier button wins
		// because the check is strictly less. With costs 5, 3, 3 the second button's troop is
		// chosen.
		int curTechniqueManaCost = int.MaxValue;
		bool hadBefore = false;
		int oldReady = abilitiesReady;
		abilitiesReady = 0;
		foreach (DeployTechniqueButton btn in DeployTechniqueButtons)
		{
			if (btn.CanDoAbility())
			{
				abilitiesReady++;
				if (btn.TroopEntity != null && btn.TroopEntity.Technique != null)
				{
					if (curTechniqueTroop == null)
					{
						curTechniqueTroop = btn.TroopEntity;
						curTechniqueManaCost = btn.TroopEntity.Technique.GetManaCost();
					}
					else if (btn.TroopEntity.Technique.GetManaCost() < curTechniqueManaCost)
					{
						curTechniqueManaCost = btn.TroopEntity.Technique.GetManaCost();
						curTechniqueTroop = btn.TroopEntity;
					}
				}
			}
			else if (btn.HaveSpent)
			{
				// A spent button whose ability is not ready has its deploy radius view cancelled.
				RemoveDeployVFX(btn, false);
			}
		}

		// The sound plays only on the frame the count rises from zero, and only if no troop was
		// deployed in the last two seconds, so it is skipped entirely when that frame falls inside
		// the window.
		if (oldReady == 0 && abilitiesReady > 0)
		{
			hadBefore = true;
		}

		if (hadBefore && timeSinceAbilitiesVoice > 2.0f)
		{
			FactionUtils.PostSoundEvent("abilities_ready", true);
		}
		// pick the cheapest spell and auto select
		if (curTechniqueTroop != null && GameFeatures.Instance.TechniqueTap_AutoSelect && techniqueTapController != null && techniqueTapController.GetSelectedTroop()==null)
		{
			SetSelectedTroop(curTechniqueTroop);
		}
	}

	private void RemoveDeployVFX(BattleDeployButton btn, bool deployed)
	{
		if (btn != null && deployVFX.ContainsKey(btn) && deployVFX[btn] != null)
		{
			if (deployed)
			{
				deployVFX[btn].Deployed();
			}
			else
			{
				deployVFX[btn].Cancelled();
			}
			deployVFX[btn] = null;
		}
	}
	
	/// <summary>
	/// Finds the ready technique troop nearest the tap point by squared distance and selects it if
	/// it is within the select radius. A radius of 2 compares against 4, which avoids square roots.
	/// </summary>
	private bool TryToSelectTroopAtMousePoint()
	{
		if (techniqueTapController != null)
		{
			Vector3 mousePoint = World.Inputs.GetDeployPositionFromView(WorldView.Current, Input.mousePosition, false);
			
			TileEntity bestTroop = null;
			float bestDistSqrd = float.MaxValue;
			
			foreach (DeployTechniqueButton button in DeployTechniqueButtons)
			{
				if (button.CanDoAbility())
				{
					TileEntity troop = button.TroopEntity;
					float distSqrd = (troop.CenterPosition - mousePoint).sqrMagnitude;
					if (distSqrd < bestDistSqrd)
					{
						bestDistSqrd = distSqrd;
						bestTroop = troop;
					}
				}
			}
			
			if (bestTroop != null)
			{
				float selectRadius = GameFeatures.Instance.TechniqueTap_SelectRadius;
				
				if (bestDistSqrd < selectRadius * selectRadius)
				{
					TileEntity currentTroop = techniqueTapController.GetSelectedTroop();
					
					// While the selected troop's technique can target allies, a tap near another
					// troop is left for the casting step of the tap handler instead of switching
					// the selection.
					if (currentTroop != null && (currentTroop.Technique.HasTechnique() && currentTroop.Technique.CanTargetAllies()))
					{
						return false;
					}

					SetSelectedTroop(bestTroop);
					return true;
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// Shows the technique tip for a non-null troop and swaps the overlays and target tip when
	/// target mode changes. The director is told about the mode on every call, even when it did not
	/// change.
	/// </summary>
	private void UpdateSelectedTroopTechnique(TileEntity selectedTroop)
	{
		bool selectionMode = (selectedTroop != null);

		if (selectedTroop != null && TechniqueInfoTip != null)
		{
			TechniqueInfoTip.SetTroopTechnique(selectedTroop);

			TechniqueInfoTip.gameObject.SetActive(true);
		}

		if (targetModeEnabled != selectionMode)
		{
			targetModeEnabled = selectionMode;
			GameObjectUtils.SetActiveIfExists(TargetModeOverlay, targetModeEnabled);
			GameObjectUtils.SetActiveIfExists(TargetTip, targetModeEnabled);
			GameObjectUtils.SetActiveIfExists(DeployModeOverlay, !targetModeEnabled);
		}

		director.DraggingSpellChange(selectionMode);
    }
	/// <summary>
	/// Raised by the director when the deployable class list is set; a selection that no longer
	/// passes CanSelectButton is cleared and the first valid button from index 0 is selected.
	/// </summary>
	private void OnClassIdsSet()
	{
		// punch nulls through anyone currently selected, and reselect next good option.
		SelectNextTroopButton(null);
	}

}
