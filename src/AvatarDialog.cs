/// <summary>
/// The player's avatar picker. A game config without avatars has the legacy flag creator in its
/// place. The prefab is the config's dialog of type "avatar"; without one nothing is shown.
/// </summary>
public class AvatarDialog : BaseDialog
{
	private const string DIALOG_TYPE = "avatar";

	public static BaseDialog ShowAvatarOrLegacyFlagCreator()
	{
		if (Config.Shared.avatars.Length == 0)
		{
			return FlagCreatorDialog.ShowPersonal();
		}
		return RootUI.ShowDialogOfType<AvatarDialog>(DIALOG_TYPE);
	}
}
