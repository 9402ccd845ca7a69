/*
 * Packs a list of service requests into one BatchReq and sends it through INetwork. The batch
 * carries a header, CMS versions, device and session data, and notification and chat handshakes.
 * The nested listener validates and decodes the reply, applies any live config, records the
 * round-trip time, calls the caller's callback, and then stores online notifications. A static
 * counter numbers batches across all instances.
 */
using System;
using System.Collections.Generic;
using raksha;
using com.torvinex.wolf.commands;
using com.torvinex.network;
using com.torvinex.network.proto;

namespace comms
{
    class WolfBatchCommand
    {
        /// <summary>
        /// Static and shared by every instance. It starts at 0 and is incremented before use, so
        /// the first batch gets id 1.
        /// </summary>
        private static int sequenceId;

        public void Send(INetwork network, AuthTicket ticket, List<WolfServiceReq> requests, Action<BatchResp> onResponse)
        {
            sequenceId++;
            ClientServerMessageHeader header = new ClientServerMessageHeader();
            DateTime now = DateTime.Now;
            // Parts are joined without padding. Batch 3 sent at minute 5, second 7, millisecond 42
            // gives "BatchReq-3-5742".
            header.tokenid = "BatchReq-" + sequenceId + "-" + now.Minute + now.Second + now.Millisecond;
            header.version = "1.28.0.13061";
            header.service = "gameservice";
            header.authentication = ticket.Hash;
            header.platform = Platform.ANDROID;
            BatchReq req = new BatchReq();
            req.id = sequenceId;
            req.cmsVersion = Config.GameHandle.VersionForServer;
            req.cmsLangVersion = Config.LangHandle.VersionForServer;
            req.cmsNewsVersion = Config.NewsHandle.VersionForServer;
            ArrayUtils.AddToArray(ref req.requests, requests);
            req.authenticationTicket = ticket.Hash;
            req.language = DeviceSettings.Language;
            req.environmentClassifier = AppConfig.Selected().group;
            req.registrationTimestamp = DeviceSettings.RegistrationTimestamp;
            req.timestamp = ServerTime.Instance.GetCurrentTimeLong();
            // The time read here pairs with RecordResponseTime in the listener, so a reply's
            // round-trip time is reported with a later batch.
            req.previousResponseTime = ResponseTimeStats.Instance().GetAndResetResponseTime();
            req.cmsLiveConfigVersion = Config.LiveHandle.VersionForServer;
            ChatChannel globalChatChannel = null;
            if (Session.Exists)
            {
                // lastNotificationsTime is set only when a profile exists and has a positive
                // lastPollTime; otherwise it keeps its default.
                if (Session.Instance.Profile != null  && Session.Instance.Profile.Records.lastPollTime > 0)
                {
                    req.lastNotificationsTime = Session.Instance.Profile.Records.lastPollTime;
                }
                globalChatChannel = Session.Instance.Chat.FindScopeChannel(ChatsManager.GetMyGlobalScope());
            }
            // lastGlobalChatId is null when there is no session or no global channel is found.
            req.handshakes = new NotificationHandshakesTO { lastGlobalChatId = globalChatChannel != null ? globalChatChannel.LastChatId : null };
            // The listener gets req.timestamp, so the response time is measured from the same
            // value that was sent.
            network.Send(header, req.ToBytes(128), new WolfBatchCommandResponseListener(req.timestamp, onResponse));
        }

        class WolfBatchCommandResponseListener : INetworkResponseListener
        {
            private long requestTime;
            public Action<BatchResp> OnResponse;
            /// <summary>
            /// Defaults to 30 seconds (30 * 1000 ms); the property setter can change it.
            /// </summary>
            private int timeoutMilliseconds = 30 * 1000;

            public WolfBatchCommandResponseListener(long requestTime, Action<BatchResp> onResponse)
            {
                OnResponse = onResponse;
                this.requestTime = requestTime;
            }

            public int TimeoutMilliseconds
            {
                get { return timeoutMilliseconds; }
                set { timeoutMilliseconds = value; }
            }

            public void OnNetworkResponse(NetworkResponse response)
            {
                // The header is validated before the payload is decoded.
                GatewayResponseValidator.Validate(response.header);
                BatchResp batchResp = ProtoItem.FromBytes<BatchResp>(response.payload, Config.Root);

                if (batchResp.liveConfig != null)
                {
                    Config.LiveHandle.ReceiveUpdate(batchResp.liveConfig);
                }

                // The elapsed time is the current server time minus the timestamp sent in the
                // request.
                ResponseTimeStats.Instance().RecordResponseTime(ServerTime.Instance.GetCurrentTimeLong() - requestTime);

                // The callback runs before the notification handling below, so it still sees the
                // lastPollTime from before this reply.
                if (OnResponse != null)
                {
                    OnResponse(batchResp);
                }

                // Notifications are handled only if the list is non-empty, lastNotificationTime is
                // positive and a session exists. Advancing lastPollTime makes the next batch send
                // it as lastNotificationsTime.
                if (batchResp.onlineNotifications != null && batchResp.onlineNotifications.Length > 0 && batchResp.lastNotificationTime > 0 && Session.Exists)
                {
                    Session session = Session.Instance;
                    if (session.Profile != null)
                    {
                        session.Profile.Records.lastPollTime = batchResp.lastNotificationTime;
                    }
                    session.Notifications.Add(batchResp.onlineNotifications, NotificationPeriod.Live);
                }
            }
        }
    }
}
