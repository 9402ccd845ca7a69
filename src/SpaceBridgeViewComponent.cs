/*
 * Shows an effect under this object only while the profile's inventory holds supply drops. Awake
 * creates the effect once, when a prefab is configured, and sets its first visibility. From OnInit
 * to OnRelease, Refresh re-runs on each inventory change.
 */
using UnityEngine;


using com.torvinex.wolf.model;

public class SpaceBridgeViewComponent : ViewComponent 
{
	private GameObject roosterVfx;
	
	private void Awake()
	{
		if(Config.UIConfig.spaceBridgeReadyPrefab != null)
		{
			roosterVfx = Instantiate((Object)ResourceLoader.Instance.Load(Config.UIConfig.spaceBridgeReadyPrefab)) as GameObject;
			if(roosterVfx != null)
			{
				// Passing false keeps the local transform values, which are then reset so the
				// effect sits at this object's origin with unit scale.
				roosterVfx.transform.SetParent(transform, false);
				roosterVfx.transform.localPosition = Vector3.zero;
				roosterVfx.transform.localRotation = Quaternion.identity;
				roosterVfx.transform.localScale = Vector3.one;
			}
			
			Refresh();			
		}
	}
	
	public override void OnInit()
	{
		base.OnInit();
		if(Session.HasProfile)
		{
			Session.Instance.Profile.Inventory.InventoryChanged += Refresh;
		}
	}
	
	public override void OnRelease()
	{
		base.OnRelease();
		if(Session.HasProfile)
		{
			Session.Instance.Profile.Inventory.InventoryChanged -= Refresh;
		}
	}
	
	private void Refresh() 
	{
		InventoryItemTO[] sds = Session.Instance.InitUserProfile().Inventory.GetSupplyDrops();
		if(roosterVfx != null)
		{
			// With no effect loaded, Refresh still queries the inventory but changes nothing.
			roosterVfx.SetActive(sds.Length > 0);
		}
	}
}
