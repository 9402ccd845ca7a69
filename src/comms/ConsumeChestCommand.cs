using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
    /// <summary>
    /// Opens a chest from the inventory at once, as an RPC. One chest is taken from the inventory
    /// when the request is built; the server opens it and the rewards it generated arrive as live
    /// notifications, which claim or show them.
    /// </summary>
    public class ConsumeChestCommand : WolfServiceCommand
    {
        private UserProfile profile;
        private BaseReward reward;
        private Transition.Lock transitionLock;

        internal override bool isRPC { get { return true; } }

        public static void CreateAndExecute(UserProfile profile, BaseReward reward, bool withTransition = true)
        {
            ConsumeChestCommand command = new ConsumeChestCommand
            {
                profile = profile,
                reward = reward,
                transitionLock = withTransition ? Transition.Show(TransitionType.QuickLoad) : null,
            };
            Session.Instance.StartCoroutine(command.Execute(new WolfServiceResult()));
        }

        protected override void Execute(WolfServiceReq req)
        {
            req.consumeInventoryChest = new ReqConsumeInventoryChest { reward = reward };
            profile.Inventory.consume(reward);
        }

        internal override void HandleResponse(WolfServiceResp resp)
        {
            ReleaseTransition();
            base.HandleResponse(resp);
            if (resp != null && resp.consumeInventoryChest != null)
            {
                Session.Instance.Notifications.Add(resp.consumeInventoryChest.generatedRewardNotifications, NotificationPeriod.Live);
            }
        }

        internal override void HandleOffline()
        {
            ReleaseTransition();
            base.HandleOffline();
        }

        private void ReleaseTransition()
        {
            if (transitionLock != null)
            {
                transitionLock.Release();
                transitionLock = null;
            }
        }
    }
}
