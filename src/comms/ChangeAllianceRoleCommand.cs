/*
 * Changes an alliance member's role optimistically. Execute remembers the old role, sends the
 * member's clide with the new role's id, and applies the new role locally at once. On an Ok
 * status, HandleResponse reports the change to analytics. On a refusal or any other status, it
 * shows a dialog and reloads the alliance member list so that local roles match the server again.
 */
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

using Debug = UnityEngine.Debug;

namespace comms
{
public class ChangeAllianceRoleCommand : WolfServiceCommand
{
    private AllianceMember member;
    private AllianceRole newRole;
    /// <summary>
    /// Captured in Execute rather than at creation, so it holds the role the member had just before
    /// the local change.
    /// </summary>
    private AllianceRole oldRole;

    public ChangeAllianceRoleCommand()
    {
    }

    public static void CreateAndEnqueue(AllianceMember member, AllianceRole newRole) {
		ChangeAllianceRoleCommand command = new ChangeAllianceRoleCommand {
			member = member,
            newRole = newRole
		};

        Debug.Log("Change role of "+member.Name+" ("+member.Clide+") to "+newRole);

		Session.Instance.Network.Enqueue(command);
	}

    protected override void Execute(WolfServiceReq req)
    {
        oldRole = member.Role;
		
		req.changeRole = new ReqChangeRole {
			clide = member.Clide,
			newRole = AllianceUtils.GetRoleId(newRole)
		};

	    // OnChanged fires only when the role actually differs, so sending the current role again
	    // raises no change notice.
	    if (member.Role != newRole) {
		    member.Role = newRole;
			member.OnChanged();
	    }
    }

    internal override void HandleResponse(WolfServiceResp resp)
    {
		// With no changeRole section, nothing is reported or reloaded and only the base handling
		// runs.
		if (resp.changeRole != null)
		{
			if (resp.changeRole.status == RespChangeRole.ChangeRoleStatus.Ok)
			{
				Dictionary<string, string> analyticsMap = new Dictionary<string, string>();
				analyticsMap["target_clide"] = member.Clide;
				
				// Each role id is added to the analytics map only when that role is non-null.
				if(oldRole != null)
					analyticsMap["target_old_role"] = oldRole.id;

				if(newRole != null)
					analyticsMap["target_new_role"] = newRole.id;

				Analytics.TrackEvent("alliance.role.update", analyticsMap);
			}
			else if(resp.changeRole.status == RespChangeRole.ChangeRoleStatus.NotAllowed)
			{
				BasicDialog.Show(new BasicDialog.DialogData("title-headline-2")
				{
					Title = Lang.Tran("alliance-changerole-notallowed-title", "Role Change"),
					Headline = Lang.Tran("alliance-changerole-notallowed-healine", "Sorry!"),
					Body = Lang.Tran("alliance-changerole-notallowed", "You are not allowed to make this change.")
				});

				// Need to revert role change on client end.
				Session.Instance.Profile.Alliance.Members.Load(null, null, -1);
			}
			else
			{
				BasicDialog.Show(new BasicDialog.DialogData("title-headline-2")
				{
					Title = Lang.Tran("alliance-changerole-fail-title", "Role Change"),
					Headline = Lang.Tran("alliance-changerole-fail-headline", "Sorry!"),
					Body = Lang.Tran("alliance-changerole-fail", "There was an error changing player role. Perhaps another alliance member already promoted or demoted this member.")
				});

				// Need to revert role change on client end.
				Session.Instance.Profile.Alliance.Members.Load(null, null, -1);
			}
		}

		base.HandleResponse(resp);
	}
}
}
