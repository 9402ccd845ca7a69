/*
 * Holds the messages of one chat tab, counts the unread ones, tracks the newest entry's time and
 * id, and tells listeners about changes through events. ChatChannel serves scope-wide tabs such as
 * Alliance or Lords and names them from the current alliance. WhisperChannel narrows a channel to
 * one other player, identified by clide. It adds that target to outgoing send requests and works
 * out a flag and an activity time from alliance members or from the channel's own messages. Add
 * fires ReadCountChanged for unread items and then Added. MarkAsRead and Clear reset the counter.
 */
using UnityEngine;
using System.Collections.Generic;
using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System;

//
// A tabbed channel for chat messages. Has a scope depending on the current chat tab.
//
public class ChatChannel {
    
    /// <summary>
    /// Copied into outgoing send requests only when non-empty; null leaves the request's contest id
    /// untouched.
    /// </summary>
    public string ContestId = null;
    /// <summary>
    /// Raised by each unread Add and set to zero by MarkAsRead. It is never lowered one at a time,
    /// so RemoveRequest leaves it as it is.
    /// </summary>
    public int UnreadCount = 0;

    protected ChatsManager manager;
    
    public ChatChannel(ChatsManager manager, ChatTO.Scope scope)
    {
        this.manager = manager;
        this.Scope = scope;
    }

    public ChatTO.Scope Scope { get; private set; }
    /// <summary>
    /// Kept in insertion order, not timestamp order. Because the list is public, direct edits skip
    /// the counter, LastEntryTime and the events.
    /// </summary>
    public List<IChatItem> Chats = new List<IChatItem>();
    /// <summary>
    /// Starts at DateTime's default, MinValue, so the first Add sets it unless that item's
    /// timestamp is also MinValue.
    /// </summary>
    public DateTime LastEntryTime { get; protected set; }
    public string LastChatId { get; protected set; }

    public event Action<ChatChannel, IChatItem> Added;
    public event Action Removed;
    public event Action<ChatChannel> ReadCountChanged;

    /// <summary>
    /// Alliance and Lords tabs fill the player's alliance name into a localized template. Without
    /// an alliance, and for every other scope, the key is "channel-" plus the lowercased scope
    /// name, with the scope name as fallback. For example, Alliance with no alliance looks up
    /// "channel-alliance" with fallback "Alliance".
    /// </summary>
    public virtual string GetChannelName() {
        string ret;
        if(Scope == ChatTO.Scope.Alliance && Session.Instance.MyAlliance != null){
            ret = Lang.Tran("channel-alliance", "alliance", 
                Session.Instance.MyAlliance.Name, "Kingdom: [alliance]");
        } else if(Scope == ChatTO.Scope.Lords && Session.Instance.MyAlliance != null){
            ret = Lang.Tran("channel-lords", 
                "alliance", Session.Instance.MyAlliance.Name, 
                "[alliance] Lords");
        } else {
            ret = Lang.Tran("channel-" + Scope.ToString().ToLower(), Scope.ToString());
        }
        
        return ret;
    }

    /// <summary>
    /// Only Alliance and Lords tabs of a player in an alliance get a flag; every other case returns
    /// null.
    /// </summary>
    public virtual AllianceFlag GetAllianceFlag() { 
        if(Scope == ChatTO.Scope.Alliance || Scope == ChatTO.Scope.Lords) {
            if(Session.Instance.MyAlliance != null) {
                return Session.Instance.MyAlliance.Info.Flag;
            }
        } 
        return null;
    }

    public virtual PersonalFlag GetPersonalFlag() {
        return null;
    }

    /// <summary>
    /// Only a strictly newer timestamp moves LastEntryTime. An item with an empty id still moves
    /// the time but leaves LastChatId on the older item. Items added as read skip the counter and
    /// its event, but Added fires for every item.
    /// </summary>
    public void Add(IChatItem chat, bool read = false) {
        Chats.Add(chat);
        
        if(chat.Timestamp > LastEntryTime){
            LastEntryTime = chat.Timestamp;
            if(!string.IsNullOrEmpty(chat.Id)) {
                LastChatId = chat.Id;
            }
        }
        
        if(!read){
            UnreadCount++;
            if(ReadCountChanged != null){
                ReadCountChanged(this);
            }
        }
        if(Added != null){
            Added(this, chat);
        }
    }

