/*
 * Handles alliance membership changes carried by notifications and shows them in alliance chat.
 * When the change concerns the current player and is not historic, it stores the request on the
 * profile and reacts to its status by claiming membership, joining locally, queuing dialogs or
 * sending analytics. When it concerns another player, it lists the request in the alliance channel
 * and, through the manager, marks earlier notifications about that player as superseded.
 * Afterwards, live notifications update the member list, and role, kick and leave changes are
 * posted as chat lines. The IChatItem members render the request row and its text.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using comms;
using UnityEngine;

public class AllianceMembershipNotification : NotificationBase, IChatItem {
    /// <summary>
    /// Set to true once a notification shows that another player's request was approved, declined
    /// or cancelled.
    /// </summary>
    public bool UserResponded = false;

    public AllianceMembershipNotification() {
    }

    public AllianceMembershipRequestTO membership {
        get;
        private set;
    }

    public override void PopulateFromTo(NotificationTO notificationTo) {
        base.PopulateFromTo(notificationTo);
        membership = notificationTo.membership;
        // Replaces the timestamp set by the base with the request's own; a value of zero or less
        // marks the time as unknown but keeps the base's Timestamp value.
        SetTimestamp(membership.timestamp);
    }

    public override void OnAdded(NotificationPeriod period) {
        base.OnAdded(period);

        // Compares the request's player clide with the profile's to tell the player's own requests
        // from those of other players.
        var forSelf = Profile.Clide == membership.clide;

        // Historic notifications skip this block, so replayed history does not claim membership
        // again or show dialogs; sync and live notifications both run it.
        if (forSelf && period != NotificationPeriod.Historic) {
            Profile.MembershipRequest = membership;

            // Every approved notification enqueues a claim for its alliance: when the player has
            // no alliance, when they are in a different one (which is also logged as an error), or
            // when they are in this same one.
            if (membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.Approved) {
                if (Profile.Alliance == null) {
                    ClaimMembershipCommand.CreateAndEnqueue(membership.allianceId);
                }
                else if (Profile.Alliance.Id != membership.allianceId) {
                    // Something gone strange with approve while already in alliance.
                    Logger.ErrorCh("alliance", ErrorCodes.AllianceRoleChange, "Received approve notification from " + membership.allianceName + " (" + membership.allianceId + ") while we are already in an alliance " + Profile.Alliance.Name + " (" + Profile.Alliance.Id + ")");
                    ClaimMembershipCommand.CreateAndEnqueue(membership.allianceId);
                }
                else if (Profile.Alliance.Id == membership.allianceId) {
                    Debug.Log("Received approve notification to the alliance we are already in.");
                    ClaimMembershipCommand.CreateAndEnqueue(membership.allianceId);
                }
            }
            else if (membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.Joined) {
                if (Profile.Alliance == null) {
                    // With no alliance, only a live join adds the player locally and shows the
                    // dialog; a join seen at sync does nothing here.
                    if (period == NotificationPeriod.Live) {
                        Debug.Log("Received join notification while we are not in any alliance, lets just blindly join it!.");
                        var alliance = Session.Instance.Alliances.GetOrCreate(membership.allianceId, membership.allianceName);
                        alliance.Members.Add(Profile, AllianceUtils.GetRole(membership.role));
                        QueueJoinedDialog();
                    }
                }
                else if (Profile.Alliance.Id == membership.allianceId) {
                    // Correct.
                    if (period == NotificationPeriod.Live || membership.role != AllianceUtils.GetCreatorRole().id) {
                        // Reached when the join is live or the role is not the creator role, so a
                        // creator whose join is seen at sync gets no joined dialog.
                        Debug.Log("Received join notification to the alliance we are already in, assume first login since join, show dialog.");
                        QueueJoinedDialog();
                    }
                }

                // Analytics are sent for each of the player's own non-historic joins, whichever
                // branch above ran, including joins seen at sync.
                var props = new Dictionary<string, string> {
                    {"alliance_id", membership.allianceId},
                    {"alliance_name", membership.allianceName},
                };

                Analytics.TrackEvent("alliance.join", props);
                Analytics.TrackFBEvent("JoinedAlliance", props);
            }
            else if (membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.RoleChanged) {
                var role = AllianceUtils.GetRole(membership.role);

                // An unknown role id gives a null role, and then neither the member entry nor the
                // dialog is made.
                if (role != null) {
                    // If the profile has no alliance yet, the player is added with the new role to
                    // the alliance fetched or created by id and name.
                    if (Profile.Alliance == null) {
                        var alliance = Session.Instance.Alliances.GetOrCreate(membership.allianceId, membership.allianceName);
                        alliance.Members.Add(Profile, role);
                    }

                    QueueRoleChangedDialog();
                }
            }
            else if (membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.Declined ||
                     membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.RejectedAsFull) {
                // The dictionary is built inside the queued action, so names and gender come from
                // the alliance state when the dialog is shown, not when the notification arrived.
                Session.Instance.Queues.QueueNonBattle(() => {
                    var dict = CreateLangDict();
                    BasicDialog.Show(new BasicDialog.DialogData("title-headline-2") {
                        Title = Lang.Tran("alliance-declined-title", "Membership Declined"),
                        Headline = Lang.Tran("alliance-declined-headline", "Sorry!"),
                        Body = Lang.Tran("alliance-declined-dialog", dict, "You were declined to join [allianceName]...\n\"[comment]\""),
                    });
                });
            }

            else if (membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.Kicked) {
                QueueKickedDialog(membership.allianceName, membership.allianceFlag, membership.comment);
            }
        }

        var currentStatus = membership.status;

        if (!forSelf) {
            // A new request from another player is listed in the alliance channel and kept as
            // supersedable, so a later answer about the same player can mark it.
            if (currentStatus == AllianceMembershipRequestTO.AllianceMembershipStatus.Requested) {
                AddRequestToChat();
                Manager.RegisterSupersedable(this);
            }

            else if (currentStatus == AllianceMembershipRequestTO.AllianceMembershipStatus.Approved) {
                // An answer marks every earlier membership notification about the same player as
                // superseded by this one, then registers itself so that a later answer can
                // supersede it in turn.
                Manager.SupersedPastNotificationsOf(this, SupersedableTest);
                Manager.RegisterSupersedable(this);

                UserResponded = true;
                AddRequestToChat();
                Session.Instance.Chat.FindScopeChannel(ChatTO.Scope.Alliance, true).RemoveRequest(this);
            }

            else if (currentStatus == AllianceMembershipRequestTO.AllianceMembershipStatus.Declined) {
                Manager.SupersedPastNotificationsOf(this, SupersedableTest);
                Manager.RegisterSupersedable(this);

                UserResponded = true;
                AddRequestToChat();
                Session.Instance.Chat.FindScopeChannel(ChatTO.Scope.Alliance, true).RemoveRequest(this);
            }

            else if (currentStatus == AllianceMembershipRequestTO.AllianceMembershipStatus.Cancelled) {
                Manager.SupersedPastNotificationsOf(this, SupersedableTest);
                Manager.RegisterSupersedable(this);

                UserResponded = true;
                // Unlike the approved and declined branches, this branch removes the request from
                // the channel before adding this notification.
                Session.Instance.Chat.FindScopeChannel(ChatTO.Scope.Alliance, true).RemoveRequest(this);
                AddRequestToChat();
            }
        }

        var thisPlayerAlliance = Profile.Alliance;

        // The member list is updated only from live notifications and only while the player is in
        // an alliance; this covers both the player's own changes and other players' changes.
        if (thisPlayerAlliance != null && period == NotificationPeriod.Live) {
            thisPlayerAlliance.Members.Update(membership);
        }

        // Runs for every period and for every player; TryAddToChat itself filters by status.
        TryAddToChat();
    }

    private bool SupersedableTest(NotificationBase notification) {
        // Only other membership notifications about the same player match; this notification and
        // notifications of other types never do.
        if (notification is AllianceMembershipNotification && notification != this) {
            var typedNotification = notification as AllianceMembershipNotification;
            return typedNotification.membership.clide == membership.clide;
        }
        return false;
    }

    private void QueueKickedDialog(string allianceName, AllianceFlag allianceFlag, string comment) {
        // The kicked dialog uses the canvas queue, while the joined and role-change dialogs use
        // the non-battle queue.
        Session.Instance.Queues.QueueCanvas(hud => {
            AllianceRoleChangeDialog.ShowKicked(this, allianceName, allianceFlag, comment);
        });
    }

    private void QueueJoinedDialog() {
        Session.Instance.Queues.QueueNonBattle(() => {
            AllianceRoleChangeDialog.ShowJoined(this);
        });
    }

    private void QueueRoleChangedDialog() {
        Session.Instance.Queues.QueueNonBattle(() => {
            AllianceRoleChangeDialog.ShowRoleChanged(this);
        }, "ChangeRole");
    }

    private void TryAddToChat() {
        // key receives the translated text and stays null for statuses other than role change,
        // kick and leave, so nothing is posted for them here.
        string key = null;
        var dictionary = CreateLangDict();

        switch(membership.status) {
            case AllianceMembershipRequestTO.AllianceMembershipStatus.RoleChanged:
                key = Lang.Tran("chat-role-change", dictionary, "[playerName] is now a [role]");
                break;

            case AllianceMembershipRequestTO.AllianceMembershipStatus.Kicked:
                key = Lang.Tran("chat-alliance-kicked", dictionary, "[playerName] was removed by [alliancePlayerName]. \n\"[comment]\"");
                break;

            case AllianceMembershipRequestTO.AllianceMembershipStatus.Left:
                key = Lang.Tran("chat-alliance-left", dictionary, "[playerName] left");
                break;

            default:
                // These are shown as approved, etc.
                break;
        }

        // An empty translation also suppresses the chat line.
        if (!string.IsNullOrEmpty(key)) {
            AddToAllianceChat(key);
        }
    }

    private void AddRequestToChat() {
        var channel = Session.Instance.Chat.FindScopeChannel(ChatTO.Scope.Alliance, true);
        // History is always marked as seen; otherwise only the player's own requests are, so other
        // players' requests arrive unseen. Period is set by base.OnAdded before this runs.
        var alreadySeen = Period != NotificationPeriod.Historic ? membership.clide == Profile.Clide : true;
        channel.Add(this, alreadySeen);
    }

    public Dictionary<string, string> CreateLangDict() {
        var alliance = Session.Instance.MyAlliance;
        // Gender comes from the request's player in the current alliance and defaults to false
        // when there is no alliance or the player is not a member; the same flag is used for both
        // role entries.
        var member = alliance != null && alliance.Members != null ? alliance.Members.Find(membership.clide) : null;
        var isFemale = member != null ? member.IsFemale : false;

        var dictionary = new Dictionary<string, string> {
            {"playerName", membership.playerName},
            {"role", AllianceUtils.GetLocalisedRoleSingular(membership.role, isFemale)},
            {"alliancePlayerName", membership.alliancePlayerName},
            {"alliancePlayerRole", AllianceUtils.GetLocalisedRoleSingular(membership.alliancePlayerRole, isFemale)},
            {"comment", membership.comment},
            {"allianceName", membership.allianceName},
        };
        return dictionary;
    }

    #region IChatItem

    DateTime IChatItem.Timestamp {
        get { return Timestamp; }
    }

    string IChatItem.Id {
        get { return Id; }
    }

    public GameObject PopulateChatUi(SAPooledUITable table, int cellIndex) {
        // A superseded request renders as a new empty GameObject instead of a row, so an answered
        // request shows no row content.
        if (SupersededBy != null) {
            return new GameObject();
        }

        var prefab = ResourceLoader.Instance.Load(Config.UIConfig.chatRequestJoinUI) as GameObject;

        // Returns null when the row prefab named in the UI config cannot be loaded.
        if (prefab == null) {
            return null;
        }

        var item = table.GetPooledInstance<ChatAllianceRequestItem>(prefab);
        item.Set(this);

        return item.gameObject;
    }

    public string GetBasicText() {
        return GetDisplayString();
    }

    public string GetDisplayString() {
        string text;
        var dictionary = CreateLangDict();

        if (membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.Requested) {
            if (string.IsNullOrEmpty(membership.comment)) {
                text = Lang.Tran("chat-alliance-requested", dictionary, "[playerName] requested to join.");
            }
            else {
                text = Lang.Tran("chat-alliance-requested-wcomment", dictionary, "[playerName] requested to join.\n\"[comment]\"");
            }
        }
        else if (membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.Approved) {
            // Approved text names the approver only when alliancePlayerName has non-blank text; a
            // name made only of spaces falls back to the plain joined text.
            if (dictionary.ContainsKey("alliancePlayerName") && dictionary["alliancePlayerName"] != null && dictionary["alliancePlayerName"].Trim().Length > 0) {
                text = Lang.Tran("chat-alliance-approved", dictionary, "[playerName] was approved to join by [alliancePlayerName].");
            }
            else {
                text = Lang.Tran("chat-alliance-joined", dictionary, "[playerName] joined the Kingdom.");
            }
        } else if (membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.Declined) {
            text = Lang.Tran("chat-alliance-declined", dictionary, "[playerName] was declined to join by [alliancePlayerName]. \"[comment]\"");
        } else if (membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.RejectedAsFull) {
            text = Lang.Tran("chat-alliance-declined-full", dictionary, "[playerName] was declined to join as it was full.");
        } else if (membership.status == AllianceMembershipRequestTO.AllianceMembershipStatus.Cancelled) {
            text = Lang.Tran("chat-alliance-cancelled-join", dictionary, "[playerName] cancelled join request");
        } else {
            // Statuses not handled above, such as Joined, RoleChanged, Kicked and Left, use this
            // last key.
            text = Lang.Tran("chat-alliance-cancelled", dictionary, "[playerName] requested to join.");
        }
        return text;
    }

    public string GetNameString() {
        return membership != null && membership.playerName != null ? membership.playerName : string.Empty;
    }

    public bool CanUseBbCode() {
        // BB code is allowed when the name of the alliance scope appears in the configured list of
        // channels.
        return ArrayUtils.Contains(Config.Globals.chatBBCodeChannels, ChatTO.Scope.Alliance.ToString());
    }

    #endregion
}
