/*
 * Sends a store purchase receipt to the server so it can be consumed, and finishes the local store
 * consumption once the server has replied. CreateAndExecute looks up the local price and currency
 * for the purchase and shows a quick-load transition. It then runs the RPC as a coroutine. Execute
 * fills the request and notifies WolfIAP. HandleResponse releases the transition lock and decides
 * whether the store purchase is consumed locally, then always passes the server result to WolfIAP.
 */
using System;
using com.torvinex.wolf;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using JsonFx.Json;
using OnePF;

namespace comms
{
	class ConsumePurchaseCommand : WolfServiceCommand
	{
		private Purchase purchase;
		private Transition.Lock transitionLock;
		private string amount;
		private string currency;

		internal override bool isRPC { get { return true; } }

		public static void CreateAndExecute(Purchase purchase)
		{
			var priceValue = string.Empty;
			var currency = string.Empty;
			var sku = purchase.Sku;
			// Store SKUs are mapped to config ids so that WolfIAP.Prices can be keyed by config
			// id; when no config matches, the raw store SKU is used as the key.
			InAppPurchaseSku skuConfig = GetSkuConfigFromStoreSku(sku);
			if(skuConfig != null)
			{
				sku = skuConfig.id;
			}
			else
			{
				Logger.WarnCh("iap", "Could not find IAP sku config for " + sku);
			}
			SkuDetails skuDetails;
			WolfIAP.Prices.TryGetValue(sku, out skuDetails);
			if(skuDetails != null)
			{
				currency = skuDetails.CurrencyCode;
				priceValue = skuDetails.PriceValue;
			}
			else
			{
				Logger.WarnCh("iap", "Could not find IAP details for " + sku);
			}

			var command = new ConsumePurchaseCommand();
            command.purchase = purchase;
			// The lock taken here is held for the whole round trip and is released first thing in
			// HandleResponse.
			command.transitionLock = Transition.Show( TransitionType.QuickLoad );
			command.amount = priceValue;
			command.currency = currency;
			var result = new WolfServiceResult();
			Session.Instance.StartCoroutine( command.Execute( result ) );
		}

		private static InAppPurchaseSku GetSkuConfigFromStoreSku(string sku)
		{
			// Each config entry matches when its resolved googlePlaySku equals the store SKU; the
			// id assigned on the first line of the lambda is overwritten before the comparison.
			return ArrayUtils.Find(Config.Shared.inAppPurchaseSkus, (skuConfig) => {
				string skuConfigSku = skuConfig.id;
				skuConfigSku = ConfigUtils.Resolve(skuConfig.googlePlaySku);
				return skuConfigSku == sku;
			});
		}

		protected override void Execute(WolfServiceReq req)
		{
			// We need to pass the receipt and signature on directly.
			req.consumePurchase = new ReqConsumePurchase();

			// Copy whole Json representation of purchase directly - we will pass it back on the server.
			req.consumePurchase.receiptJson = purchase.Serialize();
			req.consumePurchase.storeType = WolfIAP.GetStoreType();
			// Concatenating with the empty string turns a null amount into "" rather than null.
			req.consumePurchase.localAmount = string.Empty + amount;
			req.consumePurchase.localCurrency = currency;

			var sku = purchase.Sku;
			InAppPurchaseSku skuConfig = GetSkuConfigFromStoreSku(sku);
			if(skuConfig != null)
			{
				sku = skuConfig.id;
			}
			WolfIAP.OnConsume( sku );
		}

		internal override void HandleResponse(WolfServiceResp resp)
		{
			transitionLock.Release();
			base.HandleResponse(resp);

			// This test runs after the base handling and the lock release, so the simulated error
			// leaves the purchase unconsumed in the store and WolfIAP is never told the result.
			if (GameFeatures.Instance.IAP_ErrorAfterServerConsumes)
			{
				throw new Exception("IAP - feature flag requested to simulate an error after server consumes purchase");
			}

			if (GameFeatures.Instance.IAP_SimulateServerRejectConsume)
			{
				resp.consumePurchase.result = PurchaseResult.REJECTED;
				resp.consumePurchase.retry = true;
			}

			
			// The store purchase is consumed locally only when the server does not ask for a
			// retry; with retry set, it stays open so it can be sent again.
			if (!resp.consumePurchase.retry)
			{
				OpenIAB.consumeProduct(purchase);
			}

			// Send message to WolfIAP, using store native results...
			WolfIAP.OnConsumeFinished(resp.consumePurchase);
		}
	}
}
