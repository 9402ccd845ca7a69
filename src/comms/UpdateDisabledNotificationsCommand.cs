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
        /// The sequence is read as the command is queued, so later changes to the source do not
        /// reach the request.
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
            // ToArray runs as the command is queued, so a null sequence throws at enqueue.
            ArrayUtils.AddToArray(ref req.updateDisabledNotifications.disabledNotifications, disabledNotifications.ToArray());
        }
    }
}
