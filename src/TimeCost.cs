using System;

/// <summary>
/// The premium cost of skipping time: one premium for each started minute left, nothing once the
/// time has passed.
/// </summary>
public static class TimeCost
{
	public static int GetCostForTime(TimeSpan time)
	{
		return time.TotalMinutes > 0.0 ? (int)Math.Ceiling(time.TotalMinutes) : 0;
	}
}
