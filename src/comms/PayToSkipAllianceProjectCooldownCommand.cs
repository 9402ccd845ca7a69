
/*
 * Pays to clear the player's donation cooldown on an alliance project. CreateAndEnqueue stores the
 * project id, payment and secsToFinish, queues the command and returns it to the caller. Execute
 * and HandleMocked both run DoIt to update local state, and Execute also sends the request.
 */
namespace comms;

internal class PayToSkipAllianceProjectCooldownCommand : WolfServiceCommand
{
	private com.torvinex.wolf.config.Resource paid;

	private string projectId;

	private int secsToFinish;

	public static PayToSkipAllianceProjectCooldownCommand CreateAndEnqueue(com.torvinex.wolf.config.AllianceProjectTemplate template, com.torvinex.wolf.config.Resource paid, int secsToFinish)
	{
		PayToSkipAllianceProjectCooldownCommand payToSkipAllianceProjectCooldownCommand = new PayToSkipAllianceProjectCooldownCommand
		{
			paid = paid,
			projectId = template.id,
			secsToFinish = secsToFinish
		};
		Session.Instance.Network.Enqueue(payToSkipAllianceProjectCooldownCommand);
		return payToSkipAllianceProjectCooldownCommand;
	}

	internal override void HandleMocked()
	{
		DoIt();
	}

	protected override void Execute(com.torvinex.wolf.commands.WolfServiceReq req)
	{
		DoIt();
		req.payToSkipProjectDonation = new com.torvinex.wolf.commands.ReqPayToSkipProjectDonation
		{
			projectTemplateId = projectId,
			spent = paid,
			secsToFinish = secsToFinish
		};
	}

	private void DoIt()
	{
		UserProfile profile = Session.Instance.Profile;
		profile.Resources.Spend(paid);
		// The payment is spent before this lookup, so if no project state or own donation entry
		// matches, the resources stay spent while no cooldown changes.
		AllianceProjectStatus allianceProjectStatus = profile.Alliance.Projects.States.Find((AllianceProjectStatus s) => s.Template.id == projectId);
		if (allianceProjectStatus != null)
		{
			com.torvinex.wolf.model.AllianceProjectDonationTO allianceProjectDonationTO = allianceProjectStatus.Donations.Find((com.torvinex.wolf.model.AllianceProjectDonationTO d) => d.clide == profile.Clide);
			if (allianceProjectDonationTO != null)
			{
				// A cooldownTimestamp of 0 marks the player's donation as having no cooldown on
				// the client.
				allianceProjectDonationTO.cooldownTimestamp = 0L;
			}
		}
	}
}
