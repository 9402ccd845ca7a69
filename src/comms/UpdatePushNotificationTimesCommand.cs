/*
 * Sends the confirmed and dismissed push notification times. CreateAndEnqueue stores both longs
 * and queues the command, and Execute copies them into the request's updatePushNotificationTimes.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace comms
{
	class UpdatePushNotificationTimesCommand : WolfServiceCommand
    {
		/// <summary>
		/// Both times are passed through unchanged; no range check is made, so zero or negative
		/// values reach the request as given.
		/// </summary>
		private long pushNotificationConfirmedTime;
		private long pushNotificationDismissedTime;

		/// <summary>
		/// Returns the same instance that was queued.
		/// </summary>
		public static UpdatePushNotificationTimesCommand CreateAndEnqueue(long pushNotificationConfirmedTime, long pushNotificationDismissedTime)
		{
			UpdatePushNotificationTimesCommand command = new UpdatePushNotificationTimesCommand
                {
                    pushNotificationConfirmedTime = pushNotificationConfirmedTime,
                    pushNotificationDismissedTime = pushNotificationDismissedTime,
                };
			Session.Instance.Network.Enqueue(command);
			return command;
		}

        /// <summary>
        /// Copies the two stored times into the request as the command is queued.
        /// </summary>
        protected override void Execute(WolfServiceReq req)
        {
            req.updatePushNotificationTimes = new ReqUpdatePushNotificationTimes
            {
                pushNotificationConfirmedTime = pushNotificationConfirmedTime,
                pushNotificationDismissedTime = pushNotificationDismissedTime
            };
        }
    }
}
