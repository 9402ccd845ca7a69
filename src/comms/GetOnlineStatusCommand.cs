/*
 * Fetches members' online status as an immediate request and applies it to the alliance given to
 * Request. The request carries no alliance id of its own. HandleResponse updates the members
 * before the base handling. The mocked path builds 30 fake entries with staggered timestamps.
 */
using System;
using UnityEngine;
using com.torvinex.wolf.commands;
using com.torvinex.wolf;

namespace comms
{
	public class GetOnlineStatusCommand:WolfServiceCommand
	{
		public Alliance alliance
		{ 
			get; 
			private set;
		}
		
		internal override bool isRPC { get { return true; } }

		public static void Request(Alliance alliance, Action<WolfServiceResp> onResponse, Action onOffline)
		{
			var command = new GetOnlineStatusCommand();
			command.alliance = alliance;
			command.Execute(onResponse,onOffline);
		}
		
		protected override void Execute(WolfServiceReq req)
		{
			req.onlineStatus = new ReqOnlineStatus();
		}
		
		internal override void HandleResponse(WolfServiceResp resp)
		{
			if (resp.onlineStatus != null)
			{
				// The statuses are applied to the alliance held by this command, whichever
				// alliance the server's entries belong to.
				alliance.Members.PopulateOnlineStatus(resp.onlineStatus.onlineStatus);
			}
			
			base.HandleResponse(resp);
		}
		
			
		internal override void HandleMocked()
		{
			var resp = new WolfServiceResp();
			resp.onlineStatus = new RespOnlineStatus();
			
			for(int ii = 0; ii < 30; ii++)
			{
				PlayerOnlineTO online = new PlayerOnlineTO();
				online.clide = ii.ToString();
				// Each fake entry is ii*30000 older than the current server time; for example,
				// entry 2 is the current time minus 60000.
				online.timestamp = ServerTime.Instance.GetCurrentTimeLong() - (ii*30000);
				ArrayUtils.AddToArray(ref resp.onlineStatus.onlineStatus, online);
			}
			
			HandleResponse(resp);
		}
	}
	}
