/*
 * Records the outcome of a finished PvP or war attack. It applies stolen resources, the spent
 * boost, the streak, stats and rewards to the local profile, then fills the save-battle request
 * with the result built by the setup, and sends a chain of analytics events. CreateAndEnqueue
 * stores the profile, world and castle level on a new command, queues it and asks the network to
 * flush soon. Execute builds the request and changes the profile at that moment, before any reply
 * exists. The world's BattleDirector holds the shared save state: Execute sets it to Saving and
 * HandleResponse sets it to Saved.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace comms
{
    /// <summary>
    /// Each instance saves one battle, and the fields below must be set before the command is
    /// queued.
    /// </summary>
    public class SaveBattleCommand : WolfServiceCommand
    {
        private UserProfile profile;
        private TileWorld world;
        /// <summary>
        /// Used only as the defender castle level reported in the battle-over analytics event.
        /// </summary>
        private int castleLevel;

        public SaveBattleCommand() : base()
        {
        }

        /// <summary>
        /// The fields are filled before Enqueue so that Execute has them when the request is built,
        /// and FlushASAP asks for the request to go out soon instead of waiting for the next batch.
        /// </summary>
        public static void CreateAndEnqueue(UserProfile profile, TileWorld world, int castleLevel)
        {
            SaveBattleCommand command = new SaveBattleCommand();
            command.profile = profile;
            command.world = world;
            command.castleLevel = castleLevel;
            Session.Instance.Network.Enqueue(command);
            Session.Instance.Network.FlushASAP();
        }

        protected override void Execute(WolfServiceReq req)
        {
            // The setup is expected to be a PVPWorldSetup, because the streak, contest type and
            // battle result below all read from it, and the `as` cast gives null for any other
            // setup type.
            PVPWorldSetup pvpSetup = world.Setup as PVPWorldSetup;
            BattleDirector director = world.FindComponent<BattleDirector>();
            // Saving is set before the profile is touched, and only HandleResponse moves it on to
            // Saved.
            director.SaveState = BattleSaveState.Saving;
            BattleSetupRewards rewards = world.Setup.Rewards;
            // The streak is read before the win or loss logic changes it, so every analytics event
            // reports the value from before the battle. For example, a streak of 4 followed by a
            // win stores 5 but sends "4" as pv_node.
            int currentBattleStreak = profile.Records.BattleStreak;

            /* Update local profile */
            director.StolenResources.AddTo(profile.Resources);
            // The boost used in this attack is consumed from the profile here, and the same boost
            // is read again further down for the boost.use event.
            profile.Boosts.SpendBoost(world.AttackerState.GetBoostUsed());

            // Raidable resources from attack
            foreach (ResourceTemplate resTemplate in Config.Shared.resourceTemplates)
            {
                // Only raidable templates that have a raided stat id add to a stat, and the amount
                // added is what was stolen of that resource type in this battle.
                if (resTemplate.raidable && resTemplate.raidedStatId != null)
                {
                    profile.Stats.AddStat(resTemplate.raidedStatId.id, director.StolenResources.Get(resTemplate.type));
                }
            }

            /* Request */
            List<Resource> rewardList = null;
            // The reward list depends on the outcome, and the streak and offence stats change only
            // when the setup advances the PvP battle stage.
            if (director.AttackerWon)
            {
                rewardList = rewards.WinningResources.GetList();
                if (pvpSetup.AdvancePvpBattleStage)
                {
                    profile.Records.BattleStreak++;
                    // The best streak is raised only when the new streak beats it. For example, a
                    // best of 6 and a new streak of 7 stores 7, while a best of 9 stays 9.
                    long bestStreak = profile.Stats.GetStat("battle-best-streak");
                    if (bestStreak < profile.Records.BattleStreak)
                    {
                        profile.Stats.SetStat("battle-best-streak", profile.Records.BattleStreak);
                    }
					// A won attack is counted only on wins that advance the stage.
					profile.Stats.AddStat ("offence-won", 1);
                }
            }
            else
            {
                rewardList = rewards.LosingResources.GetList();
                if (pvpSetup.AdvancePvpBattleStage)
                {
                    // A loss that advances the stage resets the streak to zero, and a loss that
                    // does not advance it leaves the streak as it was.
                    profile.Records.BattleStreak = 0;
                }
            }

            // These rewards are added on top of the stolen resources, which went into the profile
            // earlier.
            profile.Resources.Add(rewardList);

            // kingdom league war score points for attacker = node id
            if(pvpSetup != null && pvpSetup.IsWar && !String.IsNullOrEmpty(pvpSetup.ContestNodeId) && director.AttackerWon
               && Session.Exists && Session.HasProfile && Session.Instance.Contests != null && Session.Instance.Contests.War != null)
            {
                // War points are scored only for a won war attack on a named node. The earlier
                // null checks on the session, contests and war short-circuit, so this call runs
                // only when all of them exist.
                Session.Instance.Contests.War.ScorePointsForWinningNode(pvpSetup.ContestNodeId);
            }

            /* Analytical event */
            string contestType = "PvP";
	        // The contest type is chosen in this order: war gives "KingdomLeague", a personal
	        // tournament progress entry with fights remaining above zero gives
	        // "PersonalTournament", and anything else stays "PvP".
	        if(pvpSetup.IsWar)
	        {
	            contestType = "KingdomLeague";
	        }
	        else
	        {
	            PTProgressItemTO ptProgress = profile.Contests.PersonalTournament.FindPlayerProgress(profile.Clide);
	            if(ptProgress != null && ptProgress.fightsRemaining > 0)
	            {
	                contestType = "PersonalTournament";
	            }
	            else
	            {
	                contestType = "PvP";
	            }
	        }

            if (Session.Instance.Contests != null)
            {
                // Contests are told the battle finished before the battle result is built and
                // sent.
                Session.Instance.Contests.OnBattleFinished(world);
            }

            // The result comes from the setup and is stamped with the timestamp of the village
            // snapshot that was attacked, and it becomes the payload of the save-battle request.
            var battleResult = pvpSetup.PopulateToBattleResult(world);
            battleResult.snapshotTimestamp = pvpSetup.villageSnapshotTimestamp;
            req.reqSaveBattle = new ReqSaveBattle();
            req.reqSaveBattle.battleResult = battleResult;
            // On a win, each winning reward is both added to the request and applied to the
            // session profile's records straight away.
            if (director.AttackerWon && rewards.WinningRewards != null)
            {
                foreach (BaseReward reward in rewards.WinningRewards)
                {
                    ArrayUtils.AddToArray(ref req.reqSaveBattle.rewards, reward);

                    Session.Instance.Profile.Records.ApplyReward(reward, Session.Instance.Profile.Inventory);
                }
            }
            // Honour amounts from the reward list are summed into the attacker's honour change.
            // For every other type, the stolen amount is added to the tracked quantity. For
            // example, a reward of 100 of a type plus 250 stolen of it is reported as 350, and 12
            // Honour is reported as 12 and adds 12 to the total.
            int totalHonour = 0;
            foreach (Resource res in rewardList)
            {
                int resAmount = res.amount;
                if (res.type == ResourceType.Honour)
                {
                    totalHonour += resAmount;
                }
                else
                {
                    resAmount += director.StolenResources.Get(res.type);
                }

                // Types whose combined amount is zero send no collect event.
                if (resAmount != 0)
                {
                    // Analytics - Resource collected
                    string event_name = "ig.collect";
                    Dictionary<string, string> event_params = new Dictionary<string, string>();
                    event_params.Add("transaction_id", battleResult.battleId);
                    event_params.Add("pv_node", currentBattleStreak.ToString());
                    event_params.Add("pv_battlezone", battleResult.battleZoneId);
                    event_params.Add("ig_item_currency_type", res.type.ToString());
                    event_params.Add("ig_item_quantity", resAmount.ToString());
                    event_params.Add("ig_item_group", "battle");
                    Analytics.TrackEvent(event_name, event_params);
                }
            }
            // Only reward Honour counts toward this change. The result is then kept in recent
            // attacks and used to give troops experience and set their return times.
            battleResult.attackerHonourChange = totalHonour;
            profile.Records.RecentAttacks.Add(battleResult);
            profile.Troops.AddExperience(battleResult);
            profile.Troops.AddReturnTimes(battleResult);

            // Event points are added only when the director reports a non-zero amount.
            int eventPoints = director.GetEventPointsOrPotentialEventPoints(true);
            if (eventPoints != 0)
            {
                profile.EventPoints.Add(eventPoints);
            }

            // Analytics - item used - boost used
            BattleBoost attackBoost = world.AttackerState.GetBoostUsed();
            // A boost.use event is sent only if a boost was used, with the boost's runtime type
            // name as the item group.
            if (attackBoost != null)
            {
                BattleBoost boost = attackBoost;
                string event_name = "boost.use";
                Dictionary<string, string> event_params = new Dictionary<string, string>();
                event_params.Add("transaction_id", battleResult.battleId);
                event_params.Add("ig_item", boost.id);
                event_params.Add("ig_item_quantity", "1");
                event_params.Add("ig_item_group", boost.GetType().Name);
                Analytics.TrackEvent(event_name, event_params);
            }

            // Analytics - Battle over
            float battle_duration = director.TimeSinceStart;
            string eventName = director.AttackerWon ? "pvp.victory" : "pvp.lost";
            // This loop sends one collect event for every raidable template with its stolen
            // amount, including zero amounts. A raidable type that was also in the reward list is
            // therefore reported twice, once above with reward plus stolen and once here with
            // stolen only.
            foreach (ResourceTemplate resTemplate in Config.Shared.resourceTemplates)
            {
                if (!resTemplate.raidable)
                {
                    continue;
                }
                string event_name = "ig.collect";
                Dictionary<string, string> event_params = new Dictionary<string, string>();
                event_params.Add("transaction_id", battleResult.battleId);
                event_params.Add("pv_node", currentBattleStreak.ToString());
                event_params.Add("pv_battlezone", battleResult.battleZoneId);
                event_params.Add("ig_item_currency_type", resTemplate.type.ToString());
                event_params.Add("ig_item_quantity", director.StolenResources.Get(resTemplate.type).ToString());
                event_params.Add("ig_item_group", "battle");
                Analytics.TrackEvent(event_name, event_params);
            }

            // Defender honour stays 0 unless every link from setup to defender resources exists.
            int defenderHonour = 0;
            if (pvpSetup != null && pvpSetup.Defender != null && pvpSetup.Defender.Profile != null && pvpSetup.Defender.Profile.Resources != null)
            {
                defenderHonour = pvpSetup.Defender.Profile.Resources.Get(ResourceType.Honour);
            }

            Dictionary<string, string> parametersBlock = new Dictionary<string, string>();
            parametersBlock.Add("transaction_id", battleResult.battleId);
            parametersBlock.Add("pv_node", currentBattleStreak.ToString());
            parametersBlock.Add("pv_battlezone", battleResult.battleZoneId);
            parametersBlock.Add("pv_honor_change", totalHonour.ToString());
            // The duration is cast to int, which truncates toward zero, so 42.9 is sent as "42".
            parametersBlock.Add("pv_battle_duration", ((int) battle_duration).ToString());
            parametersBlock.Add("pv_damage", battleResult.destruction.ToString());
            parametersBlock.Add("pv_defender_hq_level", castleLevel.ToString());
            // Concatenating with an empty string turns the honour number into its decimal text.
            parametersBlock.Add("pv_defender_honor", string.Empty + defenderHonour);
            // Alliance id and role are sent as null values when the defender has no alliance or no
            // role.
            parametersBlock.Add("pv_defender_alliance_id", pvpSetup.Defender.Alliance == null ? null : pvpSetup.Defender.Alliance.Id);
            parametersBlock.Add("pv_defender_role", pvpSetup.Defender.Profile.AllianceMembership == null || pvpSetup.Defender.Profile.AllianceMembership.Role == null ? null : pvpSetup.Defender.Profile.AllianceMembership.Role.id);
            parametersBlock.Add("ig_item_group", "battle");
            parametersBlock.Add("pv_contest_type", contestType);
            // Battle stats
            parametersBlock.Add("pv_max_squad_power",  director.MaxSquadPower.ToString());
            parametersBlock.Add("pv_selected_squad_power", director.SelectedSquadPower.ToString());
            // Add Points block

            PersonalTournamentStage ptStage = profile.Contests.PersonalTournament;

            // Personal tournament fields are added only while that stage is waiting, active or in
            // its post phase.
            if(ptStage != null && ptStage.IsWaitingActiveOrPost())
            {
                ptStage.PopulateAnalyticFields(parametersBlock);
            }

            // Battle attack heuristics

            if (pvpSetup.MatchMakingPickStats != null)
            {
                // Matchmaking figures are added only when the setup carries pick stats, so these
                // keys are absent for other battles.
                parametersBlock.Add("pv_defender_rating", pvpSetup.MatchMakingPickStats.defenderDefensiveRating.ToString());
                parametersBlock.Add("pv_defender_power", pvpSetup.MatchMakingPickStats.defenderDefensivePower.ToString());
                parametersBlock.Add("pv_defender_eff_power", pvpSetup.MatchMakingPickStats.defenderDefensiveEffPower.ToString());
                parametersBlock.Add("pv_defender_score", pvpSetup.MatchMakingPickStats.defenderDefensiveScore.ToString());
                parametersBlock.Add("pv_attack_score", pvpSetup.MatchMakingPickStats.attackerOffensiveScore.ToString());
                parametersBlock.Add("pv_attack_power", pvpSetup.MatchMakingPickStats.attackerOffensivePower.ToString());
                parametersBlock.Add("pv_attack_eff_power", pvpSetup.MatchMakingPickStats.attackerOffensiveEffPower.ToString());
                parametersBlock.Add("pv_attack_rating", pvpSetup.MatchMakingPickStats.attackerOffensiveRating.ToString());
                parametersBlock.Add("pv_attack_defensive_power", pvpSetup.MatchMakingPickStats.attackerDefensivePower.ToString());
                parametersBlock.Add("pv_attack_defensive_rating", pvpSetup.MatchMakingPickStats.attackerDefensiveRating.ToString());
                parametersBlock.Add("pv_attack_defensive_score", pvpSetup.MatchMakingPickStats.attackerDefensiveScore.ToString());
                parametersBlock.Add("pv_power_mapping", pvpSetup.MatchMakingPickStats.difficulty.ToString());
                parametersBlock.Add("pv_power", pvpSetup.MatchMakingPickStats.power.ToString());
                parametersBlock.Add("pv_ghost", pvpSetup.MatchMakingPickStats.ghost.ToString());
                parametersBlock.Add("pv_queue", pvpSetup.MatchMakingPickStats.queue);
                parametersBlock.Add("pv_attack_eff_score", pvpSetup.MatchMakingPickStats.attackerBattleZoneLimitedOffensiveScore.ToString());
            }

            // Points parameters are merged into the same block before the victory or loss event is
            // sent.
            Analytics.AddPointsEventParameters(parametersBlock, pvpSetup);

            // The event name was picked from the director's outcome: "pvp.victory" for a win and
            // "pvp.lost" otherwise.
            Analytics.TrackEvent(eventName, parametersBlock);

            // Analytics - Major resource - mana earned
            WorldAttackerState attackerState = world.AttackerState;
            // Mana earned is reported as its own collect event with the fixed currency label
            // "Mana", and it is skipped only when there is no attacker state.
            if (attackerState != null)
            {
                string event_name = "ig.collect";
                Dictionary<string, string> event_params = new Dictionary<string, string>();
                event_params.Add("transaction_id", battleResult.battleId);
                event_params.Add("pv_node", currentBattleStreak.ToString());
                event_params.Add("pv_battlezone", battleResult.battleZoneId);
                event_params.Add("ig_item_currency_type", "Mana");
                event_params.Add("ig_item_quantity", attackerState.ManaEarned.ToString());
                event_params.Add("ig_item_group", "battle");
                Analytics.TrackEvent(event_name, event_params);
            }
        }

        /// <summary>
        /// The director is looked up again from the stored world. Its state becomes Saved only
        /// after the base class has handled the reply.
        /// </summary>
        internal override void HandleResponse(WolfServiceResp resp)
        {
            base.HandleResponse(resp);

            BattleDirector director = world.FindComponent<BattleDirector>();
            director.SaveState = BattleSaveState.Saved;
        }
    }
}
