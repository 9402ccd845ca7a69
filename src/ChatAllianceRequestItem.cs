/*
 * Shows an incoming alliance membership request in chat and lets a member whose role allows
 * approving joiners approve or decline it. Set stores the notification, fills the labels, portrait
 * and time, then calls UpdateButtons. UpdateButtons chooses between the holder with buttons and
 * the one without, re-anchors the root widget's bottom to the visible holder and refreshes the
 * anchors. Approve and decline each confirm through a dialog, mark the notification as responded
 * so the buttons lock, and send the command. Without permission, a notice naming the local
 * player's role appears instead.
 */
using UnityEngine;
using com.torvinex.wolf.model;
using com.torvinex.wolf.commands;

public class ChatAllianceRequestItem : MonoBehaviour {
	[SerializeField]
	UILabel label;

	[SerializeField]
	UILabel nameLabel;

	[SerializeField]
	ButtonSymbol visitButton;

	[SerializeField]
	Transform hitCollider;

	[SerializeField]
	UIWidget rootLayout;

	[SerializeField]
	ButtonSymbol approveButton;

	[SerializeField]
	ButtonSymbol declineButton;

	[SerializeField]
	UIWidget withButtonsHolder;

	[SerializeField]
	UIWidget withoutButtonsHolder;

	[SerializeField]
	EmblemSymbol portrait;

	[SerializeField]
	ChatMessageContextOverlay contextOverlayPrefab;

	[SerializeField]
	UILabel timeLbl;

	AllianceMembershipNotification notification;

	/// <summary>
	/// Falls back to this object's own transform and widget when the fields are unassigned, so taps
	/// and layout still have a target.
	/// </summary>
	private void Awake() {
		if (!hitCollider) {
			hitCollider = transform;
		}

		if (!rootLayout) {
			rootLayout = GetComponent<UIWidget>();
		}
	}

	private void Start() {
		if (hitCollider) {
			// The click handler is attached at runtime, so OnClicked can fire before Set; it
			// therefore checks notification for null.
			hitCollider.gameObject.AddComponent<ButtonSymbolMessage>().OnClickAction = OnClicked;
		}

		// UIDragScrollView on the button colliders lets a drag that starts on a button still
		// scroll the surrounding list.
		if (approveButton && approveButton.InternalCollider) {
			NGUITools.AddMissingComponent<UIDragScrollView>(approveButton.InternalCollider.gameObject);
		}

		if (declineButton && declineButton.InternalCollider) {
			NGUITools.AddMissingComponent<UIDragScrollView>(declineButton.InternalCollider.gameObject);
		}
	}

	public void Set(AllianceMembershipNotification notification) {
		this.notification = notification;

		if (nameLabel != null) {
			nameLabel.text = Lang.Tran("chat-alliance-request-header", "Incoming Transmission");
		}

		string displayString = notification.GetDisplayString();

		if (label) {
			label.text = displayString;
			// Text shorter than two lines is padded with a newline. For example, with fontSize 20
			// and height 24, 24 is below 40, so a line is added.
			if (label.height < label.fontSize * 2) {
				label.text += "\n";
			}
			label.ProcessText();
		}

		if (portrait && notification.membership != null) {
			portrait.Setup(notification.membership.playerFlag, notification.membership.clide);
		}

		notification.PopulateTimeAgo(timeLbl);

		UpdateButtons();
	}

	public void ApproveClicked() {
		if (HasPermission()) {
			var dialog = BasicDialog.Show(new BasicDialog.DialogData("title-headline-1") {
				Title = Lang.Tran("alliance-approve-confirm-title", "Confirm Approval"),
				Headline = Lang.Tran("alliance-approve-confirm-headline", "Confirm Kingdom member approval"),
				Body = Lang.Tran("alliance-approve-confirm")
			});
			dialog.AddButton(Lang.Tran("cancel"), null);
			// Cancel closes the dialog with no action. Only this button marks the request as
			// answered and sends the approval.
			dialog.AddButton(Lang.Tran("alliance-approve", "Approve"), () => {
				// Disable the buttons.
				notification.UserResponded = true;
				UpdateButtons();

				// Send the command
				comms.ApproveMembershipCommand.Approve(notification.membership.clide);
			});
		} else {
			ShowNotAllowed();
		}
	}

    public void DeclineClicked() {
		if (HasPermission()) {
			var entryMenu = MessageEntryDialog.Show(
				Lang.Tran("alliance-decline-msg", "Decline join request"),
				Lang.Tran("alliance-decline-msg-desc", string.Empty),
				Lang.Tran("alliance-decline", "Decline"),
				(dialog) => {
					// Only a submitted dialog counts. The typed text is sent along with the
					// decline.
					if (dialog.Submitted) {
						// Disable the buttons.
						notification.UserResponded = true;
						UpdateButtons();

						// Send the command
						comms.ApproveMembershipCommand.Decline(notification.membership.clide, dialog.InputValue);
					}
				}
			);

			if (entryMenu) {
				// A minimum of zero makes the decline message optional. The maximum comes from
				// config.
				entryMenu.MinLength = 0;
				entryMenu.MaxLength = (int)Config.Globals.maxApproveMembershipCommentLength;
			}
		} else {
			ShowNotAllowed();
		}
	}

