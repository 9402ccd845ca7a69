/*
 * Shows one chest reward as a draggable item inside a full container, or an empty container when
 * there is no chest, and keeps a quantity label in step with drags and taps. Setup must run first:
 * it builds the item from the prefab and subscribes to its click, drag-start and drag-release
 * events. A drag lowers the count as it starts. A drop on a collector then raises OnConfirmed and
 * removes the item, while any other drop reparents it back here and restores the count. Taps
 * confirm only when the open check allows, and InfoClicked opens a details dialog for the chest's
 * config entry.
 */
using com.torvinex.wolf.config;
using System;
using UnityEngine;

public class DraggableChestContainer : MonoBehaviour
{
	[SerializeField]
	private DraggableChestItem draggableItemPrefab;

	[SerializeField]
	private PortraitPanelSymbol inactiveDisplay;

	[SerializeField]
	private UILabel quantityLabel;

	[SerializeField]
	private GameObject emptyContainer;

	[SerializeField]
	private GameObject fullContainer;

	/// <summary>
	/// Raised with the item when a chest is opened, either by a tap or by a drop on a collector.
	/// </summary>
	public Action<DraggableChestItem> OnConfirmed;

	/// <summary>
	/// Optional gate for taps; when unset, a tap confirms only while the root UI has no blocking
	/// dialog.
	/// </summary>
	public Func<bool> CanOpen;

	/// <summary>
	/// Count shown on the label. It is stored only when Setup receives a chest, then changes by one
	/// on each drag start, tap or reclaim.
	/// </summary>
	private int quantity;

	private ChestReward chest;

	public DraggableChestItem DraggableItem
	{
		get;
		private set;
	}

	/// <summary>
	/// A null or non-chest reward shows the empty container and builds no item. The old item is
	/// destroyed wherever it sits, including one that Reclaim reparented to this transform.
	/// </summary>
	public void Setup(BaseReward chestReward, int quantity)
	{
		this.chest = null;
		if (chestReward != null && chestReward is ChestReward)
		{
			this.chest = (chestReward as ChestReward);
		}
		{
			if (this.emptyContainer != null)
			{
				this.emptyContainer.SetActive(this.chest == null);
			}
		}
		{
			if (this.fullContainer != null)
			{
				this.fullContainer.SetActive(this.chest != null);
			}
		}
		// Nothing below runs without both a chest and a full container, so in those cases the old
		// item, the label and the highlight stay untouched.
		if (this.chest != null)
		{
			this.quantity = quantity;
			if (this.fullContainer != null)
			{
				if (this.DraggableItem != null)
				{
					UnityEngine.Object.Destroy(this.DraggableItem.gameObject);
				}
				GameObject itemPrefab = this.draggableItemPrefab.gameObject;
				GameObject itemObject = NGUITools.AddChild(this.fullContainer, itemPrefab);
				this.DraggableItem = itemObject.GetComponent<DraggableChestItem>();
				this.DraggableItem.Setup(chestReward, quantity);
				this.DraggableItem.OnClicked += new Action<DraggableChestItem>(this.ItemClicked);
				this.DraggableItem.OnDragStarted += new Action<DraggableChestItem>(this.ItemDragStarted);
				this.DraggableItem.OnDragReleased += new Action<DraggableChestItem, bool>(this.ItemDragReleased);
				if (this.inactiveDisplay)
				{
					this.inactiveDisplay.SetTemplate(chestReward, quantity, true);
				}
				if (this.chest != null)
				{
					HighlightsManager.SetHighlightKeyForObject(itemObject, this.chest.chestId_id);
				}
				this.UpdateInactiveDisplay();
				PopulateUtil.Populate(this.quantityLabel, quantity);
			}
		}
	}

	/// <summary>
	/// Lowers the count at once so the label already shows the chest as taken while it is dragged;
	/// Reclaim adds it back on a miss.
	/// </summary>
	private void ItemDragStarted(DraggableChestItem obj)
	{
		this.quantity--;
		PopulateUtil.Populate(this.quantityLabel, this.quantity);
	}

