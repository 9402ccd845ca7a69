using com.torvinex.wolf.config;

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
		DialogTemplate template = Config.Shared.GetDialogById(DIALOG_TYPE) ?? Config.SharedBaked.GetDialogById(DIALOG_TYPE);
		return template == null ? null : RootUI.AddDialogPrefab<AvatarDialog>(ResourceLoader.Instance.Load(template.prefab));
	}
}
