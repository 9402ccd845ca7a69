using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using comms;
using com.torvinex.wolf.config;

/// <summary>
/// Represents a requirement that battling is inactive for a period
/// </summary>
public class BattleInactivePredicate : Predicate<BattleInactiveRequirement>
{
	/// <summary>
	/// The epoch default sits before any real battle, so it only takes effect once
	/// SetFakeBattleTime has been called.
	/// </summary>
	private static DateTime fakeBattleActiveTime = new DateTime(1970, 1, 1);

	private Action recheckCached = null;
	private IEnumerator startedCoroutine = null;

	/// <summary>
	/// Static and shared by every instance: setting a fake battle time re-runs every attached
	/// recheck at once.
	/// </summary>
	private static Action fakeBattleTimeSet;

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="requirement">Requirement.</param>
	public BattleInactivePredicate(BattleInactiveRequirement requirement)
		: base(requirement)
	{
		startedCoroutine = null;
	}

	/// <summary>
	/// Checks whether or not the player has been out of battle long enough
	/// </summary>
	/// <returns><c>true</c>, if engaged has expired, <c>false</c> otherwise.</returns>
	/// <param name="context">Context.</param>
	public override bool Evaluate(RequirementContext context)
	{
		var hasExpired = TimeSinceBattle() >= template.timeSeconds;
		
		return hasExpired;
	}

	/// <summary>
	/// Checks when the player is nolonger engaged and beging requirements check again
	/// </summary>
	/// <param name="recheck">Recheck.</param>
	public override void AttachUserRecheck(Action recheck)
	{
		// cache the recheck because we may need to detach the recheck in Deattached() if the value is currrently not met
		this.recheckCached = recheck;

		var timeSince = TimeSinceBattle();
	
	    // Restart timer if under the engage time threshold
	    if (timeSince < template.timeSeconds)
	    {
            // A small additional delay. Companion code has a wider valid window to accept a claim for cores than we allow for normal shield claims.
            // If we use the exact window of time without any buffer then we can't get the cores off companions any so slightly extend the window.
            float startSeconds = (template.timeSeconds - timeSince) + 1f; 
	        // Only one coroutine is tracked; a second attach before detach replaces the handle,
	        // and the older coroutine can no longer be stopped.
	        startedCoroutine = DelayedRecheckCoroutine(startSeconds);
	        Session.Instance.StartCoroutine(startedCoroutine);
	    }

		// Subscribes even when the window has already passed, so a later fake battle time can turn
		// the requirement false again.
		fakeBattleTimeSet += recheck;
	}

	private IEnumerator DelayedRecheckCoroutine(float delayTime) 
	{
		yield return new UnityEngine.WaitForSeconds(delayTime);
        // recheckCached is read when the wait ends, so a detach that clears it must also stop this
        // coroutine, or this call would hit null.
        recheckCached ();
	}

	/// <summary>
	/// Stop checking for battle inactive condition
	/// </summary>
	/// <param name="recheck">Recheck.</param>
	public override void DetachUserRecheck(Action recheck)
	{
		fakeBattleTimeSet -= recheck;

		if(startedCoroutine != null)
		{
			Session.Instance.StopCoroutine(startedCoroutine);
			startedCoroutine = null;
		}
		
		// remove the reference to the cached recheck
		this.recheckCached = null;
	}

	/// <summary>
	/// Gets the time in seconds since the player was last in battle, covers the old and new system
	/// </summary>
	/// <returns>Time in seconds.</returns>
	private float TimeSinceBattle()
	{
		var profile = Session.Instance.Profile;

		var sortedAttacks = profile.Records.RecentAttacks;
		var endLastBattle = new System.DateTime(1970,1,1);

		if(sortedAttacks.Count > 0)
		{
			// Sorts the shared RecentAttacks list in place, newest timestamp first, so First()
			// below is the most recent attack. The (int) cast of the difference keeps the sign,
			// which is all the comparer needs.
			sortedAttacks.Sort((left, right)=>
			                   {
				return (int)(right.timestamp - left.timestamp);
			});
			
			var lastAttack = sortedAttacks.First();
			var startLastBattle = DateUtils.UnixTimeStampToDateTime((long)lastAttack.timestamp);
			
			var timeTaken = ConfigUtils.GetTimeTaken(lastAttack);
			// The battle is treated as over only after its duration, so the inactivity window
			// counts from the end of the attack, not its start.
			endLastBattle = startLastBattle + timeTaken;
		}

		// A fake battle time set by SetFakeBattleTime counts as a battle ending at that moment
		// whenever it is later than the real last battle. With no attacks and no fake time both
		// sides are the 1970 epoch, so the time since is very large and the requirement passes.
		endLastBattle = (fakeBattleActiveTime > endLastBattle) ? fakeBattleActiveTime : endLastBattle;

		var currentTime = ServerTime.Instance.GetCurrentTime();
		
		var timeSince = (currentTime - endLastBattle).TotalSeconds;

		return (float)timeSince;
	}

    /// <summary>
    /// sets fake battle time
    /// </summary>
    public static void SetFakeBattleTime()
    {
	    fakeBattleActiveTime = ServerTime.Instance.GetCurrentTime();

		if( fakeBattleTimeSet != null )
		{
			fakeBattleTimeSet();
		}
    }
}
