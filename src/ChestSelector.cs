using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.model;

/// <summary>
/// The row of stored chests: one DraggableChestContainer per inventory stack, built again on each
/// Setup. A chest opened by tap or by drop is reported through OnConfirmed, while CanOpen allows it.
/// </summary>
public class ChestSelector : MonoBehaviour
{
	[SerializeField] private DraggableChestContainer containerPrefab;
	[SerializeField] private UIGrid grid;

	public event Func<bool> CanOpen;
	public event Action<DraggableChestItem> OnConfirmed;

	private readonly List<DraggableChestContainer> containers = new List<DraggableChestContainer>();

	public void Setup(List<InventoryItemTO> chests)
	{
		foreach (var container in containers)
		{
			if (container)
			{
				Destroy(container.gameObject);
			}
		}
		containers.Clear();

		GameObject parent = grid ? grid.gameObject : gameObject;
		foreach (var chest in chests)
		{
			var container = NGUITools.AddChild(parent, containerPrefab.gameObject).GetComponent<DraggableChestContainer>();
			container.CanOpen = MayOpen;
			container.OnConfirmed = Confirmed;
			container.Setup(chest.reward, chest.count);
			containers.Add(container);
		}

		if (grid)
		{
			grid.Reposition();
		}
	}

	/// <summary>
	/// Without a CanOpen listener, a chest opens while no blocking dialog is up.
	/// </summary>
	private bool MayOpen()
	{
		return CanOpen != null ? CanOpen() : !RootUI.Instance.HasBlockingDialog();
	}

	private void Confirmed(DraggableChestItem item)
	{
		if (OnConfirmed != null)
		{
			OnConfirmed(item);
		}
	}
}
