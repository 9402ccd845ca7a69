/*
 * Sends the rate-game prompt state: a confirmed time, a dismissed time and a client version
 * string. Execute copies all three unchanged into updateRateGame.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace comms
{
	class UpdateRateGameCommand : WolfServiceCommand
    {
		private long rateGameConfirmedTime;
		private long rateGameDismissedTime;
		/// <summary>
		/// Stored exactly as given, so a null version reaches the request as null.
		/// </summary>
		private string rateGameClientVersion;

		/// <summary>
		/// Returns the same instance that was queued.
		/// </summary>
		public static UpdateRateGameCommand CreateAndEnqueue(long rateGameConfirmedTime, long rateGameDismissedTime, string rateGameClientVersion)
		{
			UpdateRateGameCommand command = new UpdateRateGameCommand
                {
                    rateGameConfirmedTime = rateGameConfirmedTime,
                    rateGameDismissedTime = rateGameDismissedTime,
                    rateGameClientVersion = rateGameClientVersion
                };
			Session.Instance.Network.Enqueue(command);
			return command;
		}

        protected override void Execute(WolfServiceReq req)
        {
            req.updateRateGame = new ReqUpdateRateGame
            {
                rateGameConfirmedTime = rateGameConfirmedTime,
                rateGameDismissedTime = rateGameDismissedTime,
                rateGameClientVersion = rateGameClientVersion

            };
        }
    }
}
