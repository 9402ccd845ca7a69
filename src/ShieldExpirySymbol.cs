/// <summary>
/// Shows the time left on the current profile's shield, polling every frame but rewriting the label
/// only when the remaining count changes. An expiry year of 2000 or earlier is read as no shield
/// and hides the display. An expiry in the past shows the expired text, set once until a future
/// expiry returns. SetVisible toggles InternalDisplay, or the whole object when it is unassigned.
/// </summary>
public class ShieldExpirySymbol : UnityEngine.MonoBehaviour, Symbolic
{
    public UILabel InternalTimeLbl;

    public UnityEngine.GameObject InternalDisplay;

    private bool wasExpired;

    /// <summary>
    /// Starts at the maximum, so the first frame always redraws.
    /// </summary>
    private long lastSeconds = long.MaxValue;

    private void Update()
    {
        UserProfile current = UserProfile.Current;
        if (current != null && (bool)InternalTimeLbl)
        {
            System.DateTime shieldExpiryTime = current.Records.ShieldExpiryTime;
            System.TimeSpan timeSpan = shieldExpiryTime - ServerTime.Instance.GetCurrentTime();
            long seconds;

            // From one hour up, the value is whole minutes times 60; for example, 1h30m20s gives
            // 5400. The label then refreshes once per minute, and below an hour it refreshes every
            // second.
            if (timeSpan.TotalHours >= 1.0)
            {
                seconds = 60 * (long)timeSpan.TotalMinutes;
            }
            else
            {
                seconds = (long)timeSpan.TotalSeconds;
            }

            if (seconds != lastSeconds)
            {
                lastSeconds = seconds;

                if (shieldExpiryTime.Year > 2000)
                {
                    if (timeSpan.TotalSeconds > 0.0)
                    {
                        wasExpired = false;
                        SetVisible(visible: true);
                        InternalTimeLbl.text = DateUtils.CreateFriendlyTimeSpanString(timeSpan);
                    }
                    else if (!wasExpired)
                    {
                        wasExpired = true;
                        SetVisible(visible: true);
                        InternalTimeLbl.text = Lang.Tran("shield-expired");
                    }
                }
                else
                {
                    SetVisible(visible: false);
                }
            }
        }
    }

    private void SetVisible(bool visible)
    {
        if ((bool)InternalDisplay)
        {
            InternalDisplay.SetActive(visible);
        }
        else if ((bool)this)
        {
            gameObject.SetActive(visible);
        }
    }
}
