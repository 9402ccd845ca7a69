/*
 * Renders one chat notification row: sender, time, message, emblem and an optional call-to-action
 * button, then refreshes the layout anchors. Clicking the row opens a context overlay for a
 * message from another player. The button runs the notification's actions through the session.
 */
using UnityEngine;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

public class ChatMessageItem : MonoBehaviour {
	
	[SerializeField]
	private EmblemSymbol emblem;
	[SerializeField]
	private UILabel senderLbl;
	[SerializeField]
	public UILabel timeLbl;
	[SerializeField]
	public UILabel messageLbl;
	[SerializeField]
	private Transform hitColliderStretch;
	[SerializeField]
	private UIWidget rootLayoutField;
	[SerializeField]
	private ButtonSymbol ctaButton;
	[SerializeField]
	private ChatMessageContextOverlay contextOverlayPrefab;
	
	private ChatNotification chatNotification;
	
	/// <summary>
	/// Defaults the layout widget and the click target to this object, so Start always has
	/// something to attach the click handler to.
	/// </summary>
	private void Awake(){
		if(!rootLayoutField) {
			rootLayoutField = GetComponent<UIWidget>();
		}
		if(!hitColliderStretch) {
			hitColliderStretch = transform;
		}
	}
	
	private void Start(){
		if(hitColliderStretch) {
			hitColliderStretch.gameObject.AddComponent<ButtonSymbolMessage>().OnClickAction = OnClicked;
		}
		if(ctaButton) {
			ctaButton.OnClick += HandleCtaOnClick;
		}
	}
	void HandleCtaOnClick (ButtonSymbol obj)
	{
		Debug.Log("CTA");
		// Clicks before any Populate, or on notifications without actions, do nothing.
		if(chatNotification != null)
		{
			if(chatNotification.Actions != null)
			{
				Debug.Log("Actions " + chatNotification.Actions.Length);
				Session.Instance.Actions.Run(chatNotification.Actions);
			}
		}
	}
	
	public void Populate(ChatNotification chatNotification) {
		this.chatNotification = chatNotification;
		
		if(senderLbl) {
			senderLbl.text = chatNotification.SenderName;
		}
		chatNotification.PopulateTimeAgo(timeLbl);
		
		if(messageLbl) {
			// BB code parsing is turned on only when the notification allows it.
			messageLbl.supportEncoding = chatNotification.CanUseBbCode();
			messageLbl.text = chatNotification.Message;
			// Need a smallish change to make the text update avoid bugs
			if( messageLbl.height < messageLbl.fontSize * 2f)
			{
				messageLbl.text = messageLbl.text + "\n";
			}
			messageLbl.ProcessText();
		}
		
		// Emblem priority is the sender's flag first. Next comes the player's alliance flag, when
		// the active channel is the alliance channel and the player is in an alliance. Otherwise
		// the emblem is hidden.
		if(emblem) {
			if(chatNotification.SenderFlag != null) {
				// Player messages or notification messages that have a player sender involved
				emblem.Setup(chatNotification.SenderFlag, chatNotification.SenderClide);
				emblem.gameObject.SetActive(true);
			} else if (Session.Instance.Chat.ActiveChannel != null && 
						Session.Instance.Chat.ActiveChannel.Scope == ChatTO.Scope.Alliance && 
						UserProfile.Current.InAlliance) {
				// Special notifions that involve the player's alliance
				emblem.Setup(UserProfile.Current.Alliance.Info.Flag);
				emblem.gameObject.SetActive(true);
			} else {
				// Completely unlinked notifiations such as Tip of the Day
				emblem.gameObject.SetActive(false);
			}
		}
		
		if(ctaButton) {
			if(chatNotification.HasActions()) 
			{
				string buttonText;
				// Only the first action decides the label: a replay action gets "Show Replay" and
				// anything else gets "Show".
				if(chatNotification.Actions[0] is ShowReplayAction)
				{
					buttonText = Lang.Tran("chat-showreplay", "Show Replay");
				}
				else
				{
					buttonText = Lang.Tran("chat-show", "Show");
				}
				ctaButton.SetText(buttonText);
				ctaButton.Enable();
			} else {
				// Clearing the text and disabling the button resets any state a previous Populate
				// on this row may have set.
				ctaButton.SetText(string.Empty);
				ctaButton.Disable();
			}
		}
		if(rootLayoutField) {
			// The root rect is updated first so the anchors refreshed after it follow the new
			// message height.
			rootLayoutField.UpdateRect();
			UIUtils.UpdateAllAnchors(gameObject);
			UIUtils.UpdateAllAnchors(gameObject);
		}
	}
	
	private void OnClicked() {
		// The overlay opens only for a message whose sender is someone other than the current
		// player, and only when a prefab is set. It is placed against the click target.
		if(chatNotification != null &&
			!string.IsNullOrEmpty(chatNotification.SenderClide) &&
			chatNotification.SenderClide != UserProfile.Current.Clide &&
			contextOverlayPrefab) {
			ChatMessageContextOverlay overlayInstance = RootUI.AddPrefab<ChatMessageContextOverlay>(contextOverlayPrefab.gameObject);
			
			overlayInstance.Set(hitColliderStretch, chatNotification.SenderClide, chatNotification.SrcNotificationTo);
		}
	}
}
