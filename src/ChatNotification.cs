/*
 * Turns a server chat record into a chat item and routes it to the right channel when the
 * notification is added. PopulateFromTo copies sender, text, scope, target and flag from the
 * transfer object. OnAdded then picks a scope channel, or a whisper channel keyed by the other
 * party's clide, creating it if needed, and adds itself marked read when historic. Static helpers
 * build a locally sent message or a system line in the Alliance channel. The display methods
 * choose a UI template and a text form.
 */
using System;
using UnityEngine;
using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

//
// Model for chat notifications
//
public class ChatNotification : NotificationBase, IChatItem {
  
    public string SenderClide;
    public string SenderName;
    public PersonalFlag SenderFlag;
    public string Message;
    public ChatTO.Scope Scope;
    public string TargetClide;
    public string TargetName;
    public BaseAction[] Actions;

    public ChatNotification() {
    }

    public AllianceMembershipRequestTO membership { get; private set; }

    public override void PopulateFromTo(NotificationTO notificationTo) {
        base.PopulateFromTo(notificationTo);
        ChatTO chat = notificationTo.chat;

        SetTimestamp(chat.timestamp);
        SenderClide = chat.senderClide;
        SenderName = chat.senderName;
        Message = chat.message;
        Scope = chat.scope;
        TargetClide = chat.targetClide;
        TargetName = chat.targetName;
        SenderFlag = chat.flag;

        // An empty array leaves Actions null, which HasActions treats as having no buttons.
        if(chat.actions.Length > 0) {
            Actions = chat.actions;
        }
    }

    public override void OnAdded(NotificationPeriod period) {
        base.OnAdded(period);

        // Exclude self chats when recent - we shouldn't get them anyway.
        if(SenderClide != Profile.Clide || period != NotificationPeriod.Live) {
            ChatsManager manager = Session.Instance.Chat;
            // Historic messages go in as already read, so loading history does not raise unread
            // counts.
            bool isHistoric = period == NotificationPeriod.Historic;
            if(Scope != ChatTO.Scope.Whisper) {
                // A Lords message is dropped entirely when the player may not use Lords chat; no
                // channel is created.
                if(Scope == ChatTO.Scope.Lords && !manager.IsAllowedInLordChat()) {
                    return;
                }
                ChatChannel channel = manager.FindScopeChannel(Scope, true);
                channel.Add(this, isHistoric);
            } else {
                // A whisper belongs to the other party's channel: one the player sent goes under
                // its target, one received goes under its sender.
                string clide = SenderClide == Profile.Clide ? TargetClide : SenderClide;
                string name = SenderClide == Profile.Clide ? TargetName : SenderName;
                WhisperChannel channel = manager.FindWhisperChannel(clide, true, name);
                channel.Add(this, isHistoric);
            }
        }
    }

    public bool HasActions() {
        return Actions != null && Actions.Length > 0;
    }

    public GameObject PopulateChatUi(SAPooledUITable table, int cellIndex) {
        // The button variant is used only when there are actions and that template is configured;
        // otherwise the plain message template is used.
        UnityAsset asset = HasActions() && Config.UIConfig.chatMessageButtonUI != null ? Config.UIConfig.chatMessageButtonUI : Config.UIConfig.chatMessageUI;
        GameObject template = ResourceLoader.Instance.Load(asset) as GameObject;
        ChatMessageItem item = table.GetPooledInstance<ChatMessageItem>(template);
        item.Populate(this);
        return item.gameObject;
    }

    /// <summary>
    /// Builds the player's own outgoing message with the current server time and the channel's
    /// scope. It sets no id or target and is not added to any channel here.
    /// </summary>
    public static ChatNotification CreateUserChat(UserProfile profile, string message, ChatChannel channel) {
        ChatNotification n = new ChatNotification();
        n.Type = NotificationType.Chat;
        n.SetTimestamp(ServerTime.Instance.GetCurrentTime());
        n.SenderName = profile.Name;
        n.SenderClide = profile.Clide;
        n.Message = message;
        n.Scope = channel.Scope;
        n.SenderFlag = profile.Info.Flag;
        return n;
    }

    /// <summary>
    /// Adds a system-style line straight to the Alliance channel, creating it if needed.
    /// SenderClide stays unset, so CanUseBbCode allows markup for it.
    /// </summary>
    public static void AddToAllianceChat(string message, DateTime time, bool read = false, string sender = "") {
        ChatNotification n = new ChatNotification();
        n.Type = NotificationType.Chat;
        n.SetTimestamp(time);
        n.SenderName = sender;
        n.Message = message;
        Session.Instance.Chat.FindScopeChannel(ChatTO.Scope.Alliance, true).Add(n, read);
    }

    /// <summary>
    /// Whisper lines and lines with no sender name show the bare message, since a whisper tab
    /// already names its partner.
    /// </summary>
    public string GetBasicText(){
        if(Scope == ChatTO.Scope.Whisper || string.IsNullOrEmpty(SenderName)){
            return Message;
        } else {
            return SenderName + ": " + Message;
        }
    }

    /// <summary>
    /// Messages with no sender clide, such as system lines, always allow BBCode. Player messages
    /// allow it only when their scope name is listed in the configured channels.
    /// </summary>
    public bool CanUseBbCode() {
        if(String.IsNullOrEmpty(SenderClide)) {
            return true;
        } else {
            string scope = Scope.ToString();
            return Array.Exists(Config.Globals.chatBBCodeChannels, delegate(string t) {
                return t == scope;
            });
        }
    }

    /// <summary>
    /// Explicit interface members that forward to the base notification's Timestamp and Id.
    /// </summary>
    DateTime IChatItem.Timestamp {
        get { return this.Timestamp; }
    }

    string IChatItem.Id {
        get { return this.Id; }
    }

}
