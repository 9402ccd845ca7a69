/*
 * Represents one alliance role in the role-assignment dialog and shows either an empty slot or the
 * member who holds that role. Populate stores the role and member, switches between the empty and
 * filled containers, and wires the assign and clear buttons. HandleClick checks the local player's
 * permission for this role and builds the list of members they may move. It then opens a member
 * picker and, after confirmation, enqueues role-change commands and repopulates the row at once.
 * HandleClearClick demotes the holder to the default role after confirmation. Permission always
 * comes from the local player's membership through CanKickOrChangeRole.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using comms;
using com.torvinex.wolf.config;

public class RoleSetItem : MonoBehaviour {
    [SerializeField]
    GameObject memberSelectPrefab;

    [SerializeField]
    GameObject emptyContainer;

    [SerializeField]
    GameObject filledContainer;

    [SerializeField]
    UILabel nameLabel;

    [SerializeField]
    ButtonSymbol button;

    [SerializeField]
    ButtonSymbol clearButton;

    [SerializeField]
    EmblemSymbol playerEmblem;

    [SerializeField]
    ResourceAmountSymbol honorAmount;

    /// <summary>
    /// template is the role this row stands for; currentMember is null when the slot is empty.
    /// </summary>
    AllianceRole template;
    AllianceMember currentMember;
    /// <summary>
    /// The first Populate call stores the dialog. Later calls with the same dialog, such as those
    /// from the confirm delegates below, ask it to refresh its member count instead.
    /// </summary>
    RoleSetDialog parent;
    
    public void Populate(AllianceMember member, AllianceRole role, RoleSetDialog parentDialog) {
        if (parent != parentDialog) {
            parent = parentDialog;
        } else {
            if (parent != null) {
                parent.UpdateMemberCount();
            }
        }
        
        template = role;
        currentMember = member;

        if (button != null && template != null) {
            // The highlight key combines a fixed prefix with the role id, giving keys such as
            // "assignrole:" followed by the id.
            button.ResetOnClick(HandleClick);
            HighlightsManager.SetHighlightKeyForObject(button.gameObject, "assignrole:" + template.id);
        }

        // In the empty state only the containers switch; the name, emblem, clear button and honor
        // inside the filled container keep whatever they last showed.
        if (member == null) {
            GameObjectUtils.SetActiveIfExists(emptyContainer, true);
            GameObjectUtils.SetActiveIfExists(filledContainer, false);
        } else {
            GameObjectUtils.SetActiveIfExists(emptyContainer, false);
            GameObjectUtils.SetActiveIfExists(filledContainer, true);

            if (nameLabel != null) {
                nameLabel.text = member.Name;
            }
            if (playerEmblem) {
                playerEmblem.Setup(currentMember);
            }
            
            //hide the clear button if it's the creator
            if (clearButton != null && template != null) {
                // The comparison is against the configured creator role object, and that row gets
                // no clear button. Every other role wires the demote handler and a "clearrole:"
                // highlight key.
                if (template == Config.Shared.globals.allianceCreatorRole) {
                    clearButton.gameObject.SetActive(false);
                } else {
                    clearButton.ResetOnClick(HandleClearClick);
                    HighlightsManager.SetHighlightKeyForObject(clearButton.gameObject, "clearrole:" + template.id);
                }
            }

            
            if (honorAmount != null) {
                honorAmount.Set(ResourceType.Honour, member.Honor, false);
            }
        }
    }

    void HandleClick(ButtonSymbol button) {
        // Permission is checked against this row's role before any member list is built.
        if (!CanChangeCurrentMember()) {
            ShowNoPermission();
            return;
        }

        List<AllianceMember> members = GetPlayersThatCanBeChangedOrKicked();
        // With no candidates, an information dialog opens instead. Its Closed handler re-activates
        // this row only if the row has not been destroyed; Unity's bool check on this returns
        // false after destruction.
        if (members.Count == 0) {
            BasicDialog noMembers = BasicDialog.Show(
                new BasicDialog.DialogData("title-headline-2") {
                    Title = Lang.Tran("alliance-nomembers-title", "Your Kingdom"),
                    Headline = Lang.Tran("alliance-nomembers-headline", "Alliance empty!" ),
                    Body = Lang.Tran("alliance-nomembers", "There are no Kingdom Members" )
                });
            
            noMembers.Closed += (obj) => {
                if (this) {
                    gameObject.SetActive(true);
                }
            };
        } else {
            RoleMemberSelectDialog dialog = RoleMemberSelectDialog.Show(memberSelectPrefab);
            if (dialog != null) {
                // The picker calls back with the chosen item. The this check skips all work if the
                // row was destroyed while the picker was open, and the picker is closed before
                // anything else happens.
                dialog.SetMembersLeaderboard(template, members, (LeaderboardItem leaderboardItem) => {
                    if (this) {
                        dialog.Close();

                        // There are three outcomes. Nothing happens when no member was picked or
                        // the picked member already holds this role. A creator holder leads to
                        // abdication. Any other case asks for confirmation first.
                        if (leaderboardItem == null || leaderboardItem.allianceMember == null || leaderboardItem.allianceMember.Role == template) {
                            // nothing to do
                        } else if(currentMember != null && currentMember.Role == AllianceUtils.GetCreatorRole()) {
                            //abidcate is a special case
                            AbdicateAllianceRoleCommand.CreateAndEnqueue(leaderboardItem.allianceMember, currentMember);
                        } else {
                            //if this setter already has a role, use the swap route
                            if (currentMember != null) {
                                // Replacing a holder: the message fills [old], [new] and [role],
                                // with the role name localised in singular form (count 1).
                                string dialogMessage = Lang.Tran("confirm-replace-role", new Dictionary<string, string> {
                                    {"old", currentMember.Name},
                                    {"new", leaderboardItem.allianceMember.Name},
                                    {"role", AllianceUtils.GetLocalisedFromNumber(currentMember.Role, 1)}
                                }, "Are you sure you want to replace [old] with [new] in the position of [role]?");

                                Dictionary<string, Action> buttons = new Dictionary<string, Action>();
                                // On confirm, the current holder is sent back to the default role
                                // and the picked member is given this role. The row is then
                                // repopulated locally without waiting for a server reply.
                                buttons[Lang.Tran("confirm", "Confirm")] = delegate {
                                    ChangeAllianceRoleCommand.CreateAndEnqueue(currentMember, Config.Shared.globals.allianceDefaultRole);
                                    ChangeAllianceRoleCommand.CreateAndEnqueue(leaderboardItem.allianceMember, template);
                                    ChangeAllianceRoleCommand.CreateAndEnqueue(currentMember, Config.Shared.globals.allianceDefaultRole);
                                    Populate(leaderboardItem.allianceMember, template, parent);
                                };
                                // Cancel has no action attached.
                                buttons[Lang.Tran("cancel", "Cancel")] = null;
                                BasicDialog.Show(
                                    new BasicDialog.DialogData() {
                                        Body = dialogMessage,
                                        Title = Lang.Tran("are-you-sure"),
                                        Buttons = buttons
                                    }
                                );    
                            }
                            //otherwise we just do an add
                            else {
                                // Filling an empty slot only needs the role change for the picked
                                // member, followed by a local repopulate.
                                string dialogMessage = Lang.Tran("confirm-set-role", new Dictionary<string, string> {
                                    {"name", leaderboardItem.allianceMember.Name},
                                    {"role", AllianceUtils.GetLocalisedFromNumber(template, 1)}
                                }, "Are you sure you want to give [name] the position of [role]?");

                                Dictionary<string, Action> buttons = new Dictionary<string, Action>();
                                buttons[Lang.Tran("confirm", "Confirm")] = delegate {
                                    ChangeAllianceRoleCommand.CreateAndEnqueue(leaderboardItem.allianceMember, template);
                                    Populate(leaderboardItem.allianceMember, template, parent);
                                };
                                buttons[Lang.Tran("cancel", "Cancel")] = null;
                                BasicDialog.Show(
                                    new BasicDialog.DialogData() {
                                        Body = dialogMessage,
                                        Title = Lang.Tran("are-you-sure"),
                                        Buttons = buttons
                                    }
                                );    
                            }
                        }
                    }
                });
            }
        }
    }

    void HandleClearClick(ButtonSymbol obj) {
        // Debug.Assert only logs in Unity, so the explicit null check below still handles a
        // missing member by showing the no-permission dialog.
        Debug.Assert(currentMember != null);
        if (currentMember == null) {
            ShowNoPermission();
            return;
        }
        // Players can always clear their own role: the permission check runs only when the
        // holder's Clide differs from the local profile's.
        if (currentMember.Clide != Session.Instance.Profile.Clide && !CanChangeCurrentMember()) {
            ShowNoPermission();
            return;
        }

        // A holder with no role leads to nothing happening.
        if (currentMember != null && currentMember.Role != null) {
            string dialogMessage = Lang.Tran("confirm-demote", new Dictionary<string, string> {
                {"name", currentMember.Name},
                {"role", AllianceUtils.GetLocalisedFromNumber(currentMember.Role, 1)}
            }, "Are you sure you want to demote [name] from the position of [role]?");
            Dictionary<string, Action> buttons = new Dictionary<string, Action>();
            buttons[Lang.Tran("confirm", "Confirm")] = delegate {
                AllianceRole defaultRole = Config.Shared.globals.allianceDefaultRole;
                ChangeAllianceRoleCommand.CreateAndEnqueue(currentMember, defaultRole);
                // After confirming, the row is redrawn as empty for the same role.
                Populate(null, template, parent);
            };
            buttons[Lang.Tran("cancel", "Cancel")] = null;
            BasicDialog.Show(
                new BasicDialog.DialogData() {
                    Body = dialogMessage,
                    Title = Lang.Tran("are-you-sure"),
                    Buttons = buttons
                }
            );    
        }
    }

    void ShowNoPermission() {
        var data = new BasicDialog.DialogData("title-headline-2");
        data.Title = Lang.Tran("role-change-no-permission-title", "Role Change");
        data.Headline = Lang.Tran("role-change-no-permission-headline", "You do not have permission!");
        if (template != null) {
            // The body text key is built from the role id, such as "role-change-denied-" followed
            // by the id; a generic key is used when there is no role.
            data.Body = Lang.Tran("role-change-denied-" + template.id, "You must be promoted before you can do this");
        } else {
            data.Body = Lang.Tran("role-change-denied-generic", "You must be promoted before you can do this");
        }
        BasicDialog.Show(data);    
    }
    
    /// <summary>
    /// Checks permission over this row's role, not over the role the current holder has.
    /// </summary>
    bool CanChangeCurrentMember() {
        var self = Session.Instance.Profile.AllianceMembership;
        return self.CanKickOrChangeRole(template);
    }

    /// <summary>
    /// Returns null when there is no role or no membership, and an empty list when the player may
    /// not change this role. Otherwise it returns every member other than the player (matched by
    /// Clide) whose own current role the player may change.
    /// </summary>
    List<AllianceMember> GetPlayersThatCanBeChangedOrKicked() {
        if (template == null) {
            return null;
        }
        
        var self = Session.Instance.Profile.AllianceMembership;
        if (self == null) {
            return null;
        }

        var results = new List<AllianceMember>();
        if (self.CanKickOrChangeRole(template)) {
            var otherMembers = self.Alliance.Members;
            foreach (var member in otherMembers.AllMembers) {
                if (member.Clide != self.Clide && self.CanKickOrChangeRole(member.Role)) {
                    results.Add(member);
                }
            }
        }
        return results;
    }
}
