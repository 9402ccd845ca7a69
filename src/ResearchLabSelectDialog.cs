using com.torvinex.wolf.config;

/// <summary>
/// The research lab's choice for one troop, opened from the troop grid that stays beneath it. The
/// prefab is the config's dialog of type "research-lab-select"; without one nothing is shown.
/// </summary>
public class ResearchLabSelectDialog : BaseDialog
{
	private const string DIALOG_TYPE = "research-lab-select";

	private TroopUpgradePath upgradePath;
	private TroopSelectorDialog troopGrid;

	public static ResearchLabSelectDialog Show(TroopUpgradePath upgradePath, TroopSelectorDialog troopGrid)
	{
		var dialog = RootUI.ShowDialogOfType<ResearchLabSelectDialog>(DIALOG_TYPE);
		if (dialog != null)
		{
			dialog.upgradePath = upgradePath;
			dialog.troopGrid = troopGrid;
		}
		return dialog;
	}
}
