/*
 * Claims membership in an alliance by its id. Execute clears the alliance chats and sends the id,
 * and HandleResponse loads the returned alliance into the session.
 */
using UnityEngine;
using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using JsonFx.Json;

using Object = UnityEngine.Object;

namespace comms
{
    public class ClaimMembershipCommand : WolfServiceCommand
    {
        public ClaimMembershipCommand()
        {
        }

        string allianceId;

        public static void CreateAndEnqueue(string allianceId) {
            ClaimMembershipCommand command = new ClaimMembershipCommand();
            command.allianceId = allianceId;

            Session.Instance.Network.Enqueue(command);
        }

        protected override void Execute(WolfServiceReq req)
        {
            // Alliance chats are cleared before the request goes out, whatever the outcome of the
            // claim.
            Session.Instance.Chat.ClearAllianceChats ();

            req.claimMembership = new ReqClaimMembership {
                allianceId = allianceId
            };
        }

		internal override void HandleResponse(WolfServiceResp resp)
		{
			RespClaimMembership respClaimMembership = resp.claimMembership;

			// With no alliance in the response, the profile is left untouched and only the base
			// handling runs.
			if (respClaimMembership.alliance != null) {
				UserProfile profile = Session.Instance.Profile;

                AllianceTO allianceTO = respClaimMembership.alliance;
                Alliance myAlliance = Session.Instance.Alliances.PopulateFromTO(allianceTO, true);
                // The player joins the local member list with the default role, and the response's
                // contests are loaded into the profile.
                myAlliance.Members.Add(profile, AllianceUtils.GetDefaultRole());
                profile.Contests.PopulateFromTOs(respClaimMembership.contests);

				// Populate user's current event points for the current alliance event.
                if (respClaimMembership.eventParticipation != null) {
                    // The single participation record is wrapped in a one-element array to fit
                    // PopulateFromTOs.
                    PointsEventParticipationTO[] pepTOs = new PointsEventParticipationTO[] {
                        respClaimMembership.eventParticipation
                    };

                    profile.EventPoints.PopulateFromTOs(pepTOs);
                }

			}

		    base.HandleResponse(resp);
		}
    }
}
