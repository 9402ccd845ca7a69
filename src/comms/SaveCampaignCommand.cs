/*
 * Saves a finished campaign (PvE) battle. On a win it marks the node completed, records stolen
 * resources on the node and the profile, spends the boost, and sends a BattleResultTO holding raid
 * data, troop inputs, XP and return times. As in the PvP save, Execute sets the BattleDirector's
 * SaveState to Saving and HandleResponse sets it to Saved. Analytics are sent from RecordAnalytics
 * while the request is built. With mocked comms, winning rewards are applied and shown at once,
 * because no server reply will deliver them.
 */
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

namespace comms
{
    public class SaveCampaignCommand : WolfServiceCommand
    {
        private PlayerCampaignNode campaignNode;
        private TileWorld world;

        public SaveCampaignCommand() : base()
        {
        }

        public static void CreateAndEnqueue(PlayerCampaignNode campaignNode, TileWorld world)
        {
            SaveCampaignCommand command = new SaveCampaignCommand();
            command.campaignNode = campaignNode;
            command.world = world;
            Session.Instance.Network.Enqueue(command);
            Session.Instance.Network.FlushASAP();
        }

        protected override void Execute(WolfServiceReq req)
        {
            UserProfile profile = Session.Instance.Profile;
            WorldSetup setup = world.Setup;
            BattleDirector director = world.FindComponent<BattleDirector>();
            director.SaveState = BattleSaveState.Saving;

            /* Update local profile */
            if (director.AttackerWon)
            {
                // Completion is set only on a win, and a loss leaves the node as it was.
                campaignNode.Completed = true;
            }

            RaidableTO raided = null;
            // Raid data for the request is built only when the setup has a raidable. In that case
            // the stolen amounts are also added to the node's Raided tally, while the profile gets
            // them in every case.
            if (setup.Raidable != null)
            {
                raided = ResourceDistributionUtils.CreateRaided(setup.Raidable, world);
                director.StolenResources.AddTo(campaignNode.Raided);
            }

            director.StolenResources.AddTo(profile.Resources);
            profile.Boosts.SpendBoost(world.AttackerState.GetBoostUsed());

            /* Request */
            BattleResultTO battleResult = new BattleResultTO()
            {
                raidable = raided,
                attackerClide = profile.Clide,
                attackerName = profile.Name,
                timestamp = (ulong)ServerTime.Instance.GetCurrentTimeLong(),
                campaignGroupId = campaignNode.Group.GroupTemplate.id,
                campaignNodeId = campaignNode.NodeTemplate.id
            };
            // This fills inputs, XP and return times into the result, and it has to run before the
            // troop calls below because they read those values from it.
            setup.AddInputsAndXpAndReturnTimesToBattleResult(battleResult, world);
            profile.Troops.AddExperience(battleResult);
            profile.Troops.AddReturnTimes(battleResult);

            req.saveCampaignBattle = new ReqSaveCampaignBattle();
            req.saveCampaignBattle.battleLog = battleResult;

            /* Analytical event */
            RecordAnalytics(director);

            // Apply rewards directly when running with mocked comms
            if (DeviceSettings.MockedComms)
            {
                // This runs only under mocked comms and only on a win.
                if (director.AttackerWon)
                {
                    List<BaseReward> rewardsToShow = new List<BaseReward>();

                    foreach (BaseReward reward in campaignNode.NodeTemplate.winRewards)
                    {
                        // Rewards that are not chests are applied to the profile directly and
                        // collected for the reward dialog.
                        if (reward is ChestReward == false)
                        {
                            rewardsToShow.Add(reward);
                            Session.Instance.Profile.Records.ApplyReward(reward, Session.Instance.Profile.Inventory);
                            continue;
                        }

                        // Chest rewards are consumed through ConsumeInventoryCommand instead, and
                        // they are left out of the dialog list.
                        ConsumeInventoryCommand.CreateAndExecute(Session.Instance.Profile, reward, true);
                    }

                    // The dialog lists only the non-chest rewards gathered above.
                    RewardDialog.EnqueueNoClaim(rewardsToShow, campaignNode.NodeTemplate.id, RewardSourceType.CampaignReward, false);
                }
            }
        }

        /// <summary>
        /// Sends one collect event per stolen resource with a non-zero amount, then a "pve.victory"
        /// or "pve.lost" event. If the user retreated, it also sends "pve.retreat" reusing the same
        /// parameter block.
        /// </summary>
        private void RecordAnalytics(BattleDirector director)
        {
            string eventName = director.AttackerWon ? "pve.victory" : "pve.lost";
            foreach (Resource stolenResource in director.StolenResources.GetList())
            {
                int resAmount = stolenResource.amount;
                if (resAmount == 0)
                {
                    continue;
                }

                string event_name = "ig.collect";
                Dictionary<string, string> event_params = new Dictionary<string, string>();
                event_params.Add("pv_node", campaignNode.NodeTemplate.id);
                event_params.Add("ig_item_currency_type", stolenResource.type.ToString());
                event_params.Add("ig_item_quantity", resAmount.ToString());
                event_params.Add("ig_item_group", "battle");
                Analytics.TrackEvent(event_name, event_params);
            }

            Dictionary<string, string> parametersBlock = new Dictionary<string, string>();
            parametersBlock.Add("pv_node", campaignNode.NodeTemplate.id);
            // The duration is sent as the float's default text, unlike the PvP save, which
            // truncates it to an int.
            parametersBlock.Add("pv_battle_duration", director.TimeSinceStart.ToString());
            parametersBlock.Add("pv_damage", director.DestructionDone.ToString());
            parametersBlock.Add("pv_defender_hq_level", world.DefensiveOwner.CastleLevel.ToString());
            parametersBlock.Add("ig_item_group", "battle");
            // Battle stats
            parametersBlock.Add("pv_max_squad_power", director.MaxSquadPower.ToString());
            parametersBlock.Add("pv_selected_squad_power", director.SelectedSquadPower.ToString());
            Analytics.TrackEvent(eventName, parametersBlock);
            if (director.UserRetreated)
            {
                // A retreat sends this event in addition to the victory or loss event, with
                // identical parameters.
                Analytics.TrackEvent("pve.retreat", parametersBlock);
            }
        }

        internal override void HandleResponse(WolfServiceResp resp)
        {
            base.HandleResponse(resp);
            BattleDirector director = world.FindComponent<BattleDirector>();
            director.SaveState = BattleSaveState.Saved;
        }

    }
}
