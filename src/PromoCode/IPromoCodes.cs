/*
 * Sends a promo code and reports the redemption result to a callback.
 */
namespace PromoCode
{
    using System;

    using com.torvinex.wolf.commands;

    public interface IPromoCodes
    {
        void Redeem(string promoCode, Action<RespRedeemPromoCode.RedeemPromoCodeResult> callback);
    }
}
