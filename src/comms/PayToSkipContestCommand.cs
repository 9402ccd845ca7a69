
/*
 * Pays premium currency to skip the rest of the player's current contest of a template's type.
 * TryAndEnqueue finds the contest, prices its remaining time with TimeCost, and lets
 * Requirements.Act check that price; only on success does it queue a command. Execute spends the
 * price, sends the contest id and cost, and clears that contest type locally.
 */
namespace comms;

public class PayToSkipContestCommand : WolfServiceCommand
{
	private ContestStageBase contest;

	protected override void Execute(com.torvinex.wolf.commands.WolfServiceReq req)
	{
		UserProfile profile = Session.Instance.Profile;
		// The price is computed again at send time, so it can differ from the amount checked in
		// TryAndEnqueue if time has passed.
		int costForTime = TimeCost.GetCostForTime(contest.GetTimeToExpire());
		profile.Resources.Spend(com.torvinex.wolf.config.ResourceType.Premium, costForTime);
		req.payToSkipContest = new com.torvinex.wolf.commands.ReqPayToSkipContest
		{
			contestId = contest.Id,
			spent = new com.torvinex.wolf.config.Resource
			{
				amount = costForTime,
				type = com.torvinex.wolf.config.ResourceType.Premium
			}
		};
		Session.Instance.Contests.ClearContest(contest.ContestTemplate.type);
	}

	public static void TryAndEnqueue(com.torvinex.wolf.config.ContestTemplate template)
	{
		ContestStageBase contest = Session.Instance.Contests.Get(template.type);
		// A missing contest or one without an id queues nothing.
		if (contest == null || string.IsNullOrEmpty(contest.Id))
		{
			return;
		}
		int costForTime = TimeCost.GetCostForTime(contest.GetTimeToExpire());
		Requirements.Act(ConfigUtils.CreateResource(com.torvinex.wolf.config.ResourceType.Premium, costForTime), delegate (RequirementActionResult result)
		{
			if (result.Success)
			{
				PayToSkipContestCommand payToSkipContestCommand = new PayToSkipContestCommand();
				payToSkipContestCommand.contest = contest;
				PayToSkipContestCommand item = payToSkipContestCommand;
				Session.Instance.Network.Enqueue(item);
			}
			else
			{
				Logger.InfoCh("UI", "Failed requirements for PayToSkipContest");
			}
		});
	}
}
