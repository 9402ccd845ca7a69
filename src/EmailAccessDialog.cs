/*
 * Runs an email-entry dialog that cannot be closed with escape. Its submit button is enabled only
 * while the trimmed input matches an email pattern, which is rechecked every frame. Confirming
 * sets a PlayerPrefs flag, sends the address as an analytics event, destroys the dialog and then
 * runs the caller's callback.
 */
using System;
using Fabric;
using UnityEngine;

public class EmailAccessDialog : BaseDialog
{
	private const string PrefKey = "EmailAccessDialogShown";
	
	[SerializeField]
	private UIInput input;
	
	[SerializeField]
	private ButtonSymbol submitButton;

	private Action successCallback;

	public static EmailAccessDialog Show (Action successCallback)
	{
		GameObject prefab = ResourceLoader.Instance.LoadWithFallback(config => config.uiConfig.emailAccessEntryDialog) as GameObject;
		EmailAccessDialog dialog = RootUI.AddDialogPrefab<EmailAccessDialog>(prefab);
		dialog.successCallback = successCallback;

		return dialog;
	}

	public static bool EnteredBefore
	{
		get
		{
			// A missing key reads as 0, so this stays false until a valid confirm.
			return PlayerPrefs.GetInt(PrefKey, 0) == 1;
		}
		set
		{
			PlayerPrefs.SetInt(PrefKey, value ? 1 : 0);
		}
	}

	public void ConfirmClicked ()
	{
		if (!IsValid())
		{
			return;
		}

		string email = input.value.Trim();
		EnteredBefore = true;

		Analytics.TrackEvent("email.update", "email1", email);

		// The dialog is destroyed before the callback runs.
		Destroy(gameObject);

		// notify that the user is done!
		if (successCallback != null)
		{
			successCallback.Invoke();
		}
	}

	public override void CloseFromEscKey ()
	{
		// no closing from escape
	}

	protected override void Update ()
	{
		base.Update ();

		if (submitButton)
		{
			submitButton.Enabled = IsValid();
		}
	}

	private bool IsValid ()
	{
		string email = input.value.Trim();
		var regexItem = new System.Text.RegularExpressions.Regex("^([\\w\\.\\-]{2,})@(([\\w\\-]{2,})\\.)+([a-z]{2,5})$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

		return regexItem.Match(email).Success;
	}
}
