/*
 * Context panel that rebuilds itself whenever a troop upgrade starts or finishes. It can also give
 * a rooster symbol the count of troops that can be upgraded.
 */
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public class CanvasContextBlacksmith : CanvasContextBase {

	[SerializeField]
	private GameObject	accessResearchLab;
	
	[SerializeField] // Sets a rooster that itself is used to show something to the user. If not set, script will create one internally.
	private RoosterSymbol rooster;
	
	public override void Populate (TileEntity entity)
	{
		base.Populate (entity);

		// Unlisten runs before subscribing, so repeated Populate calls, including those the
		// handler itself triggers, never stack duplicate handlers.
		Unlisten();
		Session.Instance.Profile.Troops.UpgradeStarted += HandleUpgradeChanged;
		Session.Instance.Profile.Troops.UpgradeFinished += HandleUpgradeChanged;
		
		if(rooster != null)
		{
			rooster.SetRoosterFormula(() => {
				// With no profile loaded, the formula returns 0 instead of reading troops.
				if(!Session.HasProfile) return 0;
				return Session.Instance.Profile.Troops.FindStageUpgradeableTroops().Count;
			});
		}
	}
	
	private void Unlisten() {
		if(!Session.HasProfile) {
			return;
		}
		PlayerTroops troops = Session.Instance.Profile.Troops;
		troops.UpgradeStarted -= HandleUpgradeChanged;
		troops.UpgradeFinished -= HandleUpgradeChanged;
	}
	
	private void HandleUpgradeChanged(int slot, TroopLevelTO troopLevel) {
		Populate(CurrentEntity);
	}
	
	/// <summary>
	/// Detaches from the session's troop events so they stop calling into a destroyed panel.
	/// </summary>
	private void OnDestroy() {
		Unlisten();
	}
	
	public void UpgradeTroopClicked() {
		TroopSelectorDialog.ShowForResearchLab();
	}
}
