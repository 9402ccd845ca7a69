/*
 * Extends the points event panel with a countdown to the event's end and a top prize display. A
 * display troop override takes priority over totaliser rewards and shows a translated troop name
 * and a star count. Without it, the totaliser path fills the reward details from the first reward
 * of the first totaliser. The prize container is shown only when one of these paths has set the
 * prize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.torvinex.wolf.liveconfig;
using com.torvinex.wolf.config;


public class PointsEventAboutPanel : PointsEventPanel {

    [SerializeField] private Countdown Countdown;

    [SerializeField] private GameObject topPrizeContainer;
    [SerializeField] private UILabel TopPrizeName;
    [SerializeField] private TroopStarComponent PrizeStars;
    [SerializeField] private RewardInfo rewardDetails;

    public override void SetEvent(PointsEvent pointsEvent) {
        base.SetEvent(pointsEvent);

        // Update Countdown
        if(this.Countdown != null) {
            // The end time is read as a Unix timestamp before it is given to the countdown.
            this.Countdown.SetTargetTime(DateUtils.UnixTimeStampToDateTime((long)PointsEvent.eventEndTime));
        }

        int troopStars = 0;
        bool anyTopPrize = false;

        if (!String.IsNullOrEmpty(PointsEvent.displayRewardTroopOverride)) {
            var baseUpgradePath = Config.Shared.GetTroopUpgradePathById(PointsEvent.displayRewardTroopOverride);
            // A player who has a faction sees the rival path when the troop belongs to a different
            // faction, so they are shown their own faction's counterpart.
            if (Session.HasProfile && Session.Instance.Profile.Faction.HasFaction() &&
                baseUpgradePath != null && baseUpgradePath.troopIdentity != null && 
                baseUpgradePath.troopIdentity.faction_id != Session.Instance.Profile.Faction.Faction.id) {

                baseUpgradePath = baseUpgradePath.rivalUpgradePath;
            }

            var _hero_name = string.Empty;
            if (baseUpgradePath != null && baseUpgradePath.troopIdentity != null) {
                Dictionary<string, string> _dictionary = new Dictionary<string, string> ();
                _dictionary.Add ("troopName", Lang.Tran (baseUpgradePath.troopIdentity.name));
                _hero_name = Lang.Tran ("points-event-troop-reward", _dictionary, "[troopName]");
                troopStars = baseUpgradePath.troopStars;
            }

            if (this.TopPrizeName != null) {
                this.TopPrizeName.text = _hero_name;
            }

            // The prize is marked even when no upgrade path was found, in which case the name
            // label is set to empty and the stars stay at 0.
            anyTopPrize = true;
        }

        // Check if totaliser rewards
        else if (PointsEvent.totaliserRewards.Length > 0) {

            // Use the first totaliser reward due to future proofing... we will have to use the first available totaliser reward
            var totaliserReward = PointsEvent.totaliserRewards[0];
            if (totaliserReward != null){

                // Only use the first reward of the totaliser
                var eventReward = Config.Shared.GetEventRewardById(totaliserReward.eventRewardIds[0]);
                if (eventReward != null) {
                    var reward = eventReward.reward;
                    // Populate the reward if there is a reward present
                    if (reward != null && this.rewardDetails != null) {
                        this.rewardDetails.Setup(reward, 1);
                        anyTopPrize = true;
                    }
                }

            }
        }

        GameObjectUtils.SetActiveIfExists(topPrizeContainer, anyTopPrize);

        // The totaliser path never sets troopStars, so in that case the stars are set to 0.
        if (this.PrizeStars != null) {
            this.PrizeStars.SetStars(troopStars);
        }

    }

}
