using System;
using System.Collections.Generic;

/// <summary>
/// A pseudo-random number generator. It is designed to be deterministic over different
/// platforms and releases and be faster than the standard C# Random class, both of which
/// are important for the type of logic this class is supposed to be used for.
/// </summary>
public class SARandom
{
    /// <summary>
    /// First random values seed.
    /// </summary>
    private int seed;

    /// <summary>
    /// Second random values seed.
    /// </summary>
    private int seed2;

    /// <summary>
    /// The precision of floats that the class generates.
    /// </summary>
    protected const int accuracy = 16384;

    /// <summary>
    /// Initializes a new instance of the <see cref="SARandom"/> class with
    /// a specific seed. This should be used if you care about deterministic
    /// results, such as with sim.Seed.
    /// </summary>
    /// <param name="state">Two seed values required by the RNG.</param>
    public SARandom(params int[] state)
    {
        // No arguments seeds with 1, and one argument goes through SetSeed. Two or more set the
        // raw state directly, which skips SetSeed's zero check and its warm-up step.
        switch (state.Length)
        {
            case 0:
                SetSeed(1);
                break;
            case 1:
                SetSeed(state[0]);
                break;
            default:
                State = state;
                break;
        }
    }

    /// <summary>
    /// Returns a random float between the specified values.
    /// </summary>
    /// <param name="min">The mininum value.</param>
    /// <param name="max">The maximum value.</param>
    /// <returns>A random float within the min-max range.</returns>
    public float Range(float min, float max)
    {
        var diff = max - min;
        // GetFloat is at most 16383/16384, so max itself is never returned.
        return min + (GetFloat() * diff);
    }

    /// <summary>
    /// Returns random int between the specified values, min inclusive and max exclusive.
    /// </summary>
    /// <param name="min">The mininum value.</param>
    /// <param name="max">The maximum value.</param>
    /// <returns>A random int within the min-max range.</returns>
    public int Range(int min, int max)
    {
        var next = GetNext();
        var diff = max - min;
        // diff must be positive, since a zero diff throws DivideByZeroException.
        next %= diff;
        return min + next;
    }

    /// <summary>
    /// Returns true or false by chance.
    /// </summary>
    /// <returns>True / false by chance.</returns>
    /// <param name="probability">A value between 0..1, with 1 = 100% true and 0 = 100% false.</param>
    public bool Chance(float probability)
    {
        if (probability >= 1f)
        {
            return true;
        }
        if (probability <= 0f)
        {
            return false;
        }
        // GetFloat moves in steps of 1/16384, so the probability is effectively quantised to that
        // step.
        return (probability >= GetFloat());
    }

    /// <summary>
    /// Returns a random float value between 0.0 and 1.0.
    /// </summary>
    /// <returns>A random float between 0..1.</returns>
    public float GetFloat()
    {
        // The result is k/16384 for k in 0..16383, so it is never 1.0.
        float base2 = GetNext();
        base2 = base2 % accuracy;
        return (base2 / accuracy);
    }

    /// <summary>
    /// Shakes a value randomly between the positive and negative delta passed.
    /// </summary>
    /// <param name="value">The value to shake.</param>
    /// <param name="delta">The amount to shake = Range( -delta, delta).</param>
    public float Shake(float value, float delta)
    {
        return value + Range(-delta, delta);
    }

    /// <summary>
    /// Draws a random element from a list.
    /// </summary>
    /// <returns>Returns the element or null if the list is empty.</returns>
    /// <param name="list">The list from which to draw.</param>
    public T PickOne<T>(IList<T> list) where T : class
    {
        if(list != null)
        {
            var size = list.Count;
            if (size > 0)
            {
                // Range(0, size) yields an index from 0 to size-1.
                return list[Range(0, size)];
            }
        }
        return null;
    }

    /// <summary>
    /// Gets or sets the state of the random number generator.
    /// </summary>
    /// <value>The state.</value>
    public int[] State
    {
        // The getter returns a new array, so changing it does not alter the generator. A setter
        // value with fewer than two entries logs an error and leaves the state as it was.
        get { return new int[] { seed, seed2 }; }
        set
        {
            if(value.Length >= 2)
            {
                seed = value[0];
                seed2 = value[1];
            }
            else
            {
                Logger.Error(SharedErrorCodes.RAND_ERROR, "Invalid seed count");
            }
        }
    }

    /// <summary>
    /// Sets the seed for the random number generator. It is guaranteed that
    /// after SetSeed(x), repeated calls to GetNext/GetFloat/etc. will have the
    /// same results each time. This is "reasonably" fast, and should be used
    /// if you care about deterministic results, such as with sim.Seed.
    /// </summary>
    /// <param name="newSeed">The seed for the random number generator. A seed of zero will be set to one.</param>
    public void SetSeed(int newSeed)
    {
        if (newSeed == 0)
        {
            newSeed = 1;
        }
        seed = newSeed;
        // seed2 is derived from seed with unchecked int arithmetic. The GetNext call throws away
        // the first output, so it is excluded from the sequence.
        seed2 = newSeed * 5431 + 4397;
        GetNext();
    }

    /// <summary>
    /// Returns a positive random integer that is less than int.MaxValue. This
    /// method is not thread safe.
    /// </summary>
    /// <returns>A positive, random value less than int.MaxValue.</returns>
    protected virtual int GetNext()
    {
        // Two independent 16-bit multiply-with-carry steps. The low 16 bits are the state and the
        // high bits are the carry. The outputs are combined as (seed << 16) + seed2, which can
        // wrap negative.
        seed = 36969 * (seed & 0xFFFF) + (seed >> 16);
        seed2 = 18000 * (seed2 & 0xFFFF) + (seed2 >> 16);

        int res = (seed << 16) + seed2;
        if (res < 0)
            res *= -1;
        return res;
    }

    public static float GetFloatFromSeed(int seed)
    {
        float nextSeed = GetNextFromSeed(seed);
        nextSeed = nextSeed % accuracy;
        return (nextSeed / accuracy);
    }

    private static int GetNextFromSeed(int seed)
    {
        seed = 36969 * (seed & 0xFFFF) + (seed >> 16);
        int res = seed;
        if (res < 0)
            res *= -1;
        return res;
    }
}
