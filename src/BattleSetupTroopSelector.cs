/*
 * Runs the pre-battle troop selection dialog. Show creates it from a prefab and sets its options;
 * Start then runs DoSetup as a coroutine, which waits out the scene transition, picks the troop
 * list and shuttle, and links each shuttle slot to a 3D troop container. Slot taps open a troop
 * picker, and the squad power display is recalculated after every change. The finishedSetup flag
 * blocks confirmation until setup is done. Close and ConfirmSelection both save the widget's slots
 * into the profile's active squad index and refresh the battle setups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using config = com.torvinex.wolf.config;
using model = com.torvinex.wolf.model;

//**
// The Battle setup for troop selection
//*
public class BattleSetupTroopSelector : BaseDialog
{
	/// <summary>
	/// Stays null unless Show passes a list; DoSetup then fills it with the profile's unlocked
	/// troops and sorts it.
	/// </summary>
	private List<config.TroopTemplate> troopsAvailable;
	private TroopShuttle shuttleOverride;
	public Action OnConfirm;

	[SerializeField] private ShuttleWidget shuttleWidget = null;
	public bool Confirmed { get; private set; }
	private bool finishedSetup = false;
	/// <summary>
	/// Starts at -1 so that the first UpdatePayToSkipButton call refreshes the skip widgets even
	/// when the total is zero.
	/// </summary>
	private int lastCost = -1;
	[SerializeField] private ResourceAmountSymbol costToBattle = null;
	[SerializeField] private ResourceAmountSymbol costToBattle2 = null;
	[SerializeField] private string confirmKey = null;
	[SerializeField] private string battleKey = null;
	[SerializeField] private LabelSymbol buttonLabel = null;
	[SerializeField] private UILabel currentSquadPowerText = null;
	[SerializeField] private NumberTickerLabel currentSquadPowerValue = null;
	[SerializeField] private UILabel desiredSquadPowerText = null;
	[SerializeField] private NumberTickerLabel desiredSquadPowerValue = null;
	[SerializeField] private ButtonSymbol payToSkipButton = null;
	[SerializeField] private ResourceAmountSymbol payToSkipCost = null;
	[SerializeField] private GameObject containerWithSkip = null;
	[SerializeField] private GameObject containerWithoutSkip = null;
	[SerializeField] private BattleConfirmDialog battleConfirmPrefab = null;
	[SerializeField] private UILabel squadNumberLabel = null;
	[SerializeField] private GameObject squadSelect = null;

	private int desiredPower = 0;
	/// <summary>
	/// Only this class reads the command. ConfirmSelectionIfLegal checks its runtime type for the
	/// war-node case.
	/// </summary>
	public comms.WolfServiceCommand command
	{
		private get;
		set;
	}

	public override bool HasBlurredBackground
	{
		get
		{
			// we want an unblurred background, since we're basically showing the scene
			return false;
		}
	}

	protected override void Start()
	{
		base.Start();

		Sound.SwitchMusic(Sound.Music.TroopSelect);

		Setup();
	}

	private void Setup()
	{
		this.StartCoroutine(DoSetup());
	}

	/// <summary>
	/// Current power is computed before shuttleWidget.Setup runs, so it reflects whatever the slots
	/// hold at that moment. PopulateSquadDetails near the end recalculates it once the shuttle is
	/// loaded.
	/// </summary>
	IEnumerator DoSetup()
	{
		Transition.Lock transition = Transition.Show(TransitionType.UiScene);

		// Wait for transition
		yield return null;
		while (Transition.State == TranstionState.FadingIn)
		{
			yield return null;
		}


		if (this.currentSquadPowerText != null)
		{
			this.currentSquadPowerText.text = Lang.Tran("troopSelectCurrentPower","Current Squad Power");
		}

		// A recommended power of zero or less hides both recommended-power widgets.
		if (this.desiredPower > 0)
		{
			if (this.desiredSquadPowerText != null)
			{
				this.desiredSquadPowerText.text = Lang.Tran("troopSelectRecommendedPower","Recommended Squad Power");
			}
			if (this.desiredSquadPowerValue != null)
			{
				this.desiredSquadPowerValue.SetValue(this.desiredPower, true);
			}
		}
		else
		{
			GameObjectUtils.SetActiveIfExists(this.desiredSquadPowerValue, false);
			GameObjectUtils.SetActiveIfExists(this.desiredSquadPowerText, false);
		}

		if (this.currentSquadPowerValue != null)
		{
			if (this.desiredPower > 0)
			{
				this.currentSquadPowerValue.SetDesiredValue(this.desiredPower);
			}

			this.currentSquadPowerValue.SetValue(CalculateCurrentSquadPower(), true);
		}

		UserProfile profile = Session.Instance.InitUserProfile();
		// Grab current troops if troopsAvailable is not overidden
		if (troopsAvailable == null)
		{
			troopsAvailable = profile.Troops.GetTroopsUnlocked();
		}

		// Grab or create a shuttle
		TroopShuttle shuttle = shuttleOverride ?? profile.Squads.GetActiveShuttle();
		// The shuttle is passed to the squads object here, before the widget reads it.
		profile.Squads.MaybeEmptyOrFillShuttle(shuttle);

		// Sort troops by power descending
		PlayerTroops profTroops = profile.Troops;
		if (profTroops != null)
		{
			// Because the comparator returns b's power minus a's, the list sorts highest power
			// first. For powers 30 and 50, compare(30, 50) is 20, so 50 comes first. Any null
			// entry compares as equal. Power here uses each template's technique level from the
			// profile.
			troopsAvailable.Sort((a, b) => {
				if (a == null || b == null)
				{
					return 0;
				}
				return TroopUtils.GetTroopPower(b, profTroops.GetTechniqueLevelForTemplate(b)) - TroopUtils.GetTroopPower(a, profTroops.GetTechniqueLevelForTemplate(a));
			});
		}

		// The view prefab must be loaded, and the background scene view ensured, before its
		// Instance is used below.
		yield return ResourceLoader.Instance.LoadAsync(Config.Shared.uiConfig.TroopSelectViewPrefab_id, (prefab) => {
			DialogBackgroundSceneView<TroopSelectView>.Ensure(prefab as GameObject, true);
		});

		// Wait for transition
		yield return null;

		this.shuttleWidget.Setup(shuttle);
		this.shuttleWidget.gameObject.SetActive(true);
		// Setup 3D container
		int numSlots = this.shuttleWidget.TroopSlots.Count;
		// The view is set up with exactly one container per widget slot. The loop below assumes
		// GetActiveTroopContainers returns at least numSlots entries.
		DialogBackgroundSceneView<TroopSelectView>.Instance.SetUp(numSlots);
		List<Troop3DContainer> troopContainers = DialogBackgroundSceneView<TroopSelectView>.Instance.GetActiveTroopContainers();

		// Attach Troop3DContainer to troop slot
		for (int slotIndex = 0; slotIndex < numSlots; slotIndex++)
		{
			ShuttleTroopSlot troopSlot = this.shuttleWidget.TroopSlots[slotIndex];
			troopSlot.SetTroop3DContainer(troopContainers[slotIndex]);
			// Every slot's change event goes to Handle3DTroopTap, which opens the troop picker for
			// that slot.
			troopSlot.ShuttleTroopChanged += this.Handle3DTroopTap;
		}

		this.PopulateSquadDetails(shuttle.GetIndex());

		// The transition lock is released only after the slots are wired. finishedSetup is then
		// set, which unlocks the confirm methods.
		transition.Release();
		this.finishedSetup = true;

		Analytics.ReportTroopsAvailable(this.troopsAvailable);
	}

	/// <summary>
	/// Sums the power of every filled slot, passing -1 as the technique level. Empty slots add
	/// nothing, and a missing widget gives 0.
	/// </summary>
	private int CalculateCurrentSquadPower()
	{
		int power = 0;
		if (this.shuttleWidget != null)
		{
			foreach (ShuttleTroopSlot slot in this.shuttleWidget.TroopSlots)
			{
				config.TroopTemplate template = slot.TroopTemplate;
				if (template != null)
				{
					power += TroopUtils.GetTroopPower(template, -1);
				}
			}
		}

		return power;
	}

	public void OnDestroy()
	{
		// figure out count and reset roosters
		if (Session.Exists && Session.Instance.Profile != null)
		{
			// Compares the battle-available troops now against the list this dialog showed. Note
			// that the list came from GetTroopsUnlocked unless it was overridden.
			var afterTroops = Session.Instance.Profile.Troops.GetTroopsAvailableForBattle();

			// The count and current time are recorded only when both lists exist and have the same
			// length.
			if (troopsAvailable != null && afterTroops != null && troopsAvailable.Count == afterTroops.Count)
			{
				RoosterUtils.SetCountAndCurrentTime(RoosterType.TroopsAvailableCount, troopsAvailable.Count, RoosterType.TroopsViewTime);
			}
		}
		TroopSelectorDialog.KillCachedDialog();
	}

	/// <summary>
	/// Replaces the setup shuttle's troops with the widget's troops. If the widget is missing, the
	/// shuttle is left empty.
	/// </summary>
	public void PopulateToBattleWorldSetup(WorldSetup setup)
	{
		if (setup.Shuttle != null)
		{
			setup.Shuttle.ClearTroops();
			if (shuttleWidget != null)
			{
				shuttleWidget.PopulateToShuttle(setup.Shuttle);
			}
		}
	}

	/// <summary>
	/// Saving runs after base.Close. A confirmed selection therefore saves twice, once in
	/// ConfirmSelection and again here.
	/// </summary>
	public override void Close()
	{
		base.Close();

		// Save off any changes in the current squad
		SaveAndUpdateBattleSetups();
	}

	void ConfirmSelection()
	{
		if (this.finishedSetup == false)
		{
			// Not ready
			return;
		}

		// Save off any changes in the current squad
		SaveAndUpdateBattleSetups();

		if (this.OnConfirm != null)
		{
			OnConfirm();
		}
	}

	void SaveAndUpdateBattleSetups()
	{
		// The widget's contents are written to whichever squad index the profile marks as active.
		int currentIndex = Session.Instance.Profile.Squads.GetActiveSquadIndex();
		this.SaveSquadToIndex(currentIndex);

		// Update the battle setups with latest changes
		UserProfile profile = Session.Instance.Profile;
		profile.Squads.UpdateBattleSetups();
	}

	/// <summary>
	/// Adds up the premium cost of every slotted troop that is still returning. If the total is
	/// positive, it asks Requirements to take that payment. On success it enqueues one skip command
	/// per troop, with the cost and remaining time computed again at callback time.
	/// </summary>
	public void PayToSkipClicked()
	{
		int totalTimeCost = 0;
		if (this.shuttleWidget != null)
		{
			foreach (ShuttleTroopSlot slot in this.shuttleWidget.TroopSlots)
			{
				if (slot.HasTroop())
				{
					config.TroopTemplate template = slot.TroopTemplate;
					if (template != null && !TroopReturnTimeUtil.CanTroopBeUsed(template.troopUpgradePath))
					{
						TimeSpan timeSpan = TroopReturnTimeUtil.TimeRemainingForTroop(template.troopUpgradePath);
						totalTimeCost += TimeCost.GetCostForTime(timeSpan);
					}
				}
			}
		}

		if (totalTimeCost > 0)
		{
			config.Resource toPay = new config.Resource();
			toPay.amount = totalTimeCost;
			toPay.type = config.ResourceType.Premium;
			Requirements.Act(toPay, (result) => {
				if (result.Success)
				{
					// Iterate through and own what's available
					foreach (ShuttleTroopSlot slot in this.shuttleWidget.TroopSlots)
					{
						if (slot.HasTroop())
						{
							config.TroopTemplate template = slot.TroopTemplate;
							if (template != null && !TroopReturnTimeUtil.CanTroopBeUsed(template.troopUpgradePath))
							{
								TimeSpan timeSpan = TroopReturnTimeUtil.TimeRemainingForTroop(template.troopUpgradePath);
								int timeCost = TimeCost.GetCostForTime(timeSpan);
								config.Resource timeToPay = new config.Resource();
								timeToPay.amount = timeCost;
								timeToPay.type = config.ResourceType.Premium;
								comms.PayToSkipTroopReturnTimeCommand.CreateAndEnqueue(template.id, timeToPay, (long)timeSpan.TotalMilliseconds);
							}
						}
					}
				}
			});
		}
	}

	/// <summary>
	/// Runs its checks in order: minimum troop count, troop return times, the shuttle-fill rule,
	/// and the war-node case with no alliance. Only when all pass does it save, set Confirmed and
	/// close.
	/// </summary>
	public void ConfirmSelectionIfLegal()
	{
		if (this.finishedSetup == false)
		{
			// Not ready
			return;
		}

		int minTroops = GameFeatures.Instance.Battle_MinimumTroopsAllowed;

		bool isEnoughTroops = this.shuttleWidget.GetBattleTroops().Count >= minTroops;

		// When return times are enabled, any troop that cannot be used yet flips isEnoughTroops to
		// false and the method returns.
		if (isEnoughTroops && TroopReturnTimeUtil.IsReturnTimeEnabled())
		{
			StringBuilder builder = new StringBuilder();
			builder.AppendLine(Lang.Tran("troops_return_time_not_met", "You can not go to battle as some of your troops are still returning"));

			foreach (model.BattleTroopTO troop in this.shuttleWidget.GetBattleTroops())
			{
				config.TroopTemplate troopTemplate = Config.Shared.GetTroopById(troop.troopConfigId);
				if (troopTemplate != null && troopTemplate.troopUpgradePath != null)
				{
					if (!TroopReturnTimeUtil.CanTroopBeUsed(troopTemplate.troopUpgradePath))
					{
						builder.AppendLine(TroopReturnTimeUtil.GetTroopUnavailableReasonString(troopTemplate.troopUpgradePath));

						isEnoughTroops = false;
					}
				}
			}

			if (!isEnoughTroops)
			{
				return;
			}
		}

		if (isEnoughTroops && ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.ForceUserToFillShuttle))
		{
			// Check if Shuttle is fully loaded if we have enough troops
			int count = 0;
			foreach (ShuttleTroopSlot troopSlot in this.shuttleWidget.TroopSlots)
			{
				if (!troopSlot.HasTroop())
				{
					count++;
				}
			}

			if (count > 0)
			{
				// See how many troops we could potentially add
				UserProfile profile = Session.Instance.Profile;
				PlayerTroops profTroops = profile.Troops;
				List<config.TroopTemplate> troopsAvailable = profTroops.GetTroopsAvailableForBattle();
				int numberOfAvailableUniqueTroops = 0;
				TroopShuttle shuttle = Session.Instance.Profile.Squads.GetActiveShuttle();
				if (shuttle != null)
				{
					foreach (config.TroopTemplate available in troopsAvailable)
					{
						// Stays true only when no troop in the active shuttle shares this troop's
						// troopIdentity.
						bool foundMatch = true;
						foreach (config.TroopTemplate squad in shuttle.GetTroops())
						{
							if (squad.troopUpgradePath.troopIdentity == available.troopUpgradePath.troopIdentity)
							{
								foundMatch = false;
								break;
							}
						}

						if (foundMatch)
						{
							numberOfAvailableUniqueTroops++;
						}
					}
				}

				if (count > numberOfAvailableUniqueTroops)
				{
					count = numberOfAvailableUniqueTroops;
				}
			}

			if (count > 0)
			{
				if (count == 1)
				{
					BasicDialog.Show(Lang.Tran("troop-shuttle-not-filled-singular", "You need to add another troop to the shuttle before you can launch"));
				}
				else
				{
					string key = "troop-shuttle-not-filled-plural";
					Dictionary<string, string> parameters = new Dictionary<string, string>();
					parameters.Add("quantity", count.ToString());
					BasicDialog.Show(Lang.Tran(key, parameters, "You need to add another [quantity] more troops to the shuttle before you can launch"));
				}
				return;
			}
		}

		// This happens after the troop checks, so the dialog closes without confirming.
		if (this.command is comms.AttackWarNodeCommand && Session.Instance.MyAlliance == null)
		{
			// Special case: leave alliance during post battle dialog
			this.Close();
			return;
		}

		if (isEnoughTroops)
		{
			this.ConfirmSelection();
			this.Confirmed = true;
			this.Close();
		}
		else
		{
			string key = "troop-empty-shuttle";
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("quantity", minTroops.ToString());
			BasicDialog.Show(Lang.Tran(key, parameters));
		}
	}

	/// <summary>
	/// Collects the templates in every other filled slot and passes them to the troop picker along
	/// with the tapped slot's template.
	/// </summary>
	void Handle3DTroopTap(ShuttleTroopSlot troopSlot)
	{
		List<config.TroopTemplate> otherTemplatesInSquad = new List<config.TroopTemplate>();
		config.TroopTemplate troopSlotTemplate = troopSlot.TroopTemplate;
		int squadCount = this.shuttleWidget.TroopSlots.Count;
		for (int i = 0; i < squadCount; i++)
		{
			ShuttleTroopSlot slot = this.shuttleWidget.TroopSlots[i];
			if (slot != troopSlot && slot.HasTroop())
			{
				otherTemplatesInSquad.Add(slot.TroopTemplate);
			}
		}

		TroopSelectorDialog.ShowForBattleTroopSelector((troop) => {

			// A null pick clears the slot. A usable troop replaces it. A troop still returning
			// leaves the slot unchanged and opens the skip dialog instead.
			if (troop == null || TroopReturnTimeUtil.CanTroopBeUsed(troop.troopUpgradePath))
			{
				troopSlot.SetTroop(troop);
				if (this.currentSquadPowerValue != null)
				{
					this.currentSquadPowerValue.SetValue(CalculateCurrentSquadPower(), false);
				}
			}
			else
			{
				SkipTroopReturnTimeDialog.Show(troop, null, null);
			}
		}, troopSlotTemplate, otherTemplatesInSquad);
	}

	/// <summary>
	/// Sets the fields right after the prefab is added. Unity calls Start later, before the first
	/// Update, so DoSetup sees these values.
	/// </summary>
	public static BattleSetupTroopSelector Show(List<config.TroopTemplate> troopsAvailable = null,
																			 TroopShuttle overrideShuttle = null,
																			 config.Resource costToBattle = null,
																			 int recommendedPower = 0,
																			 comms.WolfServiceCommand command = null)
	{
		GameObject prefab = ResourceLoader.Instance.LoadWithFallback((c) => c.uiConfig.troopSelectDialog) as GameObject;

		BattleSetupTroopSelector instance = RootUI.AddDialogPrefab<BattleSetupTroopSelector>(prefab);

		instance.troopsAvailable = troopsAvailable;
		instance.shuttleOverride = overrideShuttle;
		instance.SetCostToBattle(costToBattle);
		instance.desiredPower = recommendedPower;
		instance.command = command;

		return instance;
	}

	protected override string GetTrackingAppFunnelPage()
	{
		return "canvas_browse_troop";
	}

	protected override void Update()
	{
		base.Update();

		this.UpdatePayToSkipButton();
	}

	/// <summary>
	/// Runs every frame through Update. It recomputes the total skip cost, but touches the widgets
	/// only when the total differs from lastCost.
	/// </summary>
	private void UpdatePayToSkipButton()
	{
		int totalTimeCost = 0;
		foreach (ShuttleTroopSlot slot in this.shuttleWidget.TroopSlots)
		{
			if (slot.HasTroop())
			{
				config.TroopTemplate template = slot.TroopTemplate;
				if (template != null && !TroopReturnTimeUtil.CanTroopBeUsed(template.troopUpgradePath))
				{
					TimeSpan timeSpan = TroopReturnTimeUtil.TimeRemainingForTroop(template.troopUpgradePath);
					totalTimeCost += TimeCost.GetCostForTime(timeSpan);
				}
			}
		}

		// Use this only if costs have changed to avoid constant recalcs of the ui.

		if (totalTimeCost != this.lastCost)
		{
			if (this.payToSkipButton != null)
			{
				// The pay button shows for any non-zero total. The two containers instead switch
				// on whether the total is greater than zero.
				if (totalTimeCost != 0)
				{
					this.payToSkipButton.gameObject.SetActive(true);
				}
				else
				{
					this.payToSkipButton.gameObject.SetActive(false);
				}

				if (this.payToSkipCost != null)
				{
					config.Resource toPay = new config.Resource();
					toPay.amount = totalTimeCost;
					toPay.type = config.ResourceType.Premium;
					this.payToSkipCost.SetCost(toPay);
				}
			}

			GameObjectUtils.SetActiveIfExists(this.containerWithSkip, totalTimeCost > 0);
			GameObjectUtils.SetActiveIfExists(this.containerWithoutSkip, totalTimeCost <= 0);
		}

		this.lastCost = totalTimeCost;
	}

	/// <summary>
	/// A null cost hides both cost symbols and labels the button with confirmKey. Any other cost
	/// uses battleKey.
	/// </summary>
	public void SetCostToBattle(config.Resource battleCost)
	{
		if (this.costToBattle != null)
		{
			this.costToBattle.SetCost(battleCost);

			if (battleCost == null)
			{
				this.costToBattle.Hide();
			}
		}

		if (this.costToBattle2 != null)
		{
			this.costToBattle2.SetCost(battleCost);
			if (battleCost == null)
			{
				this.costToBattle2.Hide();
			}
		}

		if (this.buttonLabel != null)
		{
			this.buttonLabel.SetText(Lang.Tran(battleCost == null ? this.confirmKey : this.battleKey));
		}
	}

	private void ClearShuttleClicked()
	{
		foreach (ShuttleTroopSlot slot in this.shuttleWidget.TroopSlots)
		{
			slot.SetTroop(null);
		}

		if (this.currentSquadPowerValue != null)
		{
			this.currentSquadPowerValue.SetValue(CalculateCurrentSquadPower(), false);
		}
	}

	/// <summary>
	/// Fills the slots in order with the highest-power battle-available troops, removing each one
	/// from the list so none is used twice. Here power uses technique level -1. For example, with 5
	/// slots and 3 troops, slots 0 to 2 are filled and slots 3 and 4 are cleared.
	/// </summary>
	private void FillWithBestClicked()
	{
		if (Session.HasProfile && Session.Instance.Profile.Troops != null)
		{
			List<config.TroopTemplate> troopsAvailable = Session.Instance.Profile.Troops.GetTroopsAvailableForBattle();
			if (troopsAvailable != null)
			{
				troopsAvailable.Sort((a, b) => { return TroopUtils.GetTroopPower(b, -1) - TroopUtils.GetTroopPower(a, -1); });
			}
			foreach (ShuttleTroopSlot slot in this.shuttleWidget.TroopSlots)
			{
				if (troopsAvailable == null || troopsAvailable.Count == 0)
				{
					slot.SetTroop(null);
				}
				else
				{
					slot.SetTroop(troopsAvailable[0]);
					troopsAvailable.RemoveAt(0);
				}
			}
		}

		if (this.currentSquadPowerValue != null)
		{
			this.currentSquadPowerValue.SetValue(CalculateCurrentSquadPower(), false);
		}
	}

	/// <summary>
	/// Empty slots are skipped, so the saved list can be shorter than the slot count.
	/// </summary>
	void SaveSquadToIndex(int index)
	{
		// Save off this squad
		List<config.TroopTemplate> squadTemplates = new List<config.TroopTemplate>();
		foreach (ShuttleTroopSlot slot in this.shuttleWidget.TroopSlots)
		{
			config.TroopTemplate template = slot.TroopTemplate;
			if (template != null)
			{
				squadTemplates.Add(template);
			}
		}

		Session.Instance.Profile.Squads.SaveSquadToIndex(index, squadTemplates);
	}

	/// <summary>
	/// Saves the current squad first so its edits are kept, then wraps the index. With 3 squads,
	/// next from 2 goes to 0 and previous from 0 goes to 2. Note that this method does not itself
	/// mark the new index as active.
	/// </summary>
	void IterateSquad(bool next)
	{
		int squadCount = Session.Instance.Profile.Squads.GetSquadCount();
		int currentIndex = Session.Instance.Profile.Squads.GetActiveSquadIndex();

		this.SaveSquadToIndex(currentIndex);

		if (next)
		{
			currentIndex++;
			if (currentIndex >= squadCount)
			{
				currentIndex = 0;
			}
		}
		else
		{
			currentIndex--;
			if (currentIndex < 0)
			{
				currentIndex = squadCount - 1;
			}
		}

		this.PopulateFromSquadIndex(currentIndex);
	}

	public void NextSquadClicked()
	{
		this.IterateSquad(true);
	}

	public void PreviousSquadClicked()
	{
		this.IterateSquad(false);
	}

	/// <summary>
	/// Takes templates in order for each slot. Slots beyond the squad's size stay empty.
	/// </summary>
	void PopulateFromSquadIndex(int index)
	{
		List<config.TroopTemplate> squadTemplates = Session.Instance.Profile.Squads.GetSquadForIndex(index);

		// Populate shuttle
		foreach (ShuttleTroopSlot slot in this.shuttleWidget.TroopSlots)
		{
			// clear nicely
			slot.SetTroop(null);

			if (squadTemplates != null && squadTemplates.Count > 0)
			{
				slot.SetTroop(squadTemplates[0]);
				squadTemplates.RemoveAt(0);
			}
		}

		this.PopulateSquadDetails(index);
	}

	private void PopulateSquadDetails(int index)
	{
		// The squad switcher and its "current/total" label show only when the profile has more
		// than one squad.
		bool showSwitch = false;
		if (Session.HasProfile)
		{
			showSwitch = Session.Instance.Profile.Squads.GetSquadCount() > 1;
		}

		GameObjectUtils.SetActiveIfExists(this.squadSelect, showSwitch);

		if (showSwitch && this.squadNumberLabel != null)
		{
			this.squadNumberLabel.text = Lang.Tran("squad-number", new Dictionary<string, string>() {
				{ "current", (index + 1).ToString() },
				{"total", Session.Instance.Profile.Squads.GetSquadCount().ToString() }
			}, "Squad [current]/[total]");
		}

		if (this.currentSquadPowerValue != null)
		{
			this.currentSquadPowerValue.SetValue(CalculateCurrentSquadPower(), false);
		}
	}
}
