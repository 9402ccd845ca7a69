/*
 * Buys one resource by spending another. CreateAndEnqueue captures the purchase, the spend and the
 * optional tracking and item ids, then queues the command on the network. When a profile exists,
 * Execute applies the spend and the purchase to the local resources right away, attaches the buy
 * request and reports an ig.buy analytics event. With no profile it only logs a warning and
 * attaches no request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace comms {
    class BuyResourceCommand : WolfServiceCommand {
        private Resource purchaseResource;
        private Resource spendResource;
        private string transactionTrackingId;
        private string transactionItemId;
        
        public BuyResourceCommand() {
        }

        public static void CreateAndEnqueue(Resource purchaseResource, Resource spendResource, string transactionTrackingId = null, string itemId = null) {
            WolfNetwork network = Session.Instance.Network;
            BuyResourceCommand command = new BuyResourceCommand();
            command.purchaseResource = purchaseResource;
            command.spendResource = spendResource;
            command.transactionTrackingId = transactionTrackingId;
            command.transactionItemId = itemId;
            
            network.Enqueue(command);
        }

        protected override void Execute(WolfServiceReq req) {
            UserProfile profile = Session.Instance.Profile;
            if (profile != null) {
                ReqBuyResource reqBuyResource = new ReqBuyResource {
                    purchaseResource = purchaseResource,
                    spendResource = spendResource
                };

                // Local balances change before any server reply: the spend is taken first, then
                // the purchase is added.
                profile.Resources.Spend(reqBuyResource.spendResource.type, reqBuyResource.spendResource.amount);
                profile.Resources.Add(reqBuyResource.purchaseResource.type, reqBuyResource.purchaseResource.amount);

                req.buyResource = reqBuyResource;
                
                // ig_item uses the item id when one is given. Otherwise it uses the purchase
                // type's name, so a call without an item id reports the same value in ig_item and
                // ig_item_currency_type.
                Dictionary<string, string> analyticsMap = new Dictionary<string, string> {
                    {"ig_item", string.IsNullOrEmpty(transactionItemId) ? purchaseResource.type.ToString() : transactionItemId},
                    {"ig_item_currency_type", purchaseResource.type.ToString()},
                    {"ig_item_quantity", purchaseResource.amount.ToString()},
                    {"ig_currency_type_spend", spendResource.type.ToString()},
                    {"ig_currency_quantity_spend", spendResource.amount.ToString()},
                    {"ig_item_group", "resource"}
                };

                // transaction_id is added only for a non-empty tracking id.
                if (!string.IsNullOrEmpty(transactionTrackingId)) {
                    analyticsMap["transaction_id"] = transactionTrackingId;
                }

                Analytics.TrackEvent("ig.buy", analyticsMap);
            }
            else {
                Logger.WarnCh("comms", "Executed BuyResourceCommand but owner's profile is null.");
            }
        }
    }
}
