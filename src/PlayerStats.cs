/*
 * Wraps a StatsMap of player stats, loads it from and writes it into PlayerTO, and reads current
 * values or sums over days by id or by PlayerStat.
 */
using System;
using com.torvinex.wolf.config;
using com.torvinex.wolf.model;


public class PlayerStats : PlayerComponent
{
    private StatsMap stats = new StatsMap();

    /// <summary>
    /// Raised before every SetStat, including those made by AddStat.
    /// </summary>
    private Action _statBeingChanged;

    public event Action PreStatChange
    {
        add { _statBeingChanged += value; }
        remove { _statBeingChanged -= value; }
    }

    public PlayerStats()
    {
    }

    public override void PopulateFromTO(PlayerTO to)
    {
        if (to != null)
        {
            stats.PopulateFromTO(to.stats);
        }
    }

    public override void PopulateToTO(PlayerTO to)
    {
        ArrayUtils.ClearArray<StatTO>(ref to.stats);
        ArrayUtils.AddToArray<StatTO>(ref to.stats, stats.Stats());
    }

    /// <summary>
    /// A null stat reads as 0.
    /// </summary>
    public long GetStat(PlayerStat stat)
    {
        return (stat == null) ? 0 : GetStat(stat.id);
    }

    public long GetStatSum(PlayerStat stat)
    {
        return (stat == null) ? 0 : GetStatSum(stat.id);
    }
    public long GetStatSum(PlayerStat stat, int sumAcrossDays)
    {
        return (stat == null) ? 0 : GetStatSum(stat.id, sumAcrossDays);
    }

    public long GetStat(string statId)
    {
        ValidateStatId(statId);
        return stats.GetStat(statId);
    }

    /// <summary>
    /// Sums over 7 days by default.
    /// </summary>
    public long GetStatSum(string statId)
    {
        ValidateStatId(statId);
        return stats.GetStatSum(statId, 7);
    }
    public long GetStatSum(string statId, int sumAcrossDays)
    {
        ValidateStatId(statId);
        return stats.GetStatSum(statId, sumAcrossDays);
    }

    /// <summary>
    /// Sets the total to previous plus value, e.g. 4 plus 3 gives 7, and also adds value to the
    /// time-based record unless the id starts with "best".
    /// </summary>
    public void AddStat(string statId, long value = 1)
    {
        long prevValue = GetStat(statId);
        long newValue = prevValue + value;
        SetStat(statId, newValue);

        if (!statId.StartsWith("best"))
        {
            stats.IncrementTimeStat(statId, value);
        }
    }

    public void SetStat(string statId, long value)
    {
        if (_statBeingChanged != null) _statBeingChanged();

        ValidateStatId(statId);
        stats.SetStat(statId, value);
    }

    private void ValidateStatId(string statId)
    {
    }
}