    /// <summary>
    /// Drops at most one item: the first whose membership request comes from the same clide and is
    /// still Requested. Removed fires even when nothing matched or chat is null, so listeners
    /// cannot assume the list changed.
    /// </summary>
    public void RemoveRequest(IChatItem chat) {
        if(chat != null && chat.membership != null) {
            for(int i = 0; i < Chats.Count; i++) {
                IChatItem existing = Chats[i];
                if(existing.membership != null 
                    && existing.membership.clide == chat.membership.clide
                    && existing.membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.Requested) {
                    Chats.Remove(existing);
                    break;
                }
            }
        }
        if(Removed != null) {
            Removed();
        }
    }

    /// <summary>
    /// The event fires only when the count actually changes, so repeated calls are quiet.
    /// </summary>
    public void MarkAsRead(){
        if(UnreadCount != 0){
            UnreadCount = 0;
            if(ReadCountChanged != null){
                ReadCountChanged(this);
            }
        }
    }

    /// <summary>
    /// Subclasses call this and then add their own fields, as WhisperChannel does with the target
    /// clide.
    /// </summary>
    public virtual void PopulateSendReqScope(ReqSendChat req){
        req.scope = Scope;
        if(!String.IsNullOrEmpty(ContestId)) {
            req.contestId = ContestId;
        }
    }

    /// <summary>
    /// Scope channels report 0; WhisperChannel measures from the partner's alliance activity.
    /// </summary>
    public virtual float SecondsSinceActivity(){
        return 0;
    }

    /// <summary>
    /// No Removed event is raised here, and ReadCountChanged fires only if there were unread items.
    /// </summary>
    public void Clear() {
        Chats.Clear();
        MarkAsRead();
        LastEntryTime = DateTime.MinValue;
        LastChatId = null;
    }
}

//
// A chat channel that's a 1:1 chat with someone.
//
public class WhisperChannel : ChatChannel {
    public string PlayerName;

    /// <summary>
    /// Both fields cache a lookup once it succeeds and are never reset.
    /// </summary>
    private AllianceMember membership;
    private PersonalFlag personalFlag;

    /// <summary>
    /// The scope is fixed to Whisper; clide identifies the other player.
    /// </summary>
    public WhisperChannel(ChatsManager manager, string clide) : base(manager, ChatTO.Scope.Whisper){
        this.manager = manager;
        this.Clide = clide;
    }
    
    public string Clide { get; private set;}

    public override string GetChannelName() {
        return !String.IsNullOrEmpty(PlayerName) ? PlayerName : Clide;
    }

    public override AllianceFlag GetAllianceFlag(){
        return null;
    }

    /// <summary>
    /// Worked out once and cached. It first uses the current user's alliance entry for Clide, then
    /// the flag of the first message in this channel not sent by the current user. If that sender
    /// has no flag, one is generated from the sender's clide. It stays null, and is tried again on
    /// later calls, while neither source exists.
    /// </summary>
    public override PersonalFlag GetPersonalFlag() {
        if(personalFlag == null) {
            if(UserProfile.Current != null && UserProfile.Current.InAlliance) {
                AllianceMember member = UserProfile.Current.Alliance.Members.Find(Clide);
                if(member != null) {
                    personalFlag = member.Flag;
                }
            } 

            if(personalFlag == null) {
                string myClide = UserProfile.Current.Clide;
                foreach(IChatItem item in Chats) {
                    ChatNotification n = item as ChatNotification;
                    if(n != null && n.SenderClide != myClide) {
                        personalFlag = n.SenderFlag;
                        if(personalFlag == null) {
                            personalFlag = ConfigUtils.RandomPersonalFlag(n.SenderClide);
                        }
                        break;
                    }
                }
            }
        }
        return personalFlag;
    }

    public override void PopulateSendReqScope(ReqSendChat req){
        base.PopulateSendReqScope(req);
        req.targetClide = Clide;
    }

    /// <summary>
    /// Finds the partner in the session alliance on first success and caches the entry. It returns
    /// MinValue when the partner is not a member, so SecondsSinceActivity then gives a very large
    /// number.
    /// </summary>
    public DateTime LastActivity {
        get {
            if(membership == null) {
                Alliance alliance = Session.Instance.MyAlliance;
                if(alliance != null){
                    membership = alliance.Members.Find(Clide);
                }
            }
            if(membership != null) {
                return membership.LastActivity;
            }
            return DateTime.MinValue;
        }
    }

    public override float SecondsSinceActivity(){
        return (float)(ServerTime.Instance.GetCurrentTime() - LastActivity).TotalSeconds;
    }
}
