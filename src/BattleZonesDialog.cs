/*
 * Shows the battle zone list sorted by sortOrder, marks one zone as suggested for the player, and
 * scrolls once to bring that suggestion toward the middle of the visible rows.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using com.torvinex.wolf;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.model;
using Fabric;

public class BattleZonesDialog : BaseDialog
{
	[SerializeField]
	private BattleZoneItem ItemPrefab;

	[SerializeField]
	private SAPooledUITable Grid;
	
	[SerializeField]
	private UILabel Header;

	private int suggestedIndex = -1;
	private bool centred = false;
	
	[SerializeField]
	private int estimatedItemCount = 0;

	private int lastIndex = 0;

	/// <summary>
	/// Sorts the caller's list in place. The suggestion is the last zone in sort order whose power
	/// the player's strongest squad meets. With zone powers 100, 200 and 300 and a squad power of
	/// 250, index 1 is suggested. Without a profile or a match, suggestedIndex stays -1 and nothing
	/// scrolls.
	/// </summary>
	void Populate(List<BattleZoneTemplate> zones)
	{
		zones.Sort((a, b) => { return a.sortOrder - b.sortOrder; });
		
		if (Header)
		{
			Header.text = Lang.Tran("battlezone-select-title", "Choose Your Battle");
		}
		
		BattleZoneTemplate suggested = null;
		if (Session.HasProfile)
		{
			int power = Session.Instance.Profile.Troops.GetMaxSquadPower();
			for (int i = 0; i < zones.Count; i++)
			{
				BattleZoneTemplate zone = zones[i];
				float zonePower =  BattleZoneUtils.GetPower(zone);
				if (power >= zonePower)
				{
					suggested = zone;
					suggestedIndex = i;
				}
			}
		}
	
		lastIndex = zones.Count - 1;
		Grid.Populate(ItemPrefab, zones, (ui, item) =>
		{
			ui.Populate(item);
			ui.SetSuggested(item == suggested);
		});
	}
	
		
	public static BattleZonesDialog Show(List<BattleZoneTemplate> zones, GameObject prefab)
	{
		BattleZonesDialog dialog = RootUI.AddDialogPrefab(prefab).GetComponent<BattleZonesDialog>();
		dialog.Populate(zones);
		
		return dialog;
	}
	
	/// <summary>
	/// Runs once, after a suggestion exists and the serialized estimate is positive. The target
	/// index is clamped between half the estimate and lastIndex minus that half. With 10 zones, an
	/// estimate of 4 and suggestion 0, half is 2, so the list scrolls to index 2.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		
		if (!centred && suggestedIndex >= 0 && estimatedItemCount > 0)
		{
			int half = Mathf.FloorToInt(estimatedItemCount * 0.5f);
			int forwardsIndex = Mathf.Clamp(suggestedIndex, half, lastIndex - half);

			Grid.ScrollToIndex(forwardsIndex, 20f);
			centred = true;
		}
	}
}
