using System.Collections.Generic;
using com.torvinex.wolf.commands;
using System.Linq;

namespace comms
{
	class UpdateSwitchesCommand : WolfServiceCommand
    {
		private IEnumerable<string> switches;

		/// <summary>
		/// The sequence is turned into an array as the command is queued.
		/// </summary>
		public static UpdateSwitchesCommand CreateAndEnqueue(IEnumerable<string> switches)
		{
            UpdateSwitchesCommand command = new UpdateSwitchesCommand { switches = switches };
            Session.Instance.Network.Enqueue(command);
            return command;
		}

        protected override void Execute(WolfServiceReq req)
        {
            req.updateSwitches = new ReqUpdateSwitches { switches = switches.ToArray() };
        }
    }
}
