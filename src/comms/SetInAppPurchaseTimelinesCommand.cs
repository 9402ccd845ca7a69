/*
 * Sends a list of in-app purchase timeline statuses and mirrors that same list into the profile's
 * extra data. CreateAndEnqueue waits until the current transition is released before it creates
 * and queues the command.
 */
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;

namespace comms
{
    class SetInAppPurchaseTimelinesCommand : WolfServiceCommand
    {
        private List<TimelineStatusTO> timers;

        public SetInAppPurchaseTimelinesCommand() : base()
        {
        }

        public static void CreateAndEnqueue(List<TimelineStatusTO> timers)
        {
            // Creating and queueing are deferred until the transition is released. The list passed
            // in is captured by the delegate and used at that later time.
            Transition.WhenReleased(delegate
            {
                WolfNetwork network = Session.Instance.Network;
                SetInAppPurchaseTimelinesCommand command = new SetInAppPurchaseTimelinesCommand();
                command.timers = timers;
                network.Enqueue(command);
            });
        }

        protected override void Execute(WolfServiceReq req)
        {
            req.setInAppPurchaseTimelines = new ReqSetInAppPurchaseTimelines();
            // The local copy below is emptied first so it ends up holding only these timers. For
            // example, three stored timers followed by two given leaves exactly those two.
            ArrayUtils.AddToArray(ref req.setInAppPurchaseTimelines.timers, timers);

            // store locally too
            ProfileExtraTO extraTO = Session.Instance.Profile.profileExtraTo;
            //make sure no client-only timers are kept locally
            ArrayUtils.ClearArray(ref extraTO.timelineStatuses);
            // now add only the timers we actually want to set
            ArrayUtils.AddToArray(ref extraTO.timelineStatuses, timers);
        }
    }
}
