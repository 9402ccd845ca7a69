using System;
using System.Collections;
using System.Collections.Generic;

using com.torvinex.wolf.model;

/// <summary>
/// Holds stats by id. Each stat has a running sum and an array of per-day buckets, each stamped
/// with the server's start of day in Unix milliseconds. Sum reads and writes go straight to the
/// stored object. Increments add to today's bucket, or create it, and keep the buckets sorted.
/// Windowed sums add up the buckets newer than a cutoff, and unknown ids read as 0.
/// </summary>
class StatsMap {
  Dictionary<string, StatTO> statsById = new Dictionary<string, StatTO>();

  public void PopulateFromTO(ICollection<StatTO> stats) {
    foreach (StatTO stat in stats) {
      // Dictionary.Add throws on an id already present, so this expects unique ids and a map that
      // has not yet been populated.
      statsById.Add(stat.id, stat);
    }
  }

  public IEnumerable<StatTO> Stats() {
    return statsById.Values;
  }

  public long GetStat(string statId) {
    if (!statsById.ContainsKey(statId)) {
      return 0;
    } else {
      return statsById[statId].sum;
    }
  }

  public void SetStat(string statId, long amount) {
    if (!statsById.ContainsKey(statId)) {
      statsById.Add(statId, new StatTO {
        id = statId,
        sum = amount
      });
    } else {
      statsById[statId].sum = amount;
    }
  }

  // Sum stats for the in the last N days where N = sumAcrossDays.
  public long GetStatSum(string statId, int sumAcrossDays = 7) {
    if (!statsById.ContainsKey(statId)) {
      return 0;
    }

    DateTime st = ServerTime.Instance.GetCurrentTime();
    // The cutoff is the current server time minus N days, and only buckets strictly after it
    // count. At noon with N=7, the bucket from seven midnights ago falls before the cutoff, so
    // today plus the six previous days are summed.
    long t0 = DateUtils.DateTimeToUnixMSTimestamp(st.AddDays(-sumAcrossDays));

    StatTO stat = statsById[statId];
    long sum = 0;
    foreach (StatValueTO value in stat.values) {
      if (value.time > t0) {
        sum += value.value;
      }
    }
    return sum;
  }

  public void IncrementTimeStat(string statId, long amount) {
    long time = GetStartOfDay();

    if (statsById.ContainsKey(statId)) {
      if (statsById[statId].values.Length <= 0) {
        ArrayUtils.AddToArray(ref statsById[statId].values, new StatValueTO {
          time = time,
          value = amount
        });
      } else {
        // A test for time being equal to start of day is a strict correctness test.
        bool found = false;
        foreach (StatValueTO value in statsById[statId].values) {
          // Buckets match by exact millisecond timestamp. There is no break, so every bucket
          // carrying today's stamp receives the amount.
          if (value.time == time) {
            value.value += amount;
            found = true;
          }
        }

        if (!found) {
          // Date value not currently stored, append update
          ArrayUtils.AddToArray(ref statsById[statId].values, new StatValueTO {
            time = time,
            value = amount
          });
        }

        // Sort on date, numerically, ascending. (Stored in units of x/day).
        Array.Sort(statsById[statId].values, (a, b) => Math.Sign(a.time - b.time));
      }
    } else {
      // No existing stat
      statsById.Add(statId, new StatTO {
        id = statId,
        sum = 0,
        values = new StatValueTO[] {
          new StatValueTO {
            time = time,
            value = amount
          }
        }
      });
    }
  }

  /// <summary>
  /// Midnight of the server's current date, as a Unix millisecond timestamp, is the shared key that
  /// groups increments into one bucket per day.
  /// </summary>
  long GetStartOfDay() {
    DateTime today = ServerTime.Instance.GetCurrentTime();
    return DateUtils.DateTimeToUnixMSTimestamp(new DateTime(today.Year, today.Month, today.Day, 0, 0, 0, 0));
  }
}
