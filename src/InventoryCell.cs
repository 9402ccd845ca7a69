using UnityEngine;

/// <summary>
/// A pooled cell of the inventory table. It shows the item given to SetItem (or the "no item"
/// container), marks it while selected, and selects it when its button is clicked.
/// </summary>
public class InventoryCell : MonoBehaviour
{
	public PortraitPanelSymbol portrait;
	public GameObject noItemContainer;
	public GameObject itemContainer;
	public GameObject selectedMarker;

	private BaseInventoryItem item;

	public void SetItem(BaseInventoryItem item)
	{
		this.item = item;
		UpdateSelected();
	}

	void Update()
	{
		UpdateSelected();
	}

	private void UpdateSelected()
	{
		GameObjectUtils.SetActiveIfExists(selectedMarker, item != null && item.Selected);
	}

	/// <summary>
	/// Sent by the ButtonSymbol on this object when it is clicked.
	/// </summary>
	void OnButtonClicked(ButtonSymbol button)
	{
		if (item != null)
		{
			item.Select();
		}
	}
}
