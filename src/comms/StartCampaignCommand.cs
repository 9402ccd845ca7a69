/*
 * Runs the pre-battle flow for a campaign node and then loads the battle; it can also rebuild a
 * campaign battle from saved server progress. StartCoroutine runs StartCampaignTask on the
 * Session, which may show the troop selector and waits for it to close. If the player does not
 * confirm, the task stops there; otherwise it waits for the battle stone dialog and calls
 * LoadCampaign. LoadCampaign queues a StartCampaignCommand, whose Execute marks the node started
 * and fills the start-battle request, then sends analytics and changes scene with a battle
 * transition. RestoreCampaign builds a TileWorld for the group's current node and, when recorded
 * inputs exist, replays them tick by tick.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using comms;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms {
    public class StartCampaignCommand : WolfServiceCommand {
        /// <summary>
        /// Profile switch that skips the troop selector entirely.
        /// </summary>
        private const string SWITCH_ID_NO_TROOP_SELECT = "tutorial-noTroopSelect";

        /// <summary>
        /// Set only by LoadCampaign before queueing; Execute reads its group and node templates.
        /// </summary>
        private PlayerCampaignNode campaignNode;

        public StartCampaignCommand() {
        }

        protected override void Execute(WolfServiceReq req) {
            campaignNode.Started = true;

            req.startCampaignBattle = new ReqStartCampaignBattle {
                campaignGroupId = campaignNode.Group.GroupTemplate.id,
                campaignNodeId = campaignNode.NodeTemplate.id
            };
        }

        public static Coroutine StartCoroutine(PlayerCampaignNode campaignNode) {
            return Session.Instance.StartCoroutine(StartCampaignTask(campaignNode));
        }

        /// <summary>
        /// Three cases decide the selector: the switch skips it, a level with a non-empty
        /// predefined troop list skips it, and otherwise it is shown. When it is skipped, selector
        /// stays null and the flow goes straight to the battle stone dialog.
        /// </summary>
        private static IEnumerator StartCampaignTask(PlayerCampaignNode campaignNode) {
            BattleSetupTroopSelector selector = null;
            if( Session.HasProfile && Session.Instance.Profile.Info.HasSwitch( SWITCH_ID_NO_TROOP_SELECT ) ) {
                selector = null;
            } else
            // bypass troop selection screen if level has a predefined troop list
            if (campaignNode != null && campaignNode.NodeTemplate != null && campaignNode.NodeTemplate.campaignLevel != null &&
                campaignNode.NodeTemplate.campaignLevel.troopList != null && campaignNode.NodeTemplate.campaignLevel.troopList.Length > 0)
            {
                // do nothing
            }
            else {
                int power = 0;

                if( campaignNode != null && campaignNode.NodeTemplate != null ) {
                    // power stays 0 when the node or its template is missing, and is passed to the
                    // selector as the recommended power.
                    power = campaignNode.NodeTemplate.difficultyPower;
                }

                Resource cost = null;

                // A battle cost is passed to the selector only when feature flags are absent or
                // battleStones is on; otherwise cost stays null.
                if( Config.Shared.featureFlags == null || Config.Shared.featureFlags.battleStones ) {
                    if( campaignNode != null && campaignNode.Group != null && campaignNode.Group.GroupTemplate != null ) {
                        cost = campaignNode.Group.GroupTemplate.battleCost;

                    }
                }

                selector = BattleSetupTroopSelector.Show( null, null, cost, recommendedPower:power );
            }

            if (selector != null) {
                // Polls once per frame until the selector reports that it is closed.
                while (selector != null && !selector.IsClosed) {
                    yield return null;
                }

                // Cancelling the selector ends the coroutine: no dialog is shown, no command is
                // queued and the scene does not change.
                if (!selector.Confirmed) {
                    yield break;
                }
            }

            BattleStoneUsedDialog dialog = BattleStoneUsedDialog.Show();

            // The wait ends when the dialog reports that it has finished, or at once when dialog
            // evaluates to false.
            while (dialog && !dialog.HasFinished) {
                yield return null;
            }

            LoadCampaign( campaignNode );
        }

        private static void LoadCampaign(PlayerCampaignNode campaignNode) {
            var cmd = new StartCampaignCommand();
            cmd.campaignNode = campaignNode;
            // Queued before the scene change; Execute sets Started and builds the request.
            Session.Instance.Network.Enqueue(cmd);

            // false here is the argument that RestoreCampaign fills from replay.paid.
            var campaignWorldSetup = new CampaignWorldSetup(campaignNode.NodeTemplate.campaignLevel, campaignNode, false);

            // Any exception while the event is built or sent is logged and skipped, so the
            // transition and scene change still happen.
            try {
                Analytics.TrackEvent("pve.start", new Dictionary<string, string> {
                    { "transaction_id", null },
                    { "pv_defender_id", campaignNode.NodeTemplate.id },
                    { "pv_defender_alliance_id", null },
                    { "ig_currency_type_spend",  ResourceType.Stones.ToString() },
                    { "ig_currency_quantity_spend", Config.Shared.battleConfig.battleCost.amount.ToString() },
                    { "ig_item_group", "battle" },
                    { "pv_node", campaignNode.NodeTemplate.id },
                    { "pv_max_squad_power", Session.Instance.Profile.Troops.GetMaxSquadPower().ToString()},
                    { "pv_selected_squad_power", Session.Instance.Profile.Squads.GetCurrentSquadPower().ToString()}
                });
            } catch( Exception ) {
                Logger.WarnCh("Error reporting PVE_START event");
            }

            var t = Transition.Show(TransitionType.Battle);
            Session.Instance.Scenes.GoToWorldSetup(campaignWorldSetup, transition: t);
        }

        public static TileWorld RestoreCampaign(PlayerToAttackTO replay) {
            CampaignGroup campaignGroup = Config.Shared.GetCampaignGroupById(replay.campaignGroupId);
            // Null when the player has no matching group, which makes the method return null.
            PlayerCampaignGroup playerCampaignGroup = Session.Instance.Profile.Campaign.FindGroup(campaignGroup, false);
            PlayerCampaignNode node = playerCampaignGroup == null ? null : playerCampaignGroup.GetCurrentNode();

            if (node != null) {
                var campaignWorldSetup = new CampaignWorldSetup(node.NodeTemplate.campaignLevel, node, replay.paid);

                campaignWorldSetup.IsRestoredBattle = true;
                campaignWorldSetup.BattleIntro = false;

                TileWorld world;
                // The replay path is taken only when there is at least one recorded input;
                // otherwise a fresh world is built and only the resume is logged.
                if (replay.progress != null && replay.progress.inputs != null && replay.progress.inputs.Any()) {
                    // Troops come from the replay, so the user is not asked to pick them.
                    campaignWorldSetup.GetTroopsFromUser = false;
                    world = new TileWorld( campaignWorldSetup ); // Do not Populate, we'll take it from replay.

                    // Prevent World setting up things that can't be replayed (such as time dependent helpers, eg. pilots)
                    world.BattleDirector.IsRestoring = true;

                    // Recorded inputs reach the world through a provider that is added without
                    // helpers.
                    ReplayInputProvider replayInputProvider = new ReplayInputProvider();
                    replayInputProvider.PopulateFromTO( replay.progress.inputs );
                    world.AddWithoutHelpers( replayInputProvider );

                    var forwardTicks = replay.progress.inputs.Select( i => i.tickNumber ); // All ticks
                    // Starts 10 ticks before the earliest input, and Math.Max keeps the uint from
                    // wrapping: an earliest tick of 25 gives 15, and an earliest tick of 4 gives
                    // max(10,4)-10 = 0.
                    world.TickNumber = Math.Max( 10u, forwardTicks.Min() ) - 10u; // Replay 10 ticks ahead of server, to reflect the initial buffer state.

                    uint lastTick = forwardTicks.Max();
                    world.WorldSession.RecordInteractionLog( "RESUMED {0}-{1}", world.TickNumber, lastTick );

                    world.Paused = false; // Resume if paused
                    // Ticks until the last recorded input tick has run, or stops early if the
                    // world pauses itself.
                    while (world.TickNumber <= lastTick && !world.Paused) {
                        world.Tick( Constants.WORLD_DELTA_TIME );
                    }

                    // Cleared once the fast-forward ends, so the flag covers only the replayed
                    // ticks.
                    world.BattleDirector.IsRestoring = false;
                }
                else {
                    world = new TileWorld( campaignWorldSetup );
                    world.WorldSession.RecordInteractionLog( "RESUMED" );
                }

                return world;
            }

            return null;
        }
    }
}
