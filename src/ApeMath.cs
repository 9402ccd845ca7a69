using System;

/// <summary>
/// C# sometimes gets math wrong, since it just uses the floating point numbers the OS gives it rounding could be off,
/// using this we will always just go off certain decimal places
/// </summary>
public static class ApeMath
{
    /// <summary>
    /// Rounds a float to nearest int
    /// </summary>
    public static float Round(float value)
    {
        // Halves round away from zero: 2.5 becomes 3 and -2.5 becomes -3, where Math.Round's
        // default would give 2 and -2.
        return (float)Math.Round(value, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// Rounds a float to nearest int in int form
    /// </summary>
    public static int RoundToInt(float value)
    {
        // Values outside the int range don't convert to a defined result.
        return (int)Math.Round(value, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// Rounds a float to a certain number of decimal places
    /// </summary>
    public static float Round(float value, int digits)
    {
        // The float is widened to double before rounding, so a value like 1.005f may round down to
        // 1.0 instead of 1.01.
        return (float)Math.Round(value, digits, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// Rounds a double to nearest int
    /// </summary>
    public static double Round(double value)
    {
        return Math.Round(value, MidpointRounding.AwayFromZero);
    }
}
