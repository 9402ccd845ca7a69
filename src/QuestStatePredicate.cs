/*
 * Passes when a quest's derived state equals the required state. Re-evaluation is tied to the
 * change event of the session quest list. The state is derived in priority order: claimed, then
 * completable, then active if the quest is visible and suggested, and hidden otherwise.
 */
using System;
using com.torvinex.wolf.config;

public class QuestStatePredicate : Predicate<QuestStateRequirement>
{
    public QuestStatePredicate(QuestStateRequirement requirement) : base(requirement)
    {
    }

    public override bool Evaluate(RequirementContext context)
    {
        var requirement = this.template;
        QuestStates state = GetQuestState(requirement.quest_id);
        return state == requirement.state;
    }

    public override void AttachUserRecheck(Action recheck)
    {
        // Detach must be given an equal delegate, since event removal matches delegates; otherwise
        // the recheck stays subscribed.
        Session.Instance.Quests.OnChanged += recheck;
    }

    public override void DetachUserRecheck(Action recheck)
    {        
        Session.Instance.Quests.OnChanged -= recheck;
    }

    private QuestStates GetQuestState(string questId)
    {
        var userQuests = Session.Instance.Quests;

        // Completion is checked first, so a claimed quest never reports as Completed.
        if (userQuests.IsQuestCompleted(questId))
            return QuestStates.Claimed;
        
        var questStatus = userQuests.GetQuestStatus(questId);
        if (questStatus.CanComplete())
            return QuestStates.Completed;

        var suggestedQuests = userQuests.GetSuggestedQuests();
        // A hidden template stays Hidden even when it appears among the suggested quests.
        if (!questStatus.Template.hidden && suggestedQuests.Contains(questStatus.Template))
            return QuestStates.Active;

        return QuestStates.Hidden;
    }
}
