/*
 * Routes the post-battle flow for a finished world. Show sends point-event battles to the
 * totaliser screen or the normal screen, and queues the event dialog when appropriate.
 * GetReplaySetup builds a replay of the recorded battle whose cancel handler returns to this flow.
 * ShowPostBattleXpSequenceOrGoHome either shows the XP dialog or ends the primary world's session.
 */
using System;
using System.Collections.Generic;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

public static class PostBattleManager
{
    public static void Show(TileWorld world)
    {
        if (world != null)
        {
            BattleDirector director = world.FindComponent<BattleDirector>();
            if (director != null)
            {
                // The totaliser path needs a point-event battle, points events enabled and a
                // currently visible event; any other battle gets the normal screen.
                if(director.Setup.GetBattleType() == BattleType.BTPointEvent &&
                  LiveConfigHandle.PointsEventsEnabled && 
                  Config.LiveHandle.GetCurrentVisiblePointsEvent() != null)
                {
                    ShouldQueuePointsEventDialog(director);

                    int eventPoints = director.GetEventPointsOrPotentialEventPoints(true);
                    // The maxed check uses profile points minus this battle's points, so it
                    // reflects the totaliser as it stood before the battle.
                    if (LiveConfigUtils.IsTotaliserMaxedWithPoints(Config.LiveHandle.GetCurrentVisiblePointsEvent(),
                       Session.Instance.Profile.EventPoints.eventPoints - eventPoints))
                    {
                        // if maxed out, show the normal post battle screen
                        PostBattleScreen.Show(world);
                    }
                    else
                    {
                        // if not maxed out, show the totaliser screen
                        PostEventBattleScreen.Show(world);  
                    }
                }
                else
                {
                    PostBattleScreen.Show(world);        
                }
            }

        }
    }

	public static ReplayWorldSetup GetReplaySetup(TileWorld world)
	{
		// Returns null when the world has no InputRecorder. Otherwise defender troop levels are
		// included only if the defender, its profile and its troops all exist.
		var inputRecorder = world.FindComponent<InputRecorder>();
		if(inputRecorder != null) {
			var result = new BattleResultTO();
			inputRecorder.PopulateToTO(result);
			
			TroopLevelsTO defenderTroopLevels = null;
			if(world.Setup.Defender != null && world.Setup.Defender.Profile != null && world.Setup.Defender.Profile.Troops != null) {
				defenderTroopLevels = world.Setup.Defender.Profile.Troops.PopulateToTroopTO();
			}

			var setup = new ReplayWorldSetup(world.Setup.Layout, result, defenderTroopLevels);
			
			if(world.Setup is ReplayWorldSetup) {
				(world.Setup as ReplayWorldSetup).CopyTo(setup);
			}
			else {
                // A fresh replay carries over a PvP setup's battle type and is marked for
                // immediate replay.
                if (world.Setup is PVPWorldSetup)
                {
                    setup.battleType = (world.Setup as PVPWorldSetup).battleType;
                }
                
                setup.ImmediateReplay = true;

				var finalWorld = world;
				// Cancelling the replay makes this world primary again. An attacker whose battle
				// gave XP returns to the XP dialog; anyone else gets the post-battle routing in
				// Show.
				setup.CancelledReplayOverride = () => {
					var director = world.FindComponent<BattleDirector>();
					TileWorld.Primary = world;
					if(director != null && director.UserOnAttack && TileWorldUtils.BattleGaveXP(world)) {
						PostBattleXPDialog.Show(finalWorld);
					}
					else {
						Show(finalWorld);
					}
				};
			}

			return setup;
		}
		return null;
	}

	public static void ShowPostBattleXpSequenceOrGoHome(TileWorld world)
	{
		var director = world.FindComponent<BattleDirector>();
		if(director != null && director.UserOnAttack && world.Setup.IsOriginalBattleOrReplay() && TileWorldUtils.BattleGaveXP(world)) {
			// if it's an original or replay battle that gave xp, show the xp dialog
			PostBattleXPDialog.Show(world);
		}
		else {
			// This ends the session of TileWorld.Primary, not necessarily the world passed in.
			TileWorld.Primary.WorldSession.OnEndOfSession();
		}
	}

    public static void ShouldQueuePointsEventDialog(BattleDirector director)
    {
        UserEventPoints eventPoints = null;
        // Without profile event points no dialog is queued.
        if(Session.HasProfile && Session.Instance.Profile.EventPoints != null)
        {
            eventPoints = Session.Instance.Profile.EventPoints;
        }
        else
        {
            return;
        }

        if (director.UserWon)
        {
            int currentPoints = eventPoints.TotaliserEventPointsToDisplay;
            int eventPointsGained = director.GetEventPointsOrPotentialEventPoints(true);

            // Subtracting this battle's points gives the pre-battle total used for the reward
            // lookup.
            int totaliserEventPointsAfterBattle = currentPoints - eventPointsGained; //Do not care amount removed from prestiging as already accounted for prior points

            com.torvinex.wolf.liveconfig.TotaliserReward previousReward;
            com.torvinex.wolf.liveconfig.TotaliserReward nextReward;
            int pointsOffset = eventPoints.GetAmountToRemoveFromEventPoints(eventPoints.prestigeLevel);

            Config.LiveHandle.FindPreviousAndCurrentRewards(totaliserEventPointsAfterBattle - pointsOffset, out previousReward, out nextReward);

            // Check if winning put the total points above the last reward threshhold
            if (previousReward != null && nextReward != null)
            {                
                int pointsRequiredToClaimNextPrize = nextReward.eventPointsRequired + pointsOffset;

                // A win that pushed the points strictly past the next threshold skips the dialog.
                // Example: 1100 now, 200 gained, offset 0, next at 1000: 1100 > 1000, so nothing
                // is queued; at exactly 1000 it would be.
                if (currentPoints > pointsRequiredToClaimNextPrize)
                {
                    return;
                }
            }
        }

        // show post battle screen at earliest opportuniy
        Session.Instance.Queues.QueueCanvas((hud) =>
        {
            PointsEventCanvasButton.ShowEventDialog(Config.LiveHandle.GetCurrentVisiblePointsEvent());
        }, "ShowEventDialog", SessionCallbackQueues.CanvasPriority.Standard);
    }
}
