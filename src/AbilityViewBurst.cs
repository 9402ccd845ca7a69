/*
 * Tracks a burst ability's shots against its number of post-cast times and, on server time, when
 * the firing loop should spin down.
 */
using System;
using com.torvinex.wolf.config;

public class AbilityViewBurst
{
	public const float SPIN_DOWN = 0.5f;

	public string abilityId;
	public int shotsExpected;
	public int shotsFired;
	public DateTime firstShotFired;
	public DateTime finishLoop;

	public AbilityViewBurst(AbilityTemplate ability)
	{
		abilityId = ability.soundKey;
		shotsExpected = ability.postCastTimes.Length;
	}

	public bool ShotsFired()
	{
		return shotsFired > 0;
	}

	/// <summary>
	/// Each shot that leaves AllShotsFired false pushes finishLoop SPIN_DOWN seconds past now.
	/// </summary>
	public void ShotFired()
	{
		DateTime now = ServerTime.Instance.GetCurrentTime();
		if(shotsFired == 0)
			firstShotFired = now;
		shotsFired++;
		if(!AllShotsFired())
			finishLoop = now.AddSeconds(SPIN_DOWN);
	}

	/// <summary>
	/// Uses strictly greater: with three post-cast times, this turns true on the fourth shot.
	/// </summary>
	public bool AllShotsFired()
	{
		return (shotsFired > shotsExpected);
	}

	public void Cancelled()
	{
		shotsFired = shotsExpected;
	}

	public bool ShouldFinishLoop()
	{
		DateTime now = ServerTime.Instance.GetCurrentTime();
		return (now > finishLoop);
	}
}
