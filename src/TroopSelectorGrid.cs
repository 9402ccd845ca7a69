/*
 * Builds a scrolling troop picker from section definitions, each with an optional header cell and
 * rows of at most MaxSlotCount troop cards, the first of which may start with a front card. Show
 * stores the sections and calls Populate, which queues one closure per header and per row; the
 * pooled table calls those closures to build its cells. Troop upgrade events from the profile
 * re-read each troop's current template, re-sort by power and rebuild the grid. Refresh updates
 * the built items for a new selection and scrolls to the row that holds it. Profile handlers
 * subscribed in Start are removed in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public class TroopSelectorGrid : MonoBehaviour
{
	
	/// <summary>
	/// Raised through HandleTroopSelected when a troop card is clicked; while null, clicks do
	/// nothing.
	/// </summary>
	public Action<TroopTemplate> OnTroopSelected;

	/// <summary>
	/// Raised when the front card (marketing or remove-troop) is clicked; the clicked template is
	/// not passed on.
	/// </summary>
	public Action OnFrontSelected;

	[SerializeField]
	private SAPooledUITable grid;

	[SerializeField]
	private TroopSelectorGridItem defaultItemPrefab;

	[SerializeField]
	private TroopSelectorGridSection defaultSectionPrefab;

	[SerializeField]
	private TroopSelectorGridSection defaultHeaderPrefab;

	[SerializeField]
	private TroopSelectorGridItem defaultFrontPrefab;

	/// <summary>
	/// One closure per header or row, in display order; grid.Populate calls each one to get that
	/// cell's GameObject.
	/// </summary>
	private readonly List<SectionPopulator> gridSectionPopulators = new List<SectionPopulator>();

	/// <summary>
	/// Filled as row closures run, not during Populate itself; Refresh walks this list.
	/// </summary>
	private readonly List<TroopSelectorGridItem> gridItems = new List<TroopSelectorGridItem>();

	/// <summary>
	/// Set only by Show; Populate, RepopulateSectionTroops and Refresh iterate it, so Show must run
	/// before any of them.
	/// </summary>
	private ICollection<SectionDefinition> sectionDefinitions;

	/// <summary>
	/// GridParams is required: Populate stops at the first section whose GridParams is null.
	/// </summary>
	public class SectionDefinition
	{
		public UnityAsset HeaderAsset;

		public TroopGridParams GridParams;

		public List<TroopTemplate> Troops;

		public UILabel BotTotal;

		/// <summary>
		/// Populate writes the running power total here, summed over this section and every section
		/// before it.
		/// </summary>
		public UILabel CombinedPower;

		/// <summary>
		/// Called only when a header cell was obtained, after SetTroopCount has filled in the
		/// counts.
		/// </summary>
		public Action<TroopSelectorGridSection> HeaderPopulator;
	}

	protected void Start()
	{
		if (Session.HasProfile)
		{
			UserProfile profile = Session.Instance.Profile;
			profile.Troops.UpgradeStarted += TroopUpgradeEvent;
			profile.Troops.UpgradeFinished += TroopUpgradeEvent;
			profile.Troops.OnTechniqueLevelUpgraded += TechniqueUpgradeEvent;
		}
	}

	private void OnDestroy()
	{
		if (Session.HasProfile)
		{
			UserProfile profile = Session.Instance.Profile;
			profile.Troops.UpgradeStarted -= TroopUpgradeEvent;
			profile.Troops.UpgradeFinished -= TroopUpgradeEvent;
			profile.Troops.OnTechniqueLevelUpgraded -= TechniqueUpgradeEvent;
		}
	}

	public void Populate()
	{
		var combinedPower = 0;
		int totalTroops = 0;
		// A first pass finds the total across all sections, because each header shows its own
		// count against this total.
		foreach (var sectionDefinition in sectionDefinitions)
		{
			totalTroops += sectionDefinition.Troops == null ? 0 : sectionDefinition.Troops.Count;
		}

		gridSectionPopulators.Clear();
		gridItems.Clear();
		foreach (var sectionDefinition in sectionDefinitions)
		{
			var gridParams = sectionDefinition.GridParams;
			if (gridParams == null)
			{
				// Returning here also skips grid.Populate below, so the table keeps whatever it
				// showed before.
				return;
			}

			var troops = sectionDefinition.Troops;
			var showMarketing = gridParams.showMarketing;
			var showRemoveTroop = gridParams.showRemoveTroop;
			var itemPrefab = defaultItemPrefab;

			// A custom prefab is used only when it loads as a GameObject; otherwise the default
			// prefab stays.
			if (gridParams.itemPrefab != null)
			{
				var itemPrefabGameObject = ResourceLoader.Instance.Load(gridParams.itemPrefab) as GameObject;
				if (itemPrefabGameObject != null)
				{
					itemPrefab = itemPrefabGameObject.GetComponent<TroopSelectorGridItem>();
				}
			}

			var frontPrefab = defaultFrontPrefab;
			if (gridParams.frontPrefab != null)
			{
				var frontPrefabGO = ResourceLoader.Instance.Load(gridParams.frontPrefab) as GameObject;
				if (frontPrefabGO != null)
				{
					frontPrefab = frontPrefabGO.GetComponent<TroopSelectorGridItem>();
				}
			}

			var sectionPrefab = defaultSectionPrefab;
			var headerPrefab = defaultHeaderPrefab;

			var troopCount = troops == null ? 0 : troops.Count;

			if (headerPrefab != null)
			{
				gridSectionPopulators.Add(() =>
				{
					var section = grid.GetPooledInstance<TroopSelectorGridSection>(headerPrefab);

					if (section != null && sectionDefinition.HeaderPopulator != null)
					{
						section.SetTroopCount(troopCount, totalTroops);
						sectionDefinition.HeaderPopulator(section);
					}

					return section.gameObject;
				});
			}

			// Only the first row of a section can hold the front card.
			var first = true;

			if (troops != null)
			{
				// troopIndex advances only in the inner loop, which fills each row.
				for (var troopIndex = 0; troopIndex < troops.Count;)
				{
					var rowItems = new List<TroopTemplate>();

					if (first)
					{
						first = false;

						if ((showMarketing && frontPrefab != null) || (showRemoveTroop && frontPrefab != null))
						{
							// The null entry marks the front slot and takes up one place. With
							// MaxSlotCount 4 and 10 troops, the rows are [front,t0,t1,t2],
							// [t3..t6], [t7,t8,t9]; without a front they are [t0..t3], [t4..t7],
							// [t8,t9].
							rowItems.Add(null);
						}
					}

					for (; rowItems.Count < sectionPrefab.MaxSlotCount && troopIndex < troops.Count; troopIndex++)
					{
						rowItems.Add(troops[troopIndex]);
					}

					// Each row closure captures its own rowItems list, so it builds the same row
					// however late the table calls it.
					gridSectionPopulators.Add(() =>
					{
						var section = grid.GetPooledInstance<TroopSelectorGridSection>(sectionPrefab);

						for (var index = 0; index < sectionPrefab.MaxSlotCount; index++)
						{
							// Slots past the end of a short last row are still fetched and then
							// cleared, so they show nothing.
							if (index >= rowItems.Count)
							{
								section.GetItem(itemPrefab, index);
								section.ClearItem(index);
							}
							else
							{
								var troop = rowItems[index];
								if (troop != null)
								{
									var troopUi = section.GetItem(itemPrefab, index);
									SetupGridItemForTroop(troopUi, troop, () => HandleTroopSelected(troop),
										new TroopSelectorGridItemParameters()
										{
											SelectedTroop = gridParams.selectedTroop,
											LockUnavailableForBattle = gridParams.lockUnavailableForBattle,
											LockUnavailableForOutpost = gridParams.lockUnavailableForOutpost,
											IgnoreResearch = gridParams.ignoreResearch,
											UseUpgradeRooster = gridParams.useUpgradeRooster,
											unselectableIdenities = gridParams.unselectableIdentities
										});

									if (troopUi != null)
									{
										var actionHighlight = troopUi.gameObject.AddMissingComponent<ActionHighlightUi>();
										if (actionHighlight != null && troops != null)
										{
											// The key uses the troop's position in the whole
											// section list, not its slot in the row; troops at
											// level 0 get the locked prefix.
											var highlightIndex = troops.IndexOf(troop);
											if (troop.level > 0)
											{
												actionHighlight.SetHighlightKey("troopgrid" + highlightIndex);
											}
											else
											{
												actionHighlight.SetHighlightKey("troopgridlocked" + highlightIndex);
											}
										}
									}

									// The item is added even when null; Refresh skips null
									// entries.
									gridItems.Add(troopUi);
								}
								else
								{
									var front = section.GetItem(frontPrefab, index);
									if (showMarketing)
									{
										front.SetRoosterFormula(ConfigUtils.GetRoosterCountForChestShopCategory);
										front.Setup(null, HandleFrontSelected, new TroopSelectorGridItemParameters());
										// The name "0" compares below the seven-digit names that
										// SetupGridItemForTroop gives troop cards.
										front.gameObject.name = "0";
									}
									else if (showRemoveTroop)
									{
										front.Setup(null, HandleFrontSelected, new TroopSelectorGridItemParameters());
										front.gameObject.name = "0";
									}
								}
							}
						}

						return section.gameObject;
					});
				}

				foreach (var troop in troops)
				{
					combinedPower += TroopUtils.GetTroopPower(troop);
				}

				if (sectionDefinition.BotTotal != null)
				{
					sectionDefinition.BotTotal.text = troopCount.ToString();
				}

				if (sectionDefinition.CombinedPower != null)
				{
					sectionDefinition.CombinedPower.text = combinedPower.ToString();
				}
			}

			//Remove viewed flags

			if (Session.HasProfile)
			{
				var session = Session.Instance;
				var profile = session.Profile;
				// Every troop in the section is marked viewed by its upgrade path id, each time
				// Populate runs.
				if (profile.RoosterData != null && troops != null)
				{
					foreach (var troop in troops)
					{
						profile.RoosterData.SetTroopViewed(troop.troopUpgradePath_id, true);
					}
				}
			}
		}

		grid.KeepInvisible = true;
		grid.Populate(
			(table, populator, rowIndex) => { return populator(); },
			gridSectionPopulators
		);

		grid.ScrollView.iOSDragEmulation = false;
		grid.GridPanel.widgetsAreStatic = true;
		grid.GridPanel.cullWhileDragging = false;

		// Coroutines need an active GameObject. Preloading is spread over frames only when active
		// and steps are positive; otherwise all cells are pre-populated at once.
		if (gameObject.activeInHierarchy && GameFeatures.Instance.UI_TroopGridPreloadSteps > 0)
		{
			StartCoroutine(DelayedPrePool());
		}
		else
		{
			grid.PrePopulateCells(GameFeatures.Instance.UI_TroopGridPreloadCount);
		}
	}

	private IEnumerator DelayedPrePool()
	{
		var preloadCount = GameFeatures.Instance.UI_TroopGridPreloadCount;
		// Example: count 30 and 4 steps give round(7.5) = 8, so PrePopulateCells is called with 8,
		// 16 and 24, then i becomes 30 and the loop ends.
		var preloadsPerTick = Mathf.Max(1, Mathf.RoundToInt((float) preloadCount / GameFeatures.Instance.UI_TroopGridPreloadSteps));

		for (var i = preloadsPerTick; i < preloadCount; i = Mathf.Min(preloadCount, i + preloadsPerTick))
		{
			ResourceLoader.Instance.BlockSlowLoads(2);
			grid.PrePopulateCells(i);
			yield return null;
		}
	}

	private void HandleTroopSelected(TroopTemplate obj)
	{
		if (OnTroopSelected != null)
		{
			OnTroopSelected(obj);
		}
	}

	private void HandleFrontSelected(TroopTemplate obj)
	{
		if (OnFrontSelected != null)
		{
			OnFrontSelected();
		}
	}

	public void Show(ICollection<SectionDefinition> sections)
	{
		sectionDefinitions = sections;
		Populate();
	}

	/// <summary>
	/// Wraps one list in a single section with no header populator, so the header's counts are not
	/// set.
	/// </summary>
	public void Show(List<TroopTemplate> troops, TroopGridParams gridParams)
	{
		Show(new[]
		{
			new SectionDefinition()
			{
				Troops = troops,
				GridParams = gridParams
			}
		});
	}

	private void TroopUpgradeEvent(int slotIndex, TroopLevelTO troopLevel)
	{
		UpdateTroopGridItem(troopLevel);
	}

	private void TechniqueUpgradeEvent(int prevTechLevel, TroopLevelTO troopLevel)
	{
		UpdateTroopGridItem(troopLevel);
	}

	/// <summary>
	/// Stores 1000000 minus the troop's power as a seven-digit name, so stronger troops get smaller
	/// names. Example: power 2500 gives "0997500" and power 300 gives "0999700".
	/// </summary>
	private void SetupGridItemForTroop(TroopSelectorGridItem troopUI, TroopTemplate troopTemplate,
		System.Action onClicked, TroopSelectorGridItemParameters parameters)
	{
		troopUI.Setup(troopTemplate, t =>
		{
			onClicked();
		}, parameters);
		troopUI.gameObject.name =
			(1000000 - TroopUtils.GetTroopPower(troopTemplate)).ToString("0000000"); //Invert sort order
	}

	private void UpdateTroopGridItem(TroopLevelTO troopLevel)
	{
		// Unity's bool check on this is false once the component is destroyed, so an event
		// arriving after that does nothing.
		if (this)
		{
			RepopulateSectionTroops();
			Populate();
		}
	}

	/// <summary>
	/// Swaps each troop for the template at its current level in the profile, falling back to the
	/// stored troop when no level is found, then sorts by power.
	/// </summary>
	private void RepopulateSectionTroops()
	{
		foreach (var sectionDefinition in sectionDefinitions)
		{
			var troops = sectionDefinition.Troops;
			if (troops == null)
			{
				continue;
			}

			var sortedTroops = new List<TroopTemplate>();
			foreach (var troop in troops)
			{
				var troopLevel =
					Session.Instance.Profile.Troops.GetTroopLevelByUpgradePathId(troop.troopUpgradePath_id);
				if (troopLevel != null)
				{
					TroopTemplate currentTemplate = TroopUtils.GetTemplate(troopLevel);
					sortedTroops.Add(currentTemplate);
				}
				else
				{
					sortedTroops.Add(troop);
				}
			}

			// This empties the old list object, which can be the list a caller passed to Show,
			// before the sorted copy replaces it.
			troops.Clear();
			sortedTroops = TroopUtils.SortByPower(sortedTroops);
			sectionDefinition.Troops = sortedTroops;
		}
	}

	/// <summary>
	/// Updates every built item for the new selection, scrolls to the first row holding the
	/// selected troop, then copies the selection into every section's GridParams so the next
	/// Populate keeps it.
	/// </summary>
	public void Refresh(Action<TroopTemplate> action, TroopGridParams parms)
	{
		if (gridItems != null)
		{
			var scrollIndex = -1;

			foreach (var gridItem in gridItems)
			{
				if (gridItem != null)
				{
					gridItem.UpdateForSelectedTroop(action, parms);

					if (scrollIndex < 0 && gridItem.GetTroopTemplate() == parms.selectedTroop)
					{
						var section = gridItem.transform.parent;
						if (section != null)
						{
							var row = section.parent;
							if (row != null)
							{
								// The row number is read from the name of the card's grandparent.
								// A name that isn't a number parses to 0, which scrolls to the
								// first row and ends the search.
								int.TryParse(row.name, out scrollIndex);
							}
						}
					}
				}
			}

			if (scrollIndex >= 0)
			{
				grid.ScrollToIndex(scrollIndex, 20);
			}

			foreach (var sectionDefinition in sectionDefinitions)
			{
				if (sectionDefinition.GridParams != null)
				{
					sectionDefinition.GridParams.selectedTroop = parms.selectedTroop;
					// A fresh list is made, so each section gets its own copy and does not share
					// the caller's list.
					sectionDefinition.GridParams.unselectableIdentities = new List<TroopIdentityTemplate>();
					if (parms.unselectableIdentities != null && parms.unselectableIdentities.Count > 0)
					{
						sectionDefinition.GridParams.unselectableIdentities.AddRange(parms.unselectableIdentities);
					}
				}
			}
		}
	}

	private delegate GameObject SectionPopulator();
}

/// <summary>
/// Display options for one grid item; Populate fills all but ForDisplayOnly for troop cards, and
/// front cards get defaults.
/// </summary>
public class TroopSelectorGridItemParameters
{
	public TroopTemplate SelectedTroop;
	public bool LockUnavailableForOutpost;
	public bool LockUnavailableForBattle;
	public bool IgnoreResearch;
	public bool UseUpgradeRooster;
	public List<TroopIdentityTemplate> unselectableIdenities;
	public bool ForDisplayOnly;
}
