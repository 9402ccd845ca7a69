/// <summary>
/// The flag creator, for the player's own flag or, through the alliance settings being edited, for
/// an alliance's. The prefab is the config's dialog of type "flag-creator"; without one nothing is
/// shown.
/// </summary>
public class FlagCreatorDialog : BaseDialog
{
	private const string DIALOG_TYPE = "flag-creator";

	private AllianceSettingsComponent allianceSettings;

	public static FlagCreatorDialog ShowPersonal()
	{
		return RootUI.ShowDialogOfType<FlagCreatorDialog>(DIALOG_TYPE);
	}

	public static FlagCreatorDialog ShowAlliance(AllianceSettingsComponent allianceSettings)
	{
		var dialog = ShowPersonal();
		if (dialog != null)
		{
			dialog.allianceSettings = allianceSettings;
		}
		return dialog;
	}
}
