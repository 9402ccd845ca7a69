/*
 * Records a server reward notification and then claims or shows the reward. OnAdded skips reward
 * ids already recorded, stores new rewards and passes unclaimed ones to a static, replaceable
 * handler. The default handler counts event points and then either claims silently or queues a
 * reward dialog.
 */
using UnityEngine;

using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

public class RewardNotification : NotificationBase {
	public delegate bool RewardHandlerDelegate(RewardTO reward);
	/// <summary>
	/// Shared by every instance; while null, only the default handler runs.
	/// </summary>
	static private RewardHandlerDelegate rewardHandler;

	private RewardTO reward;

	public RewardNotification() {
	}

	public override void PopulateFromTo(NotificationTO notificationTo) {
		base.PopulateFromTo(notificationTo);

		this.reward = notificationTo.reward;
	}

	public override void OnAdded(NotificationPeriod period) {
		base.OnAdded(period);

		// if a reward has already been recorded, we skip this instance of the reward notification
		if (Profile.Records.RecentRewards.Exists(to => to.id == reward.id)) {
			return;
		}

		// Add Reward to the list of recently received rewards.
		Profile.Records.RecentRewards.Add(reward);

		// Claimed rewards are still recorded but not handled.
		if (reward.claimed == false) {
			HandleReward(reward);
		}
	}

	private void HandleReward(RewardTO reward) {
		// A custom handler that returns false falls back to the default, so the reward is handled
		// either way; after ResetRewardHandler the default runs once and returns true.
		if(rewardHandler == null || rewardHandler(reward) == false) {
			DefaultRewardHandler(reward);
		}
	}

	private static bool DefaultRewardHandler(RewardTO reward) {
		EventPointCount(reward);

		if (ShouldClaimSilently(reward.rewardTemplate)) {
			Logger.DebugCh("reward", "Claiming " + reward.id + " silently.");
			comms.ClaimRewardCommand.CreateAndEnqueue(Session.Instance.Profile, reward);
		} else {
			RewardDialog.Enqueue(reward);
		}

		return true; // we handled it
	}

	private static void EventPointCount(RewardTO reward) {
    	if(reward != null
            && reward.rewardTemplate != null
            && reward.rewardTemplate.sourceType == RewardSourceType.PointsEvent
			&& Session.HasProfile
			&& Session.Instance.Profile != null 
			&& Session.Instance.Profile.EventPointsRewards != null) {

			// Adds one to the profile's count for this reward id, only for points-event rewards
			// when the profile and its event rewards exist.
			Session.Instance.Profile.EventPointsRewards.AddReward(reward.id, 1);
		}
	}
	
	public static void OverrideRewardHandler (RewardHandlerDelegate handler) {
		rewardHandler = handler;
	}
	
	public static void ResetRewardHandler () {
		rewardHandler = DefaultRewardHandler;
	}

	/// <summary>
	/// League level, troop donation and supply drop rewards are claimed without a dialog; a null
	/// template never is.
	/// </summary>
	private static bool ShouldClaimSilently (BaseReward rewardTemplate) {
		return rewardTemplate != null &&
			(rewardTemplate is LeagueLevelReward ||
			rewardTemplate.sourceType == RewardSourceType.TroopDonation ||
			ConfigUtils.IsFromSupplyDrop(rewardTemplate));
	}
}
