namespace comms
{
	public class UpdateAllianceSettingsCommand : WolfServiceCommand
    {
        /// <summary>
        /// Nothing is queued without an alliance, because Execute reads the alliance's info and
        /// would fail on a null alliance.
        /// </summary>
        public static void CreateAndEnqueue()
        {
            if (Session.Instance.MyAlliance == null)
            {
                return;
            }

            UpdateAllianceSettingsCommand command = new UpdateAllianceSettingsCommand();
            Session.Instance.Network.Enqueue(command);
        }

        /// <summary>
        /// Sends the alliance's current type, message of the day and motto as they stand when the
        /// command is queued.
        /// </summary>
        protected override void Execute(com.torvinex.wolf.commands.WolfServiceReq req)
        {
            Alliance alliance = Session.Instance.MyAlliance;

            req.updateAllianceSettings = new com.torvinex.wolf.commands.ReqUpdateAllianceSettings
                {
                    type = alliance.Info.Type,
                    motd = alliance.Info.MotD,
                    moto = alliance.Info.Motto
                };
        }
    }
}
