/*
 * Kicks a member out of the player's alliance. KickWithConfirmation asks for an optional comment
 * in an entry dialog and, only if the player submits, calls CreateAndEnqueue, which stores the
 * member and comment on a new command and queues it on the session network. Execute fills the
 * kickMember request and removes the member from its member list on the client. HandleResponse
 * tracks an analytics event on an Ok status, or raises an error incident and skips the base
 * handling. HandleMocked instead adds a live Kicked membership notification built from the current
 * profile and alliance.
 */
using System;
using System.Collections.Generic;

namespace comms;

public class KickAllianceMemberCommand : WolfServiceCommand
{
	private AllianceMember member;

	private string comment;

	public static void KickWithConfirmation(AllianceMember member, Action<bool> finished = null)
	{
		MessageEntryDialog dialog = MessageEntryDialog.Show(string.Empty, Lang.Tran("alliance-kick-confirm", "playerName", member.Name, "Kick [playerName]"), Lang.Tran("alliance-kick-cta", "Kick"), delegate (MessageEntryDialog obj)
		{
			// The callback gets true only after the command has been queued, and false when the
			// dialog closes without submitting; a null callback is skipped in both cases.
			if (obj.Submitted)
			{
				CreateAndEnqueue(member, obj.InputValue);
				if (finished != null)
				{
					finished(obj: true);
				}
			}
			else if (finished != null)
			{
				finished(obj: false);
			}
		});
		// The length limits are set only when the dialog converts to true; MinLength 0 lets the
		// player kick without writing any comment.
		if ((bool)dialog)
		{
			dialog.MinLength = 0;
			dialog.MaxLength = (int)Config.Globals.maxKickMemberCommentLength;
		}
	}

	public static void CreateAndEnqueue(AllianceMember memberToKick, string comment = null)
	{
		KickAllianceMemberCommand item = new KickAllianceMemberCommand
		{
			member = memberToKick,
			comment = comment
		};
		UnityEngine.Debug.Log("KickAllianceMemberCommand " + memberToKick.Name + " => " + comment);
		Session.Instance.Network.Enqueue(item);
	}

	protected override void Execute(com.torvinex.wolf.commands.WolfServiceReq req)
	{
		req.kickMember = new com.torvinex.wolf.commands.ReqKickMember
		{
			clide = member.Clide,
			comment = comment
		};
		// The member is removed locally while the request is being built, before any reply, and
		// HandleResponse does not put it back on a failed status.
		member.Members.Remove(member);
	}

	internal override void HandleMocked()
	{
		base.HandleMocked();
		UserProfile profile = Session.Instance.Profile;
		Alliance alliance = Session.Instance.Profile.Alliance;
		com.torvinex.wolf.commands.NotificationTO notification = new com.torvinex.wolf.commands.NotificationTO
		{
			id = DateTime.UtcNow.Ticks.ToString(),
			type = com.torvinex.wolf.commands.NotificationType.AllianceMembership,
			membership = new com.torvinex.wolf.model.AllianceMembershipRequestTO
			{
				status = com.torvinex.wolf.model.AllianceMembershipRequestTO.AllianceMembershipStatus.Kicked,
				allianceId = alliance.Id,
				allianceName = alliance.Name,
				alliancePlayerName = profile.Name,
				alliancePlayerRole = AllianceUtils.GetRoleId(profile.AllianceMembership.Role),
				playerName = member.Name,
				clide = member.Clide,
				role = AllianceUtils.GetRoleId(member.Role),
				comment = comment
			}
		};
		Session.Instance.Notifications.Add(notification, NotificationPeriod.Live);
	}

	internal override void HandleResponse(com.torvinex.wolf.commands.WolfServiceResp resp)
	{
		// A reply without a kickMember part goes straight to the base handling.
		if (resp.kickMember != null)
		{
			if (resp.kickMember.status == com.torvinex.wolf.commands.RespKickMember.KickStatus.Ok)
			{
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				dictionary["target_clide"] = member.Clide;
				Analytics.TrackEvent("alliance.kick", dictionary);
			}
			else
			{
				App.Instance.Errors.Throw(new ErrorIncident(ErrorCodes.AllianceRoleChange, null, "Error kicking " + member.Name));
				// Returning here means base.HandleResponse never runs for a failed kick.
				return;
			}
		}
		base.HandleResponse(resp);
	}
}
