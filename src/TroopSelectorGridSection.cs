/*
 * Keeps one grid item instance for each slot object and recreates an instance when a different
 * prefab is asked for in that slot. It also switches between the owned and missing header panels
 * and shows a collected counter. Awake sizes both parallel arrays from slots, so GetItem and
 * ClearItem depend on Awake having run and on an index within the slot count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TroopSelectorGridSection : MonoBehaviour
{
	public TroopSelectorGridSection()
	{
	}

	public int MaxSlotCount
	{
		get
		{
			return this.slots.Length;
		}
	}

	private void Awake()
	{
		this.itemInstances = new TroopSelectorGridItem[this.MaxSlotCount];
		this.itemPrefabs = new TroopSelectorGridItem[this.MaxSlotCount];
	}

	/// <summary>
	/// Destroys the slot's instance and forgets its prefab, so the next GetItem creates a new
	/// child.
	/// </summary>
	public void ClearItem(int index)
	{
		if (this.itemInstances[index] != null)
		{
			UnityEngine.Object.Destroy(this.itemInstances[index].gameObject);
			this.itemInstances[index] = null;
		}
		this.itemPrefabs[index] = null;
	}

	/// <summary>
	/// Asking for the same prefab again returns the existing instance. A different prefab clears
	/// the slot first and then instantiates the new one under the slot object.
	/// </summary>
	public TroopSelectorGridItem GetItem(TroopSelectorGridItem itemPrefab, int index)
	{
		TroopSelectorGridItem troopSelectorGridItem = this.itemPrefabs[index];
		if (troopSelectorGridItem != null && itemPrefab != troopSelectorGridItem)
		{
			this.ClearItem(index);
		}
		TroopSelectorGridItem troopSelectorGridItem2 = this.itemInstances[index];
		if (troopSelectorGridItem2 == null)
		{
			troopSelectorGridItem2 = (this.itemInstances[index] = NGUITools.AddChild(this.slots[index].gameObject, itemPrefab.gameObject).GetComponent<TroopSelectorGridItem>());
		}
		this.itemPrefabs[index] = itemPrefab;
		return troopSelectorGridItem2;
	}

	/// <summary>
	/// Uses a translation key with a fallback; 3 and 10 produce "3/10 Collected" through the
	/// fallback text.
	/// </summary>
	public void SetTroopCount(int troopCount, int maxTroopCount)
	{
		if (this.counterLabel != null)
		{
			this.counterLabel.text = Lang.Tran("count-of-max-collected", new Dictionary<string, string>
			{
				{
					"count",
					troopCount.ToString()
				},
				{
					"max",
					maxTroopCount.ToString()
				}
			}, "[count]/[max] Collected");
		}
	}

	public void SetOwnedView()
	{
		GameObjectUtils.SetActiveIfExists(this.ownedPanel, true);
		GameObjectUtils.SetActiveIfExists(this.missingPanel, false);
	}

	public void SetMissingView()
	{
		GameObjectUtils.SetActiveIfExists(this.ownedPanel, false);
		GameObjectUtils.SetActiveIfExists(this.missingPanel, true);
	}

	[SerializeField]
	private GameObject[] slots;

	[SerializeField]
	private GameObject ownedPanel;

	[SerializeField]
	private GameObject missingPanel;

	[SerializeField]
	private UILabel counterLabel;

	private TroopSelectorGridItem[] itemInstances;

	private TroopSelectorGridItem[] itemPrefabs;
}
