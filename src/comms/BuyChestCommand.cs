using System.Collections;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
    /// <summary>
    /// Buys a shop chest whose cost the caller has already paid. The server grants the chest's
    /// rewards, which arrive as reward notifications.
    /// </summary>
    public class BuyChestCommand : WolfServiceCommand
    {
        private ShopChestItem chest;
        private string itemId;

        internal override bool isRPC { get { return true; } }

        /// <summary>
        /// itemId names the scheduled shop item bought, or is empty.
        /// </summary>
        public static void StartCoroutine(ShopChestItem chest, string itemId)
        {
            BuyChestCommand command = new BuyChestCommand { chest = chest, itemId = itemId };
            Session.Instance.StartCoroutine(command.BuyCoroutine());
        }

        private IEnumerator BuyCoroutine()
        {
            Transition.Lock transition = Transition.Show(TransitionType.QuickLoad);
            WolfServiceResult result = new WolfServiceResult();
            yield return Session.Instance.StartCoroutine(Execute(result));
            transition.Release();

            if (result.Offline && !DeviceSettings.MockedComms)
            {
                OfflineUtils.ShowOfflineDialog();
            }
        }

        protected override void Execute(WolfServiceReq req)
        {
            req.buyChest = new ReqBuyChest
            {
                shopChestId = chest.id,
                costs = new[] { chest.cost },
                buyAtTime = ServerTime.Instance.GetCurrentTimeLong(),
                itemId = itemId,
            };
        }
    }
}
