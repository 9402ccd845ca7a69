/*
 * Sends a map of rooster ids to integer values. The factory skips a null map, and Execute turns
 * each entry into a RoosterDataTO and marks the request as UpdateRoosters.
 */
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace comms
{
	class UpdateRoostersCommand : WolfServiceCommand
    {
		private Dictionary<string, int> roosters;

		public static void TryCreateAndEnqueue(Dictionary<string, int> roosters)
		{
			if (roosters != null)
			{
                WolfNetwork network = Session.Instance.Network;
				network.Enqueue(new UpdateRoostersCommand { roosters = roosters });
			}
		}

        protected override void Execute(WolfServiceReq req)
        {
            ReqUpdateRoosters command = new ReqUpdateRoosters { 
            };
			// Entries are appended in dictionary enumeration order; an empty map adds none.
			foreach (KeyValuePair<string, int> rooster in roosters)
			{
				ArrayUtils.AddToArray(ref command.roosters, new RoosterDataTO { roosterId = rooster.Key, roosterValue = rooster.Value });
			}

			req.updateRoosters = command;
            req.type = com.torvinex.wolf.commands.ReqRepType.UpdateRoosters;
        }
    }
}
