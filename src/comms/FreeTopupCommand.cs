using com.torvinex.wolf;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms
{
    class FreeTopupCommand : WolfServiceCommand
    {
		public static void CreateAndEnqueue()
        {
			Session.Instance.Network.Enqueue(new FreeTopupCommand());
        }
        protected override void Execute(WolfServiceReq req)
        {
			req.freeTopup = new ReqFreeTopup();
			UserProfile profile = Session.Instance.Profile;
			// Tops up by the difference to the hard stone cap, the amount the stones dialog offers.
			// The counter below is decremented without a check for zero.
			req.freeTopup.amount = profile.Resources.GetCap(ResourceType.Stones, true) - profile.Resources.Get(ResourceType.Stones);
			req.freeTopup.resource = ResourceType.Stones;
			profile.profileExtraTo.freeBattleStoneTopups--;
			profile.Resources.Add(req.freeTopup.resource, req.freeTopup.amount);
		}
    }
}
