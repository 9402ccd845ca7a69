/*
 * Fetches the member list of an alliance as an immediate request and loads it into that alliance's
 * local member list. HandleResponse fills in the members before running the base handling. With
 * mocked comms, a fake list of the player plus 30 generated members is built and passed through
 * the same handler.
 */
using System;
using UnityEngine;
using com.torvinex.wolf;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace comms
{
	public class GetAllianceMembersCommand:WolfServiceCommand
	{
		public Alliance alliance
		{ 
			get; 
			private set;
		}

		internal override bool isRPC { get { return true; } }

		public static void Request(Alliance alliance, Action<WolfServiceResp> onResponse, Action onOffline)
		{
			var command = new GetAllianceMembersCommand();
			command.alliance = alliance;
			command.Execute(onResponse,onOffline);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.getAllianceMembers = new ReqGetAllianceMembers();
			req.getAllianceMembers.allianceId = alliance.Id;
		}

		internal override void HandleResponse(WolfServiceResp resp)
		{
			// When the response has no member section, the existing local member list is left
			// unchanged.
			if (resp.getAllianceMembers != null)
			{
				alliance.Members.PopulateFromTO(resp.getAllianceMembers.members);
			}
			
			base.HandleResponse(resp);
		}

		internal override void HandleMocked()
		{
			var resp = new WolfServiceResp();
			resp.getAllianceMembers = new RespGetAllianceMembers();
			var profile = Session.Instance.Profile;
			// Always add yourself
			var myMembership = profile.AllianceMembership;
			// The mock list always starts with the player's own membership, so the player shows up
			// in it.
			ArrayUtils.AddToArray(ref resp.getAllianceMembers.members, new AllianceMemberTO()
			                      {
									clide = myMembership.Clide,
									role = AllianceUtils.GetRoleId(myMembership.Role),
									name = myMembership.Name
									});
			for(int ii = 0; ii < 30; ii++)
			{
				var member = new AllianceMemberTO();
				member.clide = ii.ToString();
				member.name = NameGen.MakeName();
				member.flag = ConfigUtils.RandomPersonalFlag(ii);
				// Fake members get clide "0" to "29" and honor 10 to 39; for example, member 5 has
				// clide "5" and honor 15.
				member.honor = ii+10;
				member.role = AllianceUtils.GetDefaultRole().id;
				ArrayUtils.AddToArray(ref resp.getAllianceMembers.members, member);
			}
			
			HandleResponse(resp);
		}
	}
}
