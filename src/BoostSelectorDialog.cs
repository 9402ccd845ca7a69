/*
 * Shows a dialog listing the player's owned boosts, optionally narrowed by a predicate, and hands
 * the chosen boost to a callback before closing. Show instantiates the prefab and stores the
 * callback and filter, and Start builds the grid later, so both values are already set when
 * Populate runs.
 */
using UnityEngine;
using com.torvinex.wolf.config;

public class BoostSelectorDialog : BaseDialog
{	
	public BoostSelectorItem ItemPrefab;
	public SAPooledUITable Grid;
	
	private System.Action<BattleBoost> onBoostSelected;
	private System.Predicate<BattleBoost> filter;

    protected override void Start()
    {
        base.Start();
		Populate();
    }
	
	private void Populate()
	{
        var boosts = Session.Instance.Profile.Boosts.GetOwnedBoosts(filter);
		
		Grid.Populate(ItemPrefab, boosts, (ui, item) => 
		{ 
			ui.Setup(item, (boost) => 
				{ 
					// The dialog closes after a pick even when no callback was given.
					if(onBoostSelected != null) onBoostSelected(boost); 
					Close();
				});
		});
	}
	
	public static BoostSelectorDialog Show(System.Action<BattleBoost> onBoostSelected, System.Predicate<BattleBoost> filter = null)
	{
		var prefab = ResourceLoader.Instance.Load(Config.Shared.uiConfig.boostSelectorDialog);
		var dlg = RootUI.AddDialogPrefab(prefab).GetComponent<BoostSelectorDialog>();
		
		dlg.onBoostSelected = onBoostSelected;
		dlg.filter = filter;
		return dlg;
	}
}
