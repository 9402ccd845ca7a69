using System.Collections.Generic;
using com.torvinex.wolf.config;

/// <summary>
/// Tells the player an upgrade of a troop is complete: after a stage upgrade the troop's new level,
/// after a technique upgrade its new technique level. The prefab is the config's dialog of type
/// "upgrade-troop-complete"; without one nothing is shown.
/// </summary>
public class UpgradeTroopCompleteDialog : BaseDialog
{
	private const string DIALOG_TYPE = "upgrade-troop-complete";

	private TroopTemplate troop;
	private bool stageUpgrade;

	public static UpgradeTroopCompleteDialog Show(TroopTemplate troop, bool stageUpgrade)
	{
		var dialog = RootUI.ShowDialogOfType<UpgradeTroopCompleteDialog>(DIALOG_TYPE);
		if (dialog != null)
		{
			dialog.troop = troop;
			dialog.stageUpgrade = stageUpgrade;
		}
		return dialog;
	}

	protected override void Start()
	{
		base.Start();
		if (troop != null && Dialog)
		{
			var name = EntityConfigUtils.GetName(troop).ToUpper();
			Dialog.Desc = stageUpgrade
				? Lang.Tran("upgrade-troopupgraded-lvl", new Dictionary<string, string>() {
					{ "name", name }, { "level", StringUtils.AddCommasToNumber(troop.level) } }, "[name] UPGRADED TO LEVEL [level]")
				: Lang.Tran("upgrade-techniqueupgraded-lvl", new Dictionary<string, string>() {
					{ "name", name }, { "level", StringUtils.AddCommasToNumber(Session.Instance.Profile.Troops.GetTechniqueLevelForTemplate(troop)) } }, "[name] TECHNIQUE UPGRADED TO LEVEL [level]");
		}
	}
}
