/*
 * Sends a contribution of resources to an alliance project as an immediate request under a
 * quick-load transition. It deducts the spent resources from the local profile while the request
 * is built, and drops the transition in HandleResponse.
 */
using com.torvinex.wolf;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using System;

namespace comms
{
	internal class ContributeToAllianceProjectCommand:WolfServiceCommand
	{
		private Transition.Lock transitionLock;
		private AllianceProjectTemplate template;
		private int amount;
		private long contributionTime;

		public static void Request(AllianceProjectTemplate template, int amount, long contributionTime, Action<WolfServiceResp> onResponse, Action onOffline)
		{
			var command = new ContributeToAllianceProjectCommand();
			command.transitionLock = Transition.Show(TransitionType.QuickLoad);
			command.template = template;
			command.amount = amount;
			command.contributionTime = contributionTime;
			command.Execute(onResponse,onOffline);
		}

		protected override void Execute(WolfServiceReq req)
		{
			req.contributeToAllianceProject = new ReqContributeToAllianceProject();
			req.contributeToAllianceProject.amount = amount;
			req.contributeToAllianceProject.projectTemplateId = template.id;
			req.contributeToAllianceProject.contributionTime = contributionTime;
			// The deduction is local and made before any reply arrives, using the project
			// template's required resource type; an amount of zero or less skips spending but is
			// still sent.
			if(amount > 0)
			{
				var resources = Session.Instance.Profile.Resources;
				resources.Spend(template.resourceRequired.type, amount);
			}
		}

		internal override void HandleResponse(WolfServiceResp resp)
		{
			base.HandleResponse(resp);
			// The lock is released only after the base handling has run.
			transitionLock.Release();
		}
	}
}
