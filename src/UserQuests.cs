/*
 * Tracks the player's quests. Completed quests are loaded from and saved to the player transfer
 * object, and per-quest status objects are created on first use and cached. Visibility is filtered
 * by hidden flags, AB groups, switches and show requirements. PreStateChange snapshots the
 * progress of open visible quests; Update then runs at most every five seconds after a snapshot,
 * compares against it, sends analytics and queues notifications for quests that advanced. It also
 * builds the suggested list, with completable quests first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.torvinex.profiler;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;
using Facebook.Unity;
using UnityEngine;


public class UserQuests : PlayerComponent, ISessionManaged {
	const int SECONDS_BETWEEN_UPDATES = 5;

	readonly Dictionary<string, CompletedQuestTO> completedQuestsById = new Dictionary<string, CompletedQuestTO>();
	/// <summary>
	/// Filled by GetQuestStatus. Only RequirementQuest templates get an entry.
	/// </summary>
	readonly Dictionary<string, QuestStatus> statusById = new Dictionary<string, QuestStatus>();

	List<QuestTemplate> visibleQuests;

	// Keep track of all quest progress when we enter hud state
	readonly Dictionary<string, int> preStateProgresses = new Dictionary<string, int>();
	/// <summary>
	/// Set by PreStateChange and cleared by Update, so each snapshot is taken once and consumed
	/// once.
	/// </summary>
	bool preStateInvalidated;
	long lastUpdateTime;

	public event Action OnChanged;

	public UserQuests() {
	}

	public override void PopulateFromTO(PlayerTO player) {
		// Without profileExtra, completed quests are left untouched, even though they are read
		// from completedQuests.
		if (player.profileExtra == null) {
			return;
		}
		// Each entry goes through AddCompletedQuest, so loading raises OnChanged and awards an
		// achievement for every quest.
		foreach (CompletedQuestTO completedTo in player.completedQuests) {
			AddCompletedQuest(completedTo);
		}
	}

	public override void PopulateToTO(PlayerTO player) {
		player.completedQuests = Enumerable.ToArray(this.completedQuestsById.Values);
	}

	public void AddCompletedQuest(CompletedQuestTO completeTo) {
		// Assigns through the indexer, so a repeated id replaces the earlier record instead of
		// throwing.
		this.completedQuestsById[completeTo.id] = completeTo;
		this.RaiseChanged();

		// complete current achievements
		QuestTemplate template = Config.Shared.GetQuestById(completeTo.id);
		if (template != null) {
			WolfSocial.AwardAchievement(template);
		}
	}

	public List<QuestTemplate> FindAllVisibleQuests() {
		return Enumerable.ToList(Config.Shared.quests).FindAll(q => IsQuestVisible(q));
	}

	bool IsQuestVisible(QuestTemplate q) {
		if (q.hidden) {
			return false;
		}

		// AB test
		if (q.abGroups.Length > 0) {
			uint abTest = (uint) Session.Instance.Profile.Info.TutorialGroup;
			if (!ArrayUtils.Contains(q.abGroups, abTest)) {
				return false;
			}
		}

		// show switch checks
		string switchId = q.showSwitch_id;
		// The tutorialfinished switch is exempt, so quests gated on it show even before that
		// switch is set.
		if (!string.IsNullOrEmpty(switchId) && switchId != "tutorialfinished" &&
			!Session.Instance.Profile.Info.HasSwitch(switchId)) {
			return false;
		}
		if (!string.IsNullOrEmpty(q.showRequirement_id)) {
			var requirement = Config.Shared.GetRequirementById(q.showRequirement_id);
			if (!Requirements.Eval(requirement)) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Filters the list of Quests to the ones we want to display
	/// </summary>
	public ICollection<QuestTemplate> FindAllVisibleQuestsPerUpgradePath() {
		List<QuestTemplate> quests = this.FindAllVisibleQuests();
		// Groups quests by upgrade path, or by tag when no path is set. Completed quests are
		// dropped, while completable and keyless quests are all kept alongside the best quest for
		// each key.
		return this.GetBestQuestPerKey(quests, q => string.IsNullOrEmpty(q.upgradePath) ? q.tag : q.upgradePath, false, true);
	}

	/// <summary>
	/// Whether or not the given quest has already been completed
	/// </summary>
	public bool IsQuestCompleted(QuestTemplate quest){
		return quest != null && this.IsQuestCompleted(quest.id);
	}

	public bool IsQuestCompleted(string questId){
		return this.completedQuestsById.ContainsKey(questId);
	}

	public QuestStatus GetQuestStatus(string questId) {
		QuestTemplate template = Config.Shared.GetQuestById(questId);
		return this.GetQuestStatus(template);
	}

	public QuestStatus GetQuestStatus(QuestTemplate quest) {
		if(quest == null){
			// Failure;
			return null;
		}
		QuestStatus status = null;
		if (!this.statusById.ContainsKey(quest.id)) {
			// Only RequirementQuest templates get a status. Other types return null and are not
			// cached, so they are checked again on every call.
			RequirementQuestStatus requirementStatus = quest as RequirementQuest == null  ? null :
				new RequirementQuestStatus(quest as RequirementQuest);

			if (requirementStatus != null) {
				this.statusById[quest.id] = requirementStatus;
				requirementStatus.SetParent(this);
				status = requirementStatus;
			}
		}else{
			status = this.statusById[quest.id];
		}
		return status;
	}

	#region OnChanging and SendingToUI

	/// <summary>
	/// We store the current progress for all current state tasks. It will be used to detect what tasks
	/// increased in progress
	/// </summary>
	public void PreStateChange(){
		// A snapshot that is still waiting for Update is kept, so the baseline is the earliest
		// progress since the last Update.
		if (this.preStateInvalidated) {
			return;
		}

		LoadTimeProfiler.StartDebugRecord("quest-prestatechange");

		this.preStateInvalidated = true;

		this.preStateProgresses.Clear();
		foreach (QuestTemplate template in this.FindAllVisibleQuests()) {
		    QuestStatus status = this.GetQuestStatus(template);
		    // Completed quests and quests without a status get no baseline, so Update never
		    // reports them.
		    if(status != null && !this.IsQuestCompleted(template.id)){
				this.preStateProgresses[template.id] = status.GetCurrentProgress();
			}
		}

		LoadTimeProfiler.EndDebugRecord("quest-prestatechange");
	}

	public void Update() {
		// Returns unless a snapshot is pending and at least five seconds have passed since the
		// last run. Until then the snapshot stays pending.
		if (!this.preStateInvalidated || Utilities.TotalSeconds(DateTime.UtcNow) - this.lastUpdateTime < SECONDS_BETWEEN_UPDATES) {
			return;
		}
		this.lastUpdateTime = Utilities.TotalSeconds(DateTime.UtcNow);
		LoadTimeProfiler.StartDebugRecord("quest-update");

		this.preStateInvalidated = false;
		List<QuestStatus> progressedQuests = new List<QuestStatus>();
		foreach (QuestTemplate template in this.FindAllVisibleQuests()) {
			QuestStatus status = this.GetQuestStatus(template);
		    if(status != null && this.preStateProgresses.ContainsKey(template.id)){
				// Here preStateProgress is read now and newState comes from the snapshot, so a
				// quest counts as progressed when its progress rose, for example from 2 to 3.
				var preStateProgress = status.GetCurrentProgress();
				var newState = this.preStateProgresses[template.id];
				if (preStateProgress > newState) {
					progressedQuests.Add(status);
				}
			}
		}

		if (progressedQuests.Count > 0) {
			//Send quest tracking events
			foreach(QuestStatus quest in progressedQuests) {
				//If the quest can be claimed then send a complete event
				if (quest.CanComplete()) {
					Analytics.TrackEvent("ig.quest.complete", new Dictionary<string, string>
						{
							{"ig_item_group",quest.Template.upgradePath},
							{"ig_item",quest.Template.id},
						});
				}

				//Send a quest progress event for every quest in this pass
				Analytics.TrackEvent("ig.quest.progress", new Dictionary<string, string>
					{
						{"ig_item_group",quest.Template.upgradePath},
						{"ig_item",quest.Template.id},
						{"ig_progress",quest.GetPercentageProgress().ToString()}
					});
			}

			RequirementTemplate shouldShowProgressRequirement = Config.Shared.uiConfig.showQuestRequirement;
			// With no showQuestRequirement configured, notifications always queue. Otherwise they
			// need a live session and the requirement to pass.
			if (shouldShowProgressRequirement == null || 
			    (Session.Exists && BasePredicate.Create(shouldShowProgressRequirement).Evaluate(Session.Instance.RequirementContext))) {
				List<QuestTemplate> uniquelyProgressedQuests =
					this.GetBestQuestPerKey(progressedQuests.ConvertAll(a => a.Template), q => q.tag, true, true);
				foreach (QuestTemplate template in uniquelyProgressedQuests) {
					this.QueueProgressToUI(template);
				}
			}
			this.RaiseChanged();
		}
		LoadTimeProfiler.EndDebugRecord("quest-update");
	}

	/// <summary>
	/// Quests with an empty key, or completable quests when includeCompletable is set, go straight
	/// into the result. The rest keep one quest per key, the one with the highest current/goal
	/// ratio, added after them. Each quest's status is dereferenced, so every quest passed in needs
	/// a status.
	/// </summary>
	List<QuestTemplate> GetBestQuestPerKey(ICollection<QuestTemplate> quests, Func<QuestTemplate, string> keyGetter, bool includeCompleted, bool includeCompletable) {
		List<QuestTemplate> displayQuests = new List<QuestTemplate>();
		Dictionary<string, QuestStatus> keyProgress = new Dictionary<string, QuestStatus>();
		foreach (QuestTemplate template in quests) {
			var key = keyGetter(template);
			var status = this.GetQuestStatus(template);

			if (!includeCompleted && status.IsCompleted()) {
				continue;
			}

			//If it's not blank and we are told to exclude completable quests
			if (!string.IsNullOrEmpty(key) && (!includeCompletable || !status.CanComplete())){
				QuestStatus existingProgress;
				if (!keyProgress.TryGetValue(key, out existingProgress)) {
					keyProgress.Add(key, status);
				}else{
					// Example: 3 of 4 gives 0.75 and beats an existing 1 of 2 at 0.5, while ties
					// keep the earlier quest. A goal of 0 yields infinity or NaN, and any
					// comparison with NaN is false.
					float currentPercentage = (float)status.GetCurrentProgress() / (float)status.GetGoalProgress();
					float existingPercentage = (float) existingProgress.GetCurrentProgress() / existingProgress.GetGoalProgress();
					if (currentPercentage > existingPercentage) {
						keyProgress[key] = status;
					}
				}
			}else{
				displayQuests.Add(template);
			}
		}
		foreach (QuestStatus status in keyProgress.Values) {
			displayQuests.Add(status.Template);
		}
		return displayQuests;
	}

	void RaiseChanged() {
		if (this.OnChanged != null) {
			this.OnChanged();
		}
	}

	// Shows the notification someone can claim quest
	void QueueProgressToUI(QuestTemplate questTemplate) {
		// Show the quest update page
		Session.Instance.Queues.QueueCanvas(delegate(CanvasHud canvas) {
			// Looks for a toast already showing or queued for this quest id and reuses it, so the
			// same quest does not get a second notification.
			var existingToasts = canvas.NotificationsToaster.GetActiveOrQueuedToasts(t => t.GetComponent<QuestItem>() != null && t.GetComponent<QuestItem>().Quest != null && t.GetComponent<QuestItem>().Quest.id == questTemplate.id);
			Toast questNotification = existingToasts.Count > 0 ? 
				existingToasts[0] : 
				canvas.SpawnNotification(canvas.QuestNotificationPrefab, Config.Shared.uiConfig.questNotificationDelay);
			questNotification.GetComponent<QuestItem>().Setup(questTemplate);
		});
	}

	#endregion

	#region Suggested Quests

	/// <summary>
	/// Rebuilt on each GetSuggestedQuests call and read by its sort comparators.
	/// </summary>
	Dictionary<QuestTemplate, int> sortOrderCache = new Dictionary<QuestTemplate, int>();
	public IList<QuestTemplate> GetSuggestedQuests() {
		List<QuestTemplate> quests = new List<QuestTemplate>(this.FindAllVisibleQuests());

		sortOrderCache.Clear();
		// drop completed quests
		for (int i = quests.Count - 1; i >= 0; i--) {
			QuestTemplate quest = quests[i];
			if (IsQuestCompleted(quest)) {
				quests.RemoveAt(i);
			} else {
				// Sort keys are computed once per quest here, because GetSortOrder evaluates the
				// quest's status.
				sortOrderCache[quest] = GetSortOrder(quest);
			}
		}
		// sort first for "completable" then by sortOrder
		quests.Sort((l,r) => {
			// Descending order: r minus l puts higher keys first, so completable quests lead.
			return sortOrderCache[r]-sortOrderCache[l];
		});


		// make it a map first
		Dictionary<string, List<QuestTemplate>> questsByUpgradePath = new Dictionary<string, List<QuestTemplate>>();
		foreach (QuestTemplate quest in quests) {
			List<QuestTemplate> path;
			// Groups by tag. Each group keeps the sorted order, so its first entries are its best.
			if (!questsByUpgradePath.TryGetValue(quest.tag, out path)) {
				path = new List<QuestTemplate>();
				questsByUpgradePath.Add(quest.tag, path);
			}
			path.Add(quest);
		}
		
		// separate by upgrade path
		quests.Clear();
		foreach (List<QuestTemplate> path in questsByUpgradePath.Values) {
			// count #completable
			int completableQuests =
				path.FindAll(a => GetQuestStatus(a) != null && GetQuestStatus(a).CanComplete()).Count;
			// Each group contributes suggestedQuestsPerCategory plus its completable count, capped
			// at the group's size. For example, 2 per category with 1 completable in a group of 5
			// takes the first 3.
			for (int i = 0, cnt = Mathf.Min(Config.Shared.uiConfig.suggestedQuestsPerCategory+completableQuests, path.Count); i < cnt; i++) {
				QuestTemplate quest = path[i];
				quests.Add(quest);
			}
		}
		quests.Sort((l, r) => {
			return sortOrderCache[r] - sortOrderCache[l];
		});
		return quests;
	}
	// which quest first
	public int GetSortOrder(QuestTemplate quest) {
		// Bit 30 marks completable quests so they outrank any sortOrder below 1<<30. For example,
		// sortOrder 5 gives 5, or 1073741829 when completable. GetQuestStatus must not return null
		// for this quest.
		int completableFlag = GetQuestStatus(quest).CanComplete()?(1<<30):0;
		return completableFlag | quest.sortOrder;
	}
	public int GetNumberOfClaimableQuests() {
		int ret = 0;
		List<QuestTemplate> quests = FindAllVisibleQuests();
		foreach (QuestTemplate quest in quests) {
			QuestStatus status = GetQuestStatus(quest);
			if (status != null && status.CanComplete()) {
				ret++;
			}
		}
		return ret;
	}

	#endregion
	
	
	public void Dispose() {
	}
}
