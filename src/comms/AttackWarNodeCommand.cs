/*
 * Starts an attack on a war node. StartCoroutine builds a command bound to the node and runs the
 * inherited GetAndFightCoroutine on the session. The overrides fill in the war-specific parts of
 * the attack-player flow. Execute notes the attack start on an in-progress war stage and puts the
 * node id into the request, and PrepareWorldSetup configures the battle world and queues the
 * battle stone payment. GetPlayerToAttack reads the opponent from the response and keeps any
 * non-OK status in respStatus, so that OnFailed can build a matching message.
 */
using UnityEngine;
using System;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using JsonFx.Json;

namespace comms {
    internal class AttackWarNodeCommand : AttackPlayerCommand {
        public AttackWarNodeCommand() { }
        
        private WarNodeTO node;
        /// <summary>
        /// Set only when the response carries a non-OK status; OnFailed builds its message key from
        /// it.
        /// </summary>
        private RespAttackContestNode.AttackContestNodeStatus respStatus;
        
        private static System.Action<SABaseDialog> bak;
        
        public static Coroutine StartCoroutine(WarNodeTO node) {
            AttackWarNodeCommand cmd = new AttackWarNodeCommand();
            cmd.node = node;
            return Session.Instance.StartCoroutine(cmd.GetAndFightCoroutine());
        }

        protected override void Execute(WolfServiceReq req) {
            // Only an in-progress war stage is told about the attack start, but the request is
            // built in every case.
            if (Session.Instance.Contests.War is WarStageInProgress) {
                Session.Instance.Contests.War.OnPlayerStartAttackNode(Session.Instance.Profile, node.nodeId);
            }

		    req.attackContestNode = new ReqAttackContestNode {
                contestNodeId = node.nodeId
            };
        }

        protected override void PrepareWorldSetup(PVPWorldSetup setup) {
            SetupWorldSetupForWar(setup, node);
            DoPayForBattle(setup);
        }

	    private static void DoPayForBattle(PVPWorldSetup setup) {
	        GameConfig config = Config.Shared;
		    
		    // Missing feature flags count as battle stones enabled, so payment is queued unless
		    // the flag is present and false. A missing league level config still queues the
		    // payment, with a null cost.
		    if (config.featureFlags == null || config.featureFlags.battleStones) {
			    Alliance alliance = Session.Instance.MyAlliance;
			    LeagueLevelConfig leagueLevelConfig = alliance.Info.GetLeagueLevelConfig();
			    Resource battleStoneCost = leagueLevelConfig == null ? null : leagueLevelConfig.battleCost;
			    PayForBattleCommand.EnqueueForWarNode(setup.battleId, battleStoneCost);
		    }
	    }
        
        protected override PlayerToAttackTO GetPlayerToAttack(WolfServiceResult result) {
            var resp = result.Response;
            // A non-OK status returns null and keeps the status. A missing response or section
            // also returns null but leaves respStatus unchanged.
            if (resp != null && resp.attackContestNode != null && resp.attackContestNode.status != RespAttackContestNode.AttackContestNodeStatus.OK) {
                respStatus = resp.attackContestNode.status;
                return null;
            }

            return resp == null || resp.attackContestNode == null ? null : resp.attackContestNode.playerToAttack;
        }

        protected override void OnFailed(WolfServiceResult result) {
            // The body key is the prefix plus the lowercased name of respStatus. Closing the
            // dialog sends the player to the home world.
            var dialog = BasicDialog.Show(new BasicDialog.DialogData("title-headline-2") {
                Title = Lang.Tran("attackcontestnode-fail-title", "Could not attack player"),
                Headline = Lang.Tran("attackcontestnode-fail-headline", "Sorry!"),
                Body = Lang.Tran("attackcontestnode-fail-" + respStatus.ToString().ToLower(), "The war has ended"),
            });

            dialog.Closed += dlg => { Session.Instance.Scenes.GoToHomeWorld(null); };
        }

        protected override Resource BattleStoneCost() {
            Alliance alliance = Session.Instance.MyAlliance;
            LeagueLevelConfig leagueLevelConfig = alliance.Info.GetLeagueLevelConfig();
            return leagueLevelConfig == null ? null : leagueLevelConfig.battleCost;
        }

        protected override int RecommendedPower() {
            return 0;
        }

        protected override string GetBattleZoneId() {
            return "NA";
        }
        
    }
}
