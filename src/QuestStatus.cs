/*
 * Base for per-quest progress trackers: subclasses supply goal, current progress and the
 * completion rule, while completion state is read from the owning UserQuests set by SetParent,
 * which must run before IsCompleted or Complete.
 */
using UnityEngine;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;

public abstract class QuestStatus
{
	public QuestStatus(QuestTemplate template) {
		this.Template = template;
	}

    public QuestTemplate Template { get; protected set; }

    protected UserQuests userQuests;

    public virtual void SetParent(UserQuests userQuests) {
        this.userQuests = userQuests;
    }

    public abstract bool CanComplete();

    public virtual bool IsCompleted() {
        return userQuests.IsQuestCompleted(Template);
    }

    public virtual void Complete() {
        // The command is enqueued only while the quest is not yet recorded as completed.
        if (!IsCompleted()) {
            comms.CompleteQuestCommand.CreateAndEnqueue(Template);
        }
    }

    public abstract int GetGoalProgress();

    public abstract int GetCurrentProgress();

    public int GetPercentageProgress() {
        // Example: current 3 of goal 4 gives 3 / 4 * 100 = 75.
        return Mathf.RoundToInt((float)GetCurrentProgress() / (float)GetGoalProgress() * 100.0f);
    }
}
