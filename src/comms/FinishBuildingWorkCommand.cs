/*
 * Finishes a building's construction, upgrade or removal. Enqueue refuses buildings that are null,
 * not owned by the current profile, or have no work in progress. Execute builds the request,
 * applies any upgrade rewards to the local profile and records the XP for display. It then queues
 * DoPostExecute, which finishes the work locally and sends analytics. Static helpers send
 * tutorial-progress events and show the upgrade dialog after a short transition.
 */
using System.Collections;
using UnityEngine;
using com.torvinex.wolf;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using System.Collections.Generic;

namespace comms
{
	public class FinishBuildingWorkCommand : BaseFinishBuildingCommand
	{
		private BuildingTemplate upgradeTarget;

		public FinishBuildingWorkCommand() {}
		public FinishBuildingWorkCommand(EntityBuilding building)
		{
			this.building = building;
		}

		public override bool Enqueue()
		{
			// Each false return means nothing is queued, and the caller can tell the request was
			// skipped.
			if (building == null)
				return false;

			if (UserProfile.Current != building.Owner.PlayerInfo.Profile)
				return false;

			if (!building.WorkInProgress)
			{
				Logger.Warn("Building has no work in progress: " + building + " Cancelling PayToSkipBuildingWorkCommand.");
				return false;
			}

			Session.Instance.Network.Enqueue(this);
			return true;
		}

		protected override void Execute(WolfServiceReq req)
		{
			// PreStateChange is called before any reward or building change so quests see the
			// state from before the finish.
			Session.Instance.Quests.PreStateChange();

			// A building being removed has no upgrade target; the request then sends a null
			// template id, and the analytics report it as "removeObstacle".
			upgradeTarget = building.BeingRemoved ? null : building.UpgradeTarget;

			req.finishBuilding = new ReqFinishBuilding();
			req.finishBuilding.buildingId = building.Entity.Id;
			req.finishBuilding.upgradeTargetTemplateId = (upgradeTarget == null) ? null : upgradeTarget.id;

			int xpgiven = 0;
			if (upgradeTarget != null && upgradeTarget.upgradeRewards.Length > 0)
			{
				// Rewards are queued for display without being claimable, because they are applied
				// directly to the profile in the loop below.
				RewardDialog.EnqueueNoClaim(upgradeTarget.upgradeRewards, upgradeTarget.id, RewardSourceType.SrcBuildingUpgrade, false); // Stops this reward being claimed
				foreach (var r in upgradeTarget.upgradeRewards)
				{
					ArrayUtils.AddToArray(ref req.finishBuilding.rewards, r);
					Session.Instance.Profile.Records.ApplyReward(r,Session.Instance.Profile.Inventory);
					if(r is PlayerXPReward)
					{
						// XP is summed over every PlayerXPReward; for example, rewards of 50 and
						// 20 XP give xpgiven = 70, and a removal gives 0.
						xpgiven += ((PlayerXPReward)r).xp;
					}
				}
			}
			// Queue this up for displaying as a part of + x xp at a rooftop world roll up level x.
			// Must be done after reward is applied.
			UserProfile up = Session.Instance.Profile;
			if(up != null && up.Resources != null)
			{
				up.Resources.RecordEarnedXpForDisplay(xpgiven, building);
			}

			// Queue this up to be called from coroutinecleaner, ie after all rewards are granted
			QueuePostExecute();
		}

		protected override void DoPostExecute()
		{
			// The work is finished locally only here, after all rewards are granted, and the
			// context and reminders are invalidated afterwards so they pick up the new building
			// state.
			building.FinishWork();
			Session.Instance.Context.InvalidateContext();
			Session.Instance.Reminders.Invalidate();

			// analytics
			Analytics.TrackEvent("ig.complete", new Dictionary<string, string> {
				{ "ig_item", ConfigUtils.GetId(building.Entity.Template) },
				{ "ig_item_quantity", "1" },
				{ "ig_item_group", upgradeTarget == null ? "removeObstacle" : "building" }
			});
			AuxilliaryTrackEvents(upgradeTarget);
		}

		public static void AuxilliaryTrackEvents(BuildingTemplate upgradeTarget)
		{
			// Some extra analytics to survey progress playing through the tutorial
			if (upgradeTarget != null  &&
				EntityConfigUtils.GetBuildingType(upgradeTarget) == BuildingType.Castle  &&
				upgradeTarget.level <= 6
				)
			{
				// Only castle upgrades of level 6 or below are tracked; a level 3 castle sends
				// "HeadquarterLevel3".
				Analytics.TrackFBEvent("HeadquarterLevel" + upgradeTarget.level.ToString(),null,null);
			}
		}

		public static Coroutine StartPostFinishUpgradeSequence(EntityBuilding building)
		{
			// Without a session nothing is started and null is returned, so callers must allow for
			// a null Coroutine.
			if(Session.Exists)
			{
				return Session.Instance.StartCoroutine(PostFinishUpgradeTask(building));
			}
			return null;
		}

		private static IEnumerator PostFinishUpgradeTask(EntityBuilding building)
		{
			Transition.Lock transition = Transition.Show( TransitionType.QuickLoad );
			// The quick-load transition is shown for a quarter of a second before the dialog
			// opens.
			yield return new WaitForSeconds(0.25f);
			transition.Release();

			// Check for replacement, always use latest replacement
			if(building.ReplacedBy != null)
			{
				// Only one replacement step is followed: a building replaced twice shows its first
				// replacement.
				building = building.ReplacedBy.Building;
			}
			UpgradedBuildingDialog.ShowForBuilding(building);
		}
	}
}
