/*
 * Shows an on or off indicator for the chat notification bubble setting, and flips that setting
 * when the attached button is clicked. The setting lives in DeviceSettings, and its change event
 * drives the indicator. Start and every click also push the value to the session's chat manager,
 * so the UI and the chat state begin and stay in step.
 */
using UnityEngine;

public class ChatNotifiToggleSymbol : MonoBehaviour, Symbolic
{
    [SymbolInternal]
    public GameObject on;
    [SymbolInternal]
    public GameObject off;
    ChatsManager chatsManager;


    void Awake()
    {
        // Cached in Awake so that Start and the click handler can use it.
        chatsManager = Session.Instance.Chat;
    }
    void Start()
    {
        var button = GetComponent<ButtonSymbol>();
        if (button)
        {    
            button.OnClick += HandleOnClick;
        }
        DeviceSettings.ChatNotificationBubbleChanged += HandleChatNotificationBubbleChanged;
        // Applies the current value right away instead of waiting for a change event.
        this.HandleChatNotificationBubbleChanged(DeviceSettings.ChatNotificationBubble);
        chatsManager.SetNotificationState(DeviceSettings.ChatNotificationBubble); 
    }
    void OnDestroy()
    {
        DeviceSettings.ChatNotificationBubbleChanged -= HandleChatNotificationBubbleChanged;
    }
    void HandleChatNotificationBubbleChanged(bool isOn)
    {
        on.SetActiveIfExists(isOn);
        off.SetActiveIfExists(!isOn);
    }

    private void HandleOnClick(ButtonSymbol obj)
    {
        DeviceSettings.ChatNotificationBubble = !DeviceSettings.ChatNotificationBubble;
        string toastKey = DeviceSettings.ChatNotificationBubble ? "chat-bubble-on" : "chat-bubble-off";
        // The toast appears only when the key has a translation and that translation is not empty.
        if (Lang.HasTran(toastKey) && !string.IsNullOrEmpty(Lang.TranWithoutDebug(toastKey, null)))
        {
            AlertToast.AddToRootUI(Lang.Tran(toastKey), 3f);
        }
        chatsManager.SetNotificationState(DeviceSettings.ChatNotificationBubble); 
    }
}
