using System;

using UnityEngine;

using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

using SystemMessage = com.torvinex.wolf.commands.SystemMessageTO;

public class SystemMessageNotification : NotificationBase {
	private SystemMessage systemMessage;

	public SystemMessageNotification() {
	}

	public override void PopulateFromTo(NotificationTO notificationTo) {
		base.PopulateFromTo(notificationTo);

		systemMessage = notificationTo.systemMessage;
	}

	/// <summary>
	/// Compares server expiry converted to local time against current time; expired messages are
	/// dropped without showing anything.
	/// </summary>
	protected override void OnAddedNonHistoric(NotificationPeriod period) {
		DateTime systemMessageExpiry = ServerTime.Instance.ServerToLocalTime(systemMessage.expiry);

		// if the message has expired we should not display it
		if(ServerTime.Instance.GetCurrentTime() < systemMessageExpiry) {
			// The fallback text keeps a message visible when the lang key has no translation.
			string systemMessageText = Lang.Tran(systemMessage.langKey, systemMessage.fallbackText);

			// make sure we have a message to display.
			if(!string.IsNullOrEmpty(systemMessageText)) {
				// a dialog is triggered when the scope is Prompt
				if(systemMessage.scope == SystemMessage.Scope.Prompt) {
					BasicDialog.Show(systemMessageText);

				} else if(systemMessage.scope == SystemMessage.Scope.Toast) {
					AlertToast.AddToRootUI(systemMessageText, 10f);
				}
			}
		}
	}
}
