/*
 * Owns the client connection and sends queued game commands in batches. Create starts Loop as a
 * coroutine; Loop connects while Disconnected and flushes the queue while Queueing. Auth moves the
 * status to Authenticating and back to Queueing on success. Flush sends one batch, and its
 * callback hands each reply part to the command with the matching id, or on error clears the queue
 * and shuts down through Dispose. Dispose saves auth settings, stops the network and sets
 * Shutdown, which ends Loop; GoOnline builds everything again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.rpc.userservice;
using com.torvinex.network;
using com.torvinex.network.proto;
using com.torvinex.wolf.commands;
using JsonFx.Json;
using UnityEngine;
using ReqRepType = com.torvinex.wolf.commands.ReqRepType;

namespace comms
{
    public class WolfNetwork : NetworkListener, ISessionManaged
    {
        public enum WolfNetworkStatus
        {
            Disconnected,
            Connecting,
            Authenticating,
            Queueing,
            Sending,
            Shutdown
        };

        private INetwork network;

        private Authenticator authenticator { get; set; }

        public AuthSettings AuthSettings { get { return authenticator.Settings; } }

        /// <summary>
        /// Starts as Shutdown, so the first GoOnline or Execute call runs Create unless comms are
        /// mocked.
        /// </summary>
        private WolfNetworkStatus status = WolfNetworkStatus.Shutdown;

        private CommandQueue queue = new CommandQueue();
        /// <summary>
        /// MinValue makes the first flush and connect checks due at once.
        /// </summary>
        private DateTime nextFlushTime = DateTime.MinValue;
        private DateTime nextConnectTime = DateTime.MinValue;
        /// <summary>
        /// Its default is far in the past, so before any reply MillisecondsSinceLastResponse is
        /// huge and does not hold back sending.
        /// </summary>
        private DateTime lastResponseTime;

        // config
        private int batchSize { get { return Config.Shared.globals.networkBatchSize; } }
        /// <summary>
        /// These values are read from the shared config on every access and used as milliseconds,
        /// with AddMilliseconds and in the delay comparison.
        /// </summary>
        private int flushInterval { get { return Config.Shared.globals.networkFlushInterval; } }
        private int connectInterval { get { return Config.Shared.globals.networkConnectInterval; } }
        private int minSendDelayAfterResponseMs { get { return Config.Shared.globals.minSendDelayAfterResponseMs; } }

        public WolfNetwork()
        {
            authenticator = new Authenticator();
            new ServerClientMessageHeader();
        }

        public WolfNetworkStatus Status
        {
            get { return status; }
            private set
            {
                if (status == value)
                    return;
                status = value;
            }
        }

        /// <summary>
        /// Set by Auth and never cleared, so every later connect authenticates again automatically.
        /// </summary>
        private bool authOnConnect = false;

        public bool IsNewVillage()
        {
            // A village counts as new while no Cinta is stored in the auth settings.
            return authenticator.Settings.Cinta == null;
        }

        public void GoOnline()
        {
            Logger.InfoCh(LogChannels.Comms, GetHashCode() + " Going online", "Cinta:", authenticator == null ? "no authenticator settings" : authenticator.Settings == null ? "no authenticator" : authenticator.Settings.Cinta, "Clide:", authenticator == null ? "no authenticator settings" : authenticator.Settings == null ? "no authenticator" : authenticator.Settings.Clide, "GooglePlay:", WolfSocial.GetGooglePlayId(), "GameCenter:", WolfSocial.GetGameCenterId(), "Facebook:", WolfSocial.GetFacebookId());
            // With mocked comms nothing is created or connected, so Status stays as it was.
            if (DeviceSettings.MockedComms)
            {
                Logger.InfoCh(LogChannels.Comms, GetHashCode() + " Device Mode is Offline");
                return;
            }

            // if new create
            if (Status == WolfNetworkStatus.Shutdown)
            {
                // Only a shut-down instance is recreated; in either case the next connect attempt
                // becomes due now.
                Create();
            }
            // set status to reconnect when ever we go online
            nextConnectTime = DateTime.Now;
        }

        internal void Enqueue(WolfServiceCommand request)
        {
            queue.Enqueue(request);
        }

        /// <summary>
        /// RPCs go out directly on the network with the current auth ticket, bypassing the batch
        /// queue.
        /// </summary>
        internal void Execute(UserServiceCommand request, Action<BaseResp> onResponse)
        {
            request.Send(network, authenticator.AuthTicket, onResponse);
        }

        /// <summary>
        /// Unlike Enqueue, this starts the network first if it is shut down; the command still
        /// waits in the queue for Loop to flush it.
        /// </summary>
        internal void Execute(WolfServiceCommand request)
        {
            // start network
            if (Status == WolfNetworkStatus.Shutdown)
            {
                GoOnline();
            }

            Enqueue(request);
        }

        public bool IsOnline()
        {
            return (Status == WolfNetworkStatus.Queueing || Status == WolfNetworkStatus.Sending);
        }

        public ConnectionInfo ConnectionInfo()
        {
            if (network == null) return null;
            return network.ConnectionInfo;
        }

        /// <summary>
        /// Runs once per frame. Only Disconnected and Queueing do work, so Connecting,
        /// Authenticating and Sending wait for their callbacks to change the status.
        /// </summary>
        public IEnumerator Loop()
        {
            while (Status != WolfNetworkStatus.Shutdown)
            {
                switch (Status)
                {
                    case WolfNetworkStatus.Disconnected:
                        if (ShouldTryConnect())
                        {
                            TryConnect();
                        }
                        break;
                    case WolfNetworkStatus.Queueing:
                        if (ShouldFlush())
                            Flush();
                        break;
                }

                yield return null;
            }
        }

        /// <summary>
        /// Resetting to MinValue makes the timer condition in ShouldFlush true on the next frame;
        /// the other conditions still apply.
        /// </summary>
        public void FlushASAP()
        {
            nextFlushTime = DateTime.MinValue;
        }

        /// <summary>
        /// A pending RPC in the queue overrides the reconnect interval.
        /// </summary>
        protected bool ShouldTryConnect()
        {
            // if there's an rpc pending or its time to connect
            return queue.ContainsRPC() || (DateTime.Now >= nextConnectTime);
        }

        /// <summary>
        /// The next attempt is scheduled before the reachability check, so an unreachable device
        /// retries at most once per connect interval unless an RPC is queued.
        /// </summary>
        private void TryConnect()
        {
            Logger.InfoCh(LogChannels.Comms, GetHashCode(), "Connecting to ..." + network);
            nextConnectTime = DateTime.Now.AddMilliseconds(connectInterval);

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                Logger.InfoCh(LogChannels.Comms, GetHashCode(), "network is not reachable");
                OnNetworkDisconnected();
                return;
            }

            Status = WolfNetworkStatus.Connecting;

            network.Connect();
        }

        /// <summary>
        /// Drops every queued command and shuts down; Loop then exits, and the next GoOnline or
        /// Execute starts over.
        /// </summary>
        private void HandleError()
        {
            queue.Clear();
            Dispose();
        }

        /// <summary>
        /// Sending needs a reason (a pending RPC, more than batchSize commands, or the flush time
        /// reached), plus the minimum gap since the last reply, a live network and an auth ticket.
        /// Example: with batchSize 20, 21 queued commands flush at once, while 20 wait for the
        /// timer.
        /// </summary>
        protected bool ShouldFlush()
        {
            return (
                    (queue.ContainsRPC() || queue.Count > batchSize || DateTime.Now >= nextFlushTime) &&
                    (MillisecondsSinceLastResponse() >= minSendDelayAfterResponseMs) &&
                    (network != null) &&
                    authenticator.AuthTicket != null
                );
        }

        protected void Flush()
        {
            if (status != WolfNetworkStatus.Queueing)
            {
                Logger.WarnCh(LogChannels.Comms, GetHashCode(), "Unexpected flush during ", status);
            }

            List<WolfServiceReq> batch = queue.CreateBatch(batchSize);

            // An empty batch returns without changing the status.
            if (batch.Count == 0)
            {
                return;
            }

            // Sending keeps Loop from flushing again until the callback moves back to Queueing, so
            // only one batch is in flight.
            Status = WolfNetworkStatus.Sending;
            WolfBatchCommand command = new WolfBatchCommand();
            command.Send(network, authenticator.AuthTicket, batch, (BatchResp response) =>
            {
                if (response == null)
                {
                    App.Instance.Errors.Throw(new ErrorIncident(ErrorEvents.NetworkFailed, null, "BLANK RPC RESPONSE"));
                    HandleError();
                    return;
                }

                Logger.InfoCh(LogChannels.Comms, "Received (by ", GetHashCode(), "): ", response.status);
                if (response.status != RespStatus.OK)
                {
                    // A failed batch holding just one PreSync request is treated as no user: the
                    // command is confirmed and given a null response, and the network keeps
                    // running.
                    bool failedPreSync = batch.Count == 1 && batch.First().type == ReqRepType.PreSync;
                    if (failedPreSync)
                    {
                        WolfServiceReq req = batch.First();
                        WolfServiceCommand primaryCommand = queue.Confirmed(req.id);
                        Logger.InfoCh(LogChannels.Comms, "PreSync request failed - assuming no user");
                        MarkNextFlushTimes();
                        primaryCommand.HandleResponse(null);
                        MoveStateToQueueing();
                    }
                    else
                    {
                        // Every other failure reports an error, then clears the queue and shuts
                        // down through HandleError; a nonzero errorCode is cast to ErrorEvents,
                        // and zero falls back to NetworkFailed.
                        if (response.status == RespStatus.PLAYING_ON_ANOTHER_DEVICE || response.errorCode == ErrorCodes.PLAYING_ON_ANOTHER_DEVICE)
                        {
                            App.Instance.Errors.ThrowNonCritical(Lang.Tran("logged-in-another", "You have logged in on another device. Please reload."), Lang.Tran("logged-in-another-reload", "Reload"));
                        }
                        else if (response.status == RespStatus.RELOAD)
                        {
                            App.Instance.Errors.ThrowNonCritical(Lang.Tran("server-reload-desc", "We have improved the game please reload."), Lang.Tran("server-reload", "Reload"));
                        }
                        else
                        {
                            ErrorEvents e = response.errorCode == 0 ? ErrorEvents.NetworkFailed : (ErrorEvents)response.errorCode;
                            App.Instance.Errors.Throw(new ErrorIncident(e, null, "RPC ERROR: " + response.errorMessage));
                        }

                        HandleError();
                    }
                }
                else
                {
                    // The timers are marked before the handlers run, so the next batch waits
                    // flushInterval and minSendDelayAfterResponseMs from this reply.
                    MarkNextFlushTimes();
                    foreach (WolfServiceResp workPart in response.responses)
                    {
                        // Each reply part is matched by id; a part with no confirmed command is
                        // logged and skipped.
                        WolfServiceCommand primaryCommand = queue.Confirmed(workPart.id);
                        if (primaryCommand != null)
                        {
                            primaryCommand.HandleResponse(workPart);
                        }
                        else
                        {
                            Logger.ErrorCh(LogChannels.Comms, ErrorEvents.CommandNotFound, "Could not find command mapped to " + workPart.id);
                        }
                    }
                    MoveStateToQueueing();
                }
            });
        }

        private void MarkNextFlushTimes()
        {
            nextFlushTime = DateTime.Now.AddMilliseconds(flushInterval);
            lastResponseTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Changes only from Sending, so a status set in the meantime, such as Shutdown or
        /// Disconnected, is not overwritten.
        /// </summary>
        private void MoveStateToQueueing()
        {
            if (Status == WolfNetworkStatus.Sending)
            {
                Status = WolfNetworkStatus.Queueing;
            }
        }

        /// <summary>
        /// Uses UtcNow to match lastResponseTime, while the flush and connect timers use local
        /// time.
        /// </summary>
        public double MillisecondsSinceLastResponse()
        {
            return (DateTime.UtcNow - lastResponseTime).TotalMilliseconds;
        }

        /// <summary>
        /// Sets the status field directly, so Loop starts in Disconnected and its first pass tries
        /// to connect when due; authOnConnect decides whether auth follows the connection.
        /// </summary>
        public void Create()
        {
            status = WolfNetworkStatus.Disconnected;

            // Dispose sets authenticator to null, so a recreate needs a new one.
            if (authenticator == null)
                authenticator = new Authenticator();

            network = SANetwork.Create(AppConfig.Selected().networkConfig);

            network.NetworkListener = this;
            network.OnPushMessageReceived += NetworkOnOnPushMessageReceived;
            // A failure to serialize the config is only logged; creation carries on.
            try
            {
                Logger.InfoCh(LogChannels.Comms, GetHashCode() + " Network created " + JsonWriter.Serialize(AppConfig.Selected().networkConfig));
            }
            catch (Exception e)
            {
                Logger.WarnCh(LogChannels.Comms, GetHashCode() + " Network created, error serializing network config : " + e);
            }
            Session.Instance.StartCoroutine(Loop());
        }

        private void NetworkOnOnPushMessageReceived(NetworkResponse networkResponse)
        {
            // Push messages are handled only as gateway errors with token id ERROR; anything else
            // is logged.
            if (networkResponse.header.tokenid == "ERROR")
            {
                ErrorIncident error = new ErrorIncident(ErrorEvents.ServerSendError, Lang.Tran("gateway-response-error", "Gateway response error."), networkResponse.header.status.ToString());
                App.Instance.Errors.Throw(error);
            }
            else
            {
                Logger.WarnCh(LogChannels.Comms, "Unexpected push notification received", networkResponse.header.tokenid);
            }
        }

        public void Update()
        {
        }

        /// <summary>
        /// network is cleared before the teardown calls so nothing else picks up the old one; a
        /// failure while stopping is logged, and shutdown still completes.
        /// </summary>
        public void Dispose()
        {
            if (authenticator != null)
            {
                authenticator.Settings.Save();
            }

            if (network != null)
            {
                var oldNetwork = network;
                network = null;
                try
                {
                    oldNetwork.OnPushMessageReceived -= NetworkOnOnPushMessageReceived;
                    oldNetwork.FlushCallsBlocking(5);
                    oldNetwork.Disconnect();
                    oldNetwork.Dispose();
                    Logger.InfoCh(LogChannels.Comms, GetHashCode(), "Network stopped");
                }
                catch (Exception ex)
                {
                    Logger.WarnCh(LogChannels.Comms, GetHashCode(), "Network not cleanly stopped", ex);
                }
            }

            authenticator = null;

            // reset status
            Status = WolfNetworkStatus.Shutdown;
        }

        public void Resume()
        {
            if (network != null)
            {
                network.Resume();
            }
        }

        /// <summary>
        /// Before pausing, any queued commands are sent if the status is Queueing, then pending
        /// calls get a blocking flush.
        /// </summary>
        public void Pause()
        {
            if (network != null)
            {
                if (status == WolfNetworkStatus.Queueing && queue.Count > 0)
                {
                    Flush();
                }

                network.FlushCallsBlocking(5);
                network.Pause();
            }
        }

        /// <summary>
        /// Pauses without the flush that Pause performs.
        /// </summary>
        public void StopForDestroy()
        {
            if (network != null)
            {
                network.Pause();
            }
        }

        /// <summary>
        /// Clears queued commands without touching the connection.
        /// </summary>
        public void Purge()
        {
            queue.Clear();
        }

        #region Network Callbacks

        /// <summary>
        /// Without a prior Auth, a connection moves straight to Queueing; once Auth has run, each
        /// reconnect goes through Authenticating again.
        /// </summary>
        public void OnNetworkConnected()
        {
            if (status == WolfNetworkStatus.Connecting)
            {
                Status = WolfNetworkStatus.Queueing;
            }

            if (authOnConnect)
            {
                Auth();
            }
        }

        /// <summary>
        /// A failed auth sets Shutdown, which ends Loop, and disconnects.
        /// </summary>
        public void Auth()
        {
            authOnConnect = true;
            Status = WolfNetworkStatus.Authenticating;
            authenticator.DoAuth(network, authStatus =>
            {
                Logger.InfoCh(LogChannels.Comms, GetHashCode(), "Auth Response", authStatus);
                if (authStatus == AuthResponseStatus.OK)
                {
                    Status = WolfNetworkStatus.Queueing;
                }
                else
                {
                    Status = WolfNetworkStatus.Shutdown;
                    network.Disconnect();
                }
            });
        }

        /// <summary>
        /// Ignored after Dispose, because network is null then; otherwise the status returns to
        /// Disconnected and the queue is told about the disconnect.
        /// </summary>
        public void OnNetworkDisconnected()
        {
            if (network != null)
            {
                Debug.Log("OnNetworkDisconnected");

                Status = WolfNetworkStatus.Disconnected;
                queue.HandleDisconnect();
                Analytics.TrackEvent("comms.disconnect", new Dictionary<string, string> { { "app_funnel_page", UnityEngine.Application.internetReachability.ToString() } });
                App.Instance.Errors.ThrowNonCritical(Lang.Tran("dialog-disconnected", "Could not connect to server. Please check your internet connection."));
            }
        }

        #endregion

        #region Logging

        /// <summary>
        /// Queue details are added only when the queue is not empty.
        /// </summary>
        public void AddLogFields(IDictionary<string, string> fields)
        {
            fields.Add("clientNetworkStatus", Status.ToString());
            if (queue.Count > 0)
            {
                fields.Add("networkQueueLength", queue.Count.ToString());
                fields.Add("networkQueueCommands", queue.GetForLog());
            }
            if (AuthSettings.Username != null)
                fields.Add("networkUsername", AuthSettings.Username);

        }

        #endregion
    }
}
