/*
 * Redeems a promo code delivered through Kochava install attribution. Init registers the
 * attribution callback, adds the Kochava component to the given object and, after the frame ends,
 * requests attribution. Data may arrive before rewards are allowed, so it is stored, and
 * redemption runs once both the data and RewardForAttributionIfAvailable are present, whichever
 * comes last.
 */
namespace PromoCode
{
    using System;
    using System.Collections;

    using UnityEngine;

    using com.torvinex.wolf.commands;

    public class Attribution
    {
        private IPromoCodes promoCode;

        /// <summary>
        /// Stays false until RewardForAttributionIfAvailable runs, so data arriving earlier is only
        /// stored.
        /// </summary>
        private bool allowReward = false;

        private string attributionDataRaw;

        public Attribution() {}

        /// <summary>
        /// The session only hosts the coroutine that turns on the attribution request.
        /// </summary>
        public void Init(IPromoCodes promoCode, GameObject kochavaObject, Session session)
        {
			this.promoCode = promoCode;
            this.PreKochavaSetUp();
            NGUITools.AddMissingComponent<Kochava>(kochavaObject);
            session.StartCoroutine(this.PostKochavaSetUp());
        }

        public object GetDeviceId()
        {
            return Kochava.GetKochavaDeviceId();
        }

        public void LinkWithClide(string clide)
        {
            Kochava.IdentityLink("clide", clide);
        }

        public void RewardForAttributionIfAvailable()
        {
            this.allowReward = true;
            Logger.DebugCh("attribution", "RewardForAttributionIsAvailable " + attributionDataRaw);
            // When no callback data has arrived yet, the value is read from Kochava directly; if
            // that is empty too, redemption waits for the callback, which now sees allowReward
            // set.
            if (string.IsNullOrEmpty(this.attributionDataRaw))
            {
                this.attributionDataRaw = Kochava.GetAttributionData();
            }

            if (!string.IsNullOrEmpty(this.attributionDataRaw))
            {
                this.AttributionCallback();
            }
        }

        private void PreKochavaSetUp()
        {
            Kochava.AttributionCallback cb = new Kochava.AttributionCallback(this.AttributionDataReturned);
            Kochava.SetAttributionCallback(cb);
            Kochava.ANDROID_ID_OVERRIDE = "YOUR_KOCHAVA_APP_ID";
            Logger.InfoCh("attribution", "Setting Kochava ID Override: " + Kochava.ANDROID_ID_OVERRIDE);
        }
        
        private IEnumerator PostKochavaSetUp()
        {
            // The request flag is set only after the frame ends, once the Kochava component added
            // in Init exists.
            yield return new WaitForEndOfFrame();
            
            Kochava.RequestAttribution = true;

        }
        
        private void AttributionDataReturned(string data)
        {
            this.attributionDataRaw = data;
            Logger.DebugCh("attribution", "AttributionDataReturned, allowReward: " + this.allowReward);
            if (this.allowReward)
            {
                this.AttributionCallback();                

            }
        }

        private void AttributionCallback()
        {
            try
            {
                Logger.DebugCh("attribution", "AttributionCallback: " + this.attributionDataRaw);
                // JSON keys map onto AttributionData fields; only promoCode is used, and a missing
                // or empty code redeems nothing.
                AttributionData attributionData = JsonFx.Json.JsonReader.Deserialize<AttributionData>(this.attributionDataRaw);
                if (attributionData != null)
                {
                    string code = attributionData.promoCode;
                    if (!string.IsNullOrEmpty(code))
                    {
                        this.promoCode.Redeem(code, (result) =>
                        {
                            if (result == RespRedeemPromoCode.RedeemPromoCodeResult.Ok)
                            {
                                // On a successful redemption any stored "attribution" player
                                // preference is deleted; other results leave it in place.
                                if (PlayerPrefs.HasKey("attribution"))
                                {
                                    PlayerPrefs.DeleteKey("attribution");
                                }
                            }
                        });
                    }
                }
            }
            catch (InvalidCastException e)
            {
                // A cast failure while reading the data counts as no attribution data and is only
                // logged.
                Logger.DebugCh("attribution", "There is no Attribution data " + e.Message);
            }
        }
    }
}
