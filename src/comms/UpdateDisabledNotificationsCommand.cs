using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using System.Linq;

namespace comms
{
    class UpdateDisabledNotificationsCommand : WolfServiceCommand
    {
        private IEnumerable<NotificationPref> disabledNotifications;

        /// <summary>
        /// The sequence is kept and only read when the batch is built, so later changes to the
        /// source still reach the request.
        /// </summary>
        public static UpdateDisabledNotificationsCommand CreateAndEnqueue(IEnumerable<NotificationPref> disabledNotifications)
		{
            UpdateDisabledNotificationsCommand command = new UpdateDisabledNotificationsCommand { disabledNotifications = disabledNotifications };
            Session.Instance.Network.Enqueue(command);
            return command;
		}

        protected override void Execute(WolfServiceReq req)
        {
            req.updateDisabledNotifications = new ReqUpdateDisabledNotifications();
            // ToArray runs at build time, so a null sequence throws here rather than at enqueue.
            ArrayUtils.AddToArray(ref req.updateDisabledNotifications.disabledNotifications, disabledNotifications.ToArray());
        }
    }
}
