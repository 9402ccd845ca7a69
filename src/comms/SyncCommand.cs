/*
 * Builds the sync request with a tutorial group override, a two-letter country code and, when
 * present, an advertising tracking id. The country code is worked out once from the locale and
 * cached in DeviceSettings.
 */
using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.model;

namespace comms {
    public class SyncCommand : WolfServiceCommand {
        public int overrideTutorialGroup;
        public string androidTrackingId;

        public SyncCommand() {
        }

        protected override void Execute(WolfServiceReq req) {
            // The tracking id is always typed ADID and is attached unless it equals the empty
            // string.
            AdsTrackingId trackingId = new AdsTrackingId { idType = AdsIdType.Undefined, id = string.Empty };
            trackingId.id = androidTrackingId;
            trackingId.idType = AdsIdType.ADID;

            req.type = ReqRepType.Sync;
            req.reqSync = new ReqSync {
                overrideTutorialGroup = overrideTutorialGroup,
                countryCode = GetCountryCode2LetterIso3166()
            };

            if (trackingId.id != string.Empty) {
                req.reqSync.trackingId = trackingId;
            }
        }

        /// <summary>
        /// Caches the result in DeviceSettings.Country: a locale such as en_US is split on '_' and
        /// its last part US becomes us. A last part longer than two characters gives null and
        /// nothing is cached, so the locale is read again on the next call.
        /// </summary>
        public static string GetCountryCode2LetterIso3166() {
            if (String.IsNullOrEmpty(DeviceSettings.Country)) {
                String countryCode = LocaleKeyMap.GetLocale();

                if (countryCode == null) {
                    return null;
                }

                if (countryCode.IndexOf( '_' ) >= 0) {
                    string[] temp = countryCode.Split( '_' );
                    countryCode = temp[temp.Length-1];
                }

                if (countryCode.Length > 2) {
                    return null;
                }

                DeviceSettings.Country = countryCode.ToLower();
            }

            return DeviceSettings.Country;
        }

        private static string GetAppleIDFA() {
            return string.Empty;
        }
    }
}
