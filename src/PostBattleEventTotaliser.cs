/*
 * Animates event-totaliser progress after a won battle. SetUpWon reads the profile's event points
 * and stores the points this battle earned. From those it works out the pre-battle total and finds
 * the rewards on either side of it. It fills the reward values and portraits, sets the bar to its
 * starting width, and after a delay tweens the bar and a number counter up to the current total.
 * The event icon loads in parallel. SetUpEventPoints must run before SetUpRewards, which subtracts
 * eventPointsOnWin. Reward thresholds are stored without pointsOffset and have it added to compare
 * with profile totals.
 */
using System.Collections;
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class PostBattleEventTotaliser : MonoBehaviour
{
    /// <summary>
    /// Seconds to wait before the bar and counter start moving.
    /// </summary>
    [SerializeField]
    private float progressBarDelay = 1.2f;

    [SerializeField]
    private UILabel prizeTitleLabel;

    [SerializeField]
    private RewardInfo rewardInfo;

    [SerializeField]
    private PortraitPanelSymbol previousRewardSymbol;

    [SerializeField]
    private UISprite previousRewardTick;
    
    [SerializeField]
    private UILabel previousRewardValueLabel;
    
    [SerializeField]
    private PortraitPanelSymbol nextRewardSymbol;
    
    [SerializeField]
    private UISprite nextRewardTick;

    [SerializeField]
    private UISprite nextRewardFrame;

    [SerializeField]
    private UISprite nextRewardGlowFrame;

    [SerializeField]
    private UILabel nextRewardValueLabel;
    
    [SerializeField]
    private UISprite progressBar;
    
    [SerializeField]
    private GameObject OnRewardVfx;
    
    [SerializeField]
    private UILabel totalEventPointsLabel;
    
    [SerializeField]
    private UISprite eventPointsSprite;

    /// <summary>
    /// Duration in seconds of both the bar tween and the number counter.
    /// </summary>
    private const float PROGRESS_BAR_TIME = 0.25f;
    private int eventPointsOnWin;
    /// <summary>
    /// Cleared by MaxRewardsEarned, which runs synchronously before the delayed tween completes, so
    /// the completion callback sees the final value.
    /// </summary>
    private bool displayRewardVfx = true;

    private com.torvinex.wolf.liveconfig.TotaliserReward previousReward;
    private com.torvinex.wolf.liveconfig.TotaliserReward nextReward;
    private Session session;
    private UserEventPoints eventPoints;
    private UserEventPointsRewards eventPointsRewards;
    private NumberOfNumberCounter numberOfNumberCounter;

    private bool hasMaxAmountOfReward = false;
    /// <summary>
    /// Prestige-dependent amount that separates profile point totals from reward thresholds.
    /// </summary>
    private int pointsOffset = 0;

    private const string COUNTER_SFX = "counter";

    private void OnDisable()
    {
        // Stops the counter sound so it cannot keep playing if the object is disabled mid-tween.
        StopSFX();
    }

    public void SetUpWon(BattleDirector director, PVPWorldSetup setup)
    {
        session = Session.Instance;

        // Without profile event points, eventPoints stays null and SetUpRewards shows nothing.
        if (Session.HasProfile && Session.Instance.Profile.EventPoints != null)
        {
            eventPoints = session.Profile.EventPoints;
            eventPointsRewards = session.Profile.EventPointsRewards;
        }

		SetUpEventPoints(director);
        SetUpRewards();

        StartCoroutine(SetEventPointsSprite(eventPointsSprite));
    }

    private void SetUpEventPoints(BattleDirector director)
    {
        if (director != null)
        {
            eventPointsOnWin = director.GetEventPointsOrPotentialEventPoints(false);
        }
    }

    private void SetUpRewards()
    {
        if (eventPoints != null)
        {
            // The reward VFX and the next-reward tick start hidden and are only shown when the bar
            // fills.
            GameObjectUtils.SetActiveIfExists(OnRewardVfx, false);
            GameObjectUtils.SetActiveIfExists(nextRewardTick.gameObject, false);

            int previousEventPoints = 0;
            int currentEventPoints = 0;

            int prestigeLevel = eventPoints.prestigeLevel;
            // After a prestige, the offset is taken from the level below the current one.
            if (eventPoints.HasPrestiged)
            {
                prestigeLevel--;
            }

            pointsOffset = eventPoints.GetAmountToRemoveFromEventPoints(prestigeLevel);

            currentEventPoints = eventPoints.eventPoints;
            // Pre-battle points are clamped at zero. Example: 1200 current with 300 won gives 900;
            // with an offset of 500 the reward lookup uses 400.
            previousEventPoints = Mathf.Max(currentEventPoints - eventPointsOnWin, 0);

            int totalPriorEventPoints = (previousEventPoints - pointsOffset);

            Config.LiveHandle.FindPreviousAndCurrentRewards(totalPriorEventPoints, out previousReward, out nextReward);

            if (nextReward != null)
            {
                int nextRewardEventPoints = (nextReward.eventPointsRequired + pointsOffset);

                // The current total is capped at the next threshold so bar and counter stop there.
                // Example: required 600 plus offset 500 gives 1100, so a current of 1200 is shown
                // as 1100.
                if (currentEventPoints > nextRewardEventPoints)
                {
                    currentEventPoints = nextRewardEventPoints;
                }

                // The counter exists only when there is a next reward, and counts from the
                // pre-battle to the capped current total out of the threshold.
                numberOfNumberCounter = new NumberOfNumberCounter(
                    previousEventPoints,
                    currentEventPoints,
                    nextRewardEventPoints,
                    PROGRESS_BAR_TIME,
                    totalEventPointsLabel);
            }

            DisplayRewards(previousEventPoints, currentEventPoints);
        }
    }

    private void DisplayRewards(int previousPoints, int currentPoints)
    {
        // Nothing is displayed unless both the previous and next rewards were found.
        if (previousReward != null && nextReward != null)
        {
            SetRewardValues();
            SetProgressBar(previousPoints, currentPoints);
            SetRewardPortraits();
        }
    }

    private void SetRewardValues()
    {
        if (previousRewardValueLabel != null)
        {
            previousRewardValueLabel.text = StringUtils.AddCommasToNumber(previousReward.eventPointsRequired + pointsOffset);
        }

        if (nextRewardValueLabel != null)
        {
            nextRewardValueLabel.text = StringUtils.AddCommasToNumber(nextReward.eventPointsRequired + pointsOffset);
        }
    }

    private void SetProgressBar(int previousPoints, int currentPoints)
    {
        if (eventPoints != null)
        {
            int nextRewardEventPoints = (nextReward.eventPointsRequired + pointsOffset);

            // The bar starts at pre-battle points over the threshold, clamped to 0–1. In the
            // example above, 900/1100 ≈ 0.82 grows to 1100/1100 = 1.
            float progressOffset = Mathf.Clamp((float)previousPoints / nextRewardEventPoints, 0, 1);
            Vector3 progress = new Vector3(progressOffset, 1, 1);
            progressBar.transform.localScale = progress;

            float percentage = Mathf.Clamp((float)currentPoints / nextRewardEventPoints, 0, 1);

            StartCoroutine(IncreaseProgressBar(percentage));
        }
    }

    private IEnumerator IncreaseProgressBar(float percentage)
    {
        yield return new WaitForSeconds(progressBarDelay);

        // The counter starts even if the object is inactive, but the bar tween and its sound only
        // run when active and the bar exists.
        if (numberOfNumberCounter != null)
        {
            numberOfNumberCounter.StartTween();
        }

        if (gameObject.activeSelf && progressBar != null)
        {
            StartSFX();

            Vector3 scale = new Vector3(percentage, 1, 1);
            TweenParms parms = new TweenParms().
                            Prop("localScale", scale).
                            Ease(EaseType.EaseInCirc).
                            OnComplete(delegate(TweenEvent p_callbackData) 
            {
                StopSFX();
                // Only a full bar triggers the tick, the upgrade sound and the VFX, and the VFX
                // only while displayRewardVfx is still true.
                if (percentage >= 1.0f)
                {
                    GameObjectUtils.SetActiveIfExists(OnRewardVfx, displayRewardVfx);
                    GameObjectUtils.SetActiveIfExists(nextRewardTick.gameObject, true);
                    Sound.PostEvent(TroopUtils.UPGRADE_SFX);
                }
            });

            HOTween.To(progressBar.transform, PROGRESS_BAR_TIME, parms);
        }
    }

    private void SetRewardPortraits()
    {
        if (previousRewardSymbol != null)
        {
            EventReward[] rewards = Config.Shared.eventRewards;

            if (rewards != null)
            {
                // A previous reward with IDs shows its first reward's portrait upright plus its
                // tick. One without IDs has its scaling sprite turned 90 degrees and no tick.
                if (previousRewardSymbol != null && previousReward.eventRewardIds.Length > 0)
                {
                    string rewardId = previousReward.eventRewardIds[0];
                    EventReward reward = ArrayUtils.Find(rewards, r => r.id == rewardId);
                    if (reward != null)
                    {
                        previousRewardSymbol.SetTemplate(reward.reward);
                    }
                    GameObjectUtils.SetActiveIfExists(previousRewardTick.gameObject, true);

                    UIScalingSprite scaler;

                    scaler = previousRewardSymbol.GetComponent<UIScalingSprite>();
                    if (scaler != null)
                    {
                        scaler.transform.localEulerAngles = Vector3.zero;
                    }
                }
                else
                {
                    UIScalingSprite scaler;

                    scaler = previousRewardSymbol.GetComponent<UIScalingSprite>();
                    if (scaler != null)
                    {
                        scaler.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
                    }

                    GameObjectUtils.SetActiveIfExists(previousRewardTick.gameObject, false);
                }

                // The next reward uses only its first ID. Prize text and the max-earned check run
                // only when that ID is found in the shared event rewards.
                if (nextRewardSymbol != null && nextReward.eventRewardIds.Length > 0)
                {
                    string rewardId = nextReward.eventRewardIds[0];
                    EventReward reward = ArrayUtils.Find(rewards, r => r.id == rewardId);
                    if (reward != null)
                    {
                        nextRewardSymbol.SetTemplate(reward.reward);
                        SetUpPrizeText(reward);
                        MaxRewardsEarned(reward.id);
                    }
                }
            }
        }
    }

    private void SetUpPrizeText(EventReward reward)
    {
        if (prizeTitleLabel != null)
        {
            // The title reads "Prize Won" when the player has prestiged or the displayed points
            // reach the next threshold, otherwise "Next Prize".
            int pointsForOutsideAchievementCounters = eventPoints.TotaliserEventPointsToDisplay;
            int nextRewardEventPoints = (nextReward.eventPointsRequired + pointsOffset);

            string prize = Lang.Tran("post-battle-event-title-next-prize", "Next Prize");
            if (eventPoints.HasPrestiged ||
                pointsForOutsideAchievementCounters >= nextRewardEventPoints)
            {
                prize = Lang.Tran("post-battle-event-title-prize-won", "Prize Won");
            }

            prizeTitleLabel.text = prize;
        }

        if (rewardInfo != null && reward != null)
        {
            rewardInfo.Setup(reward.reward);
        }
    }

    private void MaxRewardsEarned(string rewardId)
    {
        // When this reward can be earned no more, its visuals are greyed and the VFX suppressed.
        // Because this runs after SetUpPrizeText, it also replaces the title with the claimed
        // count, using the same number in both places.
        if (eventPointsRewards.CanEarnMoreTotalizerRewards(rewardId) == false)
        {
            Color greyedColour = StringUtils.GetColorFromHexString("909090");
            displayRewardVfx = false;

            UILabel symbolLabel = rewardInfo.GetComponent<UILabel>();
            if (symbolLabel != null)
            {
                symbolLabel.color = greyedColour;
            }

            if (nextRewardTick != null)
            {
                nextRewardTick.color = greyedColour;
            }

            if (nextRewardFrame != null && nextRewardGlowFrame != null)
            {
                nextRewardFrame.color = greyedColour;
                nextRewardGlowFrame.gameObject.SetActive(false);
            }

            if (prizeTitleLabel != null)
            {
                string amount = eventPointsRewards.AmountOfReward(rewardId).ToString();
                prizeTitleLabel.text = Lang.Tran("post-battle-event-max-rewards", new System.Collections.Generic.Dictionary<string, string>{
                        {"max", amount}                        
                    }, "Prize already claimed [max]/[max]");
            }
        }
    }

    private IEnumerator SetEventPointsSprite(UISprite sprite)
    {
        // The sprite stays hidden until the current event's icon has loaded, and stays hidden if
        // no points event is visible.
        if (!sprite)
            yield break;

        sprite.enabled = false;

        PointsEvent currentEvent = Config.LiveHandle.GetCurrentVisiblePointsEvent();
        if (currentEvent != null)
        {
            yield return LiveConfigUtils.LoadIcon(currentEvent.pointsVisual, sprite);
            sprite.enabled = true;
        }
    }

    private void OnBarTweenComplete()
    {        
        StopSFX();
    }

    private void StartSFX()
    {
        // The counter sound is started when the bar tween begins and stopped on tween completion
        // or when disabled.
        Sound.PostEvent(COUNTER_SFX);
    }

    private void StopSFX()
    {
        Sound.PostStopEvent(COUNTER_SFX);
    }
}
