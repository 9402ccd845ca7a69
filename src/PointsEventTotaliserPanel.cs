/*
 * Builds the totaliser view of a points event: a pooled table of reward rows, a separate
 * grand-prize item, a prestige "level/total" label, an end-time countdown and a prize-name tint.
 * SetEvent subscribes to the profile's EventPoints Changed and Prestiged events and then calls
 * Populate, which runs SetUpTotaliser, SetUpPrestige and SetUpDetails in that order.
 * SetUpTotaliser records the row to scroll to in triggerScroll, so OnEnable can start a scroll
 * that could not begin while the panel was inactive. Point totals for the current prestige run are
 * found by subtracting the grand prize requirement once per prestige level.
 */
using System.Collections;
using System.Collections.Generic;

using com.torvinex.wolf;
using com.torvinex.wolf.liveconfig;
using UnityEngine;

public class PointsEventTotaliserPanel : PointsEventPanel
{
    [SerializeField]
    private SAPooledUITable table;

    [SerializeField]
    private PointsEventTotaliserRewardItem rewardItem;

    [SerializeField]
    private PointsEventRewardItem grandPrize;

    [SerializeField]
    private UILabel prestigeLevel;

    [SerializeField]
    private GameObject prestigeObj;

    [SerializeField]
    private Countdown Countdown;

    [SerializeField]
    private UILabel prizeName;

    [SerializeField]
    private Color tint = StringUtils.GetColorFromHexString("909090");

    private Coroutine ScrollRoutine;
    /// <summary>
    /// Index of the table row to scroll to, or -1 for none; set by SetUpTotaliser and replayed by
    /// OnEnable.
    /// </summary>
    private int triggerScroll = -1;

    protected void OnEnable()
    {
        // Runs only after SetUpTotaliser has chosen a row. Unity will not start a coroutine on an
        // inactive object, so a scroll chosen while the panel was hidden starts here on re-enable.
        if(triggerScroll > -1)
        {
            StartScrollCoroutine(triggerScroll);
            if(Session.HasProfile)
            {
                // Removing before adding keeps each handler subscribed once, even when SetEvent
                // and OnEnable both run.
                Session.Instance.Profile.EventPoints.Changed -= SetUpPrestige;
                Session.Instance.Profile.EventPoints.Prestiged -= Populate;
                Session.Instance.Profile.EventPoints.Changed += SetUpPrestige;
                Session.Instance.Profile.EventPoints.Prestiged += Populate;
            }
        }
    }

    protected void OnDestroy()
    {
        if(Session.HasProfile)
        {
            Session.Instance.Profile.EventPoints.Changed -= SetUpPrestige;
            Session.Instance.Profile.EventPoints.Prestiged -= Populate;
        }
    }

    public override void SetEvent(PointsEvent pointsEvent)
    {
        base.SetEvent(pointsEvent);
        if(Session.HasProfile)
        {
            Session.Instance.Profile.EventPoints.Changed -= SetUpPrestige;
            Session.Instance.Profile.EventPoints.Prestiged -= Populate;
            Session.Instance.Profile.EventPoints.Changed += SetUpPrestige;
            Session.Instance.Profile.EventPoints.Prestiged += Populate;
        }
        Populate();
    }

    protected void Populate()
    {
        // The Unity `this` test stops a profile event from populating a destroyed panel.
        if(this && PointsEvent != null)
        {
            SetUpTotaliser();
            SetUpPrestige(0);
            SetUpDetails();
        }
    }

    private void PopulateReward(PointsEventTotaliserRewardItem item, TotaliserReward reward)
    {
        if(item != null)
        {
            item.Populate(PointsEvent, reward);
        }
    }

    private void SetUpTotaliser()
    {
        // Index 0 of totaliserRewards is left out of the table by the loop below, and the reward
        // shown in grandPrize comes from GetHighestTotaliserReward.
        if(PointsEvent.totaliserRewards.Length > 0)
        {
            TotaliserReward grandPrizeReward = LiveConfigUtils.GetHighestTotaliserReward(PointsEvent);
            int grandPrizeThreshold = 0;
            if(Session.HasProfile)
            {
                // These are the points used up by earlier prestige runs. With a grand prize of
                // 1000 points at prestige level 2 the threshold is 2000, so a balance of 2500 is
                // 500 into the current run.
                grandPrizeThreshold = grandPrizeReward.eventPointsRequired * Session.Instance.Profile.EventPoints.prestigeLevel;
            }

            List<TotaliserReward> allShownRewards = new List<TotaliserReward>();
            for(int i = 1; i < PointsEvent.totaliserRewards.Length; ++i)
            {
                allShownRewards.Add(PointsEvent.totaliserRewards[i]);
            }
            // adding empty reward for filler
            allShownRewards.Add(new TotaliserReward());

            // Each row is filled through PopulateReward, which passes this panel's event and the
            // row's reward to the item.
            table.Populate<PointsEventTotaliserRewardItem, TotaliserReward>(rewardItem, allShownRewards,
                PopulateReward);

            if(table.ScrollView != null)
            {
                table.ScrollView.dragEffect = UIScrollView.DragEffect.Momentum;
            }

            bool grandPrizeObtained = false;
            if(Session.HasProfile)
            {
                // -1 if none should be selected, or a valid index if they should
                int balance = Session.Instance.Profile.EventPoints.TotaliserEventPointsToDisplay;
                // Picks the last shown reward that still needs more than the raw balance, or -1
                // when none does; the prestige threshold is not subtracted here. For requirements
                // 800, 500 and 200 (ignoring the filler row) and a balance of 300, the result is
                // 1.
                int selectedIndex = allShownRewards.FindLastIndex(x => x.eventPointsRequired > balance);
                // The grand prize counts as obtained only when its requirement is positive and the
                // balance left after the threshold reaches it. For example, 1000 required, a
                // threshold of 2000 and a balance of 3000 leave 1000, which counts as obtained.
                grandPrizeObtained = grandPrizeReward.eventPointsRequired > 0 &&
                    ((balance - grandPrizeThreshold) >= grandPrizeReward.eventPointsRequired);
                // Stored even when the scroll starts now, so a later OnEnable repeats it.
                triggerScroll = selectedIndex;
                if(gameObject.activeInHierarchy)
                {
                    StartScrollCoroutine(selectedIndex);
                }
            }

            if(grandPrize != null)
            {
                grandPrize.SetupReward(grandPrizeReward, grandPrizeThreshold);
                grandPrize.SetObtained(grandPrizeObtained);
            }

            // Only the grand prize's first reward id decides the prize-name tint.
            if(grandPrizeReward.eventRewardIds.Length > 0)
            {
                ChangeStateIfUserCantEarnMoreRewards(grandPrizeReward.eventRewardIds[0]);
            }
        }
    }

