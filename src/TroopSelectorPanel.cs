/*
 * Feeds a troop list to a TroopSelectorGrid and passes grid selections on to its own
 * OnTroopSelected and OnGetMoreSelected callbacks. When parameters for missing troops are given,
 * it builds a second section with unowned troops of the player's faction. Setup has to run first,
 * because RedoSetup and HandleFrontSelected rely on the grid parameters it stores.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class TroopSelectorPanel : MonoBehaviour
{
	public Action<TroopTemplate> OnTroopSelected;

	public Action OnGetMoreSelected;

	[SerializeField]
	private TroopSelectorGrid regularGrid;

	[SerializeField]
	private UILabel botTotal;

	[SerializeField]
	private UILabel combinedPower;

	private TroopGridParams gridParams;

	public List<TroopTemplate> Troops
	{
		get;
		private set;
	}

	/// <summary>
	/// A null gridParams returns at once and leaves any earlier state in place.
	/// </summary>
	public void Setup(List<TroopTemplate> troops, TroopGridParams gridParams, TroopGridParams missingGridParams)
	{
		if (gridParams == null)
		{
			return;
		}
		this.gridParams = gridParams;
		this.Troops = troops;
		if (this.regularGrid != null)
		{
			this.regularGrid.OnTroopSelected = new Action<TroopTemplate>(this.HandleTroopSelected);
			this.regularGrid.OnFrontSelected = new Action(this.HandleFrontSelected);
			if (missingGridParams == null)
			{
				this.regularGrid.Show(troops, gridParams);
			}
			else
			{
				List<TroopTemplate> list = new List<TroopTemplate>();
				if (Session.HasProfile && Session.Instance.Profile.Faction != null)
				{
					FactionConfig playerFaction = Session.Instance.Profile.Faction.Faction;
					List<TroopUpgradePath> upgradePaths = new List<TroopUpgradePath>(Config.Shared.troopUpgradePaths);
					// Sorted by descending troopStars, so a 5-star missing troop is listed before
					// a 3-star one.
					upgradePaths.Sort((TroopUpgradePath l, TroopUpgradePath r) => r.troopStars - l.troopStars);
					foreach (TroopUpgradePath upgradePath in upgradePaths)
					{
						TroopLevelTO troopLevelByUpgradePathId = Session.Instance.Profile.Troops.GetTroopLevelByUpgradePathId(upgradePath.id);
						// Keeps paths that are absent or locked, need Spark to unlock and are not
						// hidden. Each one adds the first configured troop on that path for the
						// player's faction.
						if ((troopLevelByUpgradePathId == null || TroopUtils.IsLocked(troopLevelByUpgradePathId)) && upgradePath.troopUnlockSparkRequired > 0 && !upgradePath.hidden)
						{
							TroopTemplate item = ArrayUtils.Find<TroopTemplate>(Config.Shared.troops, new System.Predicate<TroopTemplate>((TroopTemplate a) => a.troopUpgradePath == upgradePath && TroopUtils.GetTroopFaction(a) == playerFaction));
							if (item != null)
							{
								list.Add(item);
							}
						}
					}
				}
				List<TroopSelectorGrid.SectionDefinition> sections = new List<TroopSelectorGrid.SectionDefinition>
				{
					new TroopSelectorGrid.SectionDefinition
					{
						Troops = troops,
						GridParams = gridParams,
						BotTotal = this.botTotal,
						CombinedPower = this.combinedPower,
						HeaderPopulator = delegate(TroopSelectorGridSection header)
						{
							header.SetOwnedView();
						}
					}
				};
				// The missing section is added only when at least one such troop was found.
				if (list.Count > 0)
				{
					sections.Add(new TroopSelectorGrid.SectionDefinition
					{
						Troops = list,
						GridParams = missingGridParams,
						HeaderPopulator = delegate(TroopSelectorGridSection header)
						{
							header.SetMissingView();
						}
					});
				}
				this.regularGrid.Show(sections);
			}
		}
	}

	/// <summary>
	/// Does nothing until Setup has stored grid parameters.
	/// </summary>
	public void RedoSetup(Action<TroopTemplate> action, TroopGridParams parms)
	{
		if (this.gridParams == null)
		{
			return;
		}
		if (this.regularGrid != null)
		{
			this.regularGrid.Refresh(action, parms);
		}
	}

	public void HandleTroopSelected(TroopTemplate troop)
	{
		if (this.OnTroopSelected != null)
		{
			this.OnTroopSelected(troop);
		}
	}

	/// <summary>
	/// With showRemoveTroop the front slot reports null to the selection callback; otherwise it
	/// calls the get-more callback.
	/// </summary>
	public void HandleFrontSelected()
	{
		if (this.gridParams.showRemoveTroop)
		{
			if (this.OnTroopSelected != null)
			{
				this.OnTroopSelected(null);
			}
		}
		else if (this.OnGetMoreSelected != null)
		{
			this.OnGetMoreSelected();
		}
	}
}
