/*
 * Drives one cell of a troop picker. Setup reads the profile's troop state and the passed
 * parameters, then decides whether the troop is locked, what a click does, and which rooster,
 * countdown and detail objects are shown. It keeps its arguments in lastSetup, so Update can run
 * Setup again once a countdown set through SetCountdownTime runs out. UpdateForSelectedTroop also
 * reruns Setup, with new grid parameters. The rooster count comes from one of two formula methods
 * chosen at the end of Setup, and both read the template stored there.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class TroopSelectorGridItem : MonoBehaviour
{
	public TroopSelectorGridItem()
	{
	}

	/// <summary>
	/// Holds the arguments of the latest Setup call so Update can replay them when a countdown
	/// finishes.
	/// </summary>
	private class StoredSetup
	{
		public TroopTemplate item;

		public Action<TroopTemplate> onTroopSelected;

		public TroopSelectorGridItemParameters parameters;

		public StoredSetup(TroopTemplate item, Action<TroopTemplate> onTroopSelected, TroopSelectorGridItemParameters parameters)
		{
			this.item = item;
			this.onTroopSelected = onTroopSelected;
			this.parameters = parameters;
		}
	}

	[SerializeField]
	private ButtonSymbol Button;

	[SerializeField]
	private PortraitPanelSymbol[] Portraits;

	[SerializeField]
	private GameObject SelectedRooster;

	[SerializeField]
	private GameObject LockedRooster;

	[SerializeField]
	private GameObject UnlockedRooster;

	[SerializeField]
	private RoosterSymbol Rooster;

	[SerializeField]
	private GameObject CountdownContainer;

	[SerializeField]
	private UILabel CountdownLabel;

	[SerializeField]
	private GameObject AtMaxLevel;

	[SerializeField]
	private GameObject ResearchComplete;

	[SerializeField]
	private ButtonSymbol TroopInfo;

	[SerializeField]
	private GameObject LockedDetails;

	[SerializeField]
	private GameObject UnlockedDetails;

	/// <summary>
	/// True when the item equals parameters.SelectedTroop; while set, both rooster formulas return
	/// 0.
	/// </summary>
	private bool Selected;

	/// <summary>
	/// End time given to SetCountdownTime; Update sets it back to null once the time has passed.
	/// </summary>
	private DateTime? countdownTime;

	private TroopTemplate troopTemplate;

	/// <summary>
	/// Forced false in display-only mode; Update reuses it to show AtMaxLevel when no countdown is
	/// pending.
	/// </summary>
	private bool Upgradable;

	private TroopSelectorGridItem.StoredSetup lastSetup;

	/// <summary>
	/// Set when the profile has no level for the troop or the level is locked;
	/// UpdateForSelectedTroop skips such cells.
	/// </summary>
	private bool isNotOwned;

	/// <summary>
	/// prevItem and prevLocked cache what was last sent to the portraits, so a repeated Setup with
	/// the same item and lock state skips SetTemplate.
	/// </summary>
	private TroopTemplate prevItem;

	private bool prevLocked;
	
	public void Awake()
	{
	}

	/// <summary>
	/// The availability checks run in order, and each match overwrites both action and locked, so
	/// the last matching check decides the click. For example, a troop that is both used elsewhere
	/// and upgrading ends up opening the skip-upgrade dialog.
	/// </summary>
	public void Setup(TroopTemplate item, Action<TroopTemplate> onTroopSelected, TroopSelectorGridItemParameters parameters)
	{
		this.lastSetup = new TroopSelectorGridItem.StoredSetup(item, onTroopSelected, parameters);
		this.troopTemplate = item;
		// Timer objects start hidden; SetCountdownTime turns them on again when a countdown
		// applies.
		GameObjectUtils.SetActiveIfExists(this.CountdownContainer, false);
		GameObjectUtils.SetActiveIfExists(this.CountdownLabel, false);
		GameObjectUtils.SetActiveIfExists(this.ResearchComplete, false);
		this.Selected = item == parameters.SelectedTroop;
		bool locked = false;
		this.isNotOwned = false;
		// Default click: refresh the rooster, then report the item to the caller.
		Action<ButtonSymbol> action = (ButtonSymbol sym) =>
		{
			this.RefreshRooster();
			if (onTroopSelected != null)
			{
				onTroopSelected(item);
			}
		};
		// With no item or no profile this block is skipped, so locked stays false and Upgradable
		// keeps its earlier value.
		if (item != null && Session.HasProfile)
		{
			TroopLevelTO troopLevelByTroopId = Session.Instance.Profile.Troops.GetTroopLevelByTroopId(item.id, true, true);
			if (!parameters.ForDisplayOnly)
			{
				// A troop with no level in the profile counts as locked, and the click shows the
				// locked dialog.
				locked = (troopLevelByTroopId == null || TroopUtils.IsLocked(troopLevelByTroopId));
				if (locked)
				{
					this.isNotOwned = true;
					action = ((ButtonSymbol sym) => TroopLockedDialog.Show(item, TroopLockedDialog.Reason.MissingInAction));
				}
				this.Upgradable = (TroopUtils.IsStageUpgradeAvailable(item) && !locked);
			}
			else
			{
				this.Upgradable = false;
			}
			GameObjectUtils.SetActiveIfExists(this.AtMaxLevel, this.Upgradable && parameters.UseUpgradeRooster);
		}
		// Captures only the ownership lock, before the availability checks below can set locked;
		// it alone drives LockedDetails and UnlockedDetails.
		bool ownershipLocked = locked;
		if (!locked && !parameters.ForDisplayOnly)
		{
			PlayerTroops troops = Session.Instance.Profile.Troops;
			// A troop whose identity is in the unselectable set gets no click handler at all and
			// is shown locked.
			if (item != null && item.troopUpgradePath != null && item.troopUpgradePath.troopIdentity != null && parameters.unselectableIdenities != null && parameters.unselectableIdenities.Contains(item.troopUpgradePath.troopIdentity))
			{
				action = null;
				locked = true;
			}
			else
			{
				// A troop still returning from battle gets a countdown, but only if its return
				// time is still ahead. Its click opens the skip dialog, which either reports the
				// item or rebuilds this cell with LockUnavailableForBattle forced on.
				if (parameters.LockUnavailableForBattle && item != null && !TroopReturnTimeUtil.CanTroopBeUsed(item.troopUpgradePath))
				{
					DateTime returnTime = TroopReturnTimeUtil.EndTimeForTroop(item);
					if (returnTime > ServerTime.Instance.GetCurrentTime())
					{
						this.SetCountdownTime(returnTime);
					}
					locked = true;
					action = delegate(ButtonSymbol sym)
					{
						SkipTroopReturnTimeDialog.Show(item, delegate
						{
							if (onTroopSelected != null)
							{
								onTroopSelected(item);
							}
						}, delegate
						{
							// Unity's destroyed-object check, so a dialog callback that arrives
							// after this cell is gone does nothing.
							if (this)
							{
								this.Setup(item, onTroopSelected, new TroopSelectorGridItemParameters
								{
									SelectedTroop = parameters.SelectedTroop,
									LockUnavailableForOutpost = parameters.LockUnavailableForOutpost,
									LockUnavailableForBattle = true,
									IgnoreResearch = parameters.IgnoreResearch,
									UseUpgradeRooster = parameters.UseUpgradeRooster
								});
							}
						});
					};
				}
				if (parameters.LockUnavailableForOutpost && !troops.IsAvailableForOutpost(item))
				{
					action = ((ButtonSymbol sym) => TroopLockedDialog.Show(item, TroopLockedDialog.Reason.UsedElsewhere));
					locked = true;
				}
				// An upgrade in progress locks the cell, counts down to the finish time and makes
				// the click open the skip-upgrade dialog.
				if (!parameters.IgnoreResearch && item != null)
				{
					TroopLevelTO troopLevelByUpgradePathId = troops.GetTroopLevelByUpgradePathId(item.troopUpgradePath_id);
					if (troopLevelByUpgradePathId != null && TroopUtils.IsUpgrading(troopLevelByUpgradePathId))
					{
						locked = true;
						this.SetCountdownTime(TroopUtils.GetUpgradingFinishTime(troopLevelByUpgradePathId));
						action = ((ButtonSymbol sym) => SkipTroopUpgradeDialog.Show(troopLevelByUpgradePathId));
					}
				}
			}
		}
		// Portraits are updated only when the item or its lock state changed since the last call.
		if (this.Portraits != null && (item != this.prevItem || locked != this.prevLocked))
		{
			this.prevItem = item;
			this.prevLocked = locked;
			PortraitPanelSymbol[] portraits = this.Portraits;
			for (int i = 0; i < portraits.Length; i++)
			{
				portraits[i].SetTemplate(item, locked);
			}
		}
		if (this.Button)
		{
			// Display-only cells get a null handler, so clicking does nothing.
			this.Button.ResetOnClick((!parameters.ForDisplayOnly) ? action : null);
		}
		if (!parameters.ForDisplayOnly)
		{
			this.RefreshRooster();
			GameObjectUtils.SetActiveIfExists(this.UnlockedRooster, !locked);
			GameObjectUtils.SetActiveIfExists(this.SelectedRooster, this.Selected);
			GameObjectUtils.SetActiveIfExists(this.LockedRooster, locked);
			GameObjectUtils.SetActiveIfExists(this.TroopInfo, !locked);
			// An owned troop that is only unavailable for now shows the locked rooster but still
			// shows the unlocked details.
			GameObjectUtils.SetActiveIfExists(this.LockedDetails, ownershipLocked);
			GameObjectUtils.SetActiveIfExists(this.UnlockedDetails, !ownershipLocked);
		}
		else
		{
			GameObjectUtils.SetActiveIfExists(this.Rooster, false);
			GameObjectUtils.SetActiveIfExists(this.UnlockedRooster, true);
			GameObjectUtils.SetActiveIfExists(this.SelectedRooster, false);
			GameObjectUtils.SetActiveIfExists(this.LockedRooster, false);
			GameObjectUtils.SetActiveIfExists(this.TroopInfo, false);
			GameObjectUtils.SetActiveIfExists(this.LockedDetails, false);
			GameObjectUtils.SetActiveIfExists(this.UnlockedDetails, true);
		}
		if (this.Rooster != null)
		{
			if (parameters.UseUpgradeRooster)
			{
				this.Rooster.SetRoosterFormula(new RoosterDelegate(this.UpgradeTechniqueRoosterFormula));
			}
			else
			{
				this.Rooster.SetRoosterFormula(new RoosterDelegate(this.DefaultRoosterFormula));
			}
		}
	}

	/// <summary>
	/// Returns 1 when any Spark cost in the next technique level's costsPerStep can be afforded,
	/// otherwise 0. For example, a troop at techniqueLevel 2 is checked against the level 3 costs.
	/// </summary>
	private int UpgradeTechniqueRoosterFormula()
	{
		if (Session.HasProfile)
		{
			PlayerTroops troops = Session.Instance.Profile.Troops;
			if (this.troopTemplate != null && troops != null)
			{
				TechniqueTemplate technique = EntityConfigUtils.GetTechnique(this.troopTemplate);
				TroopLevelTO troopLevelByTroopId = troops.GetTroopLevelByTroopId(this.troopTemplate.id, true, true);
				if (troopLevelByTroopId != null && technique != null)
				{
					int nextLevel = troopLevelByTroopId.techniqueLevel + 1;
					TechniqueLevelTemplate techniqueLevelTemplate = EntityConfigUtils.GetTechniqueLevelTemplate(technique, nextLevel);
					if (techniqueLevelTemplate != null)
					{
						Resource[] costsPerStep = techniqueLevelTemplate.costsPerStep;
						for (int i = 0; i < costsPerStep.Length; i++)
						{
							Resource cost = costsPerStep[i];
							if (cost.type == ResourceType.Spark && Session.Instance.Profile.Resources.CanAfford(cost))
							{
								return 1;
							}
						}
					}
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// A time that has already passed hides the countdown and shows ResearchComplete instead;
	/// AtMaxLevel is hidden in both cases.
	/// </summary>
	private void SetCountdownTime(DateTime time)
	{
		this.countdownTime = new DateTime?(time);
		TimeSpan timeSpan = time - ServerTime.Instance.GetCurrentTime();
		bool running = timeSpan > TimeSpan.Zero;
		GameObjectUtils.SetActiveIfExists(this.CountdownContainer, running);
		GameObjectUtils.SetActiveIfExists(this.CountdownLabel, running);
		GameObjectUtils.SetActiveIfExists(this.AtMaxLevel, false);
		GameObjectUtils.SetActiveIfExists(this.ResearchComplete, !running);
	}

	/// <summary>
	/// Runs only while the countdown label is active. When the time reaches zero it clears
	/// countdownTime and replays the last Setup, which checks the locks again and hides the timer.
	/// </summary>
	private void Update()
	{
		if (this.CountdownLabel != null && this.CountdownLabel.gameObject.activeInHierarchy)
		{
			if (!this.countdownTime.HasValue)
			{
				// An active label with no pending time is hidden, and AtMaxLevel goes back to the
				// Upgradable state.
				this.CountdownLabel.gameObject.SetActive(false);
				if (this.CountdownContainer != null)
				{
					this.CountdownContainer.gameObject.SetActive(false);
				}
				GameObjectUtils.SetActiveIfExists(this.AtMaxLevel, this.Upgradable);
			}
			else
			{
				TimeSpan timeSpan = this.countdownTime.Value - ServerTime.Instance.GetCurrentTime();
				if (this.CountdownLabel != null)
				{
					// The text is written before the zero check, so the last frame shows a span of
					// zero or less.
					this.CountdownLabel.text = DateUtils.CreateFriendlyTimeSpanString(timeSpan, string.Empty, false);
				}
				if (timeSpan <= TimeSpan.Zero)
				{
					this.countdownTime = null;
					if (this.lastSetup != null)
					{
						this.Setup(this.lastSetup.item, this.lastSetup.onTroopSelected, this.lastSetup.parameters);
					}
				}
			}
		}
	}

	private void RefreshRooster()
	{
		if (this.Rooster != null)
		{
			this.Rooster.Refresh();
		}
	}

	public TroopTemplate GetTroopTemplate()
	{
		return this.troopTemplate;
	}

	/// <summary>
	/// Returns 1 for an unselected troop whose upgrade path the profile has not viewed yet,
	/// otherwise 0.
	/// </summary>
	public int DefaultRoosterFormula()
	{
		if (!this.Selected && this.troopTemplate != null && this.troopTemplate.troopUpgradePath != null && Session.HasProfile && Session.Instance.Profile.Troops != null)
		{
			return (!Session.Instance.Profile.RoosterData.HasTroopBeenViewed(this.troopTemplate.troopUpgradePath_id)) ? 1 : 0;
		}
		return 0;
	}

	/// <summary>
	/// Returns 1000 when the troop is in the profile's stage-upgradeable list and is not selected,
	/// otherwise 0.
	/// </summary>
	public int UpgradeRoosterFormula()
	{
		if (!this.Selected && this.troopTemplate != null && this.troopTemplate.troopUpgradePath != null && Session.HasProfile && Session.Instance.Profile.Troops != null)
		{
			return (!Session.Instance.Profile.Troops.FindStageUpgradeableTroops().Contains(this.troopTemplate)) ? 0 : 1000;
		}
		return 0;
	}

	public void SetRoosterFormula(RoosterDelegate roosterFormula)
	{
		if (this.Rooster != null)
		{
			this.Rooster.SetRoosterFormula(roosterFormula);
		}
	}

	public void TroopInfoButton()
	{
		TroopInfoDialog.Show(this.GetTroopTemplate());
	}

	/// <summary>
	/// Rebuilds this cell from grid-level parameters; ForDisplayOnly keeps the default of the new
	/// parameters object.
	/// </summary>
	public void UpdateForSelectedTroop(Action<TroopTemplate> onTroopSelected, TroopGridParams parameters)
	{
		if (parameters != null && !this.isNotOwned)
		{
			this.Setup(this.troopTemplate, onTroopSelected, new TroopSelectorGridItemParameters
			{
				SelectedTroop = parameters.selectedTroop,
				LockUnavailableForBattle = parameters.lockUnavailableForBattle,
				LockUnavailableForOutpost = parameters.lockUnavailableForOutpost,
				IgnoreResearch = parameters.ignoreResearch,
				UseUpgradeRooster = parameters.useUpgradeRooster,
				unselectableIdenities = parameters.unselectableIdentities
			});
		}
	}
}
