/*
 * Queues a nudge for one contest stage: CreateAndEnqueue stores the contest id, template and
 * stage, and Execute sends the contest id together with the template and stage ids.
 */
namespace comms;

internal class NudgeContestCommand : WolfServiceCommand
{
	private com.torvinex.wolf.config.ContestTemplate contestTemplate;

	private com.torvinex.wolf.config.ContestStage stage;

	private string contestId;

	public static void CreateAndEnqueue(string contestId, com.torvinex.wolf.config.ContestTemplate contestTemplate, com.torvinex.wolf.config.ContestStage stage)
	{
		Session.Instance.Network.Enqueue(new NudgeContestCommand
		{
			contestId = contestId,
			contestTemplate = contestTemplate,
			stage = stage
		});
	}

	protected override void Execute(com.torvinex.wolf.commands.WolfServiceReq req)
	{
		req.nudgeContest = new com.torvinex.wolf.commands.ReqNudgeContest
		{
			contestTemplateId = contestTemplate.id,
			contestId = contestId,
			stageId = stage.id
		};
	}
}
