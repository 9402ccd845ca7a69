/*
 * Levels the player up. The factory queues the command only when both levels exist, both are at
 * least 1, and the new level is above the profile's current level. Execute first calls
 * Quests.PreStateChange, then spends the level's XP cost. It then builds the PlayerLevelUp
 * request, queues the level-up dialog, and adds and applies each reward. Last, it sets the new
 * level on the profile, fires analytics and invalidates reminders.
 */
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;

namespace comms
{
    public class UpdatePlayerLevelCommand : WolfServiceCommand
    {
        public PlayerLevel currentPlayerLevel;
        public PlayerLevel newPlayerLevel;

        public static void CreateAndEnqueue(PlayerLevel currentPlayerLevel, PlayerLevel newPlayerLevel)
        {
            if (currentPlayerLevel == null || currentPlayerLevel.level < 1)
            {
                Logger.Warn("Current player level is null or less that 1 - Cancelling UpdatePlayerLevelCommand.");
                return;
            }

            // The check uses the profile's own level, not currentPlayerLevel. With the profile at
            // level 5, a new level of 5 is cancelled and a new level of 6 is queued.
            if (newPlayerLevel == null || newPlayerLevel.level < 1 || Session.Instance.Profile.Info.GetLevel() >= newPlayerLevel.level)
            {
                Logger.Warn("New player level is null, less that 1, or less than equal to our current level - Cancelling UpdatePlayerLevelCommand.");
                return;
            }

            UpdatePlayerLevelCommand command = new UpdatePlayerLevelCommand { currentPlayerLevel = currentPlayerLevel, newPlayerLevel = newPlayerLevel };
            Session.Instance.Network.Enqueue(command);
        }

        protected override void Execute(com.torvinex.wolf.commands.WolfServiceReq req)
        {
            // Runs before any XP, reward or level change below touches the profile.
            Session.Instance.Quests.PreStateChange();

            UserProfile profile = Session.Instance.Profile;
            // Spends exactly the new level's xpRequired of PlayerXp.
            profile.Resources.Spend(ResourceType.PlayerXp, newPlayerLevel.xpRequired);

            req.playerLevelUp = new ReqPlayerLevelUp
            {
                levelBefore = currentPlayerLevel.level,
                levelAfter = newPlayerLevel.level
            };

            req.type = com.torvinex.wolf.commands.ReqRepType.PlayerLevelUp;

            // The dialog is queued rather than shown here, and the lambda reads this command's two
            // level fields when it runs.
            Session.Instance.Queues.QueuePlayerXP(() =>
            {
                PlayerLevelIncreasedDialog.ShowLevelIncrease(currentPlayerLevel, newPlayerLevel);
            });

            // Each reward goes both into the request, in list order, and into the local records
            // together with the inventory.
            foreach (BaseReward r in newPlayerLevel.levelupRewards)
            {
                ArrayUtils.AddToArray(ref req.playerLevelUp.rewards, r);
                Session.Instance.Profile.Records.ApplyReward(r, Session.Instance.Profile.Inventory);
            }

            // The level is set only after XP and rewards are applied.
            profile.Info.SetPlayerLevel(newPlayerLevel);
            Analytics.TrackEvent("player.levelup");

            // Facebook Analytics Event
            Analytics.TrackFBEvent("PlayerLevel" + newPlayerLevel.level);

            Session.Instance.Reminders.Invalidate();
        }
    }
}
