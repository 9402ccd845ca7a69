/*
 * Leaves the player's alliance through a coroutine started on the session. A player with no
 * membership stops at once, and one whose role is not the creator role is queued directly. A
 * creator loads the member list if needed, behind a quick-load transition. If other members
 * remain, a warning dialog is shown, followed by a member-select dialog whose pick sets
 * successorKing and queues the command; with no other members the command is queued directly.
 * Execute clears alliance chats, keeps the alliance id, name and flag on the command, sends the
 * successor and clears the local membership. On an OK status, HandleResponse uses the kept values
 * for the leave dialog and analytics.
 */
using System.Collections.Generic;
using System.Collections;

namespace comms;

public class LeaveAllianceCommand : WolfServiceCommand
{
	private string allianceId;

	private string allianceName;

	private string successorKing;

	private com.torvinex.wolf.config.AllianceFlag allianceFlag;

	public static UnityEngine.Coroutine StartDepartureSequence()
	{
		LeaveAllianceCommand command = new LeaveAllianceCommand();
        return Session.Instance.StartCoroutine(command.DepartureSequence());
	}

	private IEnumerator DepartureSequence()
	{
		UserProfile profile = UserProfile.Current;
		if (profile.AllianceMembership == null)
		{
			yield break;
		}
		com.torvinex.wolf.config.AllianceRole role = profile.AllianceMembership.Role;
		// The cast to object makes this a reference comparison with the creator role instance.
		if ((object)role == AllianceUtils.GetCreatorRole())
		{
			AllianceMembers members = profile.AllianceMembership.Members;
			if (!members.Loaded)
			{
				Transition.Lock transition = Transition.Show(TransitionType.QuickLoad);
				bool loaded = false;
				// Both the success and the failure callbacks set loaded, so the wait below ends
				// either way, and AllMembers is then used as it stands.
				members.Load(delegate
				{
					loaded = true;
				}, delegate
				{
					loaded = true;
				});
				while (!loaded)
				{
					yield return null;
				}
				transition.Release();
			}
			// The player's own entry is filtered out, so the count covers only possible
			// successors.
			List<AllianceMember> otherMembers = members.AllMembers.FindAll((AllianceMember m) => m.Clide != profile.Clide);
			if (otherMembers.Count > 0)
			{
				BasicDialog d = BasicDialog.Show(new BasicDialog.DialogData("title-headline-2")
				{
					Title = Lang.Tran("alliance-kingleave-title", "Abdicate Crown"),
					Headline = Lang.Tran("alliance-kingleave-headline", "Are you sure?"),
					Body = Lang.Tran("alliance-kingleave-desc")
				});
				// The member-select step follows however the warning dialog was closed.
				while (!d.IsClosed)
				{
					yield return null;
				}
				// hadPrefab stays false if the asset is not configured, the load gives no
				// GameObject, or Show returns null; in that case the player sees the failure
				// dialog and nothing is queued.
				bool hadPrefab = false;
				com.torvinex.wolf.config.UnityAsset unityAsset = Config.Shared.uiConfig.roleMemberSelectList;
				if ((object)unityAsset != null)
				{
					UnityEngine.GameObject prefab = ResourceLoader.Instance.Load(unityAsset) as UnityEngine.GameObject;
					if (prefab != null)
					{
						RoleMemberSelectDialog leaderboard = RoleMemberSelectDialog.Show(prefab);
						if (leaderboard != null)
						{
							hadPrefab = true;
							// Only this pick queues the command; closing the list without choosing
							// leaves the player in the alliance.
							leaderboard.SetMembersLeaderboard(role, otherMembers, delegate (LeaderboardItem leaderboardItem)
							{
								leaderboard.Close();
								AllianceMember allianceMember = leaderboardItem.allianceMember;
								successorKing = allianceMember.Clide;
								Session.Instance.Network.Enqueue(this);
							});
							while (!leaderboard.IsClosed)
							{
								yield return null;
							}
						}
					}
				}
				if (!hadPrefab)
				{
					BasicDialog.Show(Lang.Tran("alliance-kingleave-fail", "You can not vacate your role at this time"));
				}
			}
			else
			{
				Session.Instance.Network.Enqueue(this);
			}
		}
		else
		{
			Session.Instance.Network.Enqueue(this);
		}
	}

	protected override void Execute(com.torvinex.wolf.commands.WolfServiceReq req)
	{
		Session.Instance.Chat.ClearAllianceChats();
		// With no current alliance, the id, name and flag stay null, and HandleResponse then shows
		// and tracks null values.
		if (Session.Instance.MyAlliance != null)
		{
			allianceId = Session.Instance.MyAlliance.Id;
			allianceName = Session.Instance.MyAlliance.Name;
			allianceFlag = Session.Instance.MyAlliance.Info.Flag;
		}
		req.leaveAlliance = new com.torvinex.wolf.commands.ReqLeaveAlliance();
		// newKing is sent only when a successor was picked in DepartureSequence.
		if (!string.IsNullOrEmpty(successorKing))
		{
			req.leaveAlliance.newKing = successorKing;
		}
		if (Session.Instance.Profile != null)
		{
			Session.Instance.Profile.AllianceMembership = null;
		}
	}

	internal override void HandleResponse(com.torvinex.wolf.commands.WolfServiceResp resp)
	{
		// The base handling runs first, whatever the status; the dialog and tracking follow only
		// on OK.
		base.HandleResponse(resp);
		if (resp.status == com.torvinex.wolf.commands.RespStatus.OK)
		{
			Session.Instance.Queues.QueueCanvas(delegate
			{
				AllianceRoleChangeDialog.ShowLeave(allianceName, allianceFlag);
			});
			string eventName = "alliance.leave";
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("alliance_id", allianceId);
			dictionary.Add("alliance_name", allianceName);
			Analytics.TrackEvent(eventName, dictionary);
		}
	}
}
