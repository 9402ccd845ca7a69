/*
 * Lists the battle zones of the current points event in a pooled table, marks one as suggested and
 * scrolls to it once. Populate runs on every enable. It resolves each event zone's template from
 * shared config, keeps the zones whose show requirements pass, and hands the list to
 * PopulateZones, which sorts it, picks the suggestion from the player's squad power and fills the
 * grid. Update then reads suggestedIndex and lastIndex, set by PopulateZones, to scroll once;
 * centred guards this and OnEnable resets it.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using UnityEngine;

public class PointsEventBattlePanel : PointsEventPanel 
{
	public class BattleZone
	{
		public PointsEventBattleZone pointsEventBattleZone;
		public EventBattleZoneTemplate eventBattleZoneTemplate;
		public BattleZoneTemplate battleZoneTemplate;

		/// <summary>
		/// Reads the event template's battle zone config first, then the plain template; a zone
		/// with neither sorts as 0.
		/// </summary>
		public int sortOrder
		{
			get
			{
				if (eventBattleZoneTemplate != null) return eventBattleZoneTemplate.battleZoneConfig.sortOrder;
				if (battleZoneTemplate != null) return battleZoneTemplate.sortOrder;
				return 0;
			}
		}

		/// <summary>
		/// Checks the plain template before the event template, the opposite order to sortOrder.
		/// Populate only sets eventBattleZoneTemplate, so on that path both read the same config.
		/// </summary>
		public BattleZoneTemplate GetBattleZone()
		{
			if (battleZoneTemplate != null) return battleZoneTemplate;
			if (eventBattleZoneTemplate != null) return eventBattleZoneTemplate.battleZoneConfig;
			return null;
		}
	}

	[SerializeField] private BattleZoneItem ItemPrefab;
	[SerializeField] private SAPooledUITable Grid;
	[SerializeField] private Countdown Countdown;

	private List<BattleZone> battleZones = new List<BattleZone>();

	private bool centred;
	/// <summary>
	/// Stays -1 until a zone qualifies as suggested; Update does not scroll while it is negative.
	/// </summary>
	private int suggestedIndex = -1;
	[SerializeField] private int estimatedItemCount;
	private int lastIndex;

	public void OnEnable()
	{
		centred = false;
		Populate();
	}

	public void Populate()
	{
		if (PointsEvent != null)
		{
			battleZones.Clear();
			foreach (PointsEventBattleZone battleZone in PointsEvent.battleZones)
			{
				EventBattleZoneTemplate template = Config.Shared.GetEventBattleZoneConfigById(battleZone.battleZone);

				if (template != null && template.battleZoneConfig != null && Requirements.Eval(template.battleZoneConfig.showRequirements))
				{
					battleZones.Add(new BattleZone {pointsEventBattleZone = battleZone, eventBattleZoneTemplate = template});
				}
			}
			PopulateZones(battleZones);

			if (Countdown != null)
			{
				Countdown.SetTargetTime(DateUtils.UnixTimeStampToDateTime((long)PointsEvent.eventEndTime));
			}
		}
	}

	private void PopulateZones(List<BattleZone> zones)
	{
		// Ascending by sortOrder, so a lower sortOrder is listed first.
		zones.Sort((BattleZone a, BattleZone b) => a.sortOrder - b.sortOrder);

		BattleZone suggested = null;
		if (Session.HasProfile)
		{
			int sp = Session.Instance.Profile.Troops.GetMaxSquadPower();
			// Each match overwrites the last, so the suggestion is the last zone in sorted order
			// whose power the player's max squad power reaches. With powers 100, 200, 400 and
			// squad power 250, index 1 is chosen.
			for (int i = 0; i < zones.Count; i++)
			{
				BattleZoneTemplate zone = zones[i].GetBattleZone();

				float power = BattleZoneUtils.GetPower(zone);
				if (sp >= power)
				{
					suggested = zones[i];
					suggestedIndex = i;
				}
			}
		}

		lastIndex = zones.Count - 1;
		Grid.Populate<BattleZoneItem, BattleZone>(ItemPrefab, zones, (ui, item) =>
		{
			ui.Populate(item.GetBattleZone(), item.eventBattleZoneTemplate);
			// Compares by reference; when nothing was suggested, suggested is null and no item is
			// marked.
			ui.SetSuggested(item == suggested);
		});
	}

	protected void Update()
	{
		if (!centred && suggestedIndex >= 0 && estimatedItemCount > 0)
		{
			// area is half the estimated visible count, rounded down. Clamping keeps the scroll
			// target at least that far from either end of the list. With 5 visible items, area is
			// 2; with 10 zones (lastIndex 9), index 0 scrolls to 2 and index 9 scrolls to 7.
			int area = Mathf.FloorToInt(estimatedItemCount * 0.5f);

			int safeIndex = Mathf.Clamp(suggestedIndex, area, lastIndex - area);
			Grid.ScrollToIndex(safeIndex, 20f);
			// Set after the single scroll so it happens only once per enable.
			centred = true;
		}
	}
}
