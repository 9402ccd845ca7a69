/*
 * Draws one row of the totaliser: a progress bar segment between this row's requirement and the
 * next reward's, a marker with the balance when it falls inside that segment, and the reward with
 * its obtained state. The panel's table calls Populate, and after that the row refreshes itself on
 * the profile's EventPoints Changed and Prestiged events. Before any comparison, the balance is
 * reduced by the first reward's requirement times the prestige level, so each prestige run counts
 * again from zero.
 */
using System;
using com.torvinex.wolf;
using com.torvinex.wolf.liveconfig;
using UnityEngine;

public class PointsEventTotaliserRewardItem : MonoBehaviour
{
    [SerializeField]
    private BarSymbol progressBar;

    [SerializeField]
    private GameObject currentTotalObj;

    [SerializeField]
    private UILabel currentTotal;

    [SerializeField]
    private GameObject rewardObj;

    [SerializeField]
    private GameObject startObj;

    [SerializeField]
    private PointsEventRewardItem rewardHolder;

    private PointsEvent PointsEvent;
    private TotaliserReward TotaliserReward;

//returns true only if the progress bar wants to display the balance.
    public bool CalcTotaliserProgress(PointsEvent pointsEvent, TotaliserReward reward, int balance, out float progress)
    {
      bool displayBalance = false;

      //first find the index of the reward
      int ind = Array.IndexOf<TotaliserReward>(pointsEvent.totaliserRewards, reward);

      //the next reward index is either ind - 1, or the last index of totaliserRewards
      int nextInd = pointsEvent.totaliserRewards.Length - 1;
      // A reward at index 0, or one missing from the array (IndexOf gives -1, as for the panel's
      // filler row), takes the last entry as its next target. Any other reward aims at the entry
      // one index lower.
      if(ind >= 1)
        nextInd = ind - 1;

      if(nextInd >= 0){
          int nextRewardPts = pointsEvent.totaliserRewards[nextInd].eventPointsRequired;

          // Once the balance is past the next target, the segment is full and no marker shows.
          if(balance > nextRewardPts){
            progress = 1;
          }else{
            // This is the fraction of the way from this row's requirement to the next target.
            // Requirement 100, next 300 and balance 200 give 100/200 = 0.5 with the marker shown;
            // a balance below 100 clamps to 0.
            progress = Mathf.Clamp01((balance - reward.eventPointsRequired) / (float)(nextRewardPts - reward.eventPointsRequired));
            // A balance equal to nextRewardPts fills the bar through the clamp but hides the
            // marker.
            displayBalance = (balance >= reward.eventPointsRequired && balance < nextRewardPts);
          }
      }else{
          // This branch is reached only when the totaliserRewards array is empty.
          progress = 1;
          displayBalance = false;
      }


      return displayBalance;
    }

    public void Populate(PointsEvent pointsEvent, TotaliserReward totaliserReward)
    {
        PointsEvent = pointsEvent;
        TotaliserReward = totaliserReward;
        Refresh();
    }

    protected void OnEnable()
    {
        if(Session.HasProfile)
        {
            // Removing first keeps one subscription per handler across repeated enables.
            Session.Instance.Profile.EventPoints.Changed -= OnPointsChanged;
            Session.Instance.Profile.EventPoints.Prestiged -= Refresh;
            Session.Instance.Profile.EventPoints.Changed += OnPointsChanged;
            Session.Instance.Profile.EventPoints.Prestiged += Refresh;
        }
    }

    protected void OnDisable()
    {
        if(Session.HasProfile)
        {
            // Only Changed is dropped on disable; Prestiged stays subscribed until OnDestroy.
            Session.Instance.Profile.EventPoints.Changed -= OnPointsChanged;
        }
    }

    protected void OnDestroy()
    {
        if(Session.HasProfile)
        {
            Session.Instance.Profile.EventPoints.Changed -= OnPointsChanged;
            Session.Instance.Profile.EventPoints.Prestiged -= Refresh;
        }
    }

    private void OnPointsChanged(int delta)
    {
        Refresh();
    }

    public void Refresh()
    {
        // Skips destroyed objects (the Unity `this` test), rows not yet populated and sessions
        // with no profile.
        if(!this || TotaliserReward == null || !Session.HasProfile)
        {
            return;
        }

        bool displayBalance = false;

        int balance = Session.Instance.Profile.EventPoints.TotaliserEventPointsToDisplay;
        TotaliserReward grandPrize = PointsEvent.totaliserRewards[0];

        int prestigeLevel = Session.Instance.Profile.EventPoints.prestigeLevel;
        // These are the points spent on earlier prestige runs: a first reward of 1000 at prestige
        // level 2 removes 2000.
        int prestigeDelta = grandPrize.eventPointsRequired * prestigeLevel;

        float progress;
        displayBalance = CalcTotaliserProgress(PointsEvent, TotaliserReward, balance - prestigeDelta, out progress);

        if(progressBar != null)
        {
            progressBar.SetValue(progress);

            var bounds = NGUIMath.CalculateRelativeWidgetBounds(progressBar.transform, true);
            if(currentTotalObj != null)
            {
                if(displayBalance)
                {
                    var barOffset = progressBar.transform.localPosition;
                    var totaliserPosition = currentTotalObj.gameObject.transform.localPosition;
                    // Places the marker at the fraction progress of the bar's height, measured up
                    // from barOffset.y minus half that height. A bar at y 0 that is 200 tall, with
                    // progress 0.25, puts it at -100 + 50 = -50.
                    totaliserPosition.y = barOffset.y - bounds.extents.y + (progress * bounds.size.y);
                    currentTotalObj.gameObject.transform.localPosition = totaliserPosition;
                }
            }
        }

        // Rows with a requirement of 0 are never redeemable; other rows need the prestige-adjusted
        // balance to reach their requirement.
        bool redeemable = TotaliserReward.eventPointsRequired > 0 &&
            ((balance - prestigeDelta) >= TotaliserReward.eventPointsRequired);

        // A row with a zero requirement shows the start marker instead of a reward.
        GameObjectUtils.SetActiveIfExists(startObj, TotaliserReward.eventPointsRequired == 0);
        GameObjectUtils.SetActiveIfExists(rewardObj, TotaliserReward.eventPointsRequired > 0);

        if(rewardHolder != null)
        {
            if(TotaliserReward.eventPointsRequired > 0)
            {
                rewardHolder.SetupReward(TotaliserReward, prestigeDelta);
            }
            // SetObtained runs even for zero-requirement rows whose reward was not set up.
            rewardHolder.SetObtained(redeemable);
        }

        GameObjectUtils.SetActiveIfExists(currentTotalObj, displayBalance);
        if(displayBalance && currentTotal != null)
        {
            // The label shows the raw balance, not the prestige-adjusted figure used for the bar.
            currentTotal.text = StringUtils.AddCommasToNumber(balance);
        }
    }

}
