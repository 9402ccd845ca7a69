/*
 * Shows a building tile's level, description, stats, upgrade time and upgrade button, and turns
 * button clicks into skip, finish or upgrade commands. Populate fills every widget from the entity
 * and its template. It then remembers the entity, so the next Populate animates the button only
 * when the same building, or the building that replaced it, is shown again. Update refreshes the
 * time label every frame. End clears the remembered entity before raising Ended.
 */
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using JsonFx.Json;

public class CanvasContextUpgrade : CanvasContextBase {
	
	public UILabel ItemLevelLabel;
	public UILabel NextLevelLabel;
	public GameObject NextLevelArrow;
	public UILabel ItemDescLabel;
	public UILabel TimeToComplete;
	public UpgradeButton UpgradeButton;
	public List<SimpleStatBarSymbol> StatBars;
	public CustomTextTooltipAnchor StatsTooltip;
	
	[Header("Variant")]
	public GameObject[] VariantNodes;
	public VariantInfo VariantInfo;
	public ButtonSymbol SwitchVariantButton;
	
	/// <summary>
	/// Entity from the previous Populate. It is compared with the new entity to decide whether the
	/// button animates, and End resets it to null.
	/// </summary>
	private TileEntity prevEntity = null;
	
	// Use this for initialization
	void Start () {
		// With no button, the click subscription is skipped. Start runs once per component, so the
		// handler is added only once.
		if ((bool)UpgradeButton){
			UpgradeButton.MultiButton.Clicked +=	(ButtonSymbol btn) => {
				UpgradeButtonClicked();
			};
		}
	}
	
	public override void Populate (TileEntity entity) {	
		base.Populate(entity);
		
		int level = buildingTemplate.level;
		int nextLevel = buildingTemplate.level+1;
		
		bool buildingConstruction = entity.Building.BeingBuilt;
		
		// The construction and max-level adjustments happen only when a next-level label exists.
		// Without that label, ItemLevelLabel shows the template level even while the building is
		// being built.
		if (NextLevelLabel != null) {
			// Under construction, nextLevel takes the template's level and level drops by one. For
			// example, a level-3 template being built shows 2 and 3. A template with no next level
			// sets nextLevel to 0.
			if (buildingConstruction) {
				nextLevel = level;
				level--;
			}
			else if (EntityConfigUtils.FindNextLevel(buildingTemplate) == null)
				nextLevel = 0;
		}
		
		PopulateUtil.Populate(ItemLevelLabel, EntityConfigUtils.GetLevelString(level));
		if (NextLevelLabel != null) {
			// A nextLevel of 0 marks max level and hides the next-level label and its arrow.
			if(nextLevel > 0) {
				NextLevelLabel.gameObject.SetActive(true);
				NextLevelLabel.text = EntityConfigUtils.GetLevelString(nextLevel);
			} else {
				NextLevelLabel.gameObject.SetActive(false);
				if(NextLevelArrow != null)
					NextLevelArrow.SetActive(false);
			}
		}
		
		// Be careful when you change this - template contains the mixed description
		PopulateUtil.Populate(ItemDescLabel, EntityConfigUtils.GetDesc(buildingTemplate, entity.VariantName));
		
		PopulateStatsBars(entity, buildingConstruction);
		
		// The tooltip prefab is loaded on first use when none is assigned, and it stays assigned
		// for later calls.
		if(StatsTooltip) {
			if(StatsTooltip.ToolTipPrefab == null) {
				GameObject tooltipPrefab = ResourceLoader.Instance.Load<GameObject>(Config.UIConfig.statTooltipPrefab);
				if(tooltipPrefab) {
					StatsTooltip.ToolTipPrefab = tooltipPrefab.GetComponent<Tooltip>();
				}
			}
		
			EntityStatSettings settingsToUse = new EntityStatSettings();
			settingsToUse.Entity = entity;		
			
			List<EntityStat> stats = EntityStatDisplayUtils.GenerateStats(buildingTemplate, settingsToUse);
			EntityStatDisplayUtils.UnrollSubStats(stats);

			string tooltipText;
			// During construction the tooltip lists only the current stats. Otherwise it combines
			// current and next-level stats so they can be compared.
			if (buildingConstruction) {
				tooltipText = EntityStatDisplayUtils.CombinedStatsString(stats, null);
			} else {
				List<EntityStat> nextLevelStats = EntityStatDisplayUtils.GenerateStats(EntityConfigUtils.FindNextLevel(buildingTemplate), settingsToUse);
				EntityStatDisplayUtils.UnrollSubStats(nextLevelStats);
				
				tooltipText = EntityStatDisplayUtils.CombinedStatsString(stats, nextLevelStats);
			}

			StatsTooltip.Set(Lang.Tran("stats-stats", "Stats"), tooltipText);
		}
		
		// Animates only when the same building, or the one that replaced it, was shown last. A
		// fresh open after End, or a different tile, updates the button without animation.
		UpdateUpgradeButton(prevEntity != null && (prevEntity == entity || prevEntity.Building.ReplacedBy == entity));
		UpdateVariantUI();
		
		UpdateUpgradeTime();
		prevEntity = entity;
		
		// The button and the time label may each carry a RequirementSymbol, and each gets the same
		// requirement preview.
		if(this.UpgradeButton != null)
		{
			RequirementSymbol reqSymbol = UpgradeButton.GetComponent<RequirementSymbol>();
			SetRequirements(reqSymbol);
		}
		
		if(this.TimeToComplete != null)
		{
			RequirementSymbol reqSymbol = TimeToComplete.GetComponent<RequirementSymbol>();
			SetRequirements(reqSymbol);
		}
	}
	
