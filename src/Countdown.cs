using System;
using System.Linq;
using UnityEngine;

public class Countdown : MonoBehaviour, Symbolic
{
    /// <summary>
    /// The time when the countdown finishes.
    /// </summary>
    public DateTime TargetServerTime { get; private set; }

    [SerializeField]
    private UILabel countdownLabel;

    [SerializeField]
    private string formatTran;

    [SerializeField]
    private bool fullTime;

    /// <summary>
    /// Whether or not this countdown has finished.
    /// </summary>
    public bool IsFinished
    {
        get { return wasFinished; }
    }

    /// <summary>
    /// The time remaining on this countdown.
    /// </summary>
    public TimeSpan TimeRemaining { get; private set; }

    private bool wasFinished = false;

    public Action OnFinished;
    public Action TimeChanged;

    private TimeSpan lastRoundedRemaining;

    private void Awake()
    {
        if (countdownLabel == null)
        {
            countdownLabel = GetComponent<UILabel>();
            if (countdownLabel == null)
                countdownLabel = GetComponentsInChildren<UILabel>(true).FirstOrDefault();
        }
    }

    /// <summary>
    /// Sets the target time.
    /// </summary>
    /// <param name="serverTime">Server time.</param>
    public void SetTargetTime(DateTime serverTime)
    {
        // IsFinished is set now so a target already in the past does not fire OnFinished on the
        // next Update.
        TargetServerTime = serverTime;
        var serverNow = ServerTime.Instance.GetCurrentTime();
        wasFinished = serverNow >= serverTime;
    }

    private void Update()
    {
        var serverNow = ServerTime.Instance.GetCurrentTime();
        TimeRemaining = TargetServerTime - serverNow;

        // OnFinished fires once per target; only SetTargetTime can clear the flag.
        if (!wasFinished && TimeRemaining <= TimeSpan.Zero)
        {
            wasFinished = true;
            if (OnFinished != null)
                OnFinished();
        }

        // Truncates to whole seconds so the label redraws once per second, not every frame. For
        // example, 3.7 s becomes 3 s; a negative -0.4 s becomes zero.
        var newRoundedRemaining = TimeSpan.FromTicks(TimeRemaining.Ticks - TimeRemaining.Ticks % TimeSpan.TicksPerSecond);
        if (newRoundedRemaining != lastRoundedRemaining)
        {
            string labelText;
            if (fullTime)
				labelText = DateUtils.CreateFullTimeSpanString(TimeRemaining);
			else
				labelText = DateUtils.CreateFriendlyTimeSpanString(TimeRemaining);

            if (!String.IsNullOrEmpty(formatTran))
            {
                // formatTran is a translation key whose "Time" placeholder receives the formatted
                // span.
                labelText = Lang.Tran(formatTran, "Time", labelText);
            }
            // Assumes a label was assigned or found in Awake.
            countdownLabel.text = labelText;
            if (TimeChanged != null)
                TimeChanged();
            lastRoundedRemaining = newRoundedRemaining;
        }
    }

    /// <summary>
    /// Override the label with the specified text.
    /// </summary>
    /// <param name="text">The new text</param>
    public void OverrideLabel(string text)
    {
        if (countdownLabel != null)
        {
            countdownLabel.text = text;
        }
    }

    /// <summary>
    /// Change the existing translation to something else.
    /// </summary>
    /// <param name="newFormat">The new format key.</param>
    public void SetFormatTran(string newFormat)
    {
        formatTran = newFormat;
    }
}