	private void ShowNotAllowed() {
		AllianceMember membership = Session.Instance.Profile.AllianceMembership;
		// A player with no alliance membership gets no dialog at all.
		if (membership != null) {
			string role = AllianceUtils.GetLocalisedRolePlural(membership.Role);
			BasicDialog.Show(new BasicDialog.DialogData("title-headline-2") {
				Title = Lang.Tran("alliance-approve-nopermission-title", "Kingdom Approval"),
				Headline = Lang.Tran("alliance-approve-nopermission-headline", "Sorry!"),
				Body = Lang.Tran("alliance-approve-nopermission", "role", role, "[role] can not respond to join requests.")
			});
		}
	}

    public void VisitClicked() {
		comms.GetPlayerCommand.StartVisitCoroutine(notification.membership.clide, null, true);
    }

	private void OnClicked() {
		// The overlay opens only when the request has a non-empty clide, that clide is not the
		// current user's own, and a prefab is assigned.
		if (notification != null && notification.membership != null && !string.IsNullOrEmpty(notification.membership.clide) && notification.membership.clide != UserProfile.Current.Clide && contextOverlayPrefab) {
			var overlay = RootUI.AddPrefab<ChatMessageContextOverlay>(contextOverlayPrefab.gameObject);
			overlay.Set(hitCollider, notification.membership.clide, notification.SrcNotificationTo);
		}
	}

	private void UpdateButtons() {
		bool buttonsAreVisible = false;

		// Three cases. A pending request with no response shows live buttons. A pending request
		// already answered shows disabled buttons. Any other status hides both buttons.
		if ( notification.membership.status == com.torvinex.wolf.model.AllianceMembershipRequestTO.AllianceMembershipStatus.Requested ) {
			if ( notification.UserResponded ) {
				GameObjectUtils.SetActiveIfExists(withButtonsHolder, false);
				GameObjectUtils.SetActiveIfExists(withoutButtonsHolder, true);

				if ( approveButton ) {
					approveButton.Disable();
				}
				if ( declineButton ) {
					declineButton.Disable();
				}
			} else {
				bool hasPermission = HasPermission();
				// Without permission, buttonsAreVisible stays false, so the holder without buttons
				// is shown even though the buttons are active in the Disabled state.
				buttonsAreVisible = hasPermission;
				if ( approveButton ) {
					approveButton.gameObject.SetActive(true);
					approveButton.Enable();
					approveButton.SetState(hasPermission ? ButtonSymbol.ButtonState.Normal : ButtonSymbol.ButtonState.Disabled);
				}

				if ( declineButton ) {
					declineButton.gameObject.SetActive(true);
					declineButton.Enable();
					declineButton.SetState(hasPermission ? ButtonSymbol.ButtonState.Normal : ButtonSymbol.ButtonState.Disabled);
				}
			}
		} else {
			if (approveButton) {
				approveButton.gameObject.SetActive(false);
			}
			if (declineButton) {
				declineButton.gameObject.SetActive(false);
			}
		}

		GameObjectUtils.SetActiveIfExists(withButtonsHolder, buttonsAreVisible);
		GameObjectUtils.SetActiveIfExists(withoutButtonsHolder, !buttonsAreVisible);

		if (rootLayout) {
			UIWidget bottomMostWidget = buttonsAreVisible ? withButtonsHolder : withoutButtonsHolder;
			if (bottomMostWidget) {
				// Re-anchoring the bottom to the visible holder keeps the existing offsets, so the
				// row's height follows whichever holder is shown.
				rootLayout.bottomAnchor.Set(bottomMostWidget.transform, rootLayout.bottomAnchor.relative, rootLayout.bottomAnchor.absolute);
			}
		}

		// Workaround for button positions not updating correctly.
		if (rootLayout) {
			rootLayout.UpdateRect();
			UIWidget[] uis = gameObject.GetComponentsInChildren<UIWidget>();
			// A second pass lets widgets anchored to ones later in the child list pick up their
			// updated rects.
			for (int step = 0; step < 2; step++ ) {
				foreach (UIWidget ui in uis) {
					ui.UpdateAnchors();
				}
			}
		}
	}

	private bool HasPermission() {
		AllianceMember membership = Session.Instance.Profile.AllianceMembership;
		// Any missing link (no membership, no role, or no approveJoiner flag) means no permission.
		return membership != null && membership.Role != null && membership.Role.approveJoiner;
	}
}
