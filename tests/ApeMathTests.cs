/*
 * Checks that both rounding calls send halves away from zero.
 */
using Xunit;

public class ApeMathTests
{
    [Fact]
    public void RoundsHalvesAwayFromZero()
    {
        Assert.Equal(3f, ApeMath.Round(2.5f));
        Assert.Equal(-3, ApeMath.RoundToInt(-2.5f));
    }
}