	/// <summary>
	/// Chooses what a requirement symbol previews. While work is in progress it shows nothing.
	/// Otherwise it shows the next level's requirements when one exists, or the current template's
	/// requirements for a removable obstacle, or an always-false "Max level" predicate. A null
	/// symbol, entity or building leaves the symbol untouched.
	/// </summary>
	private void SetRequirements(RequirementSymbol reqSym)
	{
		if(reqSym != null)
		{
			if(CurrentEntity != null)
			{
				EntityBuilding building = CurrentEntity.Building; 
				if(building != null)
				{				
					if(!building.WorkInProgress)
					{
						BuildingTemplate next = building.FindNextLevel();
						if(next != null)
						{
							// Show the requirements if we can upgrade to a new level
							RequirementContext reqContext = new RequirementContext(Session.Instance.Profile, next);					
							BasePredicate previewPredicate = Requirements.GetBuildingPredicate(next, reqContext.Profile);					
							reqSym.SetRequirements(previewPredicate, true, true);
						}
						else if(building.IsRemovableObstacle())
						{
							// Or if we are dealing with an obstacle, we can upgrade to the next level up and convert the item to something useful						
							RequirementContext reqContext = new RequirementContext(Session.Instance.Profile, buildingTemplate);					
							BasePredicate previewPredicate = Requirements.GetBuildingPredicate(buildingTemplate, reqContext.Profile);					
							reqSym.SetRequirements(previewPredicate, true, true);
						}
						else
						{
							// Or if no upgrade is available, we show that we can't upgrade any further
							FalseDummyPredicate dummyNotAvailablePredicate = new FalseDummyPredicate(Lang.Tran("upgrade-maxlevel", "Max level"));
							reqSym.SetRequirements(dummyNotAvailablePredicate, true, true);
						}
					}
					else
					{
						reqSym.ResetRequirements();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Runs every frame, so the remaining-time label counts down while work is in progress.
	/// </summary>
	protected virtual void Update () {
		if(CurrentEntity != null) 
		{
			UpdateUpgradeTime();
		}
	}
	
	private void UpdateUpgradeButton(bool animated) {
		if (this.UpgradeButton != null && CurrentEntity != null) {
			UpgradeButton.UpdateForBuilding(CurrentEntity.Building, animated);
		}
	}
	
	/// <summary>
	/// Shows the remaining seconds while work is in progress, or else the next level's upgradeSecs.
	/// A time of zero or less, including max level, clears the label. For example, 5400 seconds
	/// left is formatted by CreateFriendlyTimeSpanString into the timeLeftToUpgrade text.
	/// </summary>
	private void UpdateUpgradeTime() {
		if (TimeToComplete && CurrentEntity != null) {
			int time = 0;
			string locKey;
			EntityBuilding building = CurrentEntity.Building;
			bool bWIP = building.WorkInProgress;
			if (bWIP) {
				locKey = "timeLeftToUpgrade";
				// While work is in progress the label counts down the remaining time.
				time = (int)building.GetTimeRemainingToFinish().TotalSeconds;
			} else {
				locKey = "timeToUpgrade";
				BuildingTemplate next = building.FindNextLevel();
				if (next != null) {
					time = next.upgradeSecs;
				}
			}
			
			if (time > 0)
				TimeToComplete.text = Lang.Tran(locKey, new Dictionary<string, string>{{"time", DateUtils.CreateFriendlyTimeSpanString(time)}});
			else
				TimeToComplete.text = string.Empty;
		}
	}
	
	private void UpdateVariantUI() {
		// Variant nodes are shown only when the building template lists at least one variant.
		bool hasVariant = CurrentEntity != null && CurrentEntity.TemplateAsBuilding != null && CurrentEntity.TemplateAsBuilding.variants.Length > 0;
		GameObjectUtils.SetAllActive(hasVariant, VariantNodes);
		if (hasVariant && VariantInfo != null) {
			VariantInfo.Setup(CurrentEntity.Variant);
		}
	}
	
	/// <summary>
	/// Takes one of three paths. Work in progress with time left asks for premium currency to skip
	/// it. Work in progress with no time left finishes at once. Otherwise it starts an upgrade to
	/// the next level, or clears a removable obstacle. A missing or removed entity does nothing.
	/// </summary>
	public virtual void UpgradeButtonClicked() {
		if (CurrentEntity == null || CurrentEntity.IsRemoved)
			return;
		
		WorldView.Current.Camera.StopZooming();
		
		EntityBuilding building = CurrentEntity.Building;
		
		Logger.InfoCh("UI", "Upgrade button clicked upgrading = " + building.WorkInProgress);
		if(building.WorkInProgress) {
			if(building.GetTimeRemainingToFinish().TotalSeconds > 0) {
				// The skip cost comes from the building and is wrapped as a premium resource so
				// the requirement system can check and charge it.
				Resource cost = ConfigUtils.CreateResource(ResourceType.Premium, building.GetSkipWorkCost());
				
				// Check if requirements allow
				Requirements.Act(cost, (RequirementActionResult result) => 
				{
					if(result.Success) 
					{
						// On success, the skip command starts, the button refreshes without
						// animation, and the panel closes.
						comms.PayToSkipBuildingWorkCommand payToSkip = new comms.PayToSkipBuildingWorkCommand(building);
					    payToSkip.StartSequence();
					    UpdateUpgradeButton(false);
						End();
					}
					else if(!result.Cancelled) 
					{
						// Just refresh, we will fail the requirement gain on the next update call
						End();
					}
					else
					{
						// A cancelled payment only logs the cost and leaves the panel open.
						Logger.InfoCh("UI", "Failed requirements for " + JsonWriter.Serialize(cost));
					}
				});
			} else {
				comms.FinishBuildingWorkCommand cmd = new comms.FinishBuildingWorkCommand(building);
			    cmd.StartSequence();
			    UpdateUpgradeButton(false);
				End();
			}	
		} else {
			BuildingTemplate upgrade = building.FindNextLevel();
			if(upgrade != null) {
				// The upgrade command is enqueued only after requirements succeed. On success the
				// panel stays open with an animated button, while a failure that was not cancelled
				// closes the panel.
				Requirements.Act(upgrade, (RequirementActionResult result) => 
				{
					if(result.Success) 
					{
						comms.StartUpgradeBuildingCommand.CreateAndEnqueue(building, upgrade);
						UpdateUpgradeButton(true);
					}
					else if(!result.Cancelled) 
					{
						// Just refresh, we will fail the requirement gain on the next update call
						End();
					}
				}, 1);
				
			} else if(building.IsRemovableObstacle()) {
				// A removable obstacle is checked against its own template and enqueued with a
				// null target template.
				Requirements.Act(building.TemplateAsBuilding, (RequirementActionResult result) => {
					if(result.Success) {
						comms.StartUpgradeBuildingCommand.CreateAndEnqueue(building, null);
						UpdateUpgradeButton(true);
					}
					else if(!result.Cancelled) 
					{
						// Just refresh, we will fail the requirement gain on the next update call
						End();
					}
				}, 1);
			}
		}
	}
	
	public void SwitchVariantButtonClicked() {
		if(CurrentEntity != null && CurrentEntity.Building != null) {
			VariantSelectionDialog dialog = VariantSelectionDialog.Show(CurrentEntity.Building);
			// Repopulating after the dialog closes refreshes the description, stats and variant
			// info for whatever variant was chosen.
			dialog.Closed += (obj) => { Populate(CurrentEntity); };
		}
	}
	
	public void ObstacleCloseClicked() {
		End();
	}	
	
	protected override void End()
	{
		// specifically clear this so next time we come back to the context we refresh the upgrade button
		prevEntity = null;
		
		base.End ();
	}
	
	/// <summary>
	/// Under construction, the bars show the template's plain stats. Otherwise they show upgrade
	/// stats. Sub-stats are unrolled in both cases.
	/// </summary>
	private void PopulateStatsBars(TileEntity entity, bool beingConstructed) {
		if (StatBars != null) {
			
			EntityStatSettings settingsToUse = new EntityStatSettings();
			settingsToUse.SubstatDisplay = EntityStatSettings.SubStateDisplayType.Unroll;
			settingsToUse.Entity = entity;
		
			// Populate
			if (beingConstructed)
				SimpleStatBarSymbol.PopulateStats(StatBars, buildingTemplate, settingsToUse);
			else
                SimpleStatBarSymbol.PopulateUpgradeStats(StatBars, buildingTemplate, settingsToUse, false);
		}
	}
}
