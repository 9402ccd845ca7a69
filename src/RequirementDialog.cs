using UnityEngine;
using com.torvinex.wolf.config;

/// <summary>
/// Tells the player what a requirement still needs and offers its action on the CTA button (pay
/// the resource cost, show me, ...). The data's callback runs once: true when the CTA was taken,
/// false when the dialog was closed without it.
/// </summary>
public class RequirementDialog : BaseDialog
{
	/// <summary>
	/// The dialog template used when the data names no prefab of its own.
	/// </summary>
	public const string DIALOG_TYPE = "requirement";

	public UILabel Desc;
	public ButtonSymbol CtaButton;
	public ResourceAmountSymbol Cost;

	private RequirementDialogData data;
	private bool actioned;

	public static RequirementDialog Show(RequirementDialogData data)
	{
		var dialog = data.Dialog == null
			? RootUI.ShowDialogOfType<RequirementDialog>(DIALOG_TYPE)
			: RootUI.AddDialogPrefab<RequirementDialog>(ResourceLoader.Instance.Load(data.Dialog));
		if (dialog == null)
		{
			Logger.WarnCh("UI", "No requirement dialog for " + data.Title);
			if (data.Callback != null)
			{
				data.Callback(false);
			}
			return null;
		}
		dialog.Setup(data);
		return dialog;
	}

	private void Setup(RequirementDialogData data)
	{
		this.data = data;
		if (Dialog)
		{
			Dialog.Title = data.Title;
		}
		PopulateUtil.Populate(Desc, data.Desc ?? string.Empty);
		if (Cost)
		{
			Cost.gameObject.SetActive(data.ResourceCost != null && !data.FreeTopup);
			if (data.ResourceCost != null)
			{
				Cost.SetCost(data.ResourceCost);
			}
		}
		if (CtaButton)
		{
			CtaButton.SetText(data.CTA ?? Lang.Tran("button-ok", "OK"));
			CtaButton.ResetOnClick(CtaClicked);
		}
		Closed += OnClosed;
	}

	private void CtaClicked(ButtonSymbol button)
	{
		actioned = true;
		Close();
	}

	private void OnClosed(SABaseDialog dialog)
	{
		if (data.Callback != null)
		{
			data.Callback(actioned);
		}
	}

	/// <summary>
	/// A building can be shown only while the player's own base is on screen.
	/// </summary>
	public static bool CanPointToWorldEntity()
	{
		return Session.HasProfile && Session.Instance.Scenes.AtHomeLand() && WorldView.Current;
	}

	/// <summary>
	/// Pans the camera to the entity and selects it.
	/// </summary>
	public static void PointToWorldEntity(TileEntity entity)
	{
		if (entity == null || !CanPointToWorldEntity())
		{
			return;
		}
		Vector3 position = entity.CenterPosition;
		if (WorldView.Current.Camera)
		{
			WorldView.Current.Camera.PanToPosition(position.x, position.y);
		}
		if (entity.World.Editor != null)
		{
			entity.World.Editor.Select(entity);
		}
	}
}
