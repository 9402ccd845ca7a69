/*
 * Checks that Catmull-Rom passes its middle point at 1 and bends past it after, and that evenly
 * spaced collinear points stay straight.
 */
using UnityEngine;
using Xunit;

public class SplineTests
{
    [Fact]
    public void CatmullRomPassesThroughItsPointsAndKeepsEvenLinesStraight()
    {
        var bend = new[] { new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(2, 2, 0) };
        Assert.True(Spline.CatmullRom(bend, 1f) == bend[1]);
        Assert.True(Spline.CatmullRom(bend, 1.5f).x > 2f);

        var line = new[] { Vector3.zero, Vector3.right, 2 * Vector3.right };
        Assert.True(Spline.CatmullRomWithOvershoot(line, 0.5f) == new Vector3(0.5f, 0, 0));
    }
}
