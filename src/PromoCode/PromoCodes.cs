/*
 * Sends promo codes to the server through the comms RedeemPromoCode command, passes the result to
 * the caller and logs every non-Ok result as an error.
 */
namespace PromoCode
{
    using System;

    using UnityEngine;

    using com.torvinex.wolf.commands;

    public class PromoCodes : IPromoCodes
    {
        public PromoCodes()
        {
        }

        public void Redeem(string promoCode, Action<RespRedeemPromoCode.RedeemPromoCodeResult> callback)
        {
            Logger.DebugCh("attribution", "SendPromoCode: " + promoCode);
            comms.RedeemPromoCode.Send(promoCode, (result) =>
                                    {
                                        // A null or valueless response invokes no callback at all,
                                        // so callers receive nothing in that case; when a value is
                                        // present, the callback runs before the error logging.
                                        if (result != null && result.HasValue)
                                        {
                                            callback(result.Value);
                                            if (result.Value != RespRedeemPromoCode.RedeemPromoCodeResult.Ok)
                                            {
                                                Logger.ErrorCh("promoCode", "Invalid PromoCode: " + promoCode);
                                                Logger.ErrorCh("promoCode", "RedeemPromoCode result: " + result.Value);
                                            }
                                        }
                                    });

        }
    }
}
