/*
 * Tracks a quest whose progress comes from a predicate built from the template's requirement; the
 * goal is cached when the parent is set, and current progress is re-evaluated against the
 * session's requirement context on each call.
 */
using com.torvinex.wolf.config;

public class RequirementQuestStatus : QuestStatus {

    private BasePredicate predicate;
    private int goalProgress;

    public RequirementQuestStatus (RequirementQuest template) : base (template) {
        predicate = BasePredicate.Create(template.requirement);
    }

    public override void SetParent (UserQuests userQuests) {
        base.SetParent (userQuests);

        if (predicate != null) {
            // Without a predicate the goal stays 0 and current progress is 0, so CanComplete holds
            // as soon as the quest is not completed.
            goalProgress = predicate.GetGoalProgress();
        }
    }

    public override int GetGoalProgress () {
        return goalProgress;
    }

    public override int GetCurrentProgress () {
        if (predicate != null) {
            return predicate.GetCurrentProgress(Session.Instance.RequirementContext);
        }

        return 0;
    }

    public override bool CanComplete () {
        return !IsCompleted() && GetCurrentProgress() >= goalProgress;
    }
}
