/*
 * Moves a share of each stored resource type to another owner, keeps a running tally of everything
 * taken, and writes a log line each time the share kept changes band. A view component for storage
 * visuals is also added to the entity's object when needed.
 */
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.config;

public class EntityResourceStorage : EntityComponent
{
	private const int reportIndexes = 3;

	public readonly StoredResources Resources = new StoredResources();
	private StoredResources stolen = new StoredResources();
	/// <summary>
	/// Starts at the top band (3, everything kept), so the first transfer only logs once the kept
	/// share drops below about 5/6, or when percent is 1 or more.
	/// </summary>
	private int lastReportedIndex = reportIndexes;
	
	public virtual void TransferResourcePercent(float percent, EntityOwner targetOwner)
	{
		List<ResourceType> tempResourceTypesList = new List<ResourceType>();
		foreach(var item in Resources.ResourcesByType.Keys)
		{
			tempResourceTypesList.Add(item);
		}

		foreach(ResourceType resourceType in tempResourceTypesList)
		{
			int currentAmount = Resources.Get(resourceType);
			if(currentAmount > 0)
			{
				// Rounds up, so any positive percent takes at least 1.
				currentAmount = Mathf.CeilToInt(currentAmount * percent);
				Resources.Spend(resourceType, currentAmount);
				stolen.Add(resourceType, currentAmount);

				targetOwner.OnResourceGained(resourceType, currentAmount);

				int goldTheyKeep = Resources.Get(resourceType);
				int goldTheyLoss = stolen.Get(resourceType);
				int totalGoldForThisCheck = goldTheyKeep + goldTheyLoss;
				// Example: 100 stored, percent 0.25: 25 taken, 75 kept, round(0.75 * 3) = 2, which
				// differs from 3 and logs.
				int scaledToIndexes = Mathf.RoundToInt((float)goldTheyKeep / (float)totalGoldForThisCheck * reportIndexes);
				if (percent >= 1 || scaledToIndexes != lastReportedIndex)
				{
					World.WorldSession.RecordLog("G{0} {1}/{2}", Entity.Id, goldTheyLoss, totalGoldForThisCheck);
					lastReportedIndex = scaledToIndexes;
				}
			}
		}
	}


	#region Visuals

	public override void PopulateViewComponents(GameObject go)
	{
		base.PopulateViewComponents(go);
	
		if (StorageViewComponent.NeedsStorageVisuals(this.Entity.TemplateAsBuilding) && go.GetComponent<StorageViewComponent>() == null)
		{
			go.AddComponent<StorageViewComponent>();
		}
	}
#endregion
}
