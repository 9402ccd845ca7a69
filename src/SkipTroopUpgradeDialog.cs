using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

/// <summary>
/// Offers to pay premium to finish a troop's upgrade at once; the cost is that of the time left.
/// The prefab is the config's dialog of type "skip-troop-upgrade"; without one nothing is shown.
/// </summary>
public class SkipTroopUpgradeDialog : BaseDialog
{
	private const string DIALOG_TYPE = "skip-troop-upgrade";

	private TroopLevelTO troopLevel;

	public static SkipTroopUpgradeDialog Show(TroopLevelTO troopLevel)
	{
		var dialog = RootUI.ShowDialogOfType<SkipTroopUpgradeDialog>(DIALOG_TYPE);
		if (dialog != null)
		{
			dialog.troopLevel = troopLevel;
		}
		return dialog;
	}

	/// <summary>
	/// The skip button's handler: pays for the time left, then finishes the upgrade stage.
	/// </summary>
	public void Skip()
	{
		TimeSpan timeLeft = TroopUtils.GetUpgradingFinishTime(troopLevel) - ServerTime.Instance.GetCurrentTime();
		Requirements.Act(ConfigUtils.CreateResource(ResourceType.Premium, TimeCost.GetCostForTime(timeLeft)), result => {
			if (result.Success)
			{
				comms.PayToSkipUpgradeTroopStageCommand.StartSequence(troopLevel);
				Close();
			}
		});
	}
}
