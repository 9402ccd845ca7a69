/*
 * Shows a points event before the player takes part: the about panel, a countdown to the event's
 * start or end, and one button whose action depends on the event's live state. Show checks the
 * feature flag, loads the prefab and passes the event to SetPointsEvent, which feeds the about
 * panel and calls SetUpCountdown. SetUpCountdown picks the button state and hooks itself to the
 * countdown's OnFinished, so reaching the target time re-evaluates the dialog.
 */
using com.torvinex.wolf.config;
using com.torvinex.wolf.liveconfig;
using UnityEngine;

public class PointsEventUpcomingDialog : BaseDialog
{
    [SerializeField]
    private PointsEventAboutPanel aboutPanel;

    [SerializeField]
    private GameObject countdownContainer;

    [SerializeField]
    private Countdown countdown;

    [SerializeField]
    private ButtonSymbol Button;

    private PointsEvent PointsEvent;
    /// <summary>
    /// When false, the Take Part button only closes this dialog. PointsEventsDialog.GoToInfoScreen
    /// passes false because the full dialog is already open.
    /// </summary>
    private bool shouldOpenNew = true;

    public void SetPointsEvent(PointsEvent pointsEvent)
    {
        PointsEvent = pointsEvent;

        if(aboutPanel != null)
        {
            aboutPanel.SetEvent(PointsEvent);
        }
        SetUpCountdown();
    }

    /// <summary>
    /// Returns null when the feature is off, the prefab does not load or the dialog cannot be
    /// added.
    /// </summary>
    public static PointsEventUpcomingDialog Show(PointsEvent pointsEvent, bool shouldOpenNew = true)
    {
        if(ClientFeatureFlags.IsFeatureEnabled(ClientFeatureFlags.ClientFeatureType.PointsEvents))
        {
            var prefabHandle = ResourceLoader.Instance.LoadWithFallback(config => config.uiConfig.pointsEventUpcomingDialog);
            if(prefabHandle == null)
            {
                return null;
            }

            var dlg = RootUI.AddDialogPrefab<PointsEventUpcomingDialog>(prefabHandle);
            if(dlg != null)
            {
                dlg.shouldOpenNew = shouldOpenNew;
                dlg.SetPointsEvent(pointsEvent);
                return dlg;
            }
        }

        return null;
    }

    private void SetUpCountdown()
    {
        if(PointsEvent != null)
        {
            bool isRunning = Config.LiveHandle.IsRunningForUser(PointsEvent);
            bool isVisible = Config.LiveHandle.IsVisible(PointsEvent);
            bool meetsRequirements = Config.LiveHandle.MeetsRequirements(PointsEvent);
            bool isOver = Config.LiveHandle.IsEventOver(PointsEvent);

            // A running event counts down to its end; any other event counts down to its start.
            var targetTime = isRunning ? PointsEvent.eventEndTime : PointsEvent.eventStartTime;
            if(countdown != null)
            {
                countdown.SetFormatTran(isRunning ? "points-event-time-remaining" : "points-event-begins-in");
                bool showCount = isRunning || isVisible;
                // The debug flag forces the container visible even when the countdown would be
                // hidden, though SetEventOver can still hide it below.
                GameObjectUtils.SetActiveIfExists(countdownContainer, showCount || LiveConfigHandle.DebugTimeLimitedBundles);

                countdown.SetTargetTime(DateUtils.UnixTimeStampToDateTime((long)targetTime));
                if(showCount)
                {
                    // When the countdown finishes this method runs again, for example switching
                    // from "begins in" to "time remaining" once the event starts.
                    countdown.OnFinished += SetUpCountdown;
                }
            }

            if(Button != null)
            {
                ulong now = (ulong)ServerTime.Instance.GetCurrentTimeLong();

                // The states are checked in order: over, then running with requirements met, then
                // visible before its end time. That order leaves the requirements button for an
                // event that has not started or whose requirements are unmet, and anything else is
                // treated as over.
                if(isOver)
                {
                    SetEventOver();
                }
                else if (isRunning && meetsRequirements)
                {
                    SetEventRunning();
                }
                else if(isVisible && now < PointsEvent.eventEndTime)
                {
                    SetCheckRequirements();
                }
                else
                {
                    SetEventOver();
                }
            }
        }
    }

    private void SetEventOver()
    {
        GameObjectUtils.SetActiveIfExists(countdownContainer, false);
        Button.ResetOnClick(sym => { Close(); });
        Button.SetText(Lang.Tran("points-event-event-over", "Event Over"));
    }

    private void SetCheckRequirements()
    {
        Button.ResetOnClick(sym =>
        {
            // Opens the requirement checklist for the event's participationRequirements.
            RequirementStatusDialog.Show(PointsEvent.participationRequirements);
        });
        Button.SetText(Lang.Tran("points-event-check-requirements", "Check Requirements"));
    }


    private void SetEventRunning()
    {
       Button.ResetOnClick(sym =>
       {
           // Opens the full dialog with interactionOverride set to true, so that dialog does not
           // send the player back to this info screen.
           if(shouldOpenNew)
           {
               PointsEventsDialog.Show(PointsEvent, true);
           }
           Close();
       });
       Button.SetText(Lang.Tran("points-event-take-part", "Take Part"));
    }
}