    private void StartScrollCoroutine(int selectedIndex)
    {
        // Stopping the previous routine means only one scroll moves the table at a time.
        if(ScrollRoutine != null)
        {
            StopCoroutine(ScrollRoutine);
            ScrollRoutine = null;
        }
        if(selectedIndex > -1)
        {
            ScrollRoutine = StartCoroutine(ScrollToEntry(selectedIndex));
        }
    }

    /// <summary>
    /// Jumps the table to the row, then waits frame by frame until the scroll view reports a
    /// non-zero height before correcting the position.
    /// </summary>
    private IEnumerator ScrollToEntry(int scrollIndex)
    {
        if(table != null)
        {
            table.ScrollToIndex(scrollIndex, 0);
            yield return null;

            var scrollBounds = table.ScrollView.bounds;
            while(scrollBounds.size.y <= 0)
            {
                yield return null;
                // set when the uiview resets its bounds
                scrollBounds = table.ScrollView.bounds;
            }

            var tableBounds = table.CalculateBounds();
            // When the table content is taller than the view, the scroll view's transform is put
            // back at the origin before it is restricted on a later frame.
            if(tableBounds.size.y > scrollBounds.size.y)
            {
                table.ScrollView.gameObject.transform.localPosition = new Vector3(0, 0, 0);
            }

            yield return null; // move off the bookmark before restricting it

            table.ScrollView.RestrictWithinBounds(true);
        }
    }

    /// <summary>
    /// The int parameter lets this method handle EventPoints.Changed; Populate passes 0.
    /// </summary>
    private void SetUpPrestige(int eventPoints =0)
    {
        // The prestige block is shown for any non-zero maxEventRunThroughs, including negative
        // values.
        GameObjectUtils.SetActiveIfExists(prestigeObj, PointsEvent.maxEventRunThroughs != 0);
        if(PointsEvent.maxEventRunThroughs != 0 && prestigeLevel != null)
        {
            string currentPrestigeText = string.Empty;
            if(Session.HasProfile)
            {
                // prestigeLevel counts from zero, so one is added before it is shown.
                var levelStr = Session.Instance.Profile.EventPoints.prestigeLevel + 1;
                currentPrestigeText = levelStr.ToString();
            }

            // The level/total text reuses the level worked out above.
            if(PointsEvent.maxEventRunThroughs >= 0)
            {
                // Only a positive total reaches here, since zero is excluded above. Level 2 of 3
                // shows as "2/3" through the fallback format. A negative total shows the bare
                // level number, and without a profile the level part is empty.
                var tranData = new Dictionary<string, string>
                {
                    { "prestige-level", currentPrestigeText },
                    { "prestige-total", PointsEvent.maxEventRunThroughs.ToString() }
                };
                currentPrestigeText = Lang.Tran("prestige-level", tranData, "[prestige-level]/[prestige-total]");
            }

            prestigeLevel.text = currentPrestigeText;
        }
    }

    private void SetUpDetails()
    {
        if(Countdown != null)
        {
            // eventEndTime is read as a Unix timestamp, so the countdown runs to the event's end.
            Countdown.SetTargetTime(DateUtils.UnixTimeStampToDateTime((long)PointsEvent.eventEndTime));
        }
    }

    private void ChangeStateIfUserCantEarnMoreRewards(string rewardId)
    {

        // With no profile, userRewards is null and canEarnMore is true, so the name stays white.
        UserEventPointsRewards userRewards = Session.HasProfile ? Session.Instance.Profile.EventPointsRewards : null;

        bool canEarnMore = userRewards == null || userRewards.CanEarnMoreTotalizerRewards(rewardId);

        Color prizeNameColour = canEarnMore ? Color.white : tint;

        if(prizeName != null)
        {
            prizeName.color = prizeNameColour;
        }
    }
}
