/*
 * Tracks time since a resource building was last harvested and computes the amount available. A
 * press enqueues HarvestResourceCommand when harvesting is allowed. Harvest then records the time
 * and raises OnHarvest. The last harvest time is saved to and loaded from the layout state.
 */
using System;
using com.torvinex.wolf.config;
using UnityEngine;


public class ResourceHarvestEntity : EntityComponent, EntityInteractable
{
	/// <summary>
	/// Starts at the Unix epoch until a layout state sets it.
	/// </summary>
	public	DateTime	lastHarvestTime = DateUtils.UnixTimeStampToDateTime(0);

	private HarvestBuildingOverlay overlay;


	public event Action<ResourceHarvestEntity, int> OnHarvest;


	public bool CanHarvest()
	{
		return HasProducedEnoughForHarvesting() && !ResourceCapReached();
	}

	public bool HasProducedEnoughForHarvesting()
	{
		if (Busy)
			return false;

		var time = (ServerTime.Instance.GetCurrentTime() - lastHarvestTime).TotalSeconds;
		// Needs over 70 seconds and over one unit; at 0.01/s, 100 s gives exactly 1, which is not
		// enough.
		return time > 70 && time * ResourcePerSecond > 1;
	}

	public ResourceType ResourceType
	{
		get { return TemplateAsBuilding.productionResource; }
	}

	public int ResourceCap
	{
		get { return TemplateAsBuilding.productionResourceCap; }
	}

	public float ResourcePerSecond
	{
		get { return TemplateAsBuilding.productionResourcePerSec; }
	}

	public int GetResourceAmountForTime(DateTime time, bool showLogging = false)
	{
		var elapsedMs = DateUtils.DateTimeToUnixMSTimestamp(time) - DateUtils.DateTimeToUnixMSTimestamp(lastHarvestTime);
		var elapsed = elapsedMs / 1000;

		var bonus = 0;
		// For example, 3600 s at 0.5/s gives 1800; a perk modifier of 0.1 adds 180 to make 1980,
		// which the cap then limits.
		var amount = Mathf.FloorToInt((int) elapsed * ResourcePerSecond);

		if (ConfigUtils.Resolve(Config.Features.goldHarvestBonusPerk, false))
		{
			var gbMod = 0.0f;
			if (Session.Instance.Profile != null && Session.Instance.Profile.Perks != null)
				gbMod = Session.Instance.Profile.Perks.GetModifierValue(PerkModifierType.HarvestGoldBonus, 0);
			bonus = Mathf.FloorToInt(amount * gbMod);
			amount += bonus;
		}

		var capped = Mathf.Min(amount, ResourceCap);

		if (showLogging)
			Logger.InfoCh("tileworld", "Gathering Resources", elapsed, "seconds -> " + amount, " bonus = ", bonus, " after cap = ", capped);

		return capped;
	}

	public bool PressedOnCanvasView()
	{
		if (CanHarvest())
		{
			// The overlay is refreshed after the command is enqueued.
			comms.HarvestResourceCommand.CreateAndEnqueue(this);
			if (overlay != null)
				overlay.UpdateDisplay();
			return true;
		}

		return false;
	}

	public void Harvest(DateTime time, int amount)
	{
		this.lastHarvestTime = time;

		if (OnHarvest != null)
			OnHarvest(this, amount);
	}

	public override void PopulateFromLayoutTO(LayoutEntity to)
	{
		var state = to.building;
		if (state != null)
		{
			lastHarvestTime	= DateUtils.UnixTimeStampToDateTime(state.lastHarvestTime);
		}
	}

	public override void PopulateToLayoutTO(LayoutEntity to)
	{
		var state = to.building;
		if (state == null)
			to.building = state = new BuildingState();

		state.lastHarvestTime	= DateUtils.DateTimeToUnixMSTimestamp(lastHarvestTime);
	}

	public override void PopulateViewComponents(GameObject go)
	{
		base.PopulateViewComponents(go);

		overlay = HarvestBuildingOverlay.Create(Entity);
	}

	public bool ResourceCapReached()
	{
		var profile = Owner.PlayerInfo.Profile;

		if(profile == null)
			return false;

		var resources = profile.Resources;
		var cap = resources.GetCap(ResourceType);
		// Counts as reached only when the stored amount equals the cap exactly; no profile means
		// not reached.
		return cap == resources.Get(ResourceType);
	}
}
