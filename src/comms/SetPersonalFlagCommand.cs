/*
 * Queues a change to the player's personal flag. Execute sends it, sets it on the profile info,
 * and copies it to the player's own entry in their alliance member list, so that list shows it
 * before any reply. Nothing is queued with a flush, and the command is returned to the caller.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
    class SetPersonalFlagCommand : WolfServiceCommand
    {
        public PersonalFlag flag;

        public SetPersonalFlagCommand() 
            : base()
        {
        }

        public static SetPersonalFlagCommand CreateAndEnqueue(PersonalFlag flag)
        {
            SetPersonalFlagCommand command = new SetPersonalFlagCommand();
            command.flag = flag;
            Session.Instance.Network.Enqueue(command);
            return command;
        }

        protected override void Execute(WolfServiceReq req)
        {
            req.setPersonalFlag = new ReqSetPersonalFlag();
            req.setPersonalFlag.flag = flag;
            // The profile info is updated when the request is built, not when a reply comes back.
            Session.Instance.Profile.Info.SetPersonalFlag(flag);
            //update alliance with our new flag for display in member list
            Alliance alliance = Session.Instance.Profile.Alliance;
            // The member list is updated only when the player is in an alliance and their own
            // membership entry can be found.
            if (alliance != null)
            {
                AllianceMember allianceMember = alliance.FindPlayerMembership();
                if (allianceMember != null)
                {
                    allianceMember.Flag = flag;
                }
            }
        }
    }
}
