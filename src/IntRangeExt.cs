/*
 * Adds IntRange extensions: an inclusive bounds test, and a size of max minus min, so 3..5 gives 2
 * though it holds three values.
 */
using com.torvinex.wolf.config;
using UnityEngine;

public static class IntRangeExt
{
    public static bool InRangeInclusive(this IntRange range, int value)
    {
        return range.min <= value && value <= range.max;
    }

    public static int Size(this IntRange range)
    {
        return range.max - range.min;
    }
}
