/*
 * Sends a chat message to a channel, optionally carrying an action, and supports sharing a battle
 * replay to alliance chat. Execute builds the request, adds the same message to the local channel
 * at once without waiting for a reply, and tracks a chat_send event. Replay sharing checks
 * CanShareReplay, asks for a message in a dialog, checks again on submit, then queues a command
 * carrying a ShowReplayAction. Both paths report the outcome through onEnded when a callback is
 * given.
 */
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms
{
    class SendChatCommand : WolfServiceCommand
    {
        private string message;
        private ChatChannel channel;
        /// <summary>
        /// This stays null for plain messages and is set only by the replay share path.
        /// </summary>
        private BaseAction action;

        public SendChatCommand() : base()
        {
        }

        public static void CreateAndEnqueue(string message, ChatChannel channel)
        {
            WolfNetwork network = Session.Instance.Network;
            SendChatCommand command = new SendChatCommand();
            command.message = message;
            command.channel = channel;
            network.Enqueue(command);
            Session.Instance.Network.FlushASAP();
        }

        /// <summary>
        /// Sharing needs all of the following: a result with a battle id, membership in an
        /// alliance, the current player as attacker or defender, and the shareReplay feature flag,
        /// which resolves to false when unset.
        /// </summary>
        public static bool CanShareReplay(BattleResultTO battleResult)
        {
            return battleResult != null
                && !string.IsNullOrEmpty(battleResult.battleId)
                && UserProfile.Current.Alliance != null 
                && (battleResult.attackerClide == UserProfile.Current.Clide || battleResult.defenderClide == UserProfile.Current.Clide)
                && ConfigUtils.Resolve(Config.Shared.feature.shareReplay, false);
        }

        public static void StartShareReplay(BattleResultTO battleResult, System.Action<bool> onEnded = null)
        {
            // When sharing is not allowed, the callback gets false at once and no dialog opens.
            if (!CanShareReplay(battleResult))
            {
                if (onEnded != null)
                {
                    onEnded(false);
                }
                return;
            }

            MessageEntryDialog.Show(Lang.Tran("replay-share-title", "Share replay"),
                null,
                Lang.Tran("replay-share-cta", "Share"),
                (dialog) =>
                {
                    // The check is run again at submit time, so a change while the dialog is open,
                    // such as leaving the alliance, ends with onEnded(false).
                    if (dialog.Submitted && CanShareReplay(battleResult))
                    {
                        ShowReplayAction action = new ShowReplayAction();
                        action.replayId = battleResult.battleId;
                        action.attackerClide = battleResult.attackerClide;
                        action.battleType = battleResult.type;

                        // enqueue
                        WolfNetwork network = Session.Instance.Network;
                        SendChatCommand command = new SendChatCommand();
                        // Empty input is replaced by a single space, so the message text is never
                        // empty.
                        command.message = !string.IsNullOrEmpty(dialog.InputValue) ? dialog.InputValue : " ";
                        // Replays are always posted to the alliance-scope channel.
                        command.channel = Session.Instance.Chat.FindScopeChannel(ChatTO.Scope.Alliance, true);
                        command.action = action;
                        // Unlike CreateAndEnqueue, this path queues without asking for a flush.
                        network.Enqueue(command);

                        AlertToast.AddToRootUI(Lang.Tran("replay-share-shared", "Shared replay to Kingdom Chat"), 10);

                        if (onEnded != null)
                        {
                            onEnded(true);
                        }
                    }
                    else if (onEnded != null)
                    {
                        onEnded(false);
                    }
                });
        }

        protected override void Execute(WolfServiceReq req)
        {
            ReqSendChat reqchat = new ReqSendChat();
            reqchat.message = message;
            channel.PopulateSendReqScope(reqchat);
            req.sendChat = reqchat;

            ChatNotification localChatMessage = ChatNotification.CreateUserChat(Session.Instance.Profile, message, channel);
            if (action != null)
            {
                ArrayUtils.AddToArray(ref reqchat.actions, action);
                // The local copy carries the same action as the request, so it shows the replay
                // link at once.
                localChatMessage.Actions = new BaseAction[] {action};
            }

            // The message is added locally before any reply arrives.
            channel.Add(localChatMessage, true);

            // Analytics - chat send
            string event_name = "chat_send";
            Dictionary<string, string> event_params = new Dictionary<string, string>();
            // Message length in characters is sent as the quantity, and the channel scope is sent
            // as the group.
            event_params.Add("ig_item_quantity", message.Length.ToString());
            event_params.Add("ig_item_group", channel.Scope.ToString());
            Analytics.TrackEvent(event_name, event_params);
        }
    }
}
