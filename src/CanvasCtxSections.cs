/*
 * Upgrade context that hosts a main section and an upgrade page, showing one at a time and
 * forwarding either one's Ended event through its own End. If no upgrade page is assigned, one is
 * built from the prefab the first time it is needed. When upgradeScreenIfBuilding is set, a
 * building under construction goes straight to the upgrade page.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class CanvasCtxSections  : CanvasContextUpgrade {

	[SerializeField]
	private bool upgradeScreenIfBuilding = true;
	
	[SerializeField]
	private CanvasContextBase mainSection;
	
	[SerializeField]
	private CanvasContextUpgrade upgradePrefab;
	
	[SerializeField]
	private UIWidget upgradePageArea;
	
	[SerializeField]
	private CanvasContextUpgrade upgradePage;
	
	public override void Populate(TileEntity entity) {
		base.Populate(entity);
		
		if(upgradeScreenIfBuilding && CurrentEntity.Building.BeingBuilt)
		{
			PopulateUpgradePage();
		}
		else if(mainSection) {
			// For a shuttle main section with the feature flag on, the upgrade page becomes the
			// main section and the upgrade slot is emptied. Later Populate calls therefore
			// populate that page as the main section.
			if((upgradePage != null || upgradePrefab != null) && 
				(mainSection is CanvasCtxShuttle) && 
						ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.EmptyShuttleOnTroopSelect)) {
			
				PopulateUpgradePage();
				
				mainSection = upgradePage;
				upgradePage = null;
				return;
			}
			else
			{ 
				GameObjectUtils.SetActiveIfExists(mainSection, true);
				GameObjectUtils.SetActiveIfExists(upgradePage, false);
				
				// Removing the handler before adding it keeps a single subscription across
				// repeated Populate calls.
				mainSection.Ended -= HandleEnded;
				mainSection.Ended += HandleEnded;
				mainSection.Populate(entity);
				
				if(upgradePage) { upgradePage.gameObject.SetActive(false); }
			}
		}
	}
	
	private void HandleEnded() {
		End();
	}
	
	public override void UpgradeButtonClicked()
	{		
		// While work is in progress, the click goes to the base skip or finish logic. Otherwise it
		// only opens the upgrade page.
		if(CurrentEntity.Building.WorkInProgress) {
			base.UpgradeButtonClicked();
		} else {
			PopulateUpgradePage();
		}
	}
	
	private void PopulateUpgradePage() {
		GameObjectUtils.SetActiveIfExists(mainSection, false);
		GameObjectUtils.SetActiveIfExists(upgradePage, true);
		
		if(!upgradePage && upgradePrefab) {
			GameObject parent = upgradePageArea ? upgradePageArea.gameObject : gameObject;
			GameObject inst = parent.AddChild(upgradePrefab.gameObject);
			upgradePage = inst.GetComponent<CanvasContextUpgrade>();
			
			if(upgradePageArea) {
				UIWidget instWidget = inst.GetComponent<UIWidget>();
				if(instWidget) {
					// Anchoring with zero offsets stretches the new page to fill the page area.
					instWidget.SetAnchor(parent, 0, 0, 0, 0);
				}
			}
		}
		
		if(upgradePage) {
			upgradePage.Ended -= HandleEnded;
			upgradePage.Ended += HandleEnded;
			upgradePage.Populate(CurrentEntity);
		}
	}
	
	public override bool TryGoBack () {
		if(upgradePage && upgradePage.gameObject.activeSelf) {
			// Back returns to the main section unless construction forces the upgrade page. A
			// false result leaves the back action to the caller.
			if(!upgradeScreenIfBuilding || !CurrentEntity.Building.BeingBuilt) {
				GameObjectUtils.SetActiveIfExists(mainSection, true);
				GameObjectUtils.SetActiveIfExists(upgradePage, false);
				return true;
			}
		}
		return false;
	}	
}
