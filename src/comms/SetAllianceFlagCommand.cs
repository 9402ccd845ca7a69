/*
 * Queues a change of the player's alliance flag, but only when the profile has an alliance
 * membership whose role allows changing the flag. In every other case it returns null without
 * queueing anything. Execute puts the flag in the request and applies it to the local alliance
 * info while the request is built.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
    class SetAllianceFlagCommand : WolfServiceCommand
    {
        public AllianceFlag flag;

        public SetAllianceFlagCommand() 
            : base()
        {
        }

        public static SetAllianceFlagCommand CreateAndEnqueue(AllianceFlag flag)
        {
            UserProfile profile = Session.Instance.Profile;
            
            if (profile == null || profile.AllianceMembership == null)
            {
                // can't set alliance flags if not in an alliance
                return null;
            }

            // The role is read without a null check, so a membership is expected to carry one.
            if (!profile.AllianceMembership.Role.canChangeFlag)
            {
                // role can't change flag
                return null;
            }

            SetAllianceFlagCommand command = new SetAllianceFlagCommand();
            command.flag = flag;
            Session.Instance.Network.Enqueue(command);
            // Callers get null whenever a check above fails, so they must handle a null return.
            return command;
        }

        protected override void Execute(WolfServiceReq req)
        {
            req.setAllianceFlag = new ReqSetAllianceFlag();
            req.setAllianceFlag.flag = flag;
            // The local alliance info takes the new flag when the request is built, before any
            // reply.
            Session.Instance.MyAlliance.Info.SetFlag(flag);
        }
    }
}