	/// <summary>
	/// A drop on a collector keeps the count lowered by the drag-start decrement, so one
	/// successful drag lowers the stored count by one in total; a miss restores it.
	/// </summary>
	private void ItemDragReleased(DraggableChestItem item, bool collected)
	{
		if (collected)
		{
			if (this.OnConfirmed != null)
			{
				this.OnConfirmed(item);
			}
			UnityEngine.Object.Destroy(this.DraggableItem.gameObject);
			this.UpdateInactiveDisplay();
			this.SetAvailable(false);
			PopulateUtil.Populate(this.quantityLabel, this.quantity);
		}
		else
		{
			this.Reclaim();
		}
	}

	private void ItemClicked(DraggableChestItem item)
	{
		// Example: with CanOpen unset and a blocking dialog open, the tap does nothing and the
		// count stays the same.
		if ((this.CanOpen != null) ? this.CanOpen() : (!RootUI.Instance.HasBlockingDialog()))
		{
			if (this.OnConfirmed != null)
			{
				this.OnConfirmed(item);
			}
			this.quantity--;
			PopulateUtil.Populate(this.quantityLabel, this.quantity);
		}
	}

	private void UpdateInactiveDisplay()
	{
		if (this.inactiveDisplay)
		{
			bool showPlaceholder = !this.IsDraggableActive();
			// SetActive is called only when the wanted state differs from the current one.
			if (showPlaceholder != this.inactiveDisplay.gameObject.activeSelf)
			{
				this.inactiveDisplay.gameObject.SetActive(showPlaceholder);
			}
		}
	}

	private bool IsDraggableActive()
	{
		return false;
	}

	/// <summary>
	/// The placeholder and the item are always set to opposite states.
	/// </summary>
	public void SetAvailable(bool available)
	{
		this.inactiveDisplay.SetActiveIfExists(!available);
		this.DraggableItem.SetActiveIfExists(available);
	}

	private void Reclaim()
	{
		// Reverses the drag-start decrement: a count of 3 drops to 2 when the drag starts and
		// returns to 3 here.
		this.quantity++;
		PopulateUtil.Populate(this.quantityLabel, this.quantity);
		this.DraggableItem.gameObject.SetActive(true);
		// The drag can move the item out of this container, so it is reparented here before it
		// tweens back to position zero over a quarter second.
		this.DraggableItem.transform.parent = base.transform;
		TweenPosition.Begin(this.DraggableItem.gameObject, 0.25f, Vector3.zero);
	}

	public void InfoClicked()
	{
		if (this.chest != null)
		{
			// Looks the chest up by id first, then falls back to scanning every client chest
			// template for one whose chest field matches the same id.
			ClientChestTemplate clientChestById = Config.Shared.GetClientChestById(this.chest.chestId_id);
			if (clientChestById == null)
			{
				ClientChestTemplate[] clientChests = Config.Shared.clientChests;
				for (int i = 0; i < clientChests.Length; i++)
				{
					ClientChestTemplate clientChestTemplate = clientChests[i];
					if (clientChestTemplate.chest == this.chest.chestId_id)
					{
						clientChestById = clientChestTemplate;
						break;
					}
				}
			}
			if (clientChestById != null)
			{
				// Chests listing promoted troop upgrade paths get the contents dialog; others get
				// a plain dialog with the faction-specific translated name and description,
				// separated by a blank line.
				if (clientChestById.promotedTroopUpgradePaths != null && clientChestById.promotedTroopUpgradePaths.Length > 0)
				{
					CrystalContentsDialog.Show(clientChestById);
				}
				else
				{
					ChestFactionOverrides faction = FactionUtils.CreateChestDetailsForFaction(clientChestById);
					BasicDialog.Show(Lang.Tran(faction.name, null) + "\n\n" + Lang.Tran(faction.descr, null), null);
				}
			}
		}
	}
}
