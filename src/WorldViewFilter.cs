/*
 * Throttles world VFX and sounds with one static score per effect type, shared by all callers. A
 * trigger adds its score, 10 by default, and each WorldView fixed step subtracts 1; triggering is
 * allowed while the score is below the maximum. Reset drops the table, and the next call rebuilds
 * it from the device-dependent config.
 */
using System.Collections.Generic;

public class WorldViewFilter
{
    static Dictionary<WorldVFXType, VFXCount> Scores;

    public WorldViewFilter()
    {
    }

    /// <summary>
    /// Lazy initialization of the static Scores dictionary since
    /// we don't know all of the type of VFX until the first frame.
    /// </summary>
    private static void EnsureInit()
    {
        // The maximum comes from the low or high LOD config depending on device performance, with
        // 0 replaced by 5. Only these four types get entries, so any other type throws
        // KeyNotFoundException in the lookups below.
        if (Scores == null)
        {
            int max;
            if (WolfDevice.IsLowPerformance)
            {
                max = Config.WorldConfig.lowLodViewFilterMaxScore;
            }
            else
            {
                max = Config.WorldConfig.highLodViewFilterMaxScore;
            }
            if (max == 0)
            {
                max = 5;
            }
            Scores = new Dictionary<WorldVFXType, VFXCount>();
            Scores[WorldVFXType.StartCast] = new VFXCount(max);
            Scores[WorldVFXType.Attacked] = new VFXCount(max);
            Scores[WorldVFXType.AttackedSound] = new VFXCount(max);
            Scores[WorldVFXType.CastedSound] = new VFXCount(max);
        }
    }

    public static bool CanTrigger(WorldVFXType type)
    {
        EnsureInit();
        return Scores[type].CanTrigger();
    }

    public static void Triggered(WorldVFXType type, int score = 10)
    {
        EnsureInit();
        Scores[type].Triggered(score);
    }

    /// <summary>
    /// Checks and records in one step, so the score can pass Max by up to one trigger's amount.
    /// Example: with Max 5, one default trigger sets the score to 10, and six ticks bring it to 4
    /// before the next trigger is allowed.
    /// </summary>
    public static bool TryTrigger(WorldVFXType type, int score = 10)
    {
        EnsureInit();
        var cs = Scores[type];
        if (cs.CanTrigger())
        {
            cs.Triggered(score);
            return true;
        }
        return false;
    }

    public static float TroopDeathRemovalSeconds
    {
        get
        {
            return 5f;
        }
    }

    public static float BuildingDeathRemovalSeconds
    {
        get
        {
            return 0f;
        }
    }

    /// <summary>
    /// Does nothing before first use or after Reset.
    /// </summary>
    public static void Tick()
    {
        if (Scores == null)
        {
            return;
        }
        foreach (var kv in Scores)
        {
            kv.Value.Tick();
        }
    }

    public static void Reset()
    {
        Scores = null;
    }

    class VFXCount
    {
        public int Score;
        public int Max;

        public VFXCount(int max)
        {
            this.Max = max;
        }

        public bool CanTrigger()
        {
            return this.Score < this.Max;
        }

        public void Triggered(int score)
        {
            this.Score += score;
        }

        /// <summary>
        /// Decays by one per tick and never goes below zero.
        /// </summary>
        public void Tick()
        {
            if (this.Score > 0)
            {
                this.Score -= 1;
            }
        }
    }
}
