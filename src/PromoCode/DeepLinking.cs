/*
 * Redeems a promo code passed as the promoCode query parameter of a Facebook app link. Init asks
 * the Facebook SDK for both the direct and the deferred link with the same callback, so each
 * result that carries a URL is parsed and redeemed separately.
 */
namespace PromoCode
{
    using System.Collections.Generic;
    using System.Text.RegularExpressions;

    using UnityEngine;

    using System.Linq;

    using com.torvinex.wolf.commands;

    using Facebook.Unity;

    public class DeepLinking
    {
        private const string KEY = "promoCode";

		private IPromoCodes promoCode;

		public DeepLinking() {}

        public void Init (IPromoCodes promoCode)
        {
			this.promoCode = promoCode;

            // In the editor no links are requested, so nothing is redeemed.
            if (!Application.isEditor)
            {
                // find out if app was opened via deep linking
                FB.GetAppLink(this.DeepLinkCallback);

                // find out if app was openedvia deferred deep linking
                FB.Mobile.FetchDeferredAppLinkData(this.DeepLinkCallback);

            }
        }

        private void DeepLinkCallback(IAppLinkResult result)
        {

            // Results without a URL are ignored.
            if (!string.IsNullOrEmpty(result.Url))
            {
                Logger.DebugCh(KEY, "DeepLinkCallback " + result.Url);
                Dictionary<string, string> paramValues = this.ParseQueryString(result.Url);

                this.RedeemPromoCode(paramValues);
            }
        }
        
        private Dictionary<string, string> ParseQueryString(string query)
        {
            return Regex.Matches(query, "([^?=&]+)(=([^&]*))?").Cast<Match>().ToDictionary(x => x.Groups[1].Value, x => x.Groups[3].Value);
        }

        /// <summary>
        /// Also accepts parameters parsed elsewhere; without a promoCode entry nothing happens.
        /// </summary>
        public void RedeemPromoCode(Dictionary<string, string> param)
        {

            if (param.ContainsKey(KEY))
            {
                string code = param[KEY];
                Logger.DebugCh(KEY, "code is " + code);
                this.promoCode.Redeem(code, (result) =>
                                {
                                    if (result == RespRedeemPromoCode.RedeemPromoCodeResult.Ok)
                                    {
                                        Logger.DebugCh(KEY, "RespRedeemPromoCode.RedeemPromoCodeResult.Ok");
                                    }
                                    else
                                    {
                                        // Any non-Ok result shows the player a translated "Code
                                        // not valid" dialog.
                                        string dialogText = Lang.Tran("promo-code-fail-title", "Code not valid");
                                        BasicDialog.Show(dialogText);
                                        Logger.DebugCh(KEY, "RespRedeemPromoCode.RedeemPromoCodeResult.Error " + result);
                                    }
                                });
            }
        }
    }
}
