using System;
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// Space Bridge panel: the top panel counts chests to open, and the bottom shows either claimable
/// crystals or the wait for the next free one.
/// </summary>
public class CanvasContextSpaceBridge : CanvasContextUpgrade {

	[System.Serializable]
	private struct PanelDetails
    {
		public GameObject holder;					// The panel itself
		public UILabel title;						// Title
		public UILabel description;					// Description
		public ButtonSymbol button;					// Button
    }
	
	[SerializeField]
	private PanelDetails top;						// Data for the top panel

	[SerializeField]
	private PanelDetails bottomCrystalsAvailable;	// Data for the bottom panel if crystals are available to be claimed

	[SerializeField]
	private PanelDetails bottomNoCrystals;			// Data for the bottom panel there are no crystals available to be claimed

	/*
     * Populates the UI
     */    
	public override void Populate (TileEntity entity)
	{
	    base.Populate(entity);
		SetUp();
	}
	
	private void OnEnable()
	{
		// Also rebuilt on enable, so counts and timers are current each time the panel is shown
		// again.
		SetUp();
	}
	
	/*
	 * Sets up the UI
	 */
	private void SetUp()
	{
		SetUpTopPanel();
		if(ConfigUtils.GetRoosterCountForChestShopCategory() > 0)
		{
			SetUpBottomCrystalsAvailable();
		}
		else
		{
			SetUpBottomNoCrystals();
		}
	}
	
	/*
	 * Sets up the top panel that tells the user how many crystals are in the Space Bridge, and shows the schedule,
	 * and allows them to purchase more crystals.
	 */
	private void SetUpTopPanel()
	{
		int count = SpaceBridgeDialog.GetNumChestsToShow();	
		
		if(top.title != null)
		{
			Dictionary<string, string> args = new Dictionary<string, string>();
			args.Add("amount", count.ToString());
			// Singular key only for exactly 1; 0 and 2 or more use the plural key.
			string textToTran = count == 1 ? "spacebridge-ctx-chest-amount" : "spacebridge-ctx-chest-amounts";
			top.title.text = Lang.Tran(textToTran, args);
		}
		if(top.description != null)
		{
			if(count > 0)
			{
				top.description.text = Lang.Tran("spacebridge-ctx-ready-to-open");
			}
			else
			{
				top.description.text = Lang.Tran("spaceBridge-GetMoreCrystals");
			}
		}
		
		if(top.button != null)
		{
			if(count > 0)
			{
				top.button.SetText(Lang.Tran("buttonSpaceBridge-OpenCrystals"));
			}
			else
			{
				top.button.SetText(Lang.Tran("buttonSpaceBridge-Store"));
			}	
		}
	}
	
	/*
	 * Sets up the bottom panel that tells the user how many crystals are available to be claimed from the Space Bridge and
	 * lets them be claimed
	 */
	private void SetUpBottomCrystalsAvailable()
	{
		// The other bottom panel is hidden first so exactly one of the two is visible.
		GameObjectUtils.SetActiveIfExists(bottomNoCrystals.holder, false);
		GameObjectUtils.SetActiveIfExists(bottomCrystalsAvailable.holder, true);
		
		// Set the title
		if(bottomCrystalsAvailable.title != null)
		{
			int count = ConfigUtils.GetRoosterCountForChestShopCategory();
			
			Dictionary<string, string> args = new Dictionary<string, string>();
			args.Add("amount", count.ToString());
			string textToTran = count == 1 ? "spacebridge-ctx-chest-amount" : "spacebridge-ctx-chest-amounts";
			bottomCrystalsAvailable.title.text = Lang.Tran(textToTran, args);
		}
	}
	
	/*
	 * Sets up the bottom panel that is shown if there are no crystals available to be used.
	 */
	private void SetUpBottomNoCrystals()
	{
		GameObjectUtils.SetActiveIfExists(bottomCrystalsAvailable.holder, false);
		GameObjectUtils.SetActiveIfExists(bottomNoCrystals.holder, true);
		
		// Set the description
		if(bottomNoCrystals.description != null)
		{
		
			Dictionary<string, string> args = new Dictionary<string, string>();
			
			UserProfile profile = Session.Instance.Profile;
			// Find the free chests that are coming up
			List<KeyValuePair<ShopCategoryItem, DateTime>> schedule = ConfigUtils.GetTimesWhenFreeCrystalsBecomeAvailable(profile);
			
 			// Find the next free chest to become available
            // Iterate our stored list and find the shortest time from now until something becomes available                
            TimeSpan timeSinceLastToExpire = new TimeSpan();
            // Null until a future availability time is found; the smallest one wins.
            DateTime? dateOfExpiry = null;
			ShopCategoryItem closestExpiringItem = null;
            DateTime serverTime = ServerTime.Instance.GetCurrentTime();		            
			foreach(KeyValuePair<ShopCategoryItem, DateTime> pair in schedule)
			{
			    ShopCategoryItem item = pair.Key; 
			    DateTime expiry = pair.Value;
			    
			    long? lastTimePurchased = profile.ScheduledItems.GetLastPurchaseTimeForItem(item.itemId);
			    // lastTimePurchased.Value throws when the item has no purchase time, so every
			    // scheduled item must have one.
			    TimeSpan timeSinceLastPurchased = serverTime - DateUtils.UnixTimeStampToDateTime(lastTimePurchased.Value);
			    
			    // Only process if this won't be available in the past
			    if(expiry > serverTime)
			    {
			        // If this is the first one, or it becomes available before the one we have so far, store it
			        if(dateOfExpiry == null || (dateOfExpiry != null && expiry < dateOfExpiry))
			        {
			            dateOfExpiry = expiry;
			            timeSinceLastToExpire = timeSinceLastPurchased;
						closestExpiringItem = item;
			        }   
			    }
			}
			
			// If we found one, show it
			if(closestExpiringItem != null)
			{
				uint cooldownHours = closestExpiringItem.scheduledCoolDownInHours;
				int cooldownSeconds = ((int)cooldownHours) * (60 * 60);
				// Remaining wait is the cooldown minus time since purchase; for example 24 hours
				// is 86400 s, and 3600 s elapsed leaves 82800 s.
				int timeUntilAvailable = cooldownSeconds - (int)(timeSinceLastToExpire.TotalSeconds);
				
				string timeAsString = DateUtils.CreateFriendlyTimeSpanString(timeUntilAvailable);
				args["time"] = timeAsString.ToString();
				bottomNoCrystals.description.text = Lang.Tran("spacebridge-ctx-time", args);
			}
		}
	}
	
	public void OpenSpaceBridge() 
	{
		int total = SpaceBridgeDialog.GetNumChestsToShow();
		
		if(total > 0)
		{
			// The panel closes before the dialog opens; the shop path keeps it open.
			End();
			
			// Open up the dialog
			SpaceBridgeDialog.Show(false);
		}
		else
		{
			// Go straight to the in-game shop
			SpaceBridgeDialog.ShowChestShop();	
		}
	}
	
	public void ClaimCrystals()
	{
		// Go straight to the in-game shop
		SpaceBridgeDialog.ShowChestShop();	
	}

}
