/*
 * Base for commands that find an opponent and start a PvP battle. GetAndFightCoroutine drives the
 * flow as a coroutine: troop selection, a two-second guard against repeated searches, starting the
 * server request and paying the stone cost. It then shows a transition while waiting, builds a
 * PVPWorldSetup from the reply and loads it, or falls back to OnFailed or OnFailedDueToOffline.
 * Subclasses supply the cost, recommended power, zone id, reply parsing, setup preparation and
 * failure handling. Static helpers build a local debug battle or rebuild one from a saved reply,
 * replaying recorded inputs to catch up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace comms
{
	internal abstract class AttackPlayerCommand : WolfServiceCommand
    {
        /// <summary>
        /// Static, so the two-second guard below is shared by every attack command, not kept per
        /// instance.
        /// </summary>
        private static float lastSearchTime;

        protected AttackPlayerCommand()
		{
		}

        /// <summary>
        /// Each yield return null waits one frame, so this must run as a coroutine. The request is
        /// started before the stone cost is paid, so the search and the payment proceed side by
        /// side.
        /// </summary>
        protected IEnumerator GetAndFightCoroutine()
		{
            // Overriding sets the number of troops available for battle. 
            BattleSetupTroopSelector selector = BattleSetupTroopSelector.Show(null, null, BattleStoneCost(), RecommendedPower(), this);

            if (selector != null)
            {
                // Polls each frame until the screen closes; an unconfirmed close ends the flow
                // before any request is made.
                while (selector != null && !selector.IsClosed)
                {
                    yield return null;
                }

                if (!selector.Confirmed)
                {
                    yield break;
                }
            }

            // Example: a search at Time.time 10.0 blocks new ones until 12.0. lastSearchTime
            // starts at 0, so the first search is not blocked. This check comes after the
            // selection screen, so a blocked attempt has already shown it.
            if (lastSearchTime > 0f && Time.time - lastSearchTime < 2f)
			{
                Logger.WarnCh(LogChannels.UI, "Ignored FindPlayerToAttackPvPCommand.StartCoroutine because it was too soon.");
				yield break;
			}

			lastSearchTime = Time.time;
			WolfServiceResult result = new WolfServiceResult ();

			// The request runs as its own coroutine and reports into result; this method only
			// polls result.Finished and result.Offline below.
			Session.Instance.StartCoroutine(Execute(result));

            com.torvinex.wolf.config.Resource battleCost = BattleStoneCost();
            BattleStoneUsedDialog stoneDialog = null;

            // Only a positive cost goes through Requirements; a null or zero cost skips both
            // payment and the stone dialog.
            if (battleCost != null && battleCost.amount > 0)
            {
                // resp starts as DontCare and only the callback changes it; the loop below waits
                // frames until the callback has run, whether it ran at once or later.
                BooleanOrDontCare resp = BooleanOrDontCare.DontCare;
                Action<RequirementActionResult> requirementCb = (requirementResult) =>
                {
                    if (requirementResult.Success)
                    {
                        Sound.PostEvent("button_battle");
                        resp = BooleanOrDontCare.True;
                    }
                    else
                    {
                        resp = BooleanOrDontCare.False;
                    }
                };
                Requirements.Act(battleCost, requirementCb);

                while (resp == BooleanOrDontCare.DontCare)
                {
                    yield return null;
                }

                // A failed requirement ends the flow here, before any transition or battle.
                if (resp == BooleanOrDontCare.False)
                {
                    yield break;
                }

                // Waits for the stone dialog to finish before the battle transition is shown.
                stoneDialog = BattleStoneUsedDialog.Show();
                while (stoneDialog && !stoneDialog.HasFinished)
                {
                    yield return null;
                }
            }

            Transition.Lock transition = Transition.Show(TransitionType.Battle);

            PreBattleScreen.Show(null);

            float waitedSeconds = 0f;
			// After three seconds of waiting, the loading text appears and progress cycles every
			// three seconds: at 4.5 s waited, (4.5 - 3) % 3 / 3 gives 0.5; at 6 s it wraps back to
			// 0.
			while (!result.Finished && !result.Offline)
			{
                waitedSeconds += Time.deltaTime;
                if (waitedSeconds > 3f)
                {
                    Transition.SetText(Lang.Tran("loading-findbattle", "Looking for players..."));
                    Transition.SetProgress((waitedSeconds - 3f) % 3f / 3f);
                }

				yield return null;
			}

            Transition.SetProgress(-1);
            Transition.SetText(string.Empty);

            BattleWorldSetup setup = null;
            if (!result.Offline)
            {
                // A finished reply can still yield no opponent; setup then stays null and the
                // failure branch below calls OnFailed.
                PlayerToAttackTO battle = GetPlayerToAttack(result);
                if (battle != null)
                {
                    Logger.LogCh(LogChannels.Comms, "AttackPlayerCommand - " + result.Response.status);
                    // set up data and scenes
                    var myProfile = Session.Instance.Profile;
                    var pvpSetup = PVPWorldSetup.Create(battle);

                    setup = pvpSetup;

                    // Runs before the analytics block and the scene load, so subclass changes to
                    // the setup are in place when the setup is loaded.
                    PrepareWorldSetup(pvpSetup);

                        // analytics track
                        var defender = pvpSetup.Defender;
                        // The defender's alliance id is sent as null when the defender has no
                        // alliance.
                        var battleParameters = new Dictionary<string, string>
                        {
                            { "transaction_id", battle.battleId },
                            { "pv_node", myProfile.Records.BattleStreak.ToString() },
                            { "pv_battlezone", GetBattleZoneId() },
                            { "pv_defender_id", defender.Clide },
                            { "defender_troops", Analytics.GetDefenderTroopsStringFromPlayerTO(battle.player) },
                            { "pv_defender_alliance_id", defender.Alliance==null?null:defender.Alliance.Id },
                            { "ig_currency_type_spend", ResourceType.Stones.ToString() },
                            { "ig_currency_quantity_spend", Config.Shared.battleConfig.battleCost.amount.ToString() },
                            { "ig_item_group", "battle" }
                        };
                        
                        battleParameters["pv_max_squad_power"] = myProfile.Troops.GetMaxSquadPower().ToString();
                        battleParameters["pv_selected_squad_power"] = myProfile.Squads.GetCurrentSquadPower().ToString();

                        Analytics.AddPointsEventParameters(battleParameters, pvpSetup);
                        
                        Analytics.TrackEvent("pvp.start", battleParameters);
                    
                }
            }
            else if (DeviceSettings.MockedComms)
            {
                // Only when offline with DeviceSettings.MockedComms set, a local debug battle
                // against the player's own profile replaces the server opponent.
                setup = CreateDebugBattleSetup(Session.Instance.Profile, true);
                PrepareWorldSetup(setup as PVPWorldSetup);
            }

			while (Transition.State == TranstionState.FadingIn) 
            {
                yield return null;
            }

			if (setup != null)
			{
				// On success, the transition lock is released only after the yielded scene load
				// has run.
				yield return Session.Instance.Scenes.GoToWorldSetup(setup);
			}
			else
			{
                // With no setup, a stone dialog that is still open is closed before the failure
                // handler runs.
                if (stoneDialog != null)
                {
                    stoneDialog.Close();
                }

                if (result.Offline)
                {
                    OnFailedDueToOffline();
                }
                else
                {
                    OnFailed(result);
                }
			}

			// Reached on both the success and failure paths; the earlier yield breaks return
			// before the transition is taken, so they have no lock to release.
			transition.Release();
		}

        protected abstract com.torvinex.wolf.config.Resource BattleStoneCost();

        protected abstract int RecommendedPower();

        protected virtual void OnFailedDueToOffline()
        {
            OfflineUtils.ShowOfflineDialog();
        }

        /// <summary>
        /// Builds a battle without the server. Layout and loot come from the campaign level named
        /// by level, or by DeviceSettings.SavedVillageName when level is null. If no such level
        /// exists, the layout comes from the player's own world factory and the loot from the
        /// defender's resources. The current player is the attacker.
        /// </summary>
        public static BattleWorldSetup CreateDebugBattleSetup(PlayerProfile defenderProfile, bool pvp, string level = null)
        {
            var routine = Config.Shared.GetCampaignLevelById(level == null ? DeviceSettings.SavedVillageName : level);
            VillageLayout layout = routine == null ? Session.Instance.Profile.World.Factory.PopulateLayoutTO() : routine.layout;
            UserProfile myProfile = Session.Instance.Profile;

            if (String.IsNullOrEmpty(defenderProfile.Name))
            {
                defenderProfile.Name = NameGen.MakeName (false);
            }
            WorldPlayerInfo defender = new WorldPlayerInfo (WorldSetup.DEFENDER_IDX, defenderProfile);

            WorldPlayerInfo attacker = new WorldPlayerInfo(WorldSetup.ATTACKER_IDX, myProfile);
            if (string.IsNullOrEmpty (attacker.Name))
            {
                attacker.Name = Lang.Tran("myname-placeholder", "You");
            }

            var allPlayers = new List<WorldPlayerInfo> { defender, attacker };
			BattleWorldSetup setup = pvp ? new PVPWorldSetup(string.Empty, layout, 0, allPlayers, null) : new BattleWorldSetup (layout, allPlayers);

			if (setup.Shuttle != null)
			{
                setup.Shuttle.UpdateTroops(myProfile);
			}

			setup.CanUseDonatedTroops = true;
            myProfile.Squads.PopulateToBattleSetup(setup);

            setup.Defender.Clide = "FAKE FAKE";

            foreach (ResourceTemplate resourceType in Config.Shared.resourceTemplates)
            {
                int amount = 0;
                if (routine != null)
                {
                    // For a campaign level, each resource template's amount is the sum of the
                    // level's loot entries of that type; for example, entries of 100 and 50 give
                    // 150, and entries of other types add 0.
                    int GetRewardAmount(com.torvinex.wolf.config.Resource r)
                    {
                        if (r.type != resourceType.type) return 0;
                        return r.amount;
                    }

                    amount = routine.loot.Sum(GetRewardAmount);
                    Logger.InfoCh(LogChannels.TileWorld, "Loot (" + resourceType.type + ") in village: " + amount);
                }
                else
                {
                    amount = defenderProfile.Resources.Get(resourceType.type);
                }

                setup.Raidable = ResourceDistributionUtils.CreateDistributedRaidable(setup.Layout, resourceType.type, amount);
            }

            {
                if (routine != null)
                {
                    ArrayUtils.AddToArray(ref setup.Triggers, routine.triggers);
                }
            }

            return setup;
        }

        /// <summary>
        /// Rebuilds a battle from a saved reply. The zone comes from the event zone config for
        /// point-event battles and from the normal zone config otherwise. It stays null when the id
        /// is empty or no event zone matches, and PrepRewards then fills rewards from it.
        /// </summary>
        public static TileWorld RestorePreviousFindPlayerToAttack(PlayerToAttackTO replay)
        {
            PVPWorldSetup setup = PVPWorldSetup.Create(replay);
            setup.IsRestoredBattle = true;
            setup.BattleIntro = false;
            BattleZoneTemplate zone = null;

            if (!string.IsNullOrEmpty(replay.battleZoneId))
            {
                if (replay.battleType == BattleType.BTPointEvent)
                {
                    var eventZone = Config.Shared.GetEventBattleZoneConfigById(replay.battleZoneId);
                    if (eventZone != null)
                    {
                        zone = eventZone.battleZoneConfig;
                    }
                }
                else
                {
                    zone = Config.Shared.GetBattleZoneConfigById(replay.battleZoneId);
                }
            }


            PrepRewards(setup, zone);

            return CreateRestoredWorld(replay, setup);
        }

        /// <summary>
        /// War-node replays skip the zone lookup and PrepRewards; SetupWorldSetupForWar marks the
        /// setup as war for the node and gives it an empty rewards object.
        /// </summary>
        public static TileWorld RestorePreviousWarNodeAttack(PlayerToAttackTO replay, WarNodeTO node)
        {
            PVPWorldSetup setup = PVPWorldSetup.Create(replay);
            setup.IsRestoredBattle = true;
            setup.BattleIntro = false;
            SetupWorldSetupForWar(setup, node);

            return CreateRestoredWorld(replay, setup);
        }

        protected static void SetupWorldSetupForWar(PVPWorldSetup setup, WarNodeTO node)
        {
            setup.IsWar = true;
            setup.ContestNodeId = node.nodeId;
            var rewards = new BattleSetupRewards();
            setup.Rewards = rewards;
            setup.CanHaveUpgradingState = false;
        }

        /// <summary>
        /// With recorded inputs, the world starts ten ticks before the earliest input, or at tick 0
        /// if that input is at tick 10 or lower. It is then ticked with the fixed world step until
        /// it passes the last input tick or pauses. Example: inputs at ticks 25 and 90 start at
        /// tick 15 and run until the tick number passes 90. IsRestoring is set only during this
        /// catch-up.
        /// </summary>
        private static TileWorld CreateRestoredWorld(PlayerToAttackTO replay, PVPWorldSetup setup)
        {
            TileWorld world;
            if (replay.progress != null && replay.progress.inputs != null && replay.progress.inputs.Any())
            {
                setup.GetTroopsFromUser = false;
                world = new TileWorld(setup);
                world.BattleDirector.IsRestoring = true;

                ReplayInputProvider replayInputProvider = new ReplayInputProvider();

                replayInputProvider.PopulateFromTO(replay.progress.inputs);

                world.AddWithoutHelpers(replayInputProvider);

                var ticks = replay.progress.inputs.Select(i => i.tickNumber);
                var minTick = ticks.Min();
                world.TickNumber = minTick > 10 ? minTick - 10 : 0;
                var maxTick = ticks.Max();

                world.WorldSession.RecordInteractionLog("RESUMED {0}-{1}", world.TickNumber, maxTick);

                world.Paused = false;
                while (world.TickNumber <= maxTick && !world.Paused)
                {
                    world.Tick(Constants.WORLD_DELTA_TIME);
                }

                world.BattleDirector.IsRestoring = false;
            }
            else
            {
                world = new TileWorld(setup);
                world.WorldSession.RecordInteractionLog("RESUMED");
            }

            return world;
        }

        protected static void PrepRewards(PVPWorldSetup setup, BattleZoneTemplate zone)
        {
            setup.AdvancePvpBattleStage = true;
            setup.PopulatePvPBattleRewards(zone);
        }

        protected abstract string GetBattleZoneId();

        protected abstract void PrepareWorldSetup(PVPWorldSetup setup);

        protected abstract com.torvinex.wolf.commands.PlayerToAttackTO GetPlayerToAttack(WolfServiceResult result);

        protected abstract void OnFailed(WolfServiceResult result);
    }
}
