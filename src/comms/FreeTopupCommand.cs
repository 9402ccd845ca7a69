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
			// Tops up by the full stone cap, not the difference to it, so stones can go above the
			// cap. The counter below is decremented without a check for zero.
			req.freeTopup.amount = (int)Config.Shared.globals.stonesCap;
			req.freeTopup.resource = ResourceType.Stones;
			UserProfile profile = Session.Instance.Profile;
			profile.profileExtraTo.freeBattleStoneTopups--;
			profile.Resources.Add(req.freeTopup.resource, req.freeTopup.amount);
		}
    }
}
