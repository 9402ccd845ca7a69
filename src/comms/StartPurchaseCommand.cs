/*
 * Sends a start-purchase request for an in-app bundle in one of two ways: CreateAndEnqueue queues
 * it, and Request runs it at once with response and offline callbacks. Both paths build the same
 * request in Execute from the stored bundle and the optional time-limited bundle.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using comms;
using System;
using UnityEngine;

namespace comms {
    internal class StartPurchaseCommand : WolfServiceCommand {
        public StartPurchaseCommand() {
        }

        public static void CreateAndEnqueue(InAppPurchaseBundle bundle) {
            // No time-limited bundle is set on this path, so the request sends an empty string for
            // it.
            Session.Instance.Network.Enqueue(new StartPurchaseCommand() { bundle = bundle });
        }

        protected override void Execute(WolfServiceReq req) {
            // purchaseTime is stamped with server time when Execute runs, not when the command is
            // created.
            req.startPurchase = new ReqStartPurchase {
                bundleId = bundle.id,
                storeType = WolfIAP.GetStoreType(),
                purchaseTime = ServerTime.Instance.GetCurrentTimeLong(),
                timeLimitedBundleId = timeLimitedBundle != null ? timeLimitedBundle.id : string.Empty // server doesn't like nulls here
            };
        }

        public static void Request(InAppPurchaseBundle _bundle, com.torvinex.wolf.liveconfig.TimeLimitedBundle _timeLimitedBundle, Action<WolfServiceResp> onResponse, Action onOffline) {
            var command = new StartPurchaseCommand();
            command.bundle = _bundle;
            command.timeLimitedBundle = _timeLimitedBundle;
            // Runs the command directly with callbacks instead of queueing it.
            command.Execute(onResponse, onOffline);
        }

        private InAppPurchaseBundle bundle;
        private com.torvinex.wolf.liveconfig.TimeLimitedBundle timeLimitedBundle;
    }
}
