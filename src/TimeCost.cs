using System;

/// <summary>
/// The premium cost of skipping time: one premium for each started minute left, nothing once the
/// time has passed.
/// </summary>
public static class TimeCost
{
	private const double MinutesPerPremium = 1.0;

	public static int GetCostForTime(TimeSpan time)
	{
		return time.TotalMinutes > 0.0 ? (int)Math.Ceiling(time.TotalMinutes / MinutesPerPremium) : 0;
	}

	/// <summary>
	/// A troop's return time is skipped at the same rate as any other wait.
	/// </summary>
	public static int GetCostForReturnTime(TimeSpan returnTime)
	{
		return GetCostForTime(returnTime);
	}
}
