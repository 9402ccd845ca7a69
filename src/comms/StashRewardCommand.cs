using com.torvinex.wolf.commands;

namespace comms
{
    /// <summary>
    /// Keeps a granted reward in the inventory for later instead of applying it.
    /// </summary>
    public class StashRewardCommand : WolfServiceCommand
    {
        private UserProfile profile;
        private RewardTO reward;

        /// <summary>
        /// The reward is marked claimed at once, so it is not stashed or claimed again.
        /// </summary>
        public static void CreateAndEnqueue(UserProfile profile, RewardTO reward)
        {
            reward.claimed = true;
            Session.Instance.Network.Enqueue(new StashRewardCommand { profile = profile, reward = reward });
        }

        protected override void Execute(WolfServiceReq req)
        {
            profile.Inventory.add(reward.rewardTemplate);
            req.stashReward = new ReqStashReward { rewardId = reward.id };
        }
    }
}
