/*
 * Completes a quest. Execute reports the collection together with the quest's progress, marks the
 * quest completed at server time and awards the matching achievement. It then sends the quest id
 * and applies the rewards, queuing a reward dialog for the rewards that were applied.
 */
using System.Collections.Generic;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using UnityEngine;

namespace comms {
    public class CompleteQuestCommand : WolfServiceCommand {
        private QuestTemplate template;

        public CompleteQuestCommand() {
        }

        protected override void Execute(WolfServiceReq req) {
            UserProfile profile = Session.Instance.Profile;
            // Status and progress are read before the quest is added as completed, so analytics
            // get the progress at that moment.
            QuestStatus status = profile.Quests.GetQuestStatus(this.template);
            Analytics.TrackEvent("ig.quest.collect", new Dictionary<string, string>() {
                {"ig_item_group", Config.Shared.GetQuestById(this.template.id).upgradePath},
                {"ig_item", this.template.id},
                {"ig_progress", status.GetPercentageProgress().ToString()}
                });
            profile.Quests.AddCompletedQuest(new CompletedQuestTO {
				id = template.id,
				completedTime = ServerTime.Instance.GetCurrentTimeLong()
			});

            WolfSocial.AwardAchievement(template);

            req.completeQuest = new ReqCompleteQuest
            {
                questId = template.id
            };

            // Only rewards that ApplyReward reports as applied are shown; if none are applied, no
            // dialog is queued.
            List<BaseReward> rewardsToShow = new List<BaseReward>();

            foreach (BaseReward reward in template.rewards)
            {
                var rewardResults = Session.Instance.Profile.Records.ApplyReward(reward, Session.Instance.Profile.Inventory);
                if (rewardResults.applied)
                {
                    rewardsToShow.Add(reward);
                }
            }

            if (rewardsToShow.Count > 0)
            {
                RewardDialog.EnqueueNoClaim(rewardsToShow, template.id, RewardSourceType.Quest, false);
            }
        }

        /// <summary>
        /// Only stores the template; all the work happens in Execute.
        /// </summary>
        public static void CreateAndEnqueue(QuestTemplate template) { 
            CompleteQuestCommand command = new CompleteQuestCommand {
                template = template
            };

            Session.Instance.Network.Enqueue(command);
        }
    }
}
