/*
 * Passes while the current server time lies between the requirement's start time and its optional
 * end time. It schedules a one-off coroutine recheck for when the start time arrives. The cached
 * recheck and the started coroutine belong to each instance; they are set in AttachUserRecheck and
 * cleared in DetachUserRecheck.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.torvinex.wolf.config;

//=================================================================================================

public class DateTimePredicate : Predicate<DateTimeRequirement>
{
    private Action recheckCached = null;
    private IEnumerator startedCoroutine = null;

    //--------------------------------------------------------------------------------------------------

    public DateTimePredicate(DateTimeRequirement requirement) : base(requirement)
	{
	    startedCoroutine = null;

	}

    //--------------------------------------------------------------------------------------------------

    public override bool Evaluate(RequirementContext context)
    {
        // Times are compared as unsigned millisecond values, which is why the delay in
        // AttachUserRecheck divides the difference by 1000.
        var currentServerTime = (ulong)ServerTime.Instance.GetCurrentTimeLong();

        if (currentServerTime < template.startTime)
        {
            return false;
        }

        // An end time that is not after the start, such as 0, means there is no end. Example:
        // start 1000, end 5000, now 6000 fails; with end 0 it passes.
        if (template.endTime > template.startTime && template.endTime < currentServerTime)
        {
            return false;
        }

        return true;
    }

    //--------------------------------------------------------------------------------------------------

    public override string GetShortMessage(RequirementContext context)
    {
        string result;
        var rawData = new Dictionary<string, string>();
        rawData.Add("start", CreateLocalAbsoluteDateString(this.template.startTime));
        rawData.Add("end", CreateLocalAbsoluteDateString(this.template.endTime));

        // The range message is used only when there is a real end, though both dates are passed
        // either way.
        if (this.template.endTime > this.template.startTime)
        {
            result = Lang.Tran("date-requirement-range", rawData);
        }
        else
        {
            result = Lang.Tran("date-requirement-start", rawData);
        }
        return result;
    }

    //--------------------------------------------------------------------------------------------------

    private string CreateLocalAbsoluteDateString(ulong timeStamp)
    {
        var dateTimeStamp = DateUtils.UnixTimeStampToDateTime((long)timeStamp);
        var localDate = ServerTime.Instance.ServerToLocalTime(dateTimeStamp);
        // The "g" format gives the general short date and time in the current culture, after the
        // server time is converted to local time.
        var result = localDate.ToString("g");
        return result;
    }
    
    //--------------------------------------------------------------------------------------------------

    public override void AttachUserRecheck(Action recheck)
    {
        // cache the recheck because we may need to detach the recheck in Deattached() if the value is currrently not met
        recheckCached = recheck;

        var currentServerTime = (ulong)ServerTime.Instance.GetCurrentTimeLong();
        
        // Start a timer if the start time has not been reached yet
        if (currentServerTime < template.startTime)
        {
            // Waits until one second past the start, so 30000 ms ahead gives 31 seconds and the
            // recheck runs after the start has passed. Only the start is scheduled; reaching the
            // end triggers no recheck here.
            float startSeconds = (template.startTime - currentServerTime) / 1000f + 1; 
            startedCoroutine = DelayedRecheckCoroutine(startSeconds);
            Session.Instance.StartCoroutine(startedCoroutine);
        }
    }

    //--------------------------------------------------------------------------------------------------

    public override void DetachUserRecheck(Action recheck)
    {
        // Stopping the coroutine first keeps it from invoking the recheck that is cleared just
        // after.
        if(startedCoroutine != null)
        {
            Session.Instance.StopCoroutine(startedCoroutine);
            startedCoroutine = null;
        }
        
        // remove the reference to the cached recheck
        this.recheckCached = null;
    }

    //--------------------------------------------------------------------------------------------------

    private IEnumerator DelayedRecheckCoroutine(float delayTime) 
    {
        yield return new UnityEngine.WaitForSeconds(delayTime);
        recheckCached ();
    }
}
