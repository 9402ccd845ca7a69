/*
 * Sends a poll request with no fields; isRPC returns true for this command.
 */
namespace comms;

internal class PollCommand : WolfServiceCommand
{
    internal override bool isRPC => true;

    protected override void Execute(com.torvinex.wolf.commands.WolfServiceReq req)
	{
		req.poll = new com.torvinex.wolf.commands.ReqPoll();
	}
}
