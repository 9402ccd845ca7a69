/*
 * Lets the player enter an account recovery code. ConfirmClicked rejects blank input and otherwise
 * starts RecoverLoginCoroutine on the session, which sends the trimmed, upper-cased code and shows
 * a loading transition for at least three seconds. A response carrying a cinta value replaces the
 * stored auth settings and restarts the app; any other response shows an error.
 */
using com.torvinex.rpc.userservice;
using com.torvinex.wolf.config;


using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;


public class RecoveryCodeDialog : BaseDialog {
	public UIInput input;
	
	[SerializeField]
	private ButtonSymbol submitButton;

	public GameObject postNamingDialog;
	public UILabel errorText;
	private TweenAlpha errorTextTween;

	public static RecoveryCodeDialog Show() {
		// Load the recovery code dialog prefab
		GameObject prefab = (ResourceLoader.Instance.LoadWithFallback((config)=>config.uiConfig.recoveryCodeDialog)) as GameObject;
		RecoveryCodeDialog dialog = RootUI.AddDialogPrefab<RecoveryCodeDialog>(prefab);

		// Return it
		return dialog;
	}

	protected override void Start() {
		base.Start();
		input.characterLimit = 24;
		if(submitButton) {
			submitButton.Enabled = true;
		}
	}

	/// <summary>
	/// Each call restarts the fade: the label is shown at full alpha, then a new tween fades it to
	/// 0 over 10 seconds.
	/// </summary>
	private void SetErrorText(string text) {
		if(errorText) {
			errorText.gameObject.SetActive (true);
			if(errorTextTween != null) {
				errorTextTween.ResetToBeginning();
			}
			errorText.alpha = 1;
			errorText.text = text;
			errorTextTween = TweenAlpha.Begin (errorText.gameObject, 10, 0);
		}
	}

	public void ConfirmClicked() {
		string val = input.value;
		// Whitespace-only input counts as blank; the coroutine sends the same text trimmed and
		// upper-cased, so " ab12 " becomes "AB12".
		bool valid = val.Trim().Length > 0;
		if(!valid) {
			SetErrorText(Lang.Tran("invalid-code", "That code is not valid"));
			return;
		}
		else
			Session.Instance.StartCoroutine(RecoverLoginCoroutine());
	}

	public override void CloseFromEscKey() {
		//Do nothing. The escape key doesn't close this dialog.
	}

	protected IEnumerator RecoverLoginCoroutine() {
		bool finished = false;
		RecoverLogin recoverLogin = new RecoverLogin(input.value.Trim().ToUpper());
		// On success the login method is reset and the auth settings cleared before the new cinta
		// is stored and saved; finished is set on both outcomes so the wait loop can end.
		Session.Instance.StartCoroutine(recoverLogin.ExecuteTask((resp) => {
			if (resp.respRecoverLogin != null && resp.respRecoverLogin.cinta != null) {
				DeviceSettings.AuthLoginBy = com.torvinex.rpc.userservice.LoginBy.UNKNOWN;
				AuthSettings authSettings = Session.Instance.Network.AuthSettings;
				authSettings.Clear();
				authSettings.Cinta = resp.respRecoverLogin.cinta;
				authSettings.Save();
				App.Instance.Restart();
			}
			else {
				SetErrorText(Lang.Tran("error-recover-account", "Account not found"));
			}
			finished = true;
		}));

		var transition = Transition.Show(TransitionType.Default);
		float waitedSeconds = 0;
		float waitForAtLeast = 3; //seconds
		// Loops until the request is done and at least three seconds have passed; progress cycles
		// every three seconds, so 4.5 seconds waited gives (4.5 % 3) / 3 = 0.5.
		while(!finished || waitedSeconds < waitForAtLeast) {
			waitedSeconds += Time.deltaTime;
			if(waitedSeconds > 0) {
				Transition.SetText(Lang.Tran("loading-recover-account", "Recovering Account..."));
				Transition.SetProgress((waitedSeconds % 3) / 3);
			}
			yield return null;
		}

		Transition.SetProgress(-1);
		Transition.SetText(string.Empty);
		transition.Release();
		yield return null;
	}
}
