/*
 * Holds the live state of one contest stage handler: its contest and stage templates, the server
 * id, and start and expiry times, with events for listeners. Prep binds the templates and must run
 * before UpdateState, which reads StageTemplate to work out the expiry. A stage change goes
 * through TransitionLiveFrom, which refreshes state, runs the StateEnteredLive hook and then makes
 * the previous handler raise TransitionedOut. Once the configured duration has passed, the expiry
 * drives a single nudge command per handler. The rest chooses and opens dialogs, starts contests
 * behind enrollment requirements, and fills analytics fields.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using com.torvinex.wolf.model;
using com.torvinex.wolf.config;

public abstract class ContestStageBase
{
    public abstract ContestType ContestType { get; } // per-handler immutable

    // per-contest:
    protected UserContests contests;
    protected UserProfile profile;
    /// <summary>
    /// DateTime.MinValue means unset; HasExpireTime tests for exactly this value.
    /// </summary>
    public DateTime StartTime = DateTime.MinValue;
    public DateTime ExpireTime = DateTime.MinValue;
    public bool UserHaveSeen = false;
    /// <summary>
    /// Copied from every non-null server state in UpdateState.
    /// </summary>
    protected bool displayWarChat = false;

    protected ContestStageBase()
    {
    }

    public ContestTemplate ContestTemplate { get; private set; }

    public ContestStage StageTemplate { get; private set; }


    // Overridden by derived stages:
    // call base first:
    public virtual void Prep(UserContests contests, ContestTemplate contestTemplate, ContestStage stageTemplate)
    {
        this.contests = contests;
        // The cast uses as, so profile is null when the parent profile is not a UserProfile.
        this.profile = contests.Profile as UserProfile;
        this.ContestTemplate = contestTemplate;
        this.StageTemplate = stageTemplate;
    }

    // call base first:
    public virtual void UpdateState(ContestTO state)
    {
        // A null state changes nothing and does not raise Changed.
        if (state == null)
        {
            return;
        }

        Id = state.id;

        // A start time of zero or less clears the expiry but keeps StartTime from the previous
        // state.
        if (state.stageStartTime > 0)
        {
            StartTime = DateUtils.UnixTimeStampToDateTime( state.stageStartTime );

            // A duration that resolves to 0 means the stage never expires, so IsExpired stays
            // false. For example, 3600 seconds from a start at 10:00 gives an ExpireTime of 11:00.
            if (ConfigUtils.Resolve(StageTemplate.envDurationSeconds, 0) > 0) {
                ExpireTime = StartTime.AddSeconds(ConfigUtils.Resolve(StageTemplate.envDurationSeconds, 0));
            }
            else {
                ExpireTime = DateTime.MinValue;
            }
        }
        else
        {
            ExpireTime = DateTime.MinValue;
        }

        displayWarChat = state.displayWarChat;
        // Raised after every field has been updated, so listeners read consistent values.
        AnnounceChanged();
    }

    // optional; call base first
    public virtual void StateEnteredPreSync(ContestTO pastState)
    {
    }

    // optional; called by TransitionLiveFrom:
    protected virtual void StateEnteredLive(ContestTO state=null)
    {
    }

    // normally the entry path:
    // call base first (base will call UpdateState(), StateEnteredLive(), OnTransitionedLiveTo()):
    public virtual void TransitionLiveFrom(ContestStageBase previousStage, ContestTO state=null)
    {
        // With a null state the times keep their earlier values, which are the MinValue defaults
        // for a fresh handler.
        if (state != null) {
            UpdateState(state);
        }

        StateEnteredLive(state);

        // The old handler is told only after this one is live, so TransitionedOut listeners see
        // the new handler fully set up.
        if (previousStage != null)
        {
            previousStage.OnTransitionedLiveTo(this);
        }
    }

    protected virtual void OnTransitionedLiveTo(ContestStageBase newStage)
    {
        if (TransitionedOut != null)
        {
            TransitionedOut(newStage);
        }
    }

    protected void AnnounceChanged()
    {
        if (Changed != null)
        {
            Changed();
        }
    }

    public bool IsExpired()
    {
        return (HasExpireTime && ServerTime.Instance.GetCurrentTime() >= ExpireTime);
    }

    /// <summary>
    /// With StartTime still at MinValue this returns a span close to the whole age of the calendar.
    /// </summary>
    public TimeSpan GetTimeSince()
    {
        return ServerTime.Instance.GetCurrentTime() - StartTime;
    }

    /// <summary>
    /// Turns negative once the stage has expired.
    /// </summary>
    public TimeSpan GetTimeToExpire()
    {
        return ExpireTime - ServerTime.Instance.GetCurrentTime();
    }

    /// <summary>
    /// Looks up the stage named in the given state rather than using StageTemplate, so it can judge
    /// a state for another stage. Timestamps are in milliseconds: a start of 1,000,000 with a
    /// 60-second duration expires at 1,060,000. An unknown stage or a zero duration gives false.
    /// </summary>
    protected bool IsStageExpired(ContestTO state)
    {
        long stageStartTime = state.stageStartTime;
        var stageTemplate = ContestTemplate.stages.FirstOrDefault(s => s.id == state.contestStage);
        if (stageTemplate != null)
        {
            var durationSeconds = ConfigUtils.Resolve(stageTemplate.envDurationSeconds, 0);
            if (durationSeconds > 0)
            {
                DateTime expireTime = DateUtils.UnixTimeStampToDateTime(stageStartTime + (durationSeconds*1000L));
                return ServerTime.Instance.GetCurrentTime() >= expireTime;
            }
        }

        return false;
    }

    protected string GetLangKey ()
    {
        // The contest type name in lowercase, used as a language key; empty without a template.
        return ContestTemplate == null ? string.Empty : ContestTemplate.type.ToString().ToLower();
    }

    public string Id { get; protected set; }

    public bool HasExpireTime { get { return ExpireTime != DateTime.MinValue;} }
    /// <summary>
    /// Only ever set to true, so each handler nudges at most once. A replacement handler starts
    /// again at false.
    /// </summary>
    public bool HaveNudged { get; private set; }

    public event Action Changed;

    // returns true if a nudge was sent:
    public virtual bool TryNudgeForNextStage()
    {
        if (ShouldNudge()) {
            HaveNudged = true;
            // The logged value is GetTimeToExpire, which is already negative at this point.
            Logger.InfoCh("contests", "Nudging contest: " + ContestTemplate.id + "@" + StageTemplate.id + ": " + Id + " expiredFor: " + GetTimeToExpire());
            comms.NudgeContestCommand.CreateAndEnqueue(Id, ContestTemplate, StageTemplate);
            return true;
        }
        return false;
    }

    protected virtual bool ShouldNudge()
    {
        // A stage needs an expiry that has passed, no earlier nudge and a server id before it
        // sends a nudge.
        return IsExpired() && !HaveNudged && !String.IsNullOrEmpty(Id);
    }

    public event Action<ContestStageBase> TransitionedOut;

    /// <summary>
    /// Runs before every poll, so an expired stage asks the server to advance on the next poll.
    /// </summary>
    public virtual void OnPrePollNotification()
    {
        TryNudgeForNextStage();
    }

    public virtual bool IsWaitingActiveOrPost()
    {
        // True for any stage type except None and Finished, and false when there is no stage
        // template.
        return (StageTemplate != null && StageTemplate.type != ContestStageType.ContestStageNone && StageTemplate.type != ContestStageType.ContestStageFinished);
    }

    public virtual bool IsInProgress()
    {
        return (StageTemplate != null && StageTemplate.type == ContestStageType.ContestStageInProgress);
    }

    /// <summary>
    /// Default false; derived stages override this and the next hook to steer ShowMainDialog.
    /// </summary>
    protected virtual bool Forfeit()
    {
        return false;
    }

    protected virtual bool ShowNotEnrolledDialog()
    {
        return false;
    }

    /// <summary>
    /// Returns null when the asset is missing, fails to load, or has no SABaseDialog. Stage-aware
    /// dialogs are bound to this handler through Setup on the added instance.
    /// </summary>
    protected GameObject TryShowDialog(UnityAsset prefabAsset)
    {
        GameObject uiPanelRoot = null;
        if (prefabAsset != null)
        {
            GameObject uiPanelPrefab = ResourceLoader.Instance.Load<GameObject>(prefabAsset);
            if (uiPanelPrefab != null && uiPanelPrefab.GetComponent<SABaseDialog>() != null)
            {
                uiPanelRoot = RootUI.Instance.AddDialog(uiPanelPrefab);
                ContestStageDialog contestDialogTemplate = uiPanelPrefab.GetComponent<ContestStageDialog>();
                if (contestDialogTemplate)
                {
                    ContestStageDialog contestDialog = uiPanelRoot.GetComponent<ContestStageDialog>();
                    contestDialog.Setup(this);
                }
            }
        }
        return uiPanelRoot;
    }

    /// <summary>
    /// Each step runs only if the earlier ones produced no dialog: the forfeit or not-enrolled
    /// dialog first, then the stage panel, then the main dialog of any available contest.
    /// </summary>
    public virtual GameObject ShowMainDialog()
    {
        GameObject uiPanelRoot = null;
        if (Forfeit())
        {
            uiPanelRoot = TryShowDialog(ContestTemplate.forfeitDialog);
        }
        else if (ShowNotEnrolledDialog())
        {
            uiPanelRoot = TryShowDialog(ContestTemplate.unavailableNotEnrolledDialog);
        }

        if (uiPanelRoot == null && StageTemplate != null)
        {
            uiPanelRoot = TryShowDialog(StageTemplate.uiPanel);
        }

        if (uiPanelRoot == null)
        {
            ContestTemplate contest = FindAvailableContest();
            if (contest != null && contest.mainDialogPrefab != null)
            {
                uiPanelRoot = TryShowDialog(contest.mainDialogPrefab);
            }
        }
        return uiPanelRoot;
    }

    public virtual void ShowLeaderboard()
    {
    }

    /// <summary>
    /// Default false, so StartContest does nothing unless a derived stage allows it.
    /// </summary>
    public virtual bool CanStartContest()
    {
        return false;
    }

    public virtual void StartContest()
    {
        ContestTemplate contest = FindAvailableContest();
        if (contest != null && CanStartContest())
        {
            // The start command and the OnContestStartSent hook run only inside the callback, and
            // only when the requirements succeed.
            Requirements.Act(contest.enrollRequirements, (result) =>
            {
                if (result.Success)
                {
                    ExecuteStartContestCommand(contest);
                    OnContestStartSent(contest);
                }
            });
        }
    }

    protected virtual void ExecuteStartContestCommand(ContestTemplate contest)
    {
    }

    protected virtual void OnContestStartSent(ContestTemplate contest)
    {
    }

    public virtual UnityAsset GetUiPanelAsset()
    {
        return StageTemplate == null ? null : StageTemplate.uiPanel;
    }

    public virtual GameObject LoadUiPanelInto(GameObject target)
    {
        UnityAsset panelAsset = GetUiPanelAsset();
        // Null when the stage has no UI panel asset.
        return panelAsset == null ? null : ResourceLoader.Instance.LoadUIPrefabInto(target, panelAsset);
    }

    public virtual bool PopulateCanvasDisplay(UIWidget area)
    {
        // StageTemplate must be non-null here. Short-circuiting means nothing is loaded when there
        // is no HUD panel or when the not-enrolled dialog applies.
        return StageTemplate.canvasHudPanel != null && 
            !ShowNotEnrolledDialog() && 
            ResourceLoader.Instance.LoadUIPrefabInto(area.gameObject, StageTemplate.canvasHudPanel) != null;
    }

    // optional:
    public virtual void OnUserAllianceChange(Alliance alliance)
    {
    }

    public virtual void OnBattleFinished(TileWorld world)
    {
    }

    public ContestStage FindStage(ContestStageType stage)
    {
        return ArrayUtils.Find(ContestTemplate.stages, s => s.type == stage);
    }

    public BaseReward[] GetRewardsForPosition(int positionIndex)
    {
        // Turns the zero-based index into a one-based rank: index 0 is rank 1 and matches every
        // Post-stage reward whose minRank ≤ 1 ≤ maxRank.
        int rank = positionIndex + 1;
        return Array.FindAll(FindStage(ContestStageType.ContestStagePost).stageSuccessfulRewards, r => (rank >= r.minRank && rank <= r.maxRank));
    }

    public virtual bool CanHandleStage(ContestStage targetStage)
    {
        // Reference equality: UserContests reuses this handler only for the very same stage
        // template object.
        return StageTemplate == targetStage;
    }

    /// <summary>
    /// Uses this handler's own template while its stage is waiting, active or post. Otherwise it
    /// takes the first configured contest of the same type whose display requirements are absent or
    /// pass, so config order decides.
    /// </summary>
    public virtual ContestTemplate FindAvailableContest()
    {
        if (IsWaitingActiveOrPost() && ContestTemplate != null)
        {
            return ContestTemplate;
        }

        ContestType type = ContestType;
        RequirementContext context = Session.Instance.RequirementContext;
        return Config.Shared.contests.FirstOrDefault(c => {
            RequirementTemplate requirements = c.displayRequirements;
            BasePredicate predicate = BasePredicate.Create(requirements);
            // A null predicate counts as having no requirement.
            return (c.type == type && (predicate == null || predicate.Evaluate(context)));
        } );
    }

    public void SendAnalytic(string eventName, Dictionary<string, string> extraParams = null)
    {
        // A caller-supplied dictionary is filled in place.
        if (extraParams == null)
        {
            extraParams = new Dictionary<string, string>();
        }
        PopulateAnalyticFields(extraParams);
        Analytics.TrackEvent(eventName, extraParams);
    }

    public virtual void PopulateAnalyticFields(Dictionary<string, string> dict)
    {
        // Adds nothing unless both templates are bound.
        if (dict == null || StageTemplate == null || ContestTemplate == null)
        {
            return;
        }

        dict["pv_contest"] = ContestTemplate.id;
        dict["pv_contest_type"] = ContestTemplate.type.ToString();
        dict["pv_contest_phase"] = StageTemplate.type.ToString();
        double totalSeconds = GetTimeToExpire().TotalSeconds;
        // The remaining time is reported only while it is positive.
        if (totalSeconds > 0)
        {
            dict["pv_contest_phase_time_remaining"] = totalSeconds.ToString();
        }
        if (StageTemplate.type == ContestStageType.ContestStageInProgress)
        {
            // timestamps
            dict["pv_contest_start_ts"] = string.Empty + DateUtils.DateTimeToUnixMSTimestamp(StartTime);
            // Without a stored expiry, the end time is worked out from StartTime plus the
            // configured duration; a zero duration reports no end.
            if (HasExpireTime)
            {
                dict["pv_contest_end_ts"] = string.Empty + DateUtils.DateTimeToUnixMSTimestamp(ExpireTime);
            }
            else if (StageTemplate != null && StageTemplate.envDurationSeconds != null)
            {
                int seconds = ConfigUtils.Resolve(StageTemplate.envDurationSeconds, 0);
                if (seconds > 0)
                {
                    DateTime expireTime = StartTime.AddSeconds(seconds);
                    dict["pv_contest_end_ts"] = string.Empty + DateUtils.DateTimeToUnixMSTimestamp(expireTime);
                }
            }
        }
    }
}
