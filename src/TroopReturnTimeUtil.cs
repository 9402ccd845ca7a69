/*
 * Computes when a troop may fight again, using the next-usable Unix timestamp stored in the
 * player's troop data and the server clock. When the return-time flag is off or no profile is
 * loaded, remaining time is zero and end time is now, so the troop counts as usable. The other
 * helpers build on TimeRemainingForTroop and EndTimeForTroop to give a usable check, a translated
 * rest message and the moment the last battle-ready troop returns.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;

public class TroopReturnTimeUtil
{
    public static TimeSpan TimeRemainingForTroop(TroopUpgradePath troop)
    {
        if (IsReturnTimeEnabled() && Session.HasProfile)
        {
            UserProfile profile = Session.Instance.Profile;
            if (profile != null && profile.Troops != null)
            {
                long unixTimeForReturn = profile.Troops.GetTroopNextUsableTime(troop);
                DateTime troopReturnTime = DateUtils.UnixTimeStampToDateTime(unixTimeForReturn);
                // This goes negative once the return time has passed. A return time 300 seconds
                // ahead of server time gives plus five minutes, and 300 seconds behind gives minus
                // five minutes.
                return troopReturnTime - ServerTime.Instance.GetCurrentTime();
            }
        }
        return TimeSpan.Zero;
    }

    public static bool CanTroopBeUsed(TroopUpgradePath troop)
    {
        TimeSpan timeRemaining = TimeRemainingForTroop(troop);
        // Zero or negative remaining time, including the disabled case, means usable.
        return timeRemaining <= TimeSpan.Zero;
    }

    public static string GetTroopUnavailableReasonString(TroopUpgradePath troopUpgradePath)
    {
        if (troopUpgradePath != null && troopUpgradePath.troopIdentity != null)
        {
            TimeSpan timeRemaing = TimeRemainingForTroop(troopUpgradePath);
            string timeString = DateUtils.CreateFriendlyTimeSpanString(timeRemaing, string.Empty, false);
            string troopName = Lang.Tran(troopUpgradePath.troopIdentity.name);
            string transId = "specific_troop_return_time_not_met";
            Dictionary<string, string> keyValues = new Dictionary<string, string>();
            keyValues.Add("troop", troopName);
            keyValues.Add("time", timeString);
            // The dictionary keys match the bracketed placeholders in the default text passed
            // alongside the translation id.
            return Lang.Tran(transId, keyValues, "[troop] needs to rest for [time]");
        }
        return string.Empty;
    }

    public static bool IsReturnTimeEnabled()
    {
        return Config.Shared.featureFlags != null && Config.Shared.featureFlags.troopReturnTimes;
    }

    public static DateTime EndTimeForTroop(TroopTemplate troop)
    {
        if (IsReturnTimeEnabled() && Session.HasProfile)
        {
            UserProfile profile = Session.Instance.Profile;
            if (profile != null && profile.Troops != null)
            {
                long unixTimeForReturn = profile.Troops.GetTroopNextUsableTime(troop.troopUpgradePath);
                return DateUtils.UnixTimeStampToDateTime(unixTimeForReturn);
            }
        }
        return ServerTime.Instance.GetCurrentTime();
    }

    public static DateTime GetTimeWhenAllTroopsAreAvailable(UserProfile profile)
    {

        // Starting from now means the result is never earlier than the current server time, even
        // with no troops or none resting.
        DateTime latestTimeStamp = ServerTime.Instance.GetCurrentTime();
        PlayerTroops playerTroops = profile.Troops;
        if (playerTroops != null)
        {             
            List<TroopTemplate> troopsAvailable = playerTroops.GetTroopsAvailableForBattleIgnoringReturnTime();
            if (troopsAvailable != null)
            {
                foreach (TroopTemplate troop in troopsAvailable)
                {
                    if (troop != null)
                    {
                        DateTime timeStamp = TroopReturnTimeUtil.EndTimeForTroop(troop);
                        if (timeStamp > latestTimeStamp)
                        {
                            latestTimeStamp = timeStamp;
                        }
                    }
                }
            }
        }
        return latestTimeStamp;
    }

};
