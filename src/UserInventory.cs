// =============================================================================
// player persisted information
// =============================================================================

using System;

using com.torvinex.wolf.config;
using com.torvinex.wolf.model;


/// <summary>
/// Holds the player's inventory in an InventoryCollectionTO whose items array ArrayUtils replaces
/// by ref. add merges into an entry that CanAggregate matches or appends one. consume takes one
/// unit off and applies the reward through Records. Each change raises InventoryChanged.
/// </summary>
public class UserInventory : PlayerComponent
{
	public event Action InventoryChanged;

	public InventoryItemTO[] Items { get { return inventoryTo.items; } }

	// =============================================================================
	// Constructors
	// =============================================================================

	public UserInventory()
	{
	}

	// =============================================================================
	// Instance Accessors/Mutators
	// =============================================================================

	public InventoryCollectionTO inventoryTo { get { if(_inventoryTo == null) _inventoryTo = new InventoryCollectionTO(); return _inventoryTo; } }

	// =============================================================================
	// Private
	// =============================================================================

	private InventoryCollectionTO _inventoryTo;

	// =============================================================================
	// Instance Methods
	// =============================================================================

	public void clear()
	{
		ArrayUtils.ClearArray(ref inventoryTo.items);
		if(InventoryChanged != null)
			InventoryChanged();
	}

	public void add(BaseReward baseReward)
	{
		int quantity = 1;
		// A chest reward contributes its quantity; any other reward counts as 1.
		if(baseReward is ChestReward)
			quantity = ((ChestReward)baseReward).quantity;

		// Find an item and incremenent.
		foreach(InventoryItemTO item in inventoryTo.items)
		{
			// The first aggregatable entry absorbs the quantity and no new entry is made.
			if(ConfigUtils.CanAggregate(item.reward, baseReward))
			{
				item.count += quantity;
				if(InventoryChanged != null)
					InventoryChanged();

				return;
			}
		}

		// Otherwise add a new one, the item holds the count so the stored chest reward is a single one
		if(baseReward is ChestReward)
		{
			// Stores a copy with quantity 1 because the entry's count holds the total: a chest of
			// quantity 5 becomes count 5 and stored quantity 1.
			baseReward = (ChestReward)baseReward.DeepCopy();
			((ChestReward)baseReward).quantity = 1;
		}

		ArrayUtils.AddToArray(ref inventoryTo.items, new InventoryItemTO(){count = quantity, reward = baseReward});
		if(InventoryChanged != null)
			InventoryChanged();
	}

	public UserRecords.RewardResults? consume(BaseReward baseReward)
	{
		InventoryItemTO[] array = inventoryTo.items;
		foreach(InventoryItemTO itemInInventory in array)
		{
			if(ConfigUtils.CanAggregate(itemInInventory.reward, baseReward))
			{
				// Removes one unit whatever the chest quantity, and removes the entry at zero. If
				// nothing matches, null is returned, no reward is applied and no event is raised.
				itemInInventory.count--;
				if(itemInInventory.count == 0)
				{
					ArrayUtils.RemoveFromArray(ref inventoryTo.items, itemInInventory);
				}

				UserRecords.RewardResults results;
				results = ((UserProfile)Profile).Records.ApplyReward(baseReward, this);

				if(InventoryChanged != null)
					InventoryChanged();

				return results;
			}
		}

		return null;
	}

	public int GetRoosterCount()
	{
		int roosterCount = 0;

		// Counts entries updated after the player last viewed the inventory.
		var viewTime = Session.Instance.Profile.RoosterData.GetRoosterValueAsTime(RoosterType.InventoryViewTime);
		var viewTimeMs = DateUtils.DateTimeToUnixMSTimestamp(viewTime);

		foreach (var item in this.Items)
		{
			if (item.updatedTime > viewTimeMs)
			{
				roosterCount += 1;
			}
		}

		return roosterCount;
	}

	public InventoryItemTO FindOwnedChest(ClientChestTemplate chestConfig)
	{
		// Returns the first chest entry whose chest id equals the config id, or null.
		foreach(InventoryItemTO chestItem in Items)
		{
			if(chestItem.reward != null && chestItem.reward is ChestReward
				&& ((ChestReward)chestItem.reward).chestId_id == chestConfig.id)
			{
				return chestItem;
			}
		}
		return null;
	}

	public InventoryItemTO FindOwnedChest(ShopChestItem chestConfig)
	{
		foreach(InventoryItemTO chestItem in Items)
		{
			if(chestItem.reward != null && chestItem.reward is ChestReward
				&& ((ChestReward)chestItem.reward).chestId_id == chestConfig.id)
			{
				return chestItem;
			}
		}
		return null;
	}

	public InventoryItemTO[] GetSupplyDrops()
	{
		// Keeps chest entries whose client chest config is marked as a supply drop; unknown chest
		// ids are excluded.
		InventoryItemTO[] supplyDroppedItems = ArrayUtils.FindAll(Items, (item) =>
		{
			if (item.reward is ChestReward)
			{
				ClientChestTemplate chestConfig = Config.Shared.GetClientChestById(((ChestReward)item.reward).chestId_id);
				return chestConfig != null && chestConfig.supplyDrop;
			}
			return false;
		});

		return supplyDroppedItems;
	}

	// =============================================================================
	// TOs
	// =============================================================================

	public override void PopulateToTO(PlayerTO to) { to.inventory = inventoryTo;}

	/// <summary>
	/// A missing inventory becomes an empty collection. Otherwise the TO's object itself is kept,
	/// and PopulateToTO hands back that same object.
	/// </summary>
	public override void PopulateFromTO(PlayerTO to) { if(to.inventory == null) _inventoryTo = new InventoryCollectionTO(); else _inventoryTo = to.inventory; }
}
