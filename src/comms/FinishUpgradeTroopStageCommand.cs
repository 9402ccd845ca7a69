/*
 * Finishes one stage of a troop upgrade. StartSequence resolves the target template, queues the
 * request and queues a canvas callback that shows the completion dialog. Execute sends the finish
 * time, applies the upgrade rewards locally and advances the profile's troop level. It records the
 * troop id read both before and after that change.
 */
using JsonFx.Json;
using com.torvinex.wolf;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

namespace comms
{
	public class FinishUpgradeTroopStageCommand : WolfServiceCommand
	{
		private TroopLevelTO troopLevel;
		private long timeStamp;
		private TroopTemplate targetUpgrade;

		public static void StartSequence( TroopLevelTO troopLevel, long timeStamp )
		{
			var targetUpgrade = TroopUtils.GetTargetTemplate( troopLevel );
			// With no target template, nothing is queued and no dialog is shown.
			if( targetUpgrade == null )
			{
				// Not expected, troop upgrades are stages, if it exists next one, but doesn't exist isn't a stage...
				return;
			}

			WolfNetwork network = Session.Instance.Network;
			FinishUpgradeTroopStageCommand cmd = new FinishUpgradeTroopStageCommand();
			cmd.troopLevel = troopLevel;
			cmd.targetUpgrade = targetUpgrade;
			cmd.timeStamp = timeStamp;
			network.Enqueue( cmd );
			// The dialog is queued on the canvas rather than shown at once; the ResearchLab client
			// flag picks between the new completion dialog and the older one.
			Session.Instance.Queues.QueueCanvas(delegate(CanvasHud a)
				{
					// Temporary flag to jump straight to the new dialog
					if (ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.ResearchLab))
					{
						UpgradeTroopCompleteDialog.Show( targetUpgrade, true );
					}
					else
					{
						UpgradedTroopDialog.ShowForTroop( targetUpgrade );
					}
				});
		}

		protected override void Execute( WolfServiceReq req )
		{
			UserProfile profile = Session.Instance.Profile;
			req.finishTroopStage = new ReqFinishTroopStage();
			req.finishTroopStage.finishTimestamp = timeStamp;
			req.finishTroopStage.troopIdBefore = troopLevel.troopId;
			if( targetUpgrade != null && targetUpgrade.upgradeRewards.Length > 0 )
			{
				// Each reward is both sent to the server and applied to the local profile at once,
				// and the rewards are then queued for display without being claimable.
				foreach( BaseReward reward in targetUpgrade.upgradeRewards )
				{
					ArrayUtils.AddToArray( ref req.finishTroopStage.rewards, reward );
					Session.Instance.Profile.Records.ApplyReward( reward, Session.Instance.Profile.Inventory );
				}
				RewardDialog.EnqueueNoClaim(targetUpgrade.upgradeRewards, targetUpgrade.id, RewardSourceType.SrcTroopUpgrade, false); // Stops this reward being claimed
			}
			// troopIdBefore must be read above this call and troopIdAfter below it, since the
			// request reports the troop id read at each point.
			profile.Troops.ApplyFinishUpgradeTroopStage( troopLevel );
			req.finishTroopStage.troopIdAfter = troopLevel.troopId;
			Session.Instance.Reminders.Invalidate();
		}
	}
}
