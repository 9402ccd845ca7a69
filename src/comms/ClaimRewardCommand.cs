using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
    /// <summary>
    /// Claims a reward the server granted: it is applied to the profile when the request is built,
    /// and the request carries what applying it produced (a reward building's id and place).
    /// </summary>
    public class ClaimRewardCommand : WolfServiceCommand
    {
        private UserProfile profile;
        private RewardTO reward;

        /// <summary>
        /// The reward is marked claimed at once, so it is not claimed twice.
        /// </summary>
        public static void CreateAndEnqueue(UserProfile profile, RewardTO reward)
        {
            reward.claimed = true;
            Session.Instance.Network.Enqueue(new ClaimRewardCommand { profile = profile, reward = reward });
        }

        protected override void Execute(WolfServiceReq req)
        {
            UserRecords.RewardResults results = profile.Records.ApplyReward(reward.rewardTemplate, profile.Inventory);
            // A chest is not applied; it goes to the inventory, as tutorial gifts do.
            if (!results.applied && reward.rewardTemplate is ChestReward)
            {
                profile.Inventory.add(reward.rewardTemplate);
            }
            req.claimReward = new ReqClaimReward { rewardId = reward.id, data = results.PopulateToTO() };
        }
    }
}
